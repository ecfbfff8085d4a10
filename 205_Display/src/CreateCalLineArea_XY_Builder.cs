/*
 * Builds the square line-area calculator for an XY line, choosing CalLineArea_SquareSelf when the
 * shared middle data marks lines as detached. It copies in the line's condition, area, pixel
 * position and graph attribute, plus the builder's middle data and window handle.
 */
namespace Display
{
    public class CreateCalLineArea_XY_Builder : ICreateCalLineArea_Type_Builder
    {
        public override CalLineArea CreateModel(BaseLineController singleline)
        {
            CalLineArea calLineArea = null;
            Condition condition = singleline.GetCondition();
            // The builder's shared m_bLineDetach flag picks the variant, and false gives the plain
            // CalLineArea_Square.
            if (m_MiddleData.m_bLineDetach == true)
            {
                calLineArea = new CalLineArea_SquareSelf();
                ((CalLineArea_SquareSelf)calLineArea).m_MiddleData = m_MiddleData;
            }
            else
            {
                calLineArea = new CalLineArea_Square();
            }
            calLineArea.m_Condition = singleline.GetCondition();
            calLineArea.m_LineArea = singleline.GetLineArea();
            calLineArea.m_PelsPosition = singleline.GetPelsPosition();
            calLineArea.m_MiddleData = m_MiddleData;
            calLineArea.m_GraphAttribute = singleline.GetGraphAttribute();
            calLineArea.m_hWnd = m_hWnd;
            return calLineArea;
        }
    }
}
