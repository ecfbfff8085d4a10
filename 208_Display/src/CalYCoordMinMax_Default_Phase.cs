/*
 * Widens the Y axis of a phase plot to whole multiples of 360 that enclose the data. The extremes
 * are divided by 360, rounded outward to integers, then scaled back up. The minimum is clamped to
 * be no greater than 0.
 */
using System;
using System.Linq;

namespace Display
{
    public class CalYCoordMinMax_Default_Phase : CalYCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            // Without data, the axis stays at 0 to 360.
            int nMax = 1;
            int nMin = 0;
            if ((m_LineCoordData != null) && (m_LineCoordData.m_aYLineCoordData != null) && (m_LineCoordData.m_aYLineCoordData.Length > 0))
            {
                float max = m_LineCoordData.m_aYLineCoordData.Max() / 360;
                float min = m_LineCoordData.m_aYLineCoordData.Min() / 360;
                float sign = min / Math.Abs(min);
                if ((max > 0) && (max == (int)max))
                {
                    nMax = (int)(max);
                }
                else
                {
                    // A max of 400 gives 1.11, then 2, so the axis top is 720. A max of exactly
                    // 360 keeps 1. A max of zero or below truncates after adding 1, so it gives 1
                    // or less.
                    nMax = (int)(max + 1);
                }
                // Non-integer minimums move one step away from zero before truncation. For
                // example, -400 gives -1.11, then -2, so the bottom is -720.
                nMin = (int)((min == (int)min) ? min : min + sign);
            }
            double dbMaxTmp = nMax * 360;
            // A positive multiple, such as from a min of 100 giving 1, is clamped so the axis
            // starts at 0.
            double dbMinTmp = (nMin > 0) ? 0 : nMin * 360;

            DisplayCommon.CheckCoordMinMax(ref dbMinTmp, ref dbMaxTmp);

            base.SetYCoordData(dbMinTmp, dbMaxTmp);
            m_Scale.m_dbSingleMinY = dbMinTmp;
            m_Scale.m_dbSingleMaxY = dbMaxTmp;

            m_MiddleData.SetScaleDataYMinMax(m_Scale);
        }
    }
}
