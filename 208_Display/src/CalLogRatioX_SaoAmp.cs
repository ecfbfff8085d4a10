/*
 * Computes a logarithmic X ratio whose range is read from m_Condition's start and end values,
 * using the parent's log-based GetPtPDistanceX.
 */
using System;
using System.Linq;

namespace Display
{
    public class CalLogRatioX_SaoAmp : CalLogRatioX
    {
        public Condition m_Condition;

        public CalLogRatioX_SaoAmp()
        {
        }

        public override void GetRatioX()
        {
            int nPelsPointCount;
            double dbMax , dbMin;
            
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

            
            // The scale list is only checked for being non-empty; its values do not feed this
            // range, and a start below 10^nPrecision is floored by the parent.
            dbMin = m_Condition.m_fltStartSaoAmp;  // for X scale!
            dbMax = m_Condition.m_fltEndSaoAmp;
            m_Information.m_dbSingleRatioX = GetPtPDistanceX(m_LineArea.GetGraphWidth(), dbMax, dbMin, m_Information.m_nSinglePrecisionLogX);
        }
    }
}
