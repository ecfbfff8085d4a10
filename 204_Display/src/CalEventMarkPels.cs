
/*
 * Groups coordinate, position, origin and middle data references; the base CalEventPelsData does
 * nothing.
 */
namespace Display
{
    public class CalEventMarkPels
    {
        public CalXPels m_CalXPels;
        public LineCoordData m_LineCoordData;
        public PelsPosition m_PelsPosition;
        public OriginDataCondition m_Origin;
        public MiddleData m_MiddleData;
        public virtual void CalEventPelsData() { }
    }
}
