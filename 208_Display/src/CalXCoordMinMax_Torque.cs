

/*
 * Gives the torque chart's X range in degrees when X is counter-based, converting visible pulse
 * positions to angles. Any other X calculation type falls back to the time-based parent.
 */
namespace Display
{
    /// <summary>
    /// 求 扭矩图 X轴 最值
    /// </summary>
    public class CalXCoordMinMax_Torque : CalXCoordMinMax_Time
    {
        public override void CalCoordMinMax()
        {
            if ((null == m_Scale) || (null == m_LineCoordData))
            {
                return;
            }

            // Only counter mode uses angle units; every other type defers to CalXCoordMinMax_Time.
            if (CAL_TYPE_X.CAL_TYPE_X_COUNTER == m_Condition.m_nXCalType)
            {
                //x轴单位度
                m_Scale.m_dbSingleMinX = m_LineCoordData.m_Position.ScreenStartPos * 360f / m_Condition.m_nPulse;
                // Each pulse spans 360/m_nPulse degrees: start 100, count 50 and 360 pulses give
                // 100 to 150 degrees.
                m_Scale.m_dbSingleMaxX = (m_LineCoordData.m_Position.ScreenStartPos + m_LineCoordData.m_Position.ScreenDataCount) * 360f / m_Condition.m_nPulse;
                // The first X value is fixed at zero here instead of coming from ProcessOffset.
                m_LineCoordData.m_dbXFirstData = 0;
                {
                    if (null != m_Scale)
                    {
                        SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);
                    }
                    m_MiddleData.SetScaleDataXMinMax(m_Scale);
                }
            }
            else
            {
                base.CalCoordMinMax();
            }
        }
    }
}
