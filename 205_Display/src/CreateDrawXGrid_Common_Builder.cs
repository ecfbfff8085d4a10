namespace Display
{
    public class CreateDrawXGrid_Common_Builder : ICreateDrawXGrid_Builder
    {
        public override DrawGridX CreateModel(BaseLineController singleline)
        {
            DrawGridX o = null;
            bool bLineDetach = m_MiddleData.m_bLineDetach;
            Condition g = singleline.GetCondition() as Condition;
            // Detached lines always get a grid; attached lines get one only when active, otherwise
            // null is returned.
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
            if (o != null)
            {
                o.m_Graph = singleline.GetGraphAttribute() as GraphAttribute;
                o.m_PelsPosition = singleline.GetPelsPosition() as PelsPosition;
                o.m_SingleLineArea = singleline.GetLineArea() as SingleLineArea;
            }
            return o;
        }
    }
}
