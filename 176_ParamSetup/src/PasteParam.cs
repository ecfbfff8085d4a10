/*
 * Row model for a paste selection list that notifies bindings through INotifyPropertyChanged when
 * its name, value or check state changes. IsPaste is a display string derived from ID and
 * IsChecked, so it is announced again whenever IsChecked changes.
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
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    // IsPaste is computed from _isChecked, so its binding is refreshed along with
                    // IsChecked.
                    OnPropertyChanged("IsPaste");
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        private int _id;
        public int ID
        {
            get { return _id; }
            // Changing ID raises no notification, although IsPaste depends on it.
            set { _id = value; }
        }

        public string ParamName
        {
            get { return _paramName; }
            set { _paramName = value; OnPropertyChanged("ParamName"); }
        }

        public string ParamValue
        {
            get { return _paramValue; }
            set { _paramValue = value; OnPropertyChanged("ParamValue"); }
        }

        public string IsPaste
        {
            get 
            {
                // ID 4 yields text 7025 whatever the check state; any other ID yields 7026 when
                // checked and 7027 when not.
                if (ID == 4)
                {
                    return MultiLanguage.GetText(7025);
                }
                if (!_isChecked) 
                {
                    return MultiLanguage.GetText(7027);
                }
                else
                {
                    return MultiLanguage.GetText(7026);
                }
            }
            set
            {
                // The assigned value is ignored; setting IsPaste only asks bindings to read the
                // getter again.
                OnPropertyChanged("IsPaste");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
