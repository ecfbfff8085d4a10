/*
 * Zooms an XY scale by doubling or halving m_Scale.m_fltSingleZoomX. The X range itself is only
 * read here, to project the next range and refuse a zoom that would pass ±1e15 or bring both
 * bounds to near zero.
 */
using System;
using Display;
namespace Display
{
    public class PrcZoomInOut_XY : ProcessZoomInOut
    {
        public Scale m_Scale;
        override public bool XCoordBlowUp()
        {
            // The projected range is inset by a quarter of the width on each side: min 0 and max 8
            // give 2 to 6.
            double dbC = m_Scale.m_dbSingleMaxX - m_Scale.m_dbSingleMinX;
            double dbD = m_Scale.m_dbSingleMaxX - dbC / 4;
            double dbA;
            double dbB = 0- Math.Pow(10,15);
            double DBMinValue = Math.Pow(10, -15);

            dbA = m_Scale.m_dbSingleMinX + dbC / 4;
            if (dbA < dbB)
                return false;
            if (Math.Abs(dbD) < DBMinValue && Math.Abs(dbA) < DBMinValue)
            {
                return false;
            }

            m_Scale.m_fltSingleZoomX = m_Scale.m_fltSingleZoomX * 2;
            return true;
        }
        override public bool XCoordCompress()
        {
            double dbC = m_Scale.m_dbSingleMaxX - m_Scale.m_dbSingleMinX;
            // Zooming out projects the range outward by a quarter of the width on each side: min 0
            // and max 8 give -2 to 10.
            double dbD = m_Scale.m_dbSingleMaxX + dbC / 4;
            double dbA;
            double DBMinValue = Math.Pow (10, -15);
            double dbB = Math.Pow(10, 15);

            dbA = m_Scale.m_dbSingleMinX - dbC / 4;
            if (dbD > dbB)
                return false;
            if (Math.Abs(dbD) < DBMinValue && Math.Abs(dbA) < DBMinValue)
            {
                return false;
            }

            m_Scale.m_fltSingleZoomX = m_Scale.m_fltSingleZoomX / 2;
            return true;
        }
    }
}
