/*
 * Creates a DrawCoordAxisY for one line and gives it the line's graph attributes and line area; no
 * other state is set.
 */
namespace Display
{
    public class CreateDrawYCoordAxis_XY_Builder : ICreateDrawYCoordAxis_Builder
    {
        public override DrawCoordAxisBase CreateModel(BaseLineController singleline)
        {
            DrawCoordAxisBase drawCoordAxisY = new DrawCoordAxisY();
            drawCoordAxisY.m_Graph = singleline.GetGraphAttribute();
            drawCoordAxisY.m_SingleLineArea = singleline.GetLineArea();
            return drawCoordAxisY;
        }
    }
}
