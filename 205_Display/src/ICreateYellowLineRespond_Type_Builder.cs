
/*
 * Base builder for yellow-line responders: holds middle data and chat, and CreateModel returns
 * null unless overridden.
 */
namespace Display
{

    public class ICreateYellowLineRespond_Type_Builder
    {
        public MiddleData m_MiddleData = null;
        public Chat m_Chat = null;
        public virtual IRespond CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
