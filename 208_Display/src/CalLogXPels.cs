/*
 * Converts between data values and horizontal pixels on a base-10 logarithmic X axis. Both
 * directions first raise the axis minimum to at least 10 to the power of the configured log
 * precision, so the logarithm never works from zero or from anything below that floor.
 * Pixel-to-data lookup turns the offset from the graph's left edge back into a value with a power
 * of ten, then asks the coordinate data for the nearest stored point.
 */
using System;

namespace Display
{
    public class CalLogXPels : CalXPels
    {
        public override long GetDataPositionFromPels(int nXPels, int nYPels)
        {
            if (m_LineArea == null)
                return 0;

            if (m_Information == null)
                return 0;

            if (m_LineCoordData == null || m_LineCoordData.Length == 0)
                return 0;

            double dbXMin = m_Scale.m_dbSingleMinX;

            double dbAxisLimitLoc = Math.Pow(10, m_Information.m_nSinglePrecisionLogX);

            if (dbXMin < dbAxisLimitLoc)
            {
                dbXMin = dbAxisLimitLoc;
            }

            int nAxisLeft = m_LineArea.GetFGraphLeft();

            // This inverts the log mapping: with minimum 1, ratio 100 and a click 200 pixels right
            // of the left edge, the value is 1 × 10^2 = 100.
            double dbData = dbXMin * Math.Pow(10, ((nXPels - nAxisLeft) / m_Information.m_dbSingleRatioX));

            long nPos = m_LineCoordData.GetLogNearPos(dbData);

            return nPos;
        }

        public override int GetXAxisScreenPosition(double dbXValue)
        {
            if (m_LineArea == null)
                return 0;

            if (m_Information == null)
                return 0;

            double m_dbMinX = m_Scale.m_dbSingleMinX;
            double dbAxisLimitLoc;
            int nScreenPos1;

            dbAxisLimitLoc = Math.Pow(10, m_Information.m_nSinglePrecisionLogX);

            if (m_dbMinX < dbAxisLimitLoc)
                m_dbMinX = dbAxisLimitLoc;

            double dbLimitLoc = dbXValue;

            if (dbLimitLoc < dbAxisLimitLoc)
                dbLimitLoc = dbAxisLimitLoc;

            nScreenPos1 = GetLogScreenPosition(m_LineArea.GetFGraphLeft(), dbLimitLoc, m_Information.m_dbSingleRatioX, m_dbMinX);

            base.ModifyXBoundary(ref nScreenPos1);

            return nScreenPos1;
        }

        private int GetLogScreenPosition(long nStartPos , double dbValue , double fltDisp , double dbMin)
        {
            int nScreenPos;

            double fltKConv = Math.Pow(10, m_Information.m_nSinglePrecisionLogX);

            float fltKConv1 = (float)fltKConv;

            // A zero minimum is replaced by the precision floor so the ratio passed to the
            // logarithm stays finite.
            if(dbMin == 0) dbMin = fltKConv1;

            // Values under the floor are pinned to the minimum, which puts them at the start
            // position.
            if (dbValue < fltKConv1)
            {
                dbValue = dbMin;
            }

            // The position is pixels per decade times decades above the minimum: value 100,
            // minimum 1 and ratio 100 give start + 200.
            nScreenPos = (int)(nStartPos + fltDisp * Math.Log10(dbValue / dbMin));

            return nScreenPos;
        }
    }
}
