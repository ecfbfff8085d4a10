/*
 * Holds Scale, Information and PelsPosition references; virtual PickY does nothing here.
 */
namespace Display
{
    public class PickupY
    {
        public Scale m_Scale;
        public Information m_Information;
        public PelsPosition m_PelsPosition;

        public virtual void PickY()
        {
        }
    }
}
