/*
 * Draws the vertical X grid for one line area. DrawX strokes a line at each X in m_aXGridPels
 * across the full graph height, and DrawLeftRightLine adds only the right border.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Display
{
    public class DrawGridX_Common:DrawGridX
    {

        //在显示域显示网格
        public override void DrawX(Graphics graph)
        {
            int nGraphY0, nGraphY1 = nGraphY0 = 0;
            Pen penSolid = null;
            LineStyle lineStyle = new LineStyle();
            nGraphY0 = m_SingleLineArea.GetFGraphTop();
            nGraphY1 = m_SingleLineArea.GetFGraphBottom();
            // Line width comes from m_BoldGrid; a positive m_LineStyleGrid switches to a custom
            // dash pattern from LineStyle, while zero or less keeps a solid line.
            penSolid = new Pen(m_Graph.m_clrGrid, m_Graph.m_BoldGrid);
            if (m_Graph.m_LineStyleGrid > 0)
            {
                penSolid.DashStyle = DashStyle.Custom;
                penSolid.DashPattern = lineStyle.GetLineStyle(m_Graph.m_LineStyleGrid);
            }
            for (int i = 0; i < m_PelsPosition.m_aXGridPels.Count; i++)
            {
                Point pt = m_PelsPosition.m_aXGridPels[i];
                graph.DrawLine(penSolid, pt.X, nGraphY0, pt.X, nGraphY1);
            }
        }

        //仅画最右边线
        public override void DrawLeftRightLine(Graphics g)
        {
            int top = m_SingleLineArea.GetFGraphTop();
            int left = m_SingleLineArea.GetFGraphLeft();
            int right = m_SingleLineArea.GetFGraphRight();
            int bottom = m_SingleLineArea.GetFGraphBottom();

            //横向，平行于Y坐标
            Pen pen = new Pen(m_Graph.m_clrGrid);
            g.DrawLine(pen, right, top, right, bottom);
        }
    }
}
