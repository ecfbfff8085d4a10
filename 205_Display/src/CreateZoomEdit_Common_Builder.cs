/*
 * Builds the zoom editor for a line: a VAZoomEdit when MiddleData.m_bVATest is set, and a ZoomEdit
 * otherwise. It connects the editor to the line area, to m_Chat as view controller, and to the
 * middle data and condition.
 */
namespace Display
{
    public class CreateZoomEdit_Common_Builder : ICreateZoomEdit_Type_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            ZoomBaseEdit ZoomEdit = null;
            if (MiddleData.m_bVATest)
            {
                ZoomEdit = new VAZoomEdit();
            }
            else
            {
                ZoomEdit = new ZoomEdit();
            }

            ZoomEdit.SetLineArea(singleline.GetLineArea());
            ZoomEdit.SetViewController(m_Chat);
            ZoomEdit.m_MiddleData = m_MiddleData;
            ZoomEdit.m_Condition = singleline.GetCondition();
            ZoomEdit.m_bXY = false;

            return ZoomEdit;
        }
    }
}
