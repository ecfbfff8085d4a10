/*
 * Builds the pixel-calculation model for one line: the shared m_MiddleData.m_bLineDetach flag
 * picks the detached or together variant, and the model is then filled from the line's graph
 * attribute, condition, information, origin-data condition, line area and pixel positions, plus
 * the builder's middle data.
 */
using System.Runtime.CompilerServices;
namespace Display
{

    /// <summary>
    /// 标准的获取像素
    /// </summary>
    public class CreateCalUnitPels_Common_Builder : ICreateCalUnitPels_Builder
    {        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CalUnitPels CreateModel(BaseLineController singleline)
        {
            CalUnitPels cal_unitpels;

            // The flag is read on every call, so the variant reflects its value at the moment the
            // model is built.
            if (m_MiddleData.m_bLineDetach)
            {
                cal_unitpels = new CalUnitPels_Detach();
            }
            else
            {
                cal_unitpels = new CalUnitPels_Together();
            }

            cal_unitpels.m_Graph = singleline.GetGraphAttribute();
            cal_unitpels.m_Condition = singleline.GetCondition();
            cal_unitpels.m_Information = singleline.GetInformation();

            cal_unitpels.m_OriginData = singleline.GetOriginDataCondition();

          
            cal_unitpels.m_LineArea = singleline.GetLineArea();

            cal_unitpels.m_PelsPosition = singleline.GetPelsPosition();

            cal_unitpels.m_MiddleData = m_MiddleData;

            return cal_unitpels;
        }

    }
}
