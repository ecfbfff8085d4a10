/*
 * Draws a polar grid by painting five concentric ellipses and then the normal X and Y grid lines
 * on top. The bounds and pen settings come from the X and Y drawers, so both must be set before
 * DrawGrid is called.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Display
{
    public class DrawPolar:DrawGridBase
    {
    	public override void DrawGrid(Graphics graph)
    	{
    	        DrawCircularity(graph);
    	        base.DrawGrid(graph);
    	}
        private void DrawCircularity(Graphics graph)
        {
            Pen pen;
            int x = m_DrawXGrid.m_SingleLineArea.GetFGraphRight();
            // The variable y holds the graph's left edge, not a vertical coordinate.
            int y = m_DrawXGrid.m_SingleLineArea.GetFGraphLeft();
            int top = m_DrawYGrid.m_SingleLineArea.GetFGraphTop();
            int bottom = m_DrawYGrid.m_SingleLineArea.GetFGraphBottom();
            float dx = (x - y) / 10F;                                               //计算圆的轴水平方向的间距
            float dy = (bottom - top) / 10F;                               //计算圆的轴竖直方向的间距
            pen = new Pen(m_DrawXGrid.m_Graph.m_clrGrid, m_DrawXGrid.m_Graph.m_BoldGrid);
            if (m_DrawXGrid.m_Graph.m_LineStyleGrid > 0)    //设置线标的点画样式
            {
                LineStyle lineStyle = new LineStyle();
                pen.DashPattern = lineStyle.GetLineStyle(m_DrawXGrid.m_Graph.m_LineStyleGrid);
                pen.DashStyle = DashStyle.Custom;
            }
            // Ring num is drawn (5 - num) steps in from the left and top edges, with a size of
            // 2·num steps less 2 pels. For example, a width of 200 gives dx = 20: ring 1 starts at
            // left + 81 and is 38 pels wide, and ring 5 starts at left + 1 and is 198 pels wide.
            int n = 5;
            int num = 1;
            for (; num <= n; num++)
                graph.DrawEllipse(pen, y + 1 + (n - num) * dx, top + 1 + (n - num) * dy, dx * num * 2 - 2, dy * num * 2 - 2);
        }
    }
}
