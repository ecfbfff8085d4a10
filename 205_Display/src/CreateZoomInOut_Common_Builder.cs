/*
 * Creates a CoordZoomInOut and passes it the chart, the builder's MiddleData, the draw information
 * of the line's draw graph and the line's coordinate data.
 */
namespace Display
{
    public class CreateZoomInOut_Common_Builder:ICreateZoomInOut_Type_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            CoordZoomInOut zoomInOutEdit = null;
            zoomInOutEdit = new CoordZoomInOut();
            zoomInOutEdit.SetChat(m_Chat);
            zoomInOutEdit.SetMiddleData(this.m_MiddleData);
            zoomInOutEdit.SetDrawInfromation(singleline.GetDrawGraph().m_DrawInformation);
            zoomInOutEdit.SetLineCoordData(singleline.GetLineCoordData());
            return zoomInOutEdit;
        }
    }
}
