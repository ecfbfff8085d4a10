/*
 * Paints an empty chart background: DrawNoLineBackGround clears the surface, calls DrawTitle, then
 * draws two solid axes, a dashed border and dashed inner grid lines inside fixed margins. Both
 * drawing methods take colours and fonts from m_ColorStyle and the title and host control from
 * m_Chat, so these fields must be set before drawing. CalGuideLinePels only holds references to
 * layout data beside a virtual method whose body is empty.
 */
using System.Drawing;
using System.Windows.Forms;
using ObdeVio;


namespace Display
{
    public partial class DrawInformation : IDrawInformation
    {
    }

    public class DrawDefaultBackGround
    {
        public virtual void DrawNoLineBackGround(Graphics g)
        {
            // Without a style nothing is drawn, not even the clear.
            if (m_ColorStyle == null) return;

            Rectangle rect = (m_Chat.m_Parent as ViewControl.CommonControl).GetChartRect();
            int nMarginTop = 21;
            int nMarginLeft = 33;
            RectangleF area_rect = new RectangleF(nMarginLeft, nMarginTop, rect.Width, rect.Height);

            // nTop is the y of the bottom axis and nRight the x of the right border, each inset
            // from the chart size by the margin used on the opposite side.
            int nTop = (int)area_rect.Height - nMarginTop;
            int nRight = (int)area_rect.Width - nMarginLeft;

            Pen penAxis = new Pen(m_ColorStyle.ClrAxis);
            Pen penGrid = new Pen(m_ColorStyle.ClrGrid);
            // Grid lines alternate 15 units drawn and 5 units blank.
            penGrid.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
            penGrid.DashPattern = new float[] { 15, 5 };

            g.Clear(m_ColorStyle.ClrChartPanel);

            DrawTitle(g);

            g.DrawLine(penAxis, new Point(nMarginLeft, nMarginTop), new Point(nMarginLeft, nTop));
            g.DrawLine(penAxis, new Point(nMarginLeft, nTop), new Point(nRight, nTop));

            g.DrawLine(penGrid, new Point(nMarginLeft, nMarginTop), new Point(nRight, nMarginTop));
            g.DrawLine(penGrid, new Point(nRight, nMarginTop), new Point(nRight, nTop));

            int[] xStep = new int[3];
            int[] yStep = new int[3];

            // Spacing is a quarter of the size left after both margins; a width of 433 gives (433
            // - 66) / 4 = 91, putting vertical lines at 124, 215 and 306.
            int xMiddle = ((int)area_rect.Width - nMarginLeft * 2) / 4;
            int yMiddle = ((int)area_rect.Height - nMarginTop * 2) / 4;

            for (int i = 0; i < 3; i ++)
            {
                xStep[i] = nMarginLeft + (i + 1) * xMiddle;
                yStep[i] = nMarginTop + (i + 1) * yMiddle;
            }

            for (int i = 0; i < xStep.Length; i ++)
            {
                g.DrawLine(penGrid, xStep[i], nMarginTop, xStep[i], nTop);
            }

            for (int i = 0; i < yStep.Length; i ++)
            {
                g.DrawLine(penGrid, nMarginLeft, yStep[i], nRight, yStep[i]);
            }
        }

        public virtual void DrawTitle(Graphics g)
        {
            if (m_Chat == null) return;

            if (m_ColorStyle == null) return;
            {
                string strText = m_Chat.m_strTitle;
                Font fontText = m_ColorStyle.FontTitle;
                Brush bshText = new SolidBrush(m_ColorStyle.ClrTitle);

                SizeF size = g.MeasureString(strText, fontText);
                Rectangle rt = m_Chat.m_Parent.ClientRectangle;

                // Centres the title over the parent's client width; a width of 400 and text 100
                // wide gives x = 150.
                int x_text_pos = rt.Width / 2 - (int)size.Width / 2;

                g.DrawString(strText, fontText, bshText, new PointF(x_text_pos, 6));
            }
        }

        public Chat m_Chat;
        public StyleParamter m_ColorStyle;
    
    }
}

namespace Display
{
    public class CalGuideLinePels
    {
        /// <summary>
        /// The body is empty, so calling it here has no effect.
        /// </summary>
        public virtual void CalGuideLinePelsData() { }

        public MiddleData m_MiddleData;

        public PelsPosition m_PelsPosition;
        public SingleLineArea m_LineArea;
        public Information m_Information;
    }
}
