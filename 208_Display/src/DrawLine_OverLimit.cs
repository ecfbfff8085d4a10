/*
 * Draws a general line and then, on top of it, horizontal limit lines across the graph area, two
 * for each configured colour.
 */
using System.Drawing;

namespace Display
{
    /// <summary>
    /// 绘制超限线段2.0
    /// </summary>
    public class DrawLine_OverLimit : DrawLine_General
    {
        /// <summary>
        /// 绘制某一Pens数据的线段
        /// </summary>
        /// <param name="graph"></param>
        public override void DrawLine(Graphics graph)
        {
            //GeneralLine2_0
            base.DrawLine(graph);
            //绘制限定值
            DrawLimitValue(graph);
        }

        /// <summary>
        /// 绘制限值标记线：每种颜色对应上下两条限值线
        /// </summary>
        private void DrawLimitValue(Graphics g)
        {
            int nStartLeft, nEndRight;
            nStartLeft = m_SingleLineArea.GetFGraphLeft();
            nEndRight = m_SingleLineArea.GetFGraphRight();

            // i steps by two per colour, so m_lstOverLimitPels must hold two pixel rows per entry
            // of m_lstOverLimitClr, in the same order; three colours read rows 0 to 5.
            int i = 0;
            foreach (Color clr in m_PelsPosition.m_lstOverLimitClr)
            {
                // Each pen is 2 pixels wide and draws both lines of its colour.
                Pen p = new Pen(clr, 2);
                g.DrawLine(p, nStartLeft, m_PelsPosition.m_lstOverLimitPels[i], nEndRight, m_PelsPosition.m_lstOverLimitPels[i]);
                i++;
                g.DrawLine(p, nStartLeft, m_PelsPosition.m_lstOverLimitPels[i], nEndRight, m_PelsPosition.m_lstOverLimitPels[i]);
                i++;
            }
        }
    }
}
