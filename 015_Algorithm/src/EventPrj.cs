using System;

namespace Algorithm
{
    /// <summary>
    /// 工程中运行实例变化(新建、打开、删除、回放结束、存储停止等)事件的参数
    /// </summary>
    public class EventPrj : EventArgs
    {
        /// <summary>
        /// 发生变化的运行实例序列号
        /// </summary>
        public string m_strRunSerial;
        /// <summary>
        /// 存储是否自动停止
        /// </summary>
        public bool m_bAutoStop;

        public EventPrj(string runSerial, bool autoStop)
        {
            m_strRunSerial = runSerial;
            m_bAutoStop = autoStop;
        }
    }
}
