/*
 * Filters signals by measuring-point position. A helper splits the signal's detail text, and the
 * signal matches when the split succeeds and its position part equals the value set through
 * SetParam.
 */
using System;
using Algorithm;

namespace GalnoDor
{
    /// <summary>
    /// 测点位置过滤器
    /// </summary>
    class PointPositionFilter : BaseFilter
    {
        /// <summary>
        /// 测点位置
        /// </summary>
        private String m_PointPosition = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public PointPositionFilter()
        {
        }

        /// <summary>
        /// 过滤器类型
        /// </summary>
        public override FilterType FilterType
        {
            get { return FilterType.PointPosition; }
        }

        /// <summary>
        /// 子过滤器名字
        /// </summary>
        public override String SubFilterName
        {
            get { return m_PointPosition; }
        }

        /// <summary>
        /// 判断是否符合过滤器的条件
        /// </summary>
        /// <param name="signal">信号</param>
        /// <returns>符合条件返回true，否则返回false</returns>
        public override Boolean IsFeach(Algorithm.Signal signal)
        {
            String pointPosition;
            String remainder;
            // A signal whose detail cannot be split never matches, and the remainder output is
            // ignored.
            return MSOffice.MeasureTempChanInfo.CheckIsCanSplit(signal.GetSignalDetail(), out pointPosition, out remainder)
                && pointPosition == m_PointPosition;
        }

        /// <summary>
        /// 设置过滤的相关参数
        /// </summary>
        /// <param name="obj">过滤的相关参数</param>
        public override void SetParam(object obj)
        {
            // obj must be a string or null; other types make the cast throw.
            m_PointPosition = (String)obj;
        }
    }
}
