/*
 * Sets the X range to the screen time window, as the plain time range does. When m_bShowTrigZero
 * is set, it shifts both ends down by the delay count times m_dbDelta, then records the first X
 * value and publishes the range.
 */
using DisplayCommon;

namespace Display
{
    public class CalXCoordMinMax_TimeTrig : CalXCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            double dbTmpValue;

            if (m_Scale == null)
            {
                return;
            }

            if (m_LineCoordData == null)
            {
                return;
            }

            m_Scale.m_dbSingleMinX = m_LineCoordData.m_Position.ScreenStartTime;

            m_Scale.m_dbSingleMaxX = m_Scale.m_dbSingleMinX + m_LineCoordData.m_Position.ScreenTime;

            // The delay in X units is the delay count times m_dbDelta. For example, 100 counts at
            // 0.001 give 0.1.
            dbTmpValue = m_LineCoordData.m_Position.GetDelayCount() * m_LineCoordData.m_dbDelta;

            // With that delay, a window of 0 to 1 becomes -0.1 to 0.9. Otherwise the window stays
            // unshifted.
            if (m_MiddleData.m_bShowTrigZero)
            {
                m_Scale.m_dbSingleMinX -= dbTmpValue;
                m_Scale.m_dbSingleMaxX -= dbTmpValue;
            }

            // The first X value is taken after the shift so that it follows the published minimum.
            m_LineCoordData.m_dbXFirstData = m_LineCoordData.ProcessOffset(m_Scale.m_dbSingleMinX);

            SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);

            m_MiddleData.SetScaleDataXMinMax(m_Scale);
        }
    }
}
