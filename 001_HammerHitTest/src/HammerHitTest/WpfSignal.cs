using System.ComponentModel;
using Algorithm;

namespace HammerHitTest
{
    /// <summary>
    /// One input signal offered in SignalView's X, Y, Z and P lists.
    /// </summary>
    class WpfSignal : INotifyPropertyChanged
    {
        private string _SignalName;

        public Signal m_Signal;

        public string SignalName
        {
            get { return _SignalName; }
            set
            {
                if (_SignalName != value)
                {
                    _SignalName = value;
                    OnPropertyChanged("SignalName");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
