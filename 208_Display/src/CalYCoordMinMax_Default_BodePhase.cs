/*
 * Sets a fixed Y range of 0 to 360 for a Bode phase plot, whatever the data holds. There is no
 * CheckCoordMinMax step.
 */
namespace Display
{
    public class CalYCoordMinMax_Default_BodePhase : CalYCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            double dbMinTmp = 0;
            double dbMaxTmp = 360;

            base.SetYCoordData(dbMinTmp, dbMaxTmp);
            m_Scale.m_dbSingleMinY = dbMinTmp;
            m_Scale.m_dbSingleMaxY = dbMaxTmp;

            m_MiddleData.SetScaleDataYMinMax(m_Scale);
        }

    }
}
