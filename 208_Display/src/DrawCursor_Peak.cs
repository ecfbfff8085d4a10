using System.Drawing;


namespace Display
{
    /// <summary>
    /// Draws the peak-style cursor for the active graph, with the cursor mark followed by the peak
    /// markers on top of it.
    /// </summary>
    public class DrawCursor_Peak : CDrawCursor_Part
    {
        //------------------------------------------------------------------------------------------------
        // 기    능 : Peak 형태로 커서 설정
        // 인    수 : graph - 커서를 표시할 Graphics
        // 반    환 : 없음
        //------------------------------------------------------------------------------------------------
        public override void DrawCursor(Graphics graph)
        {
            int nCount;

            nCount = m_Cursor.GetCursorCount();

            // With no cursors there is nothing to anchor the marks to, so nothing is drawn.
            if (nCount != 0)
            {
                DrawCursorCaulis(graph);
                DrawCursorPeak(graph);
            }
        }
    }

    /// <summary>
    /// Inactive variant that draws only the peak markers and leaves out the cursor mark.
    /// </summary>
    public class DrawCursor_Peak_UnActive : CDrawCursor_Part
    {
        //------------------------------------------------------------------------------------------------
        // 기    능 : Peak 형태로 커서 설정
        // 인    수 : graph - 커서를 표시할 Graphics
        // 반    환 : 없음
        //------------------------------------------------------------------------------------------------
        public override void DrawCursor(Graphics graph)
        {
            int nCount;

            nCount = m_Cursor.GetCursorCount();

            if (nCount != 0)
            {
                DrawCursorPeak(graph);
            }
        }
    }
}
