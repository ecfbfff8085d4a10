/*
 * Builds the zoom responder for XY lines. The static MiddleData.m_bVATest flag selects VAZoomEdit
 * or ZoomEdit, and either one gets the line area, chart controller, builder MiddleData and line
 * condition.
 */
namespace Display
{
    public class CreateZoomEdit_XY_Builder:ICreateZoomEdit_Type_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            ZoomBaseEdit pZoomEdit = null;
            if (MiddleData.m_bVATest)
            {
                pZoomEdit = new VAZoomEdit();
            }
            else
            {
                pZoomEdit = new ZoomEdit();
            }
            pZoomEdit.SetLineArea(singleline.GetLineArea());
            pZoomEdit.SetViewController(m_Chat);
            pZoomEdit.m_MiddleData = m_MiddleData;
            pZoomEdit.m_Condition = singleline.GetCondition();
            // Marks the editor as serving an XY plot.
            pZoomEdit.m_bXY = true;
            return pZoomEdit;
        }
    }
}
