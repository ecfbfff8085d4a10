/*
 * Derives the X range from the configured minimum and maximum coordinate values divided by the X
 * zoom factor. It then stores the range in m_Scale and passes it on through SetCoordXData and
 * m_MiddleData.
 */
using DisplayCommon;

namespace Display
{
    public class CalXCoordMinMax_Default : CalXCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            double dbMax;
            double dbMin;

            dbMax = m_OriginDataCondition.m_XAxisDataCondition.m_dbMaxCoordValue;
            dbMin = m_OriginDataCondition.m_XAxisDataCondition.m_dbMinCoordValue;

            // A zoom of 2 turns limits of 0 to 100 into 0 to 50.
            dbMax /= m_Scale.m_fltSingleZoomX;
            dbMin /= m_Scale.m_fltSingleZoomX;

            DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);

            m_Scale.m_dbSingleMaxX = dbMax;
            m_Scale.m_dbSingleMinX = dbMin;

            SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);
            m_MiddleData.SetScaleDataXMinMax(m_Scale);
        }
    }
}
