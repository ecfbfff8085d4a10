
/*
 * Creates the Y grid drawer for a polar line and binds it to the line's pixel positions, graph
 * attributes and area. Both the detached and the attached branch construct DrawGridY_Polar, so the
 * detach flag does not change the result.
 */
namespace Display
{
    public class CreateDrawYGrid_Polar_Builder : ICreateDrawYGrid_Builder
    {
        public override DrawGridY CreateModel(BaseLineController singleline)
        {
            DrawGridY drawGridY;

            switch (m_MiddleData.m_bLineDetach)
            {
                case true:
                    drawGridY = new DrawGridY_Polar();
                    break;

                default:
                    drawGridY = new DrawGridY_Polar();
                    break;
            }
            // The drawer is always constructed above, so the wiring here runs on every call.
            if (drawGridY != null)
            {
                drawGridY.m_PelsPosition = singleline.GetPelsPosition();
                drawGridY.m_Graph = singleline.GetGraphAttribute();
                drawGridY.m_SingleLineArea = singleline.GetLineArea();
            }

            return drawGridY;
        }
    }
}
