
/*
 * Pairs a position object with a line area; the base CalFitPelsData is empty.
 */
namespace Display
{
    public class CalFitPels
    {
        public PelsPosition m_PelsPosition;
        public SingleLineArea m_LineArea;
        public virtual void CalFitPelsData() { }
    }
}
