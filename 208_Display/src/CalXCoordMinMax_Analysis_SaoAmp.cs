/*
 * Sets the X range straight from the condition's m_fltStartSaoAmp and m_fltEndSaoAmp, without
 * reading the line data's values, then forwards it to the coordinate and middle data.
 */
namespace Display
{
    public class CalXCoordMinMax_Analysis_SaoAmp : CalXCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            if (m_Scale == null || m_LineCoordData == null)
            {
                return;
            }

            m_Scale.m_dbSingleMinX = m_Condition.m_fltStartSaoAmp;
            m_Scale.m_dbSingleMaxX = m_Condition.m_fltEndSaoAmp;

            SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);
            m_MiddleData.SetScaleDataXMinMax(m_Scale);

        }
    }
}
