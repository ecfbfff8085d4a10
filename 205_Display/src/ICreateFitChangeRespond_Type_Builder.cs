
/*
 * Base for fit-change respond builders that holds middle data and chat; CreateModel returns null
 * by default.
 */
namespace Display
{
    public class ICreateFitChangeRespond_Type_Builder
    {
        public MiddleData m_MiddleData;
        public Chat m_Chat;

        public virtual IRespond CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
