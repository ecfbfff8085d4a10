
/*
 * Creates a responder that shows event-mark information for an XY line. It is constructed with the
 * parent of the builder's m_Chat and given the line's condition, pixel positions and area, plus
 * the builder's shared middle data.
 */
namespace Display
{
    public class CreateShowEventMarkInfo_XY_Builder : ICreateShowEventMarkInfo_Type_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            ShowEventMarkInfoRespond showEventMarkInfoRespond;

            showEventMarkInfoRespond = new ShowEventMarkInfoRespond(m_Chat.m_Parent);
            showEventMarkInfoRespond.SetCondition(singleline.GetCondition());

            showEventMarkInfoRespond.SetPelsPosition(singleline.GetPelsPosition());
            showEventMarkInfoRespond.SetSingleLineArea(singleline.GetLineArea());
            showEventMarkInfoRespond.m_MiddleData = m_MiddleData;

            return showEventMarkInfoRespond;
        }
    }
}
