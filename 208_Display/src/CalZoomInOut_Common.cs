/*
 * Places the X zoom pair as a vertical stack at the plot's bottom-right and the Y zoom pair side
 * by side above its top-left corner. Every button is 20 by 20 pixels and sits 25 pixels from its
 * partner. The code reads corner points from m_LineArea and writes into m_PelsPosition, so the
 * corners must be set first.
 */
using System.Drawing;

namespace Display
{
    public class CalZoomInOut_Common : CalZoomInOutPels
    {
        /// <summary>
        /// 文件大小一致
        /// </summary>
        public override void CalZoomInOutPelsData()
        {
            m_PelsPosition.m_nZoomInOutWidth = 20;
            m_PelsPosition.m_nZoomInOutHeight= 20;

            // X comes from the right-bottom corner but Y from the left-bottom one. Zoom-out sits
            // 20 pixels up, so its bottom edge lies on that corner's height.
            m_PelsPosition.m_ipXZoomOutValue.X = m_LineArea.m_FrbPoint.X;
            m_PelsPosition.m_ipXZoomOutValue.Y = m_LineArea.m_FlbPoint.Y - 20;

            m_PelsPosition.m_ipXZoomInValue.X = m_LineArea.m_FrbPoint.X;
            // Zoom-in is 25 + 20 = 45 pixels up, one step above zoom-out: with m_FlbPoint.Y = 400,
            // zoom-out is at 380 and zoom-in at 355.
            m_PelsPosition.m_ipXZoomInValue.Y = m_LineArea.m_FlbPoint.Y - 25 - 20;


            if (m_LineArea.m_showTop)
            {
                m_PelsPosition.m_ipYZoomInValue.X = m_LineArea.m_FltPoint.X;
                m_PelsPosition.m_ipYZoomInValue.Y = m_LineArea.m_FltPoint.Y - 21;

                // Zoom-out sits one 25-pixel step right of zoom-in, both 21 pixels above the top
                // edge.
                m_PelsPosition.m_ipYZoomOutValue.X = m_LineArea.m_FltPoint.X + 25;
                m_PelsPosition.m_ipYZoomOutValue.Y = m_LineArea.m_FltPoint.Y - 21;
            }
            else
            {
                // Without a top area the Y buttons get no new positions and are hidden.
                m_PelsPosition.m_bShowZoomY = false;
            }
            
            // The size of 20 by 45 spans the stacked X pair.
            m_LineArea.m_rcZoomInOutSize = new Size(20, 20 + 25);
        }
    }
}
