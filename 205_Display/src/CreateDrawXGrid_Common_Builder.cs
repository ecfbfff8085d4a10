/*
 * Decides whether a line gets a standard X grid drawer and, if so, fills it with the line's graph
 * attributes, pixel position and area.
 */
namespace Display
{
    public class CreateDrawXGrid_Common_Builder : ICreateDrawXGrid_Builder
    {
        public override DrawGridX CreateModel(BaseLineController singleline)
        {
            DrawGridX o = null;
            bool bLineDetach = m_MiddleData.m_bLineDetach;
            Condition g = singleline.GetCondition();
            // With detached lines every line draws its own grid. Otherwise only the active line
            // gets one.
            if (bLineDetach)
            {
                o = new DrawGridX_Common();
            }
            else
            {
                if (g.m_bActiveLine)
                {
                    o = new DrawGridX_Common();
                }
            }
            // A line that got no grid leaves o null, and null is returned unchanged.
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
