/*
 * Builds the polar line drawer for one line and gives it the line's area, graph attributes, pixel
 * positions and the builder's middle data.
 */
namespace Display
{
    public class CreateDrawLine_Polar_Builder : ICreateDrawLine_Builder
    {
        public override IDrawLine CreateModel(BaseLineController singleline)
        {
            Condition o = singleline.GetCondition();

            DrawLineBase g = null;
            // Only the GENERAL draw type gets a drawer; any other type returns null, which callers
            // must handle.
            if (o.m_nDrawType != XY_DRAWTYPE.GENERAL)
                return null;
            g = new DrawLine_Polar();

            g.m_SingleLineArea = singleline.GetLineArea();
            g.m_Graph = singleline.GetGraphAttribute();
            g.m_PelsPosition = singleline.GetPelsPosition();
            g.m_MiddleData = m_MiddleData;
            return g;
        }

    }
}
