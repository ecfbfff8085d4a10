/*
 * Base CoordDataOffer builder holding MiddleData and a Chat; CreateModel returns null unless a
 * subclass overrides it.
 */
namespace Display
{
    public class ICreateCoordDataOffer_Type_Builder
    {
        public MiddleData m_MiddleData = null;
        public Chat m_Chat = null;
        public virtual CoordDataOffer CreateModel(BaseLineController singlelinecontroller)
        {
            return null;
        }
    }
}
