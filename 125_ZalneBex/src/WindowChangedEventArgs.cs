using Algorithm;

namespace ZalneBex
{
    /// <summary>
    /// 触发时域信号的窗(类型或宽度)改变
    /// </summary>
    public class WindowChangedEventArgs : SignalEventArgs
    {
        public WindowChangedEventArgs(Signal signal)
            : base(signal)
        {
        }
    }
}
