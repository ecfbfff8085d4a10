namespace Algorithm
{
    /// <summary>
    /// 触发算法信号发生改变事件的参数类
    /// </summary>
    public class SignalInfoChangeEventArgs : SignalEventArgs
    {
        /// <summary>
        /// Left null by the constructor; callers set it after creation.
        /// </summary>
        public string strData;

        public SignalInfoChangeEventArgs(Signal signal)
            : base(signal)
        {
        }
    }
}
