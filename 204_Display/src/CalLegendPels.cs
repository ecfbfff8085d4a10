
/*
 * Base holder of a position and line area; CalLegendPelsData does nothing.
 */
namespace Display
{
    public class CalLegendPels
    {
        public PelsPosition m_PelsPosition;
        public SingleLineArea m_LineArea;
        public virtual void CalLegendPelsData() { }
    }
}
