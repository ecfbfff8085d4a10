/*
 * Matches CalZoomReset_Common. It places X, Y and XY reset buttons 21, 46 and 71 pixels left of
 * the top-right corner, 21 pixels above it, and hides Y zoom when no top area is shown. The fit
 * layouts start 96 pixels in, so the two rows do not overlap when both use the same corner.
 */
using System.Drawing;

namespace Display
{
    public class CalZoomReset_XY : CalZoomResetPels
    {
        /// <summary>
        /// 文件大小一致
        /// </summary>
        public override void CalZoomResetPelsData()
        {
            m_PelsPosition.m_nZoomResetWidth = 20;
            m_PelsPosition.m_nZoomResetHeight = 20;

            // Rightmost slot: m_FrtPoint at (600, 50) gives (579, 29).
            m_PelsPosition.m_ipXZoomResetValue.X = m_LineArea.m_FrtPoint.X - 21;
            m_PelsPosition.m_ipXZoomResetValue.Y = m_LineArea.m_FrtPoint.Y - 21;

            m_PelsPosition.m_ipYZoomResetValue.X = m_LineArea.m_FrtPoint.X - 21 - 25;
            m_PelsPosition.m_ipYZoomResetValue.Y = m_LineArea.m_FrtPoint.Y - 21;

            // 21 + 2*25 = 71 pixels in, at 529 for the same corner.
            m_PelsPosition.m_ipXYZoomResetValue.X = m_LineArea.m_FrtPoint.X - 21-25-25;
            m_PelsPosition.m_ipXYZoomResetValue.Y = m_LineArea.m_FrtPoint.Y - 21;

            if (false == (m_LineArea.m_showTop))
            {
                m_PelsPosition.m_bShowZoomY = false;
            }

            // 45 pixels of height hold the stacked zoom pair.
            m_LineArea.m_rcZoomInOutSize = new Size(20, 20 + 25);
        }
    }
}
