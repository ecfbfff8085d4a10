using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Algorithm
{
    /// <summary>
    /// 扫频计算需要的参数
    /// </summary>
    public struct SwepCalParam
    {
        /// <summary>
        /// 扫频计算源信号
        /// </summary>
        public Signal m_sourceSignal;
        
        /// <summary>
        /// 当前窗口号
        /// </summary>
        public Int32 m_index;

        /// <summary>
        /// 异步时间
        /// </summary>
        public List<DATAPOS> m_SyncPos;

        /// <summary>
        /// 是否连续
        /// </summary>
        public bool m_isCoinutinue;

        /// <summary>
        /// 工频值
        /// </summary>
        public float m_renneliaValue;

        /// <summary>
        /// List of rennelia values alongside the single m_renneliaValue. Being a struct, copies share the
        /// same list and signal references.
        /// </summary>
        public List<float> m_listRenneliaValue;
    }
}
