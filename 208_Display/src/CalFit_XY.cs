/*
 * Gives the same button row as CalFit_Common: five 20 by 20 buttons above the top-right corner of
 * m_LineArea, each placed by how many 25-pixel steps it sits left of the first slot 21 pixels in.
 * Y zoom is hidden when no top area is shown, and m_rcZoomInOutSize is reset to the stacked-pair
 * size.
 */
using System.Drawing;

namespace Display
{
    public class CalFit_XY : CalFitPels
    {
        /// <summary>
        /// 文件大小一致
        /// </summary>
        public override void CalFitPelsData()
        {
            m_PelsPosition.m_nFitWidth = 20;
            m_PelsPosition.m_nFitHeight = 20;

            // 21 + 6*25 = 171 pixels left of the corner, so with m_FrtPoint.X = 600 the button
            // starts at 429.
            m_PelsPosition.m_ipLineFitValue.X = m_LineArea.m_FrtPoint.X - 21-25-25-25-25-25-25 ;
            m_PelsPosition.m_ipLineFitValue.Y = m_LineArea.m_FrtPoint.Y - 21;

            m_PelsPosition.m_ipPeakAnalysisValue.X = m_LineArea.m_FrtPoint.X - 21-25-25-25;
            m_PelsPosition.m_ipPeakAnalysisValue.Y = m_LineArea.m_FrtPoint.Y - 21;

            // Third step after the first slot: 121 pixels in, between peak analysis at 96 and
            // cycle fit at 146.
            m_PelsPosition.m_ipTafelFitValue.X = m_LineArea.m_FrtPoint.X - 21 - 25 - 25-25-25;
            m_PelsPosition.m_ipTafelFitValue.Y = m_LineArea.m_FrtPoint.Y - 21;

            m_PelsPosition.m_ipCycleFitValue.X = m_LineArea.m_FrtPoint.X - 21-25-25-25-25-25;
            m_PelsPosition.m_ipCycleFitValue.Y = m_LineArea.m_FrtPoint.Y - 21;

            // 196 pixels in, the leftmost slot, one step past line fit.
            m_PelsPosition.m_ipRPFitValue.X = m_LineArea.m_FrtPoint.X - 21-25-25-25-25-25-25-25;
            m_PelsPosition.m_ipRPFitValue.Y = m_LineArea.m_FrtPoint.Y - 21;

            // m_bShowZoomY is only ever cleared here, never set.
            if (false == (m_LineArea.m_showTop))
            {
                m_PelsPosition.m_bShowZoomY = false;
            }

            m_LineArea.m_rcZoomInOutSize = new Size(20, 20 + 25);
        }
    }
}
