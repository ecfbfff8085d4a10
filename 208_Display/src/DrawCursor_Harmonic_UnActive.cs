/*
 * Paints an inactive harmonic cursor. It draws the XY part and then the harmonic marks, leaving
 * out the DrawCursorCaulis step that DrawCursor_Harmonic draws first.
 */
using System.Drawing;


namespace Display{
    /// <summary>
    /// 一个未激活的垂直遮挡 跟随式光标
    /// </summary>
    public class DrawCursor_Harmonic_UnActive : DrawCursor_Harmonic
    {
        #region 方法
        #region 光标绘图函数
        public override void DrawCursor(Graphics graph)
        {
            if (graph == null)
                return;
            // m_CursorPels is checked here because DrawCursorHarmonic reads its Count.
            if ((m_Graph == null)||(m_SingleLineArea == null)||(m_CursorPels==null))	return;
            int shuliang = m_Cursor.GetCursorCount();
            if (shuliang == 0)
                return;
            DrawCursorXY(graph);
            DrawCursorHarmonic(graph);
        }
        #endregion
        #endregion
    }
}
