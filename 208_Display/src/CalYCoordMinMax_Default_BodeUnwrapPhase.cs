/*
 * Sets a fixed Y range of -360 to 720 for an unwrapped Bode phase plot. The data is not used and
 * CheckCoordMinMax is not called.
 */
namespace Display
{
    public class CalYCoordMinMax_Default_BodeUnwrapPhase : CalYCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            double dbMinTmp = -360;
            double dbMaxTmp = 720;

            base.SetYCoordData(dbMinTmp, dbMaxTmp);
            m_Scale.m_dbSingleMinY = dbMinTmp;
            m_Scale.m_dbSingleMaxY = dbMaxTmp;

            m_MiddleData.SetScaleDataYMinMax(m_Scale);
        }
            

    }
}
