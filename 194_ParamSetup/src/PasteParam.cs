/*
 * Row model for a list of parameters offered for pasting, which notifies WPF bindings when its
 * fields change. IsPaste is a computed, localized status text. It depends on ID and IsChecked
 * rather than on stored data.
 */
using System.ComponentModel;
using ObdeVio;


namespace ParamSetup
{
	public class PasteParam : INotifyPropertyChanged
	{
		private bool _isChecked;
		public string _paramName;
		private string _paramValue;

		public string _isPaste;

		public bool IsChecked
		{
			get
			{
				return _isChecked;
			}
			set
			{
				if (_isChecked != value)
				{
					_isChecked = value;
					// IsPaste is derived from _isChecked, so bound status text is refreshed along
					// with the checkbox.
					OnPropertyChanged("IsPaste");
					OnPropertyChanged("IsChecked");
				}

			}
		}

		private int _ID;

		public int ID
		{
			get
			{
				return _ID;
			}
			set
			{
				// No notification is raised here, so a bound IsPaste text does not update if ID
				// changes later.
				_ID = value;
			}
		}

		public string ParamName
		{
			get
			{
				return _paramName;
			}
			set
			{
				_paramName = value;
				this.OnPropertyChanged("ParamName");
			}

		}
		public string ParamValue
		{
			get
			{
				return _paramValue;
			}
			set
			{
				_paramValue = value;
				this.OnPropertyChanged("ParamValue");
			}
		}

		public string IsPaste
		{
			get
			{
				// ID 4 always shows one fixed text, whatever the check state.
				if (_ID == 4)
				{
					return MultiLanguage.GetText(7025);
				}
				else
				{
					if (_isChecked)
					{
						return MultiLanguage.GetText(7026);
					}
					else
					{
						return MultiLanguage.GetText(7027);
					}
				}
			}
			set
			{
				// The assigned value is discarded. Setting this only forces bindings to re-read
				// the computed text.
				OnPropertyChanged("IsPaste");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
