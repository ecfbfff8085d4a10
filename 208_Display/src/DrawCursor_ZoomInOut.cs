/*
 * Cursor drawing part that holds a magnifier mode as two public flags, starting in zoom-out mode.
 */
namespace Display
{
    public class DrawCursor_ZoomInOut : CDrawCursor_Part
    {
        // 放大镜模式：缩小/放大
        public bool m_GlassZommOut;
        /// <summary>
        /// The two flags are separate fields, and nothing here keeps them from both being true or
        /// both false.
        /// </summary>
        public bool m_GlassZommIn;

        //------------------------------------------------------------------------------------------------
        // 기    능 : 생성자
        // 인    수 : 없음
        // 반    환 : 없음
        //------------------------------------------------------------------------------------------------
        public DrawCursor_ZoomInOut() : base()
        {
            m_GlassZommOut = true;
            m_GlassZommIn = false;
        }
    }
}
