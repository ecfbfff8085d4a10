/*
 * Places the X, Y and XY zoom-reset buttons, each 20 by 20 pixels, in a row above the top-right
 * corner of m_LineArea. They start 21 pixels in and step 25 pixels leftwards. These are the three
 * slots nearest the corner; the fit buttons begin at the fourth, 96 pixels in.
 */
using System.Drawing;

namespace Display
{
    public class CalZoomReset_Common: CalZoomResetPels
    {
        /// <summary>
        /// 文件大小一致
        /// </summary>
        public override void CalZoomResetPelsData()
        {
            m_PelsPosition.m_nZoomResetWidth = 20;
            m_PelsPosition.m_nZoomResetHeight = 20;

            // X reset is the rightmost: with m_FrtPoint at (600, 50) it lands at (579, 29).
            m_PelsPosition.m_ipXZoomResetValue.X = m_LineArea.m_FrtPoint.X - 21;
            m_PelsPosition.m_ipXZoomResetValue.Y = m_LineArea.m_FrtPoint.Y - 21;


            // Y reset is one step left: 554 for the same corner.
            m_PelsPosition.m_ipYZoomResetValue.X = m_LineArea.m_FrtPoint.X - 21 -25;
            m_PelsPosition.m_ipYZoomResetValue.Y = m_LineArea.m_FrtPoint.Y - 21;

            // XY reset is two steps left, at 529, next to the fit row.
            m_PelsPosition.m_ipXYZoomResetValue.X = m_LineArea.m_FrtPoint.X - 21-25-25;
            m_PelsPosition.m_ipXYZoomResetValue.Y = m_LineArea.m_FrtPoint.Y - 21;



            if (false == (m_LineArea.m_showTop))
            {
                m_PelsPosition.m_bShowZoomY = false;
            }

            m_LineArea.m_rcZoomInOutSize = new Size(20, 20 + 25);
        }
    }
}
