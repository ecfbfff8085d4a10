/*
 * Creates the XY line drawer: the static VA test flag picks the VA drawer, given the line's
 * coordinate data, otherwise the XY drawer, given the line's cursor. Both then receive the line's
 * pixel position, graph attributes, area and the builder's MiddleData.
 */
namespace Display
{
    public class CreateDrawLine_XY_Builder : ICreateDrawLine_Builder
    {
        public override IDrawLine CreateModel(BaseLineController singleline)
        {
            DrawLineBase lineAttribute;
            if (MiddleData.m_bVATest)
            {
                DrawLine_VA_XY draw_va_line = new DrawLine_VA_XY();
                draw_va_line.m_LineCoordData = singleline.GetLineCoordData();
                lineAttribute = draw_va_line;
            }
            else
            {
                DrwaLine_XY draw_xy= new DrwaLine_XY();
                draw_xy.m_Cursor = singleline.GetCursor();
                lineAttribute = draw_xy;
            }

            lineAttribute.m_PelsPosition = singleline.GetPelsPosition();
            lineAttribute.m_Graph = singleline.GetGraphAttribute();
            lineAttribute.m_SingleLineArea = singleline.GetLineArea();
            lineAttribute.m_MiddleData = m_MiddleData;

            return lineAttribute;
        }
    }
 }
