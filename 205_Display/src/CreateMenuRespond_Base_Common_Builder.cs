/*
 * Creates a base menu responder bound to the line's draw information, line area and the builder's
 * chat.
 */
using Display;

namespace Display
{
    public class CreateMenuRespond_Base_Common_Builder : ICreateMenuRespond_Base_Type_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            MenuRespond_Base respond = new MenuRespond_Base();
            // Each call builds a new responder; nothing is kept between lines.
            respond.SetDrawInfromation(singleline.GetDrawGraph().m_DrawInformation);
            respond.SetLineArea(singleline.GetLineArea());
            respond.SetChat(m_Chat);

            return respond;
        } // end_fun

    } // end_class

} // end_namespace
