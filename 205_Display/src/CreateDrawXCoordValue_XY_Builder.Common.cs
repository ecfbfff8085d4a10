/*
 * Builds the X-axis value drawer for one line from the line's graph attribute, pixel position and
 * area, and also hands it the builder's MiddleData.
 */
using System.Windows.Forms;

namespace Display
{
    //------横坐标数据画图----------------
    public class CreateDrawXCoordValue_XY_Builder : ICreateDrawXCoordValue_Builder 
    {
        public override DrawCoordValueBase CreateModel(BaseLineController singleline)
        {
            // Returns null for an inactive line unless m_bLineDetach is set.
            if (m_MiddleData.m_bLineDetach == false && singleline.GetCondition().m_bActiveLine == false)
                return null;

            DrawCoordValueX draw = new DrawCoordValueX();
            // The value drawer needs MiddleData, which the scale drawer is not given.
            draw.m_MiddleData = m_MiddleData;
            draw.m_Graph = singleline.GetGraphAttribute();
            draw.m_PelsPosition = singleline.GetPelsPosition();
            draw.m_SingleLineArea = singleline.GetLineArea();
            return draw;
        }
    }
}
