/*
 * Maps an x-axis range entered as sample numbers onto the chart's time window, or adopts a window
 * chosen in a preview event. Both paths write ScreenStartTime and ScreenTime into the shared
 * m_Position. Only the typed-range path then calls ResetChartMinMax with the new bounds.
 */
using System;
using Display;
using Algorithm;

namespace Display
{
    // 时钟数据,几何坐标轴的一种
    public class PrcCoordEdit_Clock : ProcessCoordEdit
    {
        public override bool EditXCoordMaxMin(double dbMax, double dbMin)
        {
            // Subtracts one from each bound and then divides by the sample frequency, so dbMin 1
            // and dbMax 1001 at 1000 become 0 and 1.0.
            dbMin--;
            dbMax--;
            double dbSamFreq = m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
            dbMin =  dbMin / dbSamFreq ;
            dbMax = dbMax / dbSamFreq;

            // These checks run on the converted values, so an input of sample 0 fails here because
            // it becomes -1 divided by the frequency, which is negative at any positive frequency.
            if (dbMax < 0)
                return false;
            if (dbMin < 0)
                return false;
            if (Math.Abs(dbMax - dbMin) < 0.0000000001)
                return false;
            if (dbMin > dbMax)
                return false;

            m_OriginDataCondition.m_Position.ScreenStartTime = dbMin;
            m_OriginDataCondition.m_Position.ScreenTime = dbMax - dbMin;
            if (m_OriginDataCondition.m_Position.ScreenTime <= 0)
            {
                m_OriginDataCondition.m_Position.ScreenTime = 0.1;
            }

            ResetChartMinMax(m_OriginDataCondition.m_Position.ScreenStartTime, m_OriginDataCondition.m_Position.ScreenEndTime);
            return true;
        }

        public override bool ProcessEventEditXCoordMaxMin(ChatMaxMinEventArgs e)
        {
            // If the preview event matches the current start, end and block index, the state is
            // left untouched and false is returned.
            if (m_OriginDataCondition.m_Position.ScreenStartTime == e.m_PreviewInfo.StartTime
                && m_OriginDataCondition.m_Position.ScreenStartTime + m_OriginDataCondition.m_Position.ScreenTime == e.m_PreviewInfo.EndTime)
            {
                // 上次处于预览方式，并且是预览区域，则返回
                if (m_OriginDataCondition.m_Position.BlockIndex == e.m_PreviewInfo.InstantIndex)
                {
                    return false;
                }
            }

            m_OriginDataCondition.m_Position.BlockIndex = e.m_PreviewInfo.InstantIndex;
            m_OriginDataCondition.m_Position.ScreenStartTime = e.m_PreviewInfo.StartTime;
            m_OriginDataCondition.m_Position.ScreenTime = e.m_PreviewInfo.EndTime - e.m_PreviewInfo.StartTime;

            // A preview whose end is not after its start still gets a 0.1 span instead of a zero
            // or negative one.
            if (m_OriginDataCondition.m_Position.ScreenTime <= 0)
            {
                m_OriginDataCondition.m_Position.ScreenTime = 0.1;
            }

            return true;
        }
    }
}
