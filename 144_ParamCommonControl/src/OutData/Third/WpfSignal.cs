/*
 * Wraps a Signal for data binding and raises PropertyChanged whenever IsChecked or SignalName is
 * set. CreateWpfSignal builds an unchecked wrapper named after the signal. A null signal yields a
 * wrapper whose name comes from MultiLanguage.GetText and whose IsAllCheckBox is true.
 */
using Algorithm;
using System.ComponentModel;
using ObdeVio;

namespace ParamCommonControl.OutData.Third
{
    /// <summary>
    /// 新的信号类
    /// </summary>
    class WpfSignal : INotifyPropertyChanged
    {
        /// <summary>
        /// Null marks the entry built without a signal; IsAllCheckBox reads this.
        /// </summary>
        public Signal m_Signal;
        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; OnPropertyChanged("IsChecked"); }
        }
        private string _SignalName;
        public string SignalName
        {
            get { return _SignalName; }
            set { _SignalName = value; OnPropertyChanged("SignalName"); }
        }
        /// <summary>
        /// 根据信号对象得到新的信号对象
        /// </summary>
        public static WpfSignal CreateWpfSignal(Signal signal)
        {
            WpfSignal pWpfSignal = new WpfSignal();
            pWpfSignal.m_Signal = signal;
            // The name is set through the property, so the change event fires, but no handler can
            // be attached to the new object yet.
            pWpfSignal.SignalName = signal == null ? MultiLanguage.GetText(25835) : signal.GetName();
            pWpfSignal.IsChecked = false;
            return pWpfSignal;
        }

        public bool IsAllCheckBox
        {
            get
            {
                return this.m_Signal == null;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

    }
}
