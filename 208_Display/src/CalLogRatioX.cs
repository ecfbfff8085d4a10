/*
 * Computes a logarithmic X-axis ratio, pixels per decade, and stores it in the shared information
 * object. GetRatioX uses the same early returns as the linear version and takes the range from the
 * first and last scale entries.
 */
using System;
using System.Linq;

namespace Display
{
    public class CalLogRatioX : CalRatioX
    {
        public CalLogRatioX()
        {
        }

        public override void GetRatioX()
        {
            int nPelsPointCount;
            double dbMax, dbMin;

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
            double dbLstP0, dbMax1, dbMin1;
            dbLstP0 = Math.Pow(10.0, nPrecision);
            dbMin1 = dbMin;
            // The minimum is floored at 10^nPrecision so the logarithm stays defined; a zero or
            // negative start would otherwise make the ratio infinite or NaN.
            if (dbMin1 < dbLstP0)
            {
                dbMin1 = dbLstP0;
            }
            dbMax1 = dbMax;
            // A maximum not above the minimum is replaced by ten times it, so the width spans one
            // decade; e.g. width 600 with ends 10 and 1000 gives 600 / log10(100) = 300.
            if (dbMax1 <= dbMin1)
            {
                dbMax1 = dbMin1 * 10;
            }
            double dbRatio;
            dbRatio = nWidth / (Math.Log10(dbMax1 / dbMin1));

            return dbRatio;
        }

    }
}
