/*
 * Draws a Bode curve directly onto a window handle. It first converts the input points into
 * m_SampleDataPels, then draws each consecutive pair as one segment. A segment whose X steps
 * backwards is drawn with a colour-inverted pen, so these jumps stand out from the curve. The
 * cursor is drawn afterwards when it lies left of the first point. At least two points are needed
 * before anything is drawn.
 */
using System;
using System.Drawing;

namespace Display
{
    public class ShowSampleData_Bode : ShowSampleData
    {
        public override void ShowData(IntPtr hWnd, Point[] aLinePels)
        {
            Graphics g = null;
            Pen pen = null;
            Color colorPen;
            Pen dotPen = null;
            LineStyle lineStyle;

            g = Graphics.FromHwnd(hWnd);
            if (g == null)
                return;

            if (aLinePels == null)
                return;

            if (aLinePels.Length < 2)
                return;

            pen = new Pen(m_GraphAttribute.GetLineColor(), m_GraphAttribute.m_BoldLine);
            colorPen = m_GraphAttribute.GetLineColor();
            // The break pen inverts the red, green and blue channels and keeps alpha. For example,
            // pure red (255,0,0) becomes (0,255,255).
            Color colorNew = Color.FromArgb(colorPen.A, 255 - m_GraphAttribute.GetLineColor().R, 255 - m_GraphAttribute.GetLineColor().G, 255 - m_GraphAttribute.GetLineColor().B);
            dotPen = new Pen(colorNew, m_GraphAttribute.m_BoldLine);
            // A positive style index replaces the solid line with a dash pattern from LineStyle.
            // The dotted pen stays solid.
            if (m_GraphAttribute.m_LineStyle > 0)
            {
                lineStyle = new LineStyle();
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                pen.DashPattern = lineStyle.GetLineStyle(m_GraphAttribute.m_LineStyle);
            }

            base.ConvertPoints(aLinePels, ref m_SampleDataPels);

            bool bBreakPoint = false;
            // The loop starts at 1 because each segment joins a point to the one before it.
            for (int i = 1; i < m_SampleDataPels.Length; i++)
            {
                bBreakPoint = false;
                if (m_SampleDataPels[i].X < m_SampleDataPels[i - 1].X)
                    bBreakPoint = true;

                if (bBreakPoint)
                    g.DrawLine(dotPen, m_SampleDataPels[i - 1], m_SampleDataPels[i]);
                else
                    g.DrawLine(pen, m_SampleDataPels[i - 1], m_SampleDataPels[i]);
            }

            if (m_Cursor.IsPelsLeftCursorX(aLinePels[0].X) && m_DrawGraph != null)
            {
                if (m_Chat.m_IsDrawTitle)
                {
                    // When a title is shown, the cursor drawing is shifted 25 pixels down.
                    // ResetTransform then clears that shift.
                    g.TranslateTransform(0, 25);
                    m_DrawGraph.DrawCursor(g);
                    g.ResetTransform();
                }
                else
                {
                    m_DrawGraph.DrawCursor(g);
                }
            }

            // The pens and the Graphics object are released once drawing ends.
            pen.Dispose();
            dotPen.Dispose();
            g.Dispose();
        }
    }
}
