/*
 * Wraps a Signal so WPF can bind to its name through SignalName, with change notification. A null
 * signal leaves m_Signal null and shows localized text number 5512 instead.
 */
using System.ComponentModel;

namespace Algorithm.Srs
{
    internal class WpfSignal : INotifyPropertyChanged
    {
        public Signal m_Signal;

        private string _SignalName;

        public WpfSignal(Signal signal)
        {
            string name = "";
            if (signal != null)
            {
                SignalName = signal.GetName();
                m_Signal = signal;
            }
            else
            {
                name = ObdeVio.MultiLanguage.GetText(5512);
                SignalName = name;
            }
            
        }

        public string SignalName
        {
            set
            {
                // Notifies only on a real change, so assigning the same name raises no
                // PropertyChanged.
                if (_SignalName != value)
                {
                    _SignalName = value;
                    OnPropertyChanged("SignalName");
                }
            }
            get
            {
                return _SignalName;
            }
        }

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
