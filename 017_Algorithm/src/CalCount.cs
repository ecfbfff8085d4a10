/*
 * Holds one processing result, a point count, start and end times and a peak-point list; Reset
 * restores the constructor's state.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    //定义方法处理结果类
    internal class CalCount
    {
        public int m_PointNum;
        public System.Int64 m_StartTime;
        public System.Int64 m_EndTime;
        public List<PeakValuePoint> lstPoint;

        /// <summary>
        /// 构造函数，类成员数据初始化。
        /// </summary>
        public CalCount()
        {
            m_PointNum = 0;
            m_StartTime = 0;
            m_EndTime = 0;

            lstPoint = new List<PeakValuePoint>();
        }

        /// <summary>
        /// 重置结果对象
        /// </summary>
        public void Reset()
        {
            m_PointNum = 0;
            m_StartTime = 0;
            m_EndTime = 0;

            // A new list replaces the old, so earlier references keep their points.
            lstPoint = new List<PeakValuePoint>();
        }
    }
}
