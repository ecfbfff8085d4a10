/*
 * Builds a Y axis that is symmetric about zero for a polar plot. The data's max and min come from
 * the base GetLineMaxMin, and the margin it returns is added to the max. The range then passes
 * through CheckCoordMinMax and GetAutoMaxMinScale before it is stored.
 */
using System;

namespace Display
{
    public class CalYCoordMinMax_Auto_Polar : CalYCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            double dbMaxTmp = 0;
            double dbMinTmp = 0;
            double dl = 0;

            if ((m_LineCoordData != null) && (m_Scale != null))
            {
                dl = base.GetLineMaxMin(out dbMaxTmp, out dbMinTmp);
                // The margin dl widens only the max side. The symmetric step below uses the larger
                // magnitude anyway.
                dbMaxTmp += dl;
            }
            else
            {
                // If there is no line data or scale, the method returns early and nothing is
                // updated.
                return;
            }

            dbMaxTmp = Math.Max(Math.Abs(dbMaxTmp), Math.Abs(dbMinTmp));
            // For example, a max of 9 and a min of -12 give a range of -12 to 12.
            dbMinTmp = dbMaxTmp * -1;
            DisplayCommon.CheckCoordMinMax(ref dbMinTmp, ref dbMaxTmp);
            DisplayCommon.GetAutoMaxMinScale(ref dbMinTmp, ref dbMaxTmp);

            base.SetYCoordData(dbMinTmp, dbMaxTmp);
            m_Scale.m_dbSingleMinY = dbMinTmp;
            m_Scale.m_dbSingleMaxY = dbMaxTmp;

            m_MiddleData.SetScaleDataYMinMax(m_Scale);
        }
    }
}
