/*
 * Sets the time window shown on a triggered-sampling chart, either from a preview selection event
 * or from explicit max and min values. Both paths write the start time and span into the shared
 * position of m_OriginDataCondition, and the explicit path also clamps the range and refreshes the
 * chart.
 */
namespace Display
{
    public class PrcCoordEdit_Time_Trig : ProcessCoordEdit
    {
        public MiddleData m_MiddleData; // 类中间数据
        /// <summary>
        /// 编辑某个数据块的横坐标的起始结束的值
        /// </summary>
        public override bool ProcessEventEditXCoordMaxMin(ChatMaxMinEventArgs e)
        {
            // Returns false when the selection already matches the current window and block, so
            // callers can skip a redraw.
            if ((m_OriginDataCondition.m_Position.ScreenStartTime == e.m_PreviewInfo.StartTime)
                && (m_OriginDataCondition.m_Position.ScreenStartTime + m_OriginDataCondition.m_Position.ScreenTime == e.m_PreviewInfo.EndTime)
                && (m_OriginDataCondition.m_Position.BlockIndex == e.m_PreviewInfo.InstantIndex))
            {
                return false;
            }
            m_OriginDataCondition.m_Position.BlockIndex = e.m_PreviewInfo.InstantIndex;
            m_OriginDataCondition.m_Position.ScreenStartTime = e.m_PreviewInfo.StartTime;
            m_OriginDataCondition.m_Position.ScreenTime = e.m_PreviewInfo.EndTime - e.m_PreviewInfo.StartTime;
            // An end at or before the start would give a zero or negative span, so a 0.1 width is
            // used instead.
            if (m_OriginDataCondition.m_Position.ScreenTime <= 0)
            {
                m_OriginDataCondition.m_Position.ScreenTime = 0.1;
            }
            return true;
        }

        public override bool EditXCoordMaxMin(double dbMax, double dbMin)
        {
            if (m_OriginDataCondition == null)
            {
                return false;
            }
            if ((m_MiddleData.m_bShowTrigZero == true) && (m_OriginDataCondition.m_YAxisDataCondition.m_bContinueSample == false))
            {
                //窗口显示延迟量
                double dbDelay = m_LineCoordData.m_dbDelta * m_OriginDataCondition.m_Position.GetDelayCount();
                dbMax = dbMax + dbDelay;
                dbMin = dbMin + dbDelay;
            }
            double fltSampleFreq = m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
            long i64Num = m_OriginDataCondition.m_Position.BlockMaxShowSize - 1;
            // For example, a block of 1001 points at 1000 Hz allows at most 1.0.
            double dbMaxAllow = i64Num / fltSampleFreq;
            if (dbMax > dbMaxAllow)
            {
                dbMax = dbMaxAllow;
            }
            // An empty or inverted range restarts at zero.
            if (dbMin >= dbMax)
            {
                dbMin = 0;
            }
            // A negative max falls back to the full allowed span.
            if (dbMax < 0)
            {
                dbMax = dbMaxAllow;
            }
            m_OriginDataCondition.m_Position.ScreenStartTime = dbMin;
            m_OriginDataCondition.m_Position.ScreenTime = dbMax - dbMin;
            ResetChartMinMax(m_OriginDataCondition.m_Position.ScreenStartTime, m_OriginDataCondition.m_Position.ScreenEndTime);
            return true;
        }
    }
}
