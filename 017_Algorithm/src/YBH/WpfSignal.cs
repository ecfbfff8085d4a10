using System.ComponentModel;
using ObdeVio;

namespace Algorithm.YBH
{
    /// <summary>
    /// 应变花表格中可选的一个信号：包装信号并给出显示名；信号为空表示不连接
    /// </summary>
    public class WpfSignal : INotifyPropertyChanged
    {
        private string _SignalName;

        public WpfSignal(Signal signal)
        {
            Signal = signal;
            SignalName = GetSignalName(signal);
        }

        public Signal Signal { get; private set; }

        /// <summary>连到算法输入端的信号(即所包装的信号)</summary>
        public Signal SignalOutSignal
        {
            get { return Signal; }
        }

        /// <summary>是否包装了一个信号</summary>
        public bool IsRightSignal
        {
            get { return Signal != null; }
        }

        public string SignalName
        {
            get { return _SignalName; }
            set
            {
                _SignalName = value;
                OnPropertyChanged("SignalName");
            }
        }

        /// <summary>
        /// 信号名；空信号取多语言文字 5640(与积分窗口的空项相同)
        /// </summary>
        public static string GetSignalName(Signal signal)
        {
            return signal != null ? signal.GetName() : MultiLanguage.GetText(5640);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// 应变片一格中已选的信号
    /// </summary>
    public class WpfSelectedSignal : WpfSignal
    {
        public WpfSelectedSignal(Signal signal)
            : base(signal)
        {
        }

        /// <summary>
        /// 已选了信号的格才能编辑(改选或取消)
        /// </summary>
        public bool GetIsCanEdit()
        {
            return IsRightSignal;
        }
    }
}
