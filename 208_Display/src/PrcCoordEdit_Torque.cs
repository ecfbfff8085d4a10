/*
 * Extends the time-axis editor. When m_Condition selects degree mode, the typed x bounds are
 * converted before the same validation and storage steps run. Preview events go through the
 * inherited handler unchanged.
 */
using System;
using Display;
using Algorithm;

namespace Display
{
    // 扭矩坐标轴处理
    public class PrcCoordEdit_Torque: PrcCoordEdit_Time
    {
        /// <summary>
        /// Must be assigned before EditXCoordMaxMin runs, because every call reads it.
        /// </summary>
        public Condition m_Condition;

        public override bool EditXCoordMaxMin(double dbMax, double dbMin)
        {
            if (m_Condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_DEG)
            {
                // Divides by 360 over the pulse count, times the sample frequency. With 360 pulses
                // at 1000 the divisor is 1000, so 720 becomes 0.72.
                dbMax = dbMax / (360f / m_Condition.m_nPulse * m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq);
                dbMin = dbMin / (360f / m_Condition.m_nPulse * m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq);
            }

            // In any other mode, the bounds reach these checks unconverted.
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
    }
}
