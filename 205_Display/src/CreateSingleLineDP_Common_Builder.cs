/*
 * Creates the line's SingleLineDP_Impl and hands it the scale from the line's condition, the
 * line's coordinate data and its origin-data condition.
 */
namespace Display
{
    public class CreateSingleLineDP_Common_Builder : ICreateSingleLineDP_Builder
    {
        public override SingleLineDP_Impl CreateModel(BaseLineController singleline)
        {
            SingleLineDP_Impl singleLineDP_Impl;

            singleLineDP_Impl = new SingleLineDP_Impl();

            singleline.GetCondition();
            // The scale object comes from the condition rather than being copied, so changes made
            // through either are seen by both.
            singleLineDP_Impl.m_Scale = singleline.GetCondition().m_Scale;
            singleLineDP_Impl.m_LineCoordData = singleline.GetLineCoordData();
            singleLineDP_Impl.m_OriginDataCondition = singleline.GetOriginDataCondition();
            return singleLineDP_Impl;
        }
    }
}
