/*
 * Sets the X range to the current screen time window, from the screen start time across the screen
 * time span. It then records the first X value obtained through ProcessOffset and publishes the
 * range.
 */
using DisplayCommon;

namespace Display
{
    public class CalXCoordMinMax_Time : CalXCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            // Without a scale or line data, nothing is updated.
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

            m_LineCoordData.m_dbXFirstData = m_LineCoordData.ProcessOffset(m_Scale.m_dbSingleMinX);

            SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);
            
            m_MiddleData.SetScaleDataXMinMax(m_Scale);
  
            return;
        }
    }
}
