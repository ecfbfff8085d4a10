/*
 * Builds the temperature dot drawer and copies in the controller's graph attributes, pixel
 * positions and line area; the controller itself is not kept.
 */
using Display;

namespace ProjectModel
{
    class CreateDrawLine_TemperatureGen_Builder : ICreateDrawLine_Builder
    {
        public override IDrawLine CreateModel(BaseLineController singleline)
        {
            DrawLineBase drawLine = new DrawLine_TemperatureGen();
            drawLine.m_Graph = singleline.GetGraphAttribute();
            drawLine.m_PelsPosition = singleline.GetPelsPosition();
            drawLine.m_SingleLineArea = singleline.GetLineArea();
            return drawLine;
        }
    }
}
