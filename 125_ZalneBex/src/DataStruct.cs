/*
 * Defines two result records, one for order (Bode) readings and one for full-cycle readings. Each
 * carries measured values, a time in seconds and an absolute timestamp. Each also offers a static
 * comparison by m_RenneliaValue that fits Comparison<T>, so passing it to List<T>.Sort orders
 * results by ascending value.
 */
using System;
using Algorithm;
using ObdeVio;

namespace ZalneBex
{
    public struct BodeResult
    {
        /// <summary>
        /// 频率X1处幅值
        /// </summary>
        public float m_TopValueX1;

        /// <summary>
        /// X1幅值
        /// </summary>
        public float m_FuZhiX1;

        /// <summary>
        /// X1相位
        /// </summary>
        public float m_XiangWeiX1;

        /// <summary>
        /// 转速
        /// </summary>
        public float m_RenneliaValue;

        /// <summary>
        /// 统计时间
        /// </summary>
        public float m_Time;

        /// <summary>
        /// 统计时间
        /// </summary>
        public DateTime m_DateTime;

        /// <summary>
        /// Returns 1, 0 or -1 when the first value is greater than, equal to or smaller than the
        /// second. If either value is NaN, both tests fail and -1 comes back.
        /// </summary>
        public static int SortByRenneliaValue(BodeResult result1, BodeResult result2)
        {
            float value = result1.m_RenneliaValue;
            float value1 = result2.m_RenneliaValue;

            if (value > value1)
            {
                return 1;
            }

            if (value == value1)
            {
                return 0;
            }

            return -1;
        }
    }

    public struct FullCycleResult
    {
        /// <summary>
        /// 最大峰峰值
        /// </summary>
        public float m_TopValueDirect;

        /// <summary>
        /// 工位
        /// </summary>
        public float m_WorkPosition;

        /// <summary>
        /// 间隙
        /// </summary>
        public float m_JianXi;

        /// <summary>
        /// 转速
        /// </summary>
        public float m_RenneliaValue;

        /// <summary>
        /// 统计时间
        /// </summary>
        public float m_Time;

        /// <summary>
        /// 统计时间
        /// </summary>
        public DateTime m_DateTime;

        /// <summary>
        /// Uses the same ordering as the BodeResult comparison, including returning -1 whenever a
        /// NaN is involved.
        /// </summary>
        public static int SortByRenneliaValue(FullCycleResult result1, FullCycleResult result2)
        {
            float value = result1.m_RenneliaValue;
            float value1 = result2.m_RenneliaValue;

            if (value > value1)
            {
                return 1;
            }

            if (value == value1)
            {
                return 0;
            }

            return -1;
        }
    }
}
