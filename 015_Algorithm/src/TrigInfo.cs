using System;

namespace Algorithm
{
    /// <summary>
    /// 信号触发参数类
    /// </summary>
    public class TrigInfo
    {
        /// <summary>
        /// 小值触发方式
        /// </summary>
        public const Int32 TRIG_TYPE_LOW = 0;

        /// <summary>
        /// 大值触发方式
        /// </summary>
        public const Int32 TRIG_TYPE_HIGH = 1;

        /// <summary>
        /// 区间内触发
        /// </summary>
        public const Int32 TRIG_TYPE_WINDOWIN = 2;

        /// <summary>
        /// 区间外触发
        /// </summary>
        public const Int32 TRIG_TYPE_WINDOWOUT = 3;
        /// <summary>
        /// Holds one of the TRIG_TYPE constants, 0 to 3, though nothing here enforces that range.
        /// </summary>
        public int m_TrigType;
        /// <summary>
        /// The window types use both the minimum and the maximum; the low and high types presumably
        /// use one of them.
        /// </summary>
        public float m_MinTrigValue;
        public float m_MaxTrigValue;
        public bool m_DealExceptData;
    }
}
