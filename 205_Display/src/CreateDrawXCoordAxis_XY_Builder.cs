

/*
 * Creates the X coordinate axis drawer for an XY line by giving a new DrawCoordAxisX the line's
 * graph attribute and line area; MiddleData is not passed on.
 */
namespace Display
{
    public class CreateDrawXCoordAxis_XY_Builder : ICreateDrawXCoordAxis_Builder
    {

        public override DrawCoordAxisBase CreateModel(BaseLineController singleline)
        {
            DrawCoordAxisX pDrawCoordAxisX = null;
            pDrawCoordAxisX = new DrawCoordAxisX();
            pDrawCoordAxisX.m_Graph = singleline.GetGraphAttribute();
            pDrawCoordAxisX.m_SingleLineArea = singleline.GetLineArea();
            
            return pDrawCoordAxisX;
        }
    }
}
