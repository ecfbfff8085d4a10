namespace Algorithm
{
    /// <summary>
    /// 触发算法信号发生改变事件的参数类
    /// </summary>
    public class SignalInfoChangeEventArgs : SignalEventArgs
    {
        /// <summary>
        /// The previous value (old name, serial number or unit); left null by the one-argument
        /// constructor.
        /// </summary>
        public string strData;

        public SignalInfoChangeEventArgs(Signal signal)
            : base(signal)
        {
        }

        public SignalInfoChangeEventArgs(Signal signal, string data)
            : base(signal)
        {
            strData = data;
        }
    }
}
