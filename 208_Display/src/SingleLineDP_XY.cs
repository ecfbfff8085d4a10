/*
 * Zooms an XY single-line plot in or out by a quarter of the current range on each side. The Y
 * methods only test the new range against limits, then double or halve m_fltSingleZoomY. The X
 * methods pass the new range straight to m_Scale.ChangeXCoordValue and always return true.
 */
using Algorithm;
using System;

namespace Display
{
    public class SingleLineDP_XY : SingleLineDP_Impl
    {

        public override bool YCoordBlowUp()
        {
            double minValue = Math.Pow(10, -15);
            double maxValue = -Math.Pow(10, 15);
            // Blow-up keeps the middle half, so a Y range of 0..100 gives 25..75; this range is
            // only tested and never stored.
            double newMaxValue = m_Scale.m_dbSingleMaxY - (m_Scale.m_dbSingleMaxY - m_Scale.m_dbSingleMinY) / 4;
            double newMinValue = m_Scale.m_dbSingleMinY + (m_Scale.m_dbSingleMaxY - m_Scale.m_dbSingleMinY) / 4;
            if (newMinValue >= maxValue)
            {
                // Zooming is refused when both new bounds are smaller than 1e-15 in magnitude.
                if (Math.Abs(newMaxValue) >= minValue || Math.Abs(newMinValue) >= minValue)
                {
                    m_Scale.m_fltSingleZoomY *= 2;
                    return true;
                }
            }
            return false;
        }

        public override bool YCoordCompress()
        {
            double minValue = Math.Pow(10, -15);
            double maxValue = Math.Pow(10, 15);
            double newMaxValue = m_Scale.m_dbSingleMaxY + (m_Scale.m_dbSingleMaxY - m_Scale.m_dbSingleMinY) / 4;
            // Compression widens the range by a quarter on each side, so 0..100 becomes -25..125,
            // and it is refused if the new top exceeds 1e15.
            double newMinValue = m_Scale.m_dbSingleMinY - (m_Scale.m_dbSingleMaxY - m_Scale.m_dbSingleMinY) / 4;
            if (newMaxValue <= maxValue)
            {
                if (Math.Abs(newMaxValue) >= minValue || Math.Abs(newMinValue) >= minValue)
                {
                    m_Scale.m_fltSingleZoomY /= 2;
                    return true;
                }
            }
            return false;
        }

        public override bool XCoordBlowUp()
        {
            double newMaxValue = m_Scale.m_dbSingleMaxX - (m_Scale.m_dbSingleMaxX - m_Scale.m_dbSingleMinX) / 4;
            double newMinValue = m_Scale.m_dbSingleMinX + (m_Scale.m_dbSingleMaxX - m_Scale.m_dbSingleMinX) / 4;
            m_Scale.ChangeXCoordValue(newMinValue, newMaxValue);
            return true;
        }

        public override bool XCoordCompress()
        {
            double newMaxValue = m_Scale.m_dbSingleMaxX + (m_Scale.m_dbSingleMaxX - m_Scale.m_dbSingleMinX) / 4;
            double newMinValue = m_Scale.m_dbSingleMinX - (m_Scale.m_dbSingleMaxX - m_Scale.m_dbSingleMinX) / 4;
            m_Scale.ChangeXCoordValue(newMinValue, newMaxValue);
            return true;
        }
    }
}
