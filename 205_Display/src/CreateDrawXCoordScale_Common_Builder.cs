/*
 * Builds the X-axis scale drawer for one line from the line's area, graph attributes and pixel
 * positions.
 */
namespace Display
{
    public class CreateDrawXCoordScale_Common_Builder : ICreateDrawXCoordScale_Builder
    {
        public override DrawCoordScaleBase CreateModel(BaseLineController singleline)
        {
            // When lines are not detached, only the active line gets an X scale and every other
            // line returns null; with detached lines each line gets one.
            if (!m_MiddleData.m_bLineDetach)
            {
                if (singleline.GetCondition().m_bActiveLine == false)
                    return null;
            }
            DrawCoordScaleX g = null;
            g = new DrawCoordScaleX();

            g.m_SingleLineArea = singleline.GetLineArea();
            g.m_Graph = singleline.GetGraphAttribute();
            g.m_PelsPosition = singleline.GetPelsPosition();
            return g;
        }
    }

}
