/*
 * Builds the X-value pixel calculator. It uses the VA variant when the VA test flag is set and the
 * common variant otherwise. It then copies in the line's graph attribute, scale, area, pixel
 * position, condition and coordinate data, plus this builder's middle data and window handle.
 */
using System.Windows.Forms;

namespace Display
{
    public class CreateCalXValuePels_XY_Builder:ICreateCalXValuePels_Type_Builder
    {
        //建立実体
        public override CalXValuePels CreateModel(BaseLineController singleline)
        {
            CalXValuePels calxvaluepels = null;//null
            // Both branches assign a calculator, so the null initial value is always replaced
            // before the fields are set.
            if (MiddleData.m_bVATest)
            {
                calxvaluepels = new CalXValuePels_VA_Common();
            }
            else
            {
                calxvaluepels = new CalXValuePels_Common();
            }
            calxvaluepels.m_Graph = singleline.GetGraphAttribute();//GraphAttribute
            calxvaluepels.m_Scale = singleline.GetCondition().m_Scale;
            calxvaluepels.m_LineArea = singleline.GetLineArea();
            calxvaluepels.m_MiddleData = m_MiddleData;
            calxvaluepels.m_PelsPosition = singleline.GetPelsPosition();//pelsposition
            calxvaluepels.m_Condition = singleline.GetCondition();
            calxvaluepels.m_LineCoordData = singleline.GetLineCoordData();//LineCoord
            calxvaluepels.m_hWnd = m_hWnd;
            return calxvaluepels;
        }
    }
}
