/*
 * A binding wrapper around a Signal for list views. It holds the signal, its display name and a
 * check state, and it raises PropertyChanged on every set of IsChecked or SignalName, even when
 * the value is unchanged. CreateWpfSignal builds an unchecked entry named after the signal.
 */
using System.ComponentModel;

using PreviewControl;
using Algorithm;

namespace CommonReport.RainFlow
{
    class WpfSignal : INotifyPropertyChanged
    {
        public Signal m_Signal;

        private bool _IsChecked;
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                // No equality check is made, so every assignment notifies the view.
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        private string _SignalName;
        public string SignalName
        {
            get
            {
                return _SignalName;
            }
            set
            {
                _SignalName = value;
                OnPropertyChanged("SignalName");
            }
        }

        #region Interface
        public static WpfSignal CreateWpfSignal(Signal signal)
        {
            // The signal's GetName is called here, so a null signal cannot be passed.
            return new WpfSignal()
            {
                m_Signal = signal,
                SignalName = signal.GetName(),
                IsChecked = false
            };
        }
        #endregion

        #region INotifyPropertyChanged
        // 必须定义的事件
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
