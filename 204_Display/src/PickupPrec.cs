/*
 * Runs X pickup, then Y pickup, on whichever pickup objects are set.
 */
namespace Display
{
    public class PickupPrec
    {
        public PickupX m_PickupX;
        public PickupY m_PickupY;

        public void Pickup()
        {
            // A null field skips that axis.
            if (this.m_PickupX != null)
            {
                this.m_PickupX.PickX();
            }
            if (this.m_PickupY != null)
            {
                this.m_PickupY.PickY();
            }
        }
    }
}
