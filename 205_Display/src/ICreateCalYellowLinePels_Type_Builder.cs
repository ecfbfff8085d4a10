/*
 * Base for yellow-line pixel builders: CreateModel returns null unless overridden; holds public
 * chat and middle data.
 */
namespace Display
{
    public class ICreateCalYellowLinePels_Type_Builder
    {
        public virtual Display.CalYellowLinePels CreateModel(Display.BaseLineController singleline) { return null; }

        public Display.Chat m_Chat;
        public Display.MiddleData m_MiddleData;
    }
}
