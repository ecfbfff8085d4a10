/*
 * Draws the polar chart's empty background: it clears to the panel color, draws the title, then a
 * frame with solid left and bottom axes and dashed top and right edges, dashed center cross-lines,
 * and five concentric dashed ellipses. The chart size comes from the parent CommonControl.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using ViewControl;

namespace Display.Source.PolarChat.PolarDisplay
{
    public class DrawDefaultBackGround_Polar : DrawDefaultBackGround
    {
        public override void DrawNoLineBackGround(Graphics g)
        {
            // With no color style, nothing is drawn, not even the clear.
            if (m_ColorStyle == null)
            {
                return;
            }

            // The parent must be a CommonControl; otherwise the cast yields null and the call
            // throws.
            Rectangle chartRect = (m_Chat.m_Parent as ViewControl.CommonControl).GetChartRect();

            // 为兼容开头先置为33
            int vo = 33;
            // 保持一致开头先置为21
            int h0 = 21;

            //框图
            RectangleF rect = new RectangleF(vo, h0,

                chartRect.Width , chartRect.Height );

            Pen penLine = new Pen(m_ColorStyle.ClrAxis);
            Pen penBorder = new Pen(m_ColorStyle.ClrGrid);
            penBorder.DashStyle = DashStyle.Custom;
            penBorder.DashPattern = new float[] { 15, 5 };

            g.Clear(m_ColorStyle.ClrChartPanel);

            DrawTitle(g);

            // Far edges use size minus margin, so for a 400x300 chart the bottom axis sits at
            // y=279 and the right edge at x=367.
            g.DrawLine(penLine, new Point(vo, h0), new Point(vo, (int)rect.Height - h0));

            g.DrawLine(penLine, new Point(vo, (int)rect.Height - h0), new Point((int)rect.Width - vo, (int)rect.Height - h0));

            g.DrawLine(penBorder, new Point(vo, h0), new Point((int)rect.Width - vo, h0));

            g.DrawLine(penBorder, new Point((int)rect.Width - vo, h0), new Point((int)rect.Width - vo, (int)rect.Height - h0));

            // The center lies in the middle of the offset rectangle: a 400x300 chart gives (233,
            // 171).
            PointF ptCenter = new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);

            g.DrawLine(penBorder, new PointF(rect.Left,ptCenter.Y), new PointF(rect.Width + rect.Left, ptCenter.Y));
            g.DrawLine(penBorder, new PointF(ptCenter.X, rect.Top), new PointF(ptCenter.X, rect.Top + rect.Height));

            // Ring step is a tenth of each dimension: for 400x300, w=40 and h=30, so the ellipses
            // run from 40x30 up to 200x150, all centered on ptCenter.
            float w = rect.Width / 10;

            float h = rect.Height / 10;

            for (int i = 1; i <= 5; i++)
            {
                g.DrawEllipse(penBorder, ptCenter.X - w * i / 2, ptCenter.Y - h * i / 2, w * i, h * i);
            }
        }
    }
}
