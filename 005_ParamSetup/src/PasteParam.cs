/*
 * Bindable row holding an ID, a name, a value and a check flag; the flag's state picks the
 * localized text returned by IsPaste, and change notifications keep bound views current.
 */
namespace ParamSetup
{
    using System.ComponentModel;
    public class PasteParam : INotifyPropertyChanged
    {
        public string _paramName;
        public string _isPaste;
        private string _paramValue;

        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }

            set
            {
                // Notifies only on a real change, and also raises IsPaste because that text is
                // computed from _isChecked.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    this.OnPropertyChanged("IsPaste");
                    this.OnPropertyChanged("IsChecked");
                }
            }
        }

        public int ID { get; set; }

        public string ParamName
        {
            get { return _paramName; }

            set
            {
                // Unlike IsChecked, this raises a notification even when the value is unchanged.
                _paramName = value;
                OnPropertyChanged("ParamName");
            }
        }

        public string ParamValue
        {
            get { return _paramValue; }

            set
            {
                _paramValue = value;
                OnPropertyChanged("ParamValue");
            }
        }

        public string IsPaste
        {
            get
            {
                // ID 4 takes precedence, so its text stays the same whether or not the row is
                // checked.
                if (ID == 4)
                {
                    return ObdeVio.MultiLanguage.GetText(7025);
                }

                if (!_isChecked)
                {
                    return ObdeVio.MultiLanguage.GetText(7027);
                }
                else
                {
                    return ObdeVio.MultiLanguage.GetText(7026);
                }
            }

            // The assigned value is discarded; setting IsPaste only asks bound views to re-read
            // the computed text.
            set
            {
                OnPropertyChanged("IsPaste");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }    
    }
}
