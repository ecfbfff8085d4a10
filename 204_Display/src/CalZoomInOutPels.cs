
/*
 * Base holder of a position and line area; CalZoomInOutPelsData is empty.
 */
namespace Display

{
    public class CalZoomInOutPels
    {
        public PelsPosition m_PelsPosition;
        public SingleLineArea m_LineArea;
        public virtual void CalZoomInOutPelsData() { }
    }
}
