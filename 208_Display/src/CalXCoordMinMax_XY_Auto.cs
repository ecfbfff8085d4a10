/*
 * Fits the X range to the data. It reads the extremes of the X data, widens them outward by a
 * factor of 1.2, runs them through CheckCoordMinMax and GetAutoMaxMinScale, and publishes the
 * result. An empty data set gets a fixed range of 0 to 1.
 */
using DisplayCommon;

namespace Display
{
    public class CalXCoordMinMax_XY_Auto : CalXCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            int nCount = 0;
            double dbMin;
            double dbMax;

            if (m_LineCoordData == null)
            {
                return;
            }

            if (m_Scale == null)
            {
                return;
            }

            nCount = m_LineCoordData.Length;

            // With no points there are no extremes to read, so a default of 0 to 1 is published
            // and the method returns early.
            if (nCount == 0)
            {
                m_Scale.m_dbSingleMaxX = 1;
                m_Scale.m_dbSingleMinX = 0;
                SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);
                m_MiddleData.SetScaleDataXMinMax(m_Scale);
                return;
            }

            dbMax = 0;
            dbMin = 0;
            // The out arguments come back maximum first and minimum second.
            m_LineCoordData.GetXDataMaxMin(out dbMax, out dbMin);

            // Choosing between multiplying and dividing by the sign always raises a nonzero
            // maximum. For example, 10 becomes 12 and -10 becomes about -8.33.
            if (dbMax >= 0)
            {
                dbMax *= 1.2;
            }
            else
            {
                dbMax /= 1.2;
            }

            // Likewise, a nonzero minimum is lowered: 5 becomes about 4.17 and -5 becomes -6. Zero
            // stays zero.
            if (dbMin >= 0)
            {
                dbMin /= 1.2;
            }
            else
            {
                dbMin *= 1.2;
            }

            DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);
            DisplayCommon.GetAutoMaxMinScale(ref dbMin, ref dbMax);

            m_Scale.m_dbSingleMaxX = dbMax;

            m_Scale.m_dbSingleMinX = dbMin;
            SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);

            m_MiddleData.SetScaleDataXMinMax(m_Scale);
            return;
        }
    }
}
