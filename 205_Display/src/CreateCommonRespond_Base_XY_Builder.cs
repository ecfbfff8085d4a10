/*
 * Builds the CommonRespond that handles an X-Y trace, giving it the controller's condition, area
 * and pixel position, the draw graph's information and coordinate object, and the builder's parent
 * window, middle data and chat.
 */
namespace Display
{
    // X-Y轨迹显示 CreateCommonRespond_Base_Type_Builder
    public class CreateCommonRespond_Base_XY_Builder : ICreateCommonRespond_Base_Type_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            CommonRespond pRespond = new CommonRespond();
            pRespond.SetCondition(singleline.GetCondition());
            pRespond.SetLineArea(singleline.GetLineArea());
            pRespond.SetPelsPosition(singleline.GetPelsPosition());

            pRespond.SetDrawInformation(singleline.GetDrawGraph().m_DrawInformation);

            pRespond.SetParent(m_hWnd);
            pRespond.SetDrawCoord(singleline.GetDrawGraph().GetDrawCoordinate());
            pRespond.m_MiddleData = m_MiddleData;
            // Marks this responder as serving an X-Y trace.
            pRespond.m_bXYRespond = true;
            pRespond.SetChat(m_Chat);

            return pRespond;
        }
    }
}
