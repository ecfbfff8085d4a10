/*
 * Draws the cursor in mark style once the Graphics, m_Graph and m_SingleLineArea are all set. It
 * then draws the cursor lines, title, arrow and marked cursor in that order, so each later part is
 * painted over the earlier ones.
 */
using System.Drawing;

using Algorithm;


namespace Display
{
    public class DrawCursor_Common_Mark : CDrawCursor_Part
    {
        //------------------------------------------------------------------------------------------------
        // 기    능 : Mark로 커서 설정
        // 인    수 : graph - 커서를 표시할 Graphics
        // 반    환 : 없음
        //------------------------------------------------------------------------------------------------
        public override void DrawCursor(Graphics graph)
        {
            int nCount;

            //---------------------------------------2011-06-06-------------------------------------
            // Argument Check

            if (graph == null)
                return;

            if (m_Graph == null)
                return;

            if (m_SingleLineArea == null)
                return;
            //---------------------------------------2011-06-06-------------------------------------

            nCount = m_Cursor.GetCursorCount();

            // With no cursors, nothing is drawn, not even the title or arrow.
            if (nCount == 0)
                return;

            DrawCursorCaulis(graph);

            // Draw cursor title
            DrawCursorTitle(graph);

            DrawCursorArrow(graph);

            // Draw mark
            DrawMarkedCursor(graph);
        }
    }
}
