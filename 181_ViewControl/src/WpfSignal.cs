/*
 * Wraps a SignalInfo as a bindable list item. SignalName is derived from the machine and channel
 * IDs, made one-based, with the channel padded to two digits: MacId 0 and ChnId 11 give "AI1-12".
 * Without a SignalInfo, the name is a localized text looked up by number. Each set of IsChecked
 * raises PropertyChanged, even when the value does not change.
 */
using TalveDor;
using System.ComponentModel;

namespace ViewControl
{
    class WpfSignal:INotifyPropertyChanged
    {
        public SignalInfo m_SignalInfo;

        public string SignalName
        {
            get
            {
                if (m_SignalInfo != null)
                {
                    int chnid = m_SignalInfo.ChnId + 1;
                    return "AI" + (m_SignalInfo.MacId + 1).ToString() + "-" + (chnid < 10 ? "0" + chnid.ToString(): chnid.ToString());
                }
                return ObdeVio.MultiLanguage.GetText(30418);
            }
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
