/*
 * Computes a linear X-axis ratio of pixels per data unit and stores it in the shared information
 * object. GetRatioX returns early if any input object or the scale list is missing or empty;
 * otherwise it passes the graph width, the scale's first and last values and a precision exponent
 * to GetPtPDistanceX.
 */
using System;
using System.Linq;

namespace Display
{
    public class CalCommonRatioX : CalRatioX
    {
        public CalCommonRatioX()
        {
        }

        public override void GetRatioX()
        {
            double dbMax, dbMin;
            int nPelsPointCount;

            if (m_LineArea == null)
            {
                return;
            }
            if (m_Information == null)
            {
                return;
            }

            if (m_PelsPosition == null)
            {
                return;
            }

            if (m_PelsPosition.m_aCoordScaleX == null)
            {
                return;
            }

            if ((nPelsPointCount = m_PelsPosition.m_aCoordScaleX.Count) == 0)
            {
                return;
            }

            dbMin = m_PelsPosition.m_aCoordScaleX[0];  // for X scale!
            dbMax = m_PelsPosition.m_aCoordScaleX[nPelsPointCount - 1];
            m_Information.m_dbSingleRatioX = GetPtPDistanceX(m_LineArea.GetGraphWidth(), dbMax, dbMin, m_Information.m_nSinglePrecisionLogX);
        }

        protected double GetPtPDistanceX(int nWidth, double dbMax, double dbMin, int nPrecision)
        {
            double dbRange;

            dbRange = dbMax - dbMin;

            double dbLstP0;

            dbLstP0 = Math.Pow(10.0, nPrecision);

            // A range whose size is below 10^nPrecision is raised to that floor so equal ends
            // never divide by zero; e.g. width 500, ends 3 and 3, precision -2 gives 500 / 0.01 =
            // 50000.
            if (Math.Abs(dbRange) < dbLstP0)
            {
                dbRange = dbLstP0;
            }
            double dbRatio;

            dbRatio = nWidth / dbRange;

            return dbRatio;
        }
    }
}
