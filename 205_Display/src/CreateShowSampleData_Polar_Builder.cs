/*
 * Builds the polar sample-display model for one line from the line's graph attribute, area, pixel
 * position, condition and drawing graph. It pairs these with the chat object the caller passes in,
 * not a builder field.
 */
namespace Display
{
    public class CreateShowSampleData_Polar_Builder : ICreateShowSampleData_Builder
    {
        public override ShowSampleData CreateModel(Chat chat, BaseLineController singleline)
        {
            ShowSampleData_Polar showSampleData = new ShowSampleData_Polar();
            showSampleData.m_GraphAttribute = singleline.GetGraphAttribute();
            showSampleData.m_LineArea = singleline.GetLineArea();
            showSampleData.m_PelsPosition = singleline.GetPelsPosition();
            showSampleData.m_Condition = singleline.GetCondition();
            showSampleData.m_Chat = chat;
            showSampleData.m_DrawGraph = singleline.m_DrawGraph;
            return showSampleData;
        }
    }
}
