/*
 * Builds the X-axis scale drawer for one line by copying the line's graph attribute, pixel
 * position and area into a new DrawCoordScaleX.
 */
using System.Windows.Forms;

namespace Display
{
    //------横坐标数据画图----------------
    public class CreateDrawXCoordScale_XY_Builder : ICreateDrawXCoordScale_Builder 
    {
        public override DrawCoordScaleBase CreateModel(BaseLineController singleline)
        {
            // An inactive line gets no drawer (null) unless lines are detached.
            if ( m_MiddleData.m_bLineDetach == false && singleline.GetCondition().m_bActiveLine == false)
                return null;

            DrawCoordScaleX draw = new DrawCoordScaleX();
            draw.m_Graph = singleline.GetGraphAttribute();
            draw.m_PelsPosition = singleline.GetPelsPosition();
            draw.m_SingleLineArea = singleline.GetLineArea();
            return draw;
        }
    }
}
