/*
 * Fits the X range to the exact extremes of the X data, without the 1.2 margin of the other
 * automatic mode. It runs them through CheckCoordMinMax and publishes them, and empty data gets a
 * fixed range of 0 to 1.
 */
using DisplayCommon;

namespace Display
{
    public class CalXCoordMinMax_XY_Auto_VA : CalXCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            int nCount = 0;
            double dbMin;
            double dbMax;

            // Missing line data or a missing scale leaves the previous range untouched.
            if (m_LineCoordData == null)
            {
                return;
            }

            if (m_Scale == null)
            {
                return;
            }
            nCount = m_LineCoordData.Length;

            // Empty data has no extremes, so 0 to 1 is published instead and the method stops.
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
            // The extremes come back maximum first. No widening or rounding follows, so data
            // spanning 3 to 7 shows as 3 to 7 unless CheckCoordMinMax changes it.
            m_LineCoordData.GetXDataMaxMin(out dbMax, out dbMin);

            DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);

            m_Scale.m_dbSingleMaxX = dbMax;
            m_Scale.m_dbSingleMinX = dbMin;

            SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);

            m_MiddleData.SetScaleDataXMinMax(m_Scale);
            return;
        }
    }
}
