/*
 * Builds the XY zoom process for a line controller, giving a new PrcZoomInOut_XY the builder's
 * m_Chat, the controller's pixel position, its current scale and its origin data condition.
 */
namespace Display
{
    public class CreateProcessZoomInOut_XY_Builder : ICreateProcessZoomInOut_Builder
    {
        
        public override ProcessZoomInOut CreateModel(BaseLineController singleline)
        {
            PrcZoomInOut_XY zoom = null;
            zoom = new PrcZoomInOut_XY();
            zoom.m_Chat = m_Chat;
            zoom.m_PelsPosition = singleline.GetPelsPosition();
            zoom.m_Scale = singleline.GetCondition().m_Scale;
            zoom.m_OriginDataCondition = singleline.GetOriginDataCondition();
          
            return zoom;
        }
    }
}
