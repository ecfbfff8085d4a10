/*
 * Holds Information, SingleLineArea and PelsPosition references; virtual GetRatioY is empty here.
 */
namespace Display
{
    public class CalRatioY
    {
        public Information m_Information;
        public SingleLineArea m_LineArea;
        public PelsPosition m_PelsPosition;

        public virtual void GetRatioY()
        {
        }
    }
}
