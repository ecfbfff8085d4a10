/*
 * Event arguments that carry the signal whose data changed to handlers; the constructor stores it
 * unchecked.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 触发算法信号发生改变事件的参数类
    /// </summary>
    public class DataChangedEventArgs : EventArgs
    {
        public Signal datachangesignal;
        public DataChangedEventArgs(Signal signal)
        {
            this.datachangesignal = signal;
        }
    }
}
