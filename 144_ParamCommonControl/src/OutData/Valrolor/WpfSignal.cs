/*
 * Wraps an Algorithm.Signal for WPF binding, adding a checkbox state and a display name that raise
 * PropertyChanged when set. CreateWpfSignal builds one unchecked from a signal.
 */
using System.ComponentModel;

namespace ParamCommonControl.OutData.Valrolor
{
    internal class WpfSignal : INotifyPropertyChanged
    {
        public Algorithm.Signal m_Signal;
        private bool _IsChecked;
        public bool IsChecked 
        {
            get { return _IsChecked; }
            // Raises PropertyChanged on every set, even when the value is the same.
            set { _IsChecked = value; OnPropertyChanged("IsChecked"); }
        }

        private string _SignalName;
        public string SignalName
        {
            get { return _SignalName; }
            set { _SignalName = value; OnPropertyChanged("SignalName"); }
        }

        public static WpfSignal CreateWpfSignal(Algorithm.Signal signal)
        {
            WpfSignal wpfSignal = new WpfSignal();
            wpfSignal.m_Signal = signal;
            // The name is read once here, so SignalName does not follow later renames of the
            // signal.
            wpfSignal.SignalName = signal.GetName();
            wpfSignal.IsChecked = false;

            return wpfSignal;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

    }
}
