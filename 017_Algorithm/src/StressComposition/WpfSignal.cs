using System.ComponentModel;

namespace Algorithm.应力合成
{
    /// <summary>
    /// 应力合成窗口左右列表中的一项：包装一个信号并给出显示名
    /// </summary>
    public class WpfSignal : INotifyPropertyChanged
    {
        public Signal m_Signal;

        private string _SignalName;

        public WpfSignal(Signal signal)
        {
            m_Signal = signal;
            SignalName = signal != null ? signal.GetName() : "";
        }

        public static WpfSignal CreateWpfSignal(Signal signal)
        {
            return new WpfSignal(signal);
        }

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

        /// <summary>
        /// 列表不设 DisplayMemberPath 时显示信号名
        /// </summary>
        public override string ToString()
        {
            return SignalName;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
