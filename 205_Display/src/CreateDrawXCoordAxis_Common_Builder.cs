/*
 * Creates an X-axis drawer for a line and gives it the line's graph attributes and area. The
 * builder sets nothing else on it.
 */
namespace Display
{
    public class CreateDrawXCoordAxis_Common_Builder : ICreateDrawXCoordAxis_Builder
    {
        public CreateDrawXCoordAxis_Common_Builder()
        {
        }

        public override DrawCoordAxisBase CreateModel(BaseLineController singleline)
        {
            DrawCoordAxisX xCoord = new DrawCoordAxisX();
            {
                xCoord.m_Graph = singleline.GetGraphAttribute();
                xCoord.m_SingleLineArea = singleline.GetLineArea();
            }

            return xCoord;
        }
    }
}
