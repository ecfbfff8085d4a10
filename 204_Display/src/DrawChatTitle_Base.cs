/*
 * Draws the chart title centred horizontally in the parent's client rectangle, 6 pixels from the
 * top, using the graph attributes' font and colour. It draws nothing when the chart or the
 * attributes are null.
 */
using System.Drawing;
using System.Windows.Forms;
using DisplayCommon;

namespace Display
{
    public class DrawChatTitle_Base
    {
        public Chat m_Chat;
        public MiddleData m_MiddleData;
        public GraphAttribute m_GraphAtt;
        public void DrawTitle(Graphics g)
        {
            if (m_Chat == null)
            {
                return;
            }
            string strTitle = m_Chat.m_strTitle;
            if (m_GraphAtt != null)
            {
                Font font = m_GraphAtt.m_lfChatTitle;
                Brush brush = new SolidBrush(m_GraphAtt.m_clrChartTitle);
                Rectangle rtChat = m_Chat.m_Parent.ClientRectangle;
                SizeF sizetTitle = g.MeasureString(strTitle, font);
                // A 400-pixel-wide client area with a 100-pixel title puts the text at x = 150.
                int xText = rtChat.Width / 2 - (int)sizetTitle.Width / 2;

                g.DrawString(strTitle, font, brush, new PointF(xText, 6));
            }
        }
    }
}
