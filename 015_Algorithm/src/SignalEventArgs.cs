/*
 * Base event arguments carrying a changed signal; SignalInfoChangeEventArgs extends them with a
 * previous string value.
 */
namespace Algorithm
{
    /// <summary>
    /// 基类触发算法信号发生改变事件的参数类
    /// </summary>
    public class SignalEventArgs : System.EventArgs
    {
        public Signal datachangesignal;

        public SignalEventArgs(Signal signal)
        {
            this.datachangesignal = signal;
        }
    }
}
