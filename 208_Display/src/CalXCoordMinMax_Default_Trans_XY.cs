/*
 * Builds an X range symmetric about zero from the configured maximum alone and divides it by the X
 * zoom factor. It then stores and publishes the range the same way the default X range does.
 */
using DisplayCommon;

namespace Display
{
    public class CalXCoordMinMax_Default_Trans_XY : CalXCoordMinMax
    {
        public override void CalCoordMinMax()
        {          
            double dbMax;
            double dbMin;

            dbMax = m_OriginDataCondition.m_XAxisDataCondition.m_dbMaxCoordValue;

            // A maximum of 10 gives a range of -10 to 10. The configured minimum is not read here.
            dbMin = -dbMax;

            dbMax /= m_Scale.m_fltSingleZoomX;
            dbMin /= m_Scale.m_fltSingleZoomX;
            
            DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);

            m_Scale.m_dbSingleMaxX = dbMax;
            m_Scale.m_dbSingleMinX = dbMin;

            SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);

            m_MiddleData.SetScaleDataXMinMax(m_Scale);

            return;
        }
    }
}
