/*
 * Builds the polar line-area calculator for a line by copying the line's Condition, graph
 * attribute, line area and pixel position into a new CalLineArea_Polar, together with the
 * builder's shared MiddleData and window handle.
 */
namespace Display
{
    public class CreateCalLineArea_Polar_Builder : ICreateCalLineArea_Type_Builder
    {
        public override CalLineArea CreateModel(BaseLineController singleline)
        {
            CalLineArea pLineArea = new CalLineArea_Polar();
            pLineArea.m_Condition = singleline.GetCondition();
            pLineArea.m_GraphAttribute = singleline.GetGraphAttribute();
            pLineArea.m_LineArea = singleline.GetLineArea();
            pLineArea.m_PelsPosition = singleline.GetPelsPosition();
            pLineArea.m_MiddleData = m_MiddleData;
            pLineArea.m_hWnd = m_hWnd;
            return pLineArea;
        }
    }
}
