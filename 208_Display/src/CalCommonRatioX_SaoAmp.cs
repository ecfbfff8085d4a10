/*
 * Computes the same linear X ratio as the parent, but takes the range from the start and end
 * values held in m_Condition instead of the scale list.
 */
using System;
using System.Linq;

namespace Display
{
    public class CalCommonRatioX_SaoAmp : CalCommonRatioX
    {
        public Condition m_Condition;

        public CalCommonRatioX_SaoAmp()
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

            // The scale list must still be non-empty for the ratio to update, even though its
            // values are not used here.
            dbMin = m_Condition.m_fltStartSaoAmp;  // for X scale!
            dbMax = m_Condition.m_fltEndSaoAmp;
            m_Information.m_dbSingleRatioX = GetPtPDistanceX(m_LineArea.GetGraphWidth(), dbMax, dbMin, m_Information.m_nSinglePrecisionLogX);
        }
    }
}
