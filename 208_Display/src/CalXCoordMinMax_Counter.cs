/*
 * Derives the pulse chart's X range in samples from the visible time window and sample frequency.
 * It then stores the offset first X value and publishes the range.
 */
using System.Windows;

namespace Display
{
    /// <summary>
    /// 求 脉冲图 X轴 最值
    /// </summary>
    public class CalXCoordMinMax_Counter : CalXCoordMinMax
    {
        /// <summary>
        /// 求X坐标轴最大、最小值
        /// </summary>
        public override void CalCoordMinMax()
        {
            if ((null == m_Scale) || (null == m_LineCoordData))
            {
                return;
            }

            // Start time becomes a 1-based sample index: a 2 s start at 100 Hz gives 201.
            m_Scale.m_dbSingleMinX = m_LineCoordData.m_Position.ScreenStartTime * m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq + 1;
            // The span adds ScreenTime samples: 0.5 s at 100 Hz gives a maximum of 251.
            m_Scale.m_dbSingleMaxX = m_Scale.m_dbSingleMinX + m_LineCoordData.m_Position.ScreenTime * m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;

            m_LineCoordData.m_dbXFirstData = m_LineCoordData.ProcessOffset(m_Scale.m_dbSingleMinX);
            SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);
            m_MiddleData.SetScaleDataXMinMax(m_Scale);
        }
    }
}
