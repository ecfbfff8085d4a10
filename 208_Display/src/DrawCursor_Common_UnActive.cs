/*
 * Paints an inactive cursor for the shared area. Although it derives from DrawCursor_Harmonic, it
 * draws only the inherited arrow after the null and cursor-count checks.
 */
using System.Drawing;


namespace Display{
    /// <summary>
    /// 普通一个光标， 用于共有区域
    /// </summary>
    public class DrawCursor_Common_UnActive : DrawCursor_Harmonic
    {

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
            base.DrawCursorArrow(graph);
        }
        #endregion
        #endregion
    }
}
