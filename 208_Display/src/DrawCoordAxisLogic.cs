/*
 * Draws the two chart axes as single GDI+ lines on the plot area in m_SingleLineArea. The X axis
 * runs along the bottom edge from left to right, and the Y axis runs down the left edge from top
 * to bottom. Colour, width and an optional dash pattern come from m_Graph, and nothing is drawn
 * when either object is null.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Display
{
    /// <summary>
    ///描绘坐标轴
    /// </summary>
    public class DrawCoordAxisX : DrawCoordAxisBase
    {
        /// <summary>
        ///描绘坐标轴
        /// </summary>
        /// <param name="graph">GDI+绘图类</param>
        public override void DrawCoordAxis(Graphics graph)
        {
            LineStyle lineStyle = null;
            int nLeft = -1;
            int nBottom = -1;
            int nRight = -1;

            Pen pen = null;

            // Both objects must be checked before the pen is built, because the pen settings and
            // the edge coordinates come from them. A null object ends the call without drawing.
            if (m_Graph != null)
            {
                if (m_SingleLineArea != null)
                {
                    pen = new Pen(m_Graph.m_clrAxis, m_Graph.m_BoldAxis);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
            // A style number of zero or below keeps the solid pen. A positive number switches to a
            // custom dash array looked up through LineStyle.
            if (m_Graph.m_LineStyleAxis > 0)
            {
                lineStyle = new LineStyle();
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = lineStyle.GetLineStyle(m_Graph.m_LineStyleAxis);
            }
            nLeft = m_SingleLineArea.GetFGraphLeft();
            nBottom = m_SingleLineArea.GetFGraphBottom();
            nRight = m_SingleLineArea.GetFGraphRight();
            // Using the same Y at both ends gives a horizontal line at the bottom edge.
            graph.DrawLine(pen, nLeft, nBottom, nRight, nBottom);
            pen.Dispose();
        }
    }

    public class DrawCoordAxisY : DrawCoordAxisBase
    {
        /// <summary>
        ///描绘坐标轴
        /// </summary>
        /// <param name="graph">GDI+绘图类</param>
        public override void DrawCoordAxis(Graphics graph)
        {
            Pen pen = null;
            LineStyle lineStyle = null;

            if (m_Graph != null)
            {
                if (m_SingleLineArea != null)
                {
                    pen = new Pen(m_Graph.m_clrAxis, m_Graph.m_BoldAxis);
                    // The dash rule is the same as for the X axis: only a positive style number
                    // replaces the solid line.
                    if (m_Graph.m_LineStyleAxis > 0)
                    {
                        lineStyle = new LineStyle();
                        pen.DashStyle = DashStyle.Custom;
                        pen.DashPattern = lineStyle.GetLineStyle(m_Graph.m_LineStyleAxis);
                    }
                    //描绘轴线
                    graph.DrawLine(pen,
                            m_SingleLineArea.GetFGraphLeft(),
                            m_SingleLineArea.GetFGraphTop(),
                            m_SingleLineArea.GetFGraphLeft(),
                            m_SingleLineArea.GetFGraphBottom());
                    pen.Dispose();
                    pen = null;
                }
            }
        }
    }
}
