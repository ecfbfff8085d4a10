/*
 * Draws the yellow marker line when it is shown and the line is either active or detached. It
 * draws a filled downward triangle at the graph top and then a vertical line from top to bottom at
 * the stored pixel position.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Display
{
    public class DrawYellowLine_Impl : DrawYellowLineBase
    {
        public override void DrawLine(Graphics g)
        {
            if (!m_MiddleData.m_bShowYellowLine)
                return;
            if (m_Condition.m_bActiveLine || m_MiddleData.m_bLineDetach)		//Active Line
            {
                int fTop = m_SingleLineArea.GetFGraphTop();
                int fBot = m_SingleLineArea.GetFGraphBottom();
                int iCenter = m_PelsPosition.m_YellowLinePelsPos;
                Pen pen = new Pen(m_Graph.m_clrYellowLine, 1.5f);
                Brush brush = new SolidBrush(m_Graph.m_clrYellowLine);
                GraphicsPath path = new GraphicsPath();
                // With center 100 and top 20, the vertices are (95,20), (105,20) and (100,35), a
                // triangle 10 pixels wide and 15 deep.
                path.AddPolygon(new Point[] { new Point(iCenter - 5, fTop), new Point(iCenter + 5, fTop), new Point(iCenter, fTop + 15) });
                g.FillPath(brush, path);
                g.DrawLine(pen, iCenter, fTop, iCenter, fBot);
                pen = null;
                brush = null;
                path = null;
            }
        }
    }
}
