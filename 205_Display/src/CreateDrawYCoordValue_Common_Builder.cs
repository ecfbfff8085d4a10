
/*
 * Chooses the Y coordinate-value drawer for a line from the shared middle data and the line's
 * active flag. Detached lines and lines that share a Y coordinate get the plain drawer. Lines with
 * their own Y axis get the Y-scale variant. When lines share a Y coordinate, only the active line
 * gets a drawer.
 */
namespace Display
{
    public class CreateDrawYCoordValue_Common_Builder : ICreateDrawYCoordValue_Builder
    {

        public override DrawCoordValueBase CreateModel(BaseLineController singleline)
        {
            DrawCoordValueY drawCoordValueY;

            // Decision table: detached gives DrawCoordValueY; attached, same Y coordinate and
            // inactive gives null; attached, same Y coordinate and active gives DrawCoordValueY;
            // attached with separate Y coordinates gives DrawCoordValueY_YScale.
            switch (m_MiddleData.m_bLineDetach)
            {
                case true:
                    drawCoordValueY = new DrawCoordValueY();
                    break;

                default:
                    // Example: with three attached lines on one Y coordinate, only the line whose
                    // condition has m_bActiveLine set gets a drawer, and the other two receive
                    // null.
                    switch (m_MiddleData.m_bSameYCoord && !singleline.GetCondition().m_bActiveLine)
                    {
                        case true:
                            drawCoordValueY = null;
                            break;

                        default:
                            switch (m_MiddleData.m_bSameYCoord)
                            {
                                case true:
                                    drawCoordValueY = new DrawCoordValueY();
                                    break;

                                default:
                                    drawCoordValueY = new DrawCoordValueY_YScale();
                                    break;
                            }
                            break;
                    }
                    break;
            }
            // Only a created drawer is wired to the line's graph attributes, pixel positions, area
            // and the shared middle data.
            if (drawCoordValueY != null)
            {
                drawCoordValueY.m_Graph = singleline.GetGraphAttribute();
                drawCoordValueY.m_PelsPosition = singleline.GetPelsPosition();
                drawCoordValueY.m_SingleLineArea = singleline.GetLineArea();
                drawCoordValueY.m_MiddleData = m_MiddleData;
            }

            return drawCoordValueY;
        }
    }
}
