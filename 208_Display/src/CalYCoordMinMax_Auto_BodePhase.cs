/*
 * Fits the Y axis of an automatic Bode phase plot to the data, padding each extreme by 10% plus
 * one unit outward and truncating to a whole number. The minimum is never above zero. The range
 * then goes through the CheckCoordMinMax step and is written to the base coordinates, to m_Scale
 * and to m_MiddleData, in that order.
 */
using System;
using System.Linq;

namespace Display
{
    public class CalYCoordMinMax_Auto_BodePhase : CalYCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            // Without data, the axis stays at the default range of 0 to 1.
            double dbMaxTmp = 1;
            if ((m_LineCoordData != null) && (m_LineCoordData.m_aYLineCoordData != null) && (m_LineCoordData.m_aYLineCoordData.Length > 0))
            {
                float max = m_LineCoordData.m_aYLineCoordData.Max();
                max += max * 0.1f;
                // The extreme moves one unit away from zero and is then truncated toward zero: 50
                // becomes 55, then 56; -20 becomes -22, then -23.
                dbMaxTmp = (max != 0) ? (int)(max + (max / Math.Abs(max)) * 1) : 0;
            }
            double dbMinTmp = 0;
            if ((m_LineCoordData != null) && (m_LineCoordData.m_aYLineCoordData != null) && (m_LineCoordData.m_aYLineCoordData.Length > 0))
            {
                float min = m_LineCoordData.m_aYLineCoordData.Min();
                min += min * 0.1f;
                // A non-negative minimum gives 0. For example, -30 becomes -33, then -34.
                dbMinTmp = (min < 0) ? (int)(min + (min / Math.Abs(min)) * 1) : 0;
            }
            DisplayCommon.CheckCoordMinMax(ref dbMinTmp, ref dbMaxTmp);

            base.SetYCoordData(dbMinTmp, dbMaxTmp);
            m_Scale.m_dbSingleMinY = dbMinTmp;
            m_Scale.m_dbSingleMaxY = dbMaxTmp;

            m_MiddleData.SetScaleDataYMinMax(m_Scale);
        }
    }
}
