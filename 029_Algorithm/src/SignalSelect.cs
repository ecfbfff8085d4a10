/*
 * Pairs a signal with its display name as a selectable item; IsChecked raises a change
 * notification only when its value actually changes.
 */
namespace Algorithm
{
    public class SignalSelect:ObdeVio.NotifyPropertyChanged
    {
        public Signal signal { get; set; }
        public string SignalName { get; set; }

        bool _IsChecked = false;
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                if (_IsChecked != value)
                {
                    _IsChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }
    }
}
