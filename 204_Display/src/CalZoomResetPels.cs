
/*
 * Base holder of a position and line area; CalZoomResetPelsData is empty.
 */
namespace Display
{
    public class CalZoomResetPels
    {
        public PelsPosition m_PelsPosition;
        public SingleLineArea m_LineArea;
        public virtual void CalZoomResetPelsData() { }
    }
}
