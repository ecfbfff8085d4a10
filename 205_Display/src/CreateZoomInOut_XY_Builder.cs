/*
 * Builds the zoom handler for an XY line, wiring it to this builder's chat and middle data, the
 * draw information held by the line's draw graph, and the line's coordinate data.
 */
using System.Windows.Forms;

namespace Display
{
    public class CreateZoomInOut_XY_Builder: ICreateZoomInOut_Type_Builder
    {
        //建立実体
        public override IRespond CreateModel(BaseLineController singleline)
        {
            CoordZoomInOut coordzoominout = new CoordZoomInOut();
            coordzoominout.SetChat(m_Chat);
            coordzoominout.SetMiddleData(m_MiddleData);
            //Drawgraphから描画情報を取得
            coordzoominout.SetDrawInfromation(singleline.GetDrawGraph().m_DrawInformation);
            coordzoominout.SetLineCoordData(singleline.GetLineCoordData());//View左上
            return coordzoominout;
        }
    }
}
