/*
 * Finds the smallest positive value in m_LineCoordData.m_aYLineCoordData, or uses a hundredth of
 * m_dbSingleMaxY when there are no values. It clamps that minimum to at least 1e-10 and stores
 * DisplayCommon.GetScaleEntries of it, capped at -3, in m_Information.m_nSinglePrecisionLogY.
 */
#define DEBUG
#define TRACE

using System;

namespace Display
{
    /// <summary>
    /// 计算Y轴数据精度
    /// </summary>
    public class CalPrecisionLogY
    {
        /// <summary>
        /// /信息共享区类
        /// </summary>
        public Information m_Information;
        /// <summary>
        /// 真实坐标数据
        /// </summary>
        public Scale m_Scale;
        /// <summary>
        /// 线坐标数据类，共享类
        /// </summary>
        public LineCoordData m_LineCoordData;
        /// <summary>
        /// 计算精度
        /// </summary>
        public virtual void CalPrecLogY()
        {
            int nSingleCount;
            double dbSingleMinY;
            int nIndex;
            if (m_Information == null)
            {
                return;
            }
            if (m_LineCoordData == null)
            {
                return;
            }
            nSingleCount = m_LineCoordData.Length;
            // The search starts from the absolute top of the scale, so a value replaces it only
            // when smaller, and values at or below zero are skipped.
            dbSingleMinY = Math.Abs(m_Scale.m_dbSingleMaxY);
            if (nSingleCount > 0)
            {
                for (nIndex = 0; nIndex < nSingleCount; nIndex++)
                {
                    if (m_LineCoordData.m_aYLineCoordData[nIndex] <= 0)
                    {
                        continue;
                    }
                    if (m_LineCoordData.m_aYLineCoordData[nIndex] < dbSingleMinY)
                    {
                        dbSingleMinY = m_LineCoordData.m_aYLineCoordData[nIndex];
                    }
                }
            }
            else
            {
                dbSingleMinY = m_Scale.m_dbSingleMaxY / 100.0;
            }

            // The floor keeps zero or negative fallbacks, such as a maximum of 0 giving 0/100,
            // from reaching GetScaleEntries.
            if (dbSingleMinY < Math.Pow(10, -10))
            {
                dbSingleMinY = Math.Pow(10, -10);
            }

            m_Information.m_nSinglePrecisionLogY = DisplayCommon.GetScaleEntries(dbSingleMinY);
            // The stored value never exceeds -3: a computed -1 becomes -3, while -5 stays -5.
            if (m_Information.m_nSinglePrecisionLogY > -3)
            {
                m_Information.m_nSinglePrecisionLogY = -3;
            }
        }
    }
}
