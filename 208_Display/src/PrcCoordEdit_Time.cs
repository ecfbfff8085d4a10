/*
 * Applies a new x-axis time range to the shared m_Position and resets the chart bounds, or adopts
 * a range and block index from a preview event. Unlike the clock variant, typed bounds are stored
 * without conversion. The torque variant derives from this class and reuses its event handler.
 */
using System;
using Display;
using Algorithm;

namespace Display
{
    // 时间坐标轴处理
    public class PrcCoordEdit_Time: ProcessCoordEdit
    {
        public override bool EditXCoordMaxMin(double dbMax, double dbMin)
        {
            // 有效性判断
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

            // ResetChartMinMax receives the new start and end only after both fields are stored.
            ResetChartMinMax(m_OriginDataCondition.m_Position.ScreenStartTime, m_OriginDataCondition.m_Position.ScreenEndTime);
            return true;
        }

        public override bool ProcessEventEditXCoordMaxMin(ChatMaxMinEventArgs e)
        {
            // The current end is rebuilt as start plus span so it can be compared with the
            // preview's end.
            if (m_OriginDataCondition.m_Position.ScreenStartTime == e.m_PreviewInfo.StartTime
                && m_OriginDataCondition.m_Position.ScreenStartTime + m_OriginDataCondition.m_Position.ScreenTime == e.m_PreviewInfo.EndTime)
            {
                // 上次处于预览方式，并且是预览区域，则返回
                if (m_OriginDataCondition.m_Position.BlockIndex == e.m_PreviewInfo.InstantIndex)
                {
                    return false;
                }
            }

            // This event path stores the window and block index and returns true, but it does not
            // call ResetChartMinMax.
            m_OriginDataCondition.m_Position.BlockIndex = e.m_PreviewInfo.InstantIndex;
            m_OriginDataCondition.m_Position.ScreenStartTime = e.m_PreviewInfo.StartTime;
            m_OriginDataCondition.m_Position.ScreenTime = e.m_PreviewInfo.EndTime - e.m_PreviewInfo.StartTime;

            if (m_OriginDataCondition.m_Position.ScreenTime <= 0)
            {
                m_OriginDataCondition.m_Position.ScreenTime = 0.1;
            }

            return true;
        }
    }
}
