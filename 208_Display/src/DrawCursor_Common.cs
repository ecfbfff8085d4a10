/*
 * Three cursor painters for the shared area, each overriding DrawCursor of CDrawCursor_Part and
 * stopping early when m_Cursor reports zero cursors. CDrawCursor_Common calls DrawCursorCaulis,
 * DrawCursorTitle and DrawCursorArrow in turn. DrawCursor_XY also checks graph, m_SingleLineArea
 * and m_Graph, then calls only DrawCursorXY. DrawCursor_Harmonic keeps a point list, m_CursorPels,
 * that must be filled from outside. After its inherited steps it draws a tick and an X mark at
 * each of those points, using the cursor colour, width and dash style from m_Graph.
 */
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Display{
    /// <summary>
    /// 普通一个光标， 用于共有区域
    /// </summary>
    public class CDrawCursor_Common : CDrawCursor_Part{
		
        #region 方法
        #region 光标绘图函数
        public override void DrawCursor(Graphics graph)
        {
            int shuliang=m_Cursor.GetCursorCount();
		    if(shuliang==0)
		        return;
	    	//另有新的当前光标，还有之前光标
		    DrawCursorCaulis(graph);
            // GDI+ paints in call order, so whatever DrawCursorTitle and DrawCursorArrow draw lies
            // over what DrawCursorCaulis drew.
            DrawCursorTitle(graph);
            DrawCursorArrow(graph);
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// max、min光标， 用于共有区域
    /// </summary>
    public class DrawCursor_XY : CDrawCursor_Part
    {
        #region 方法
        #region 光标绘图函数
        public override void DrawCursor(Graphics graph)
        {
            if (graph == null)
                return;
            if (m_SingleLineArea == null || m_Graph == null)	return;
            int shuliang = m_Cursor.GetCursorCount();
            if (shuliang == 0) 
                return;
            base.DrawCursorXY(graph);
        }

        #endregion
        #endregion
    }

    public class DrawCursor_Harmonic : CDrawCursor_Part
    {
        #region 成员变量
        /// <summary>
        /// 垂直遮挡光标的坐标点集
        /// </summary>
        public System.Collections.Generic.List<Point> m_CursorPels;
        #endregion

        #region 方法
        #region 光标绘图函数
        public override void DrawCursor(Graphics graph)
        {
            if (graph == null)
                return;
            if (m_SingleLineArea == null || m_Graph == null) return;
            int shuliang = m_Cursor.GetCursorCount();
            if (shuliang == 0)
                return;
            DrawCursorCaulis(graph);
            DrawCursorXY(graph);
            DrawCursorHarmonic(graph);
        }

        /// <summary>
        /// 在每个谐波点上画横线与交叉标记
        /// </summary>
        protected void DrawCursorHarmonic(Graphics graph)
        {
            // The list must already be assigned; an empty list draws nothing.
            if (m_CursorPels.Count == 0)
                return;
            Pen pen = new Pen(m_Graph.m_clrCursor1, m_Graph.m_nCursorWidth);
            // The integer is cast straight to DashStyle, so it must hold a valid DashStyle value.
            pen.DashStyle = (DashStyle)m_Graph.m_nCursorStyle;
            // Worked example for the point (100,50): the tick runs from x 91 to 109 at y 50. The
            // diagonals run (96,46) to (105,55) and (96,54) to (105,45), so the cross reaches one
            // pixel further right than left.
            int lineHalf = 9;
            int crossRight = 5;
            int crossLeft = 4;
            for (int i = 0; i < m_CursorPels.Count; i++)
            {
                int x = m_CursorPels[i].X;
                int y = m_CursorPels[i].Y;
                graph.DrawLine(pen, x - lineHalf, y, x + lineHalf, y);
                graph.DrawLine(pen, x - crossLeft, y - crossLeft, x + crossRight, y + crossRight);
                graph.DrawLine(pen, x - crossLeft, y + crossLeft, x + crossRight, y - crossRight);
            }
        }
        #endregion
        #endregion
    }
}
