/*
 * Builds the dot drawer for frequency/gene lines. It hands over the line controller, which the
 * drawer reads Y values from, plus the controller's graph attributes, pixel positions and line
 * area.
 */
using ObdeVio;
using Display;

namespace ProjectModel
{
    class CreateDrawLine_FreqGene_Builder : ICreateDrawLine_Builder
    {
        public override IDrawLine CreateModel(BaseLineController singleline)
        {
            DrawLineBase drawLine = new DrawLine_FreqGene() { m_LineController = singleline };
            drawLine.m_Graph = singleline.GetGraphAttribute();
            drawLine.m_PelsPosition = singleline.GetPelsPosition();
            drawLine.m_SingleLineArea = singleline.GetLineArea();
            return drawLine;
        }
    }
}
