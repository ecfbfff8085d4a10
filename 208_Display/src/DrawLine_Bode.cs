/*
 * Draws a Bode trace as straight segments between consecutive pixel points, after drawing the
 * reference lines. When the cycle machine's speed status is 3, a segment whose end lies left of
 * its start is drawn with a pen in the inverted RGB colour, so backward runs stand out. Every
 * other segment uses the trace pen. The points come from the inherited pixel-position object, and
 * the colour, width and dash style come from the graph settings.
 */
using System.Drawing;

namespace Display
{
    /// <summary>
    /// Bode 直线图。
    /// </summary>
    public class DrawLine_Bode : DrawLineBase
    {
        /// <summary>
        /// 条件对象。
        /// </summary>
        public Condition m_Condition;

        /// <summary>
        /// 画直线图。
        /// </summary>
        public override void DrawLine(Graphics graph)
        {
            Pen   pen  = new Pen(m_Graph.GetLineColor(), m_Graph.m_BoldLine);

            // Reference lines are drawn before the point checks, so they appear even when there is
            // no trace.
            DrawReferenceLine(graph);       // 画参考线。

            if (m_PelsPosition.m_aLinePelsData == null)
                return;

            if (m_PelsPosition.m_aLinePelsData.Length != 0)//直线图x坐标为nPosi.m_aLinePelsData[0].x
            {
                DrawDesultoryLine(graph, pen);
                pen.Dispose();
                pen = null;
            }
        }

        private void DrawDesultoryLine(Graphics g, Pen pen)
        {
            LineStyle lineStyle = new LineStyle();
            // A positive style index swaps the solid stroke for a custom dash pattern; only the
            // trace pen gets it, and the inverted pen stays solid.
            if (m_Graph.m_LineStyle > 0)
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                pen.DashPattern = lineStyle.GetLineStyle(m_Graph.m_LineStyle);
            }
            int nSpeedStatus = m_Condition.m_CycleMachine.m_SpeedStatus;
            Color clrOrg = m_Graph.GetLineColor();
            // Alpha is kept and each RGB channel is inverted, e.g. (200, 50, 0) becomes (55, 205,
            // 255).
            Color clrNew = Color.FromArgb(clrOrg.A, 255 - m_Graph.GetLineColor().R, 255 - m_Graph.GetLineColor().G, 255 - m_Graph.GetLineColor().B);
            Pen penDesultory = new Pen(clrNew, m_Graph.m_BoldLine);
            Point[] ptsTemp = m_PelsPosition.m_aLinePelsData;
            bool bReverse = false;

            if (nSpeedStatus == 3)
            {
                for (int i = 1; i < ptsTemp.Length; i++)
                {
                    bReverse = false;
                    // Equal X counts as forward, so only a strictly leftward step uses the
                    // inverted pen.
                    if (ptsTemp[i].X < ptsTemp[i - 1].X)
                    {
                        bReverse = true;
                    }

                    if (bReverse)
                    {
                        g.DrawLine(penDesultory, ptsTemp[i - 1].X, ptsTemp[i - 1].Y, ptsTemp[i].X, ptsTemp[i].Y);
                        continue;
                    }
                    else
                    {
                        g.DrawLine(pen, ptsTemp[i - 1].X, ptsTemp[i - 1].Y, ptsTemp[i].X, ptsTemp[i].Y);
                    }  
                }//for int i
            }
            else
            {
                // With a single point this loop does not run, so nothing is drawn.
                for (int i = 1; i < ptsTemp.Length; i++)
                {
                    g.DrawLine(pen, ptsTemp[i - 1].X, ptsTemp[i - 1].Y, ptsTemp[i].X, ptsTemp[i].Y);
                }
            }
        }//DrawDesultoryLine
    }//class DrawLine_Bode
}
