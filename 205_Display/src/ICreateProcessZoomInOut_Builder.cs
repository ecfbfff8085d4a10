
/*
 * Base for zoom builders that holds middle data and chat; CreateModel returns null unless a
 * subclass overrides it.
 */
namespace Display
{
    public class ICreateProcessZoomInOut_Builder
    {
        public MiddleData m_MiddleData;
        public Chat m_Chat;

        public virtual ProcessZoomInOut CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
