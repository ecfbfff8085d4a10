using System;

namespace Algorithm
{
    /// <summary>
    /// 信号信息
    /// </summary>
    public struct SIGNAL_INFO
    {
        /// <summary>
        /// 通道ID
        /// </summary>
        public Int32 m_nID;
        /// <summary>
        /// 通道名称
        /// </summary>
        public String m_strName;
    }

    /// <summary>
    /// 单个源信号信息
    /// </summary>
    public struct SourceInfo
    {
        /// <summary>
        /// 信号
        /// </summary>
        public Signal m_Signal;
        /// <summary>
        /// 循环缓冲区
        /// </summary>
        public CycleBuffer m_CycleBuffer;
    }
}
