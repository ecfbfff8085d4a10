/*
 * Creates a polar X grid drawer for a line and fills it with the line's graph attributes, pixel
 * position and area.
 */
namespace Display
{
    public class CreateDrawXGrid_Polar_Builder : ICreateDrawXGrid_Builder
    {
        public override DrawGridX CreateModel(BaseLineController singleline)
        {
            DrawGridX o = null;
            bool bLineDetach = m_MiddleData.m_bLineDetach;
            // Both branches build the same polar drawer, so the detach flag does not change the
            // result and o is never null below.
            if (bLineDetach)
            {
                o = new DrawGridX_Polar();
            }
            else
            {
                o = new DrawGridX_Polar();
            }
            if (o != null)
            {
                o.m_Graph = singleline.GetGraphAttribute();
                o.m_PelsPosition = singleline.GetPelsPosition();
                o.m_SingleLineArea = singleline.GetLineArea();
            }
            return o;
        }
    }
}
