/*
 * Lays out the zoom buttons like CalZoomInOut_Common. The X zoom-out and zoom-in buttons stack 20
 * and 45 pixels above the bottom-corner height, at the right-bottom corner's X. The Y pair sits 21
 * pixels above the top-left corner, 25 pixels apart, or is hidden when no top area is shown.
 */
using System.Drawing;

namespace Display
{
    public class CalZoomInOut_XY : CalZoomInOutPels
    {
        /// <summary>
        /// 文件大小一致
        /// </summary>
        public override void CalZoomInOutPelsData()
        {
            m_PelsPosition.m_nZoomInOutWidth = 20;
            m_PelsPosition.m_nZoomInOutHeight = 20;

            m_PelsPosition.m_ipXZoomOutValue.X = m_LineArea.m_FrbPoint.X;
            m_PelsPosition.m_ipXZoomOutValue.Y = m_LineArea.m_FlbPoint.Y - 20;

            m_PelsPosition.m_ipXZoomInValue.X = m_LineArea.m_FrbPoint.X;
            // 45 is the same 25 + 20 offset written as one number, keeping one 25-pixel step above
            // zoom-out.
            m_PelsPosition.m_ipXZoomInValue.Y = m_LineArea.m_FlbPoint.Y - 45;


            if (m_LineArea.m_showTop)
            {
                m_PelsPosition.m_ipYZoomInValue.X = m_LineArea.m_FltPoint.X;
                m_PelsPosition.m_ipYZoomInValue.Y = m_LineArea.m_FltPoint.Y - 21;

                // One 25-pixel step right of the Y zoom-in button.
                m_PelsPosition.m_ipYZoomOutValue.X = m_LineArea.m_FltPoint.X + 25;
                m_PelsPosition.m_ipYZoomOutValue.Y = m_LineArea.m_FltPoint.Y - 21;
            }
            else
            {
                m_PelsPosition.m_bShowZoomY = false;
            }

            // 20 by 45 fits the two X buttons stacked 25 pixels apart.
            m_LineArea.m_rcZoomInOutSize = new Size(20, 20 + 25);
        }
    }
}
