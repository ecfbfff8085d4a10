/*
 * Builds the X grid drawing model for a line only when lines are detached or this line is the
 * active one; in every other case it returns null.
 */
namespace Display
{
    public class CreateDrawXGrid_XY_Builder : ICreateDrawXGrid_Builder
    {
        public override DrawGridX CreateModel(BaseLineController singleline)
        {
            bool lineDetach = m_MiddleData.m_bLineDetach;
            DrawGridX gridX = null;
            if (lineDetach || singleline.GetCondition().m_bActiveLine)
            {
                gridX = new DrawGridX_Common();
            }
            // Callers must handle the null result, and the field setup below is skipped for it.
            if (gridX == null)
            {
                return gridX;
            }
            gridX.m_Graph = singleline.GetGraphAttribute();
            gridX.m_PelsPosition = singleline.GetPelsPosition();
            gridX.m_SingleLineArea = singleline.GetLineArea();
            return gridX;
        }
    }
}
