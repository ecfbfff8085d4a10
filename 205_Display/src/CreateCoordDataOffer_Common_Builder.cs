/*
 * Picks the coordinate data offer for one line from its Y data type. The choice is refined by the
 * Y-axis measure type or the Y signal type. The chosen offer is then given the controller's origin
 * data condition, line coordinate data, pixel position and condition. The result also depends on
 * the static MiddleData.m_bVATest flag, so the same line can yield a different offer when that
 * flag changes.
 */
using System.Runtime.CompilerServices;

#region <GUID配置区>
//=====================================================================================
//系统名    :SFAnalyzer 
//文件路径: EntityModel/SingleLine/CreateCoordDataOffer_Common_Builder.cs
//文件名    : CreateCoordDataOffer_Common_Builder.cs
//创建时间: 2017/05/26
//======================================================================================
//GUID = d404d781-ab14-49a9-9efe-b7ab7f3a9808


#endregion

namespace Display
{
    /// <summary>   生成坐标的控制. </summary>

    public class CreateCoordDataOffer_Common_Builder : ICreateCoordDataOffer_Type_Builder
    {
        /// <summary>   创建新的数据. </summary>
		/// <param name="singlelinecontroller">   正在处理的singlelinecontroller. </param>
		/// <returns>   返回值的创建完成的对象. </returns>
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override CoordDataOffer CreateModel(BaseLineController singlelinecontroller)
        {
            CoordDataOffer m_CoordDataOffer;

            Condition m_Condition = singlelinecontroller.GetCondition();
            // The measure type comes from the Y-axis data condition and only matters when the Y
            // data type is 0.
            int m_nMeasureType = singlelinecontroller.GetOriginDataCondition().m_YAxisDataCondition.m_nMeasureType;
            m_CoordDataOffer = null;
            // The Y data type must be 0, 1 or 2. For any other value no case matches, the offer
            // stays null, and the assignments after the switch throw a NullReferenceException.
            switch (m_Condition.m_YDataType)
            {
                case 0:
                    // Measure types 56 and 57 take the double continuous offer; every other
                    // measure type takes the single continuous one.
                    if (m_nMeasureType == 56 || m_nMeasureType == 57)
                    {
                        m_CoordDataOffer = new CoordDataOffer_DoubleContinue();
                    }
                    else
                    {
                        m_CoordDataOffer = new CoordDataOffer_Continue();
                    }
                    break;
                case 1:
                    m_CoordDataOffer = new CoordDataOffer_Analysis();
                    break;
                case 2:
                    switch (m_Condition.m_YSignalType)
                    {
                        case 40:
                            // Signal type 40 uses the Bode offer only when the condition says
                            // rennelia values are shown on the Bode plot. Otherwise it uses the plain
                            // statistics offer.
                            if (m_Condition.IsBodeShowRenneliaValue())
                            {
                                m_CoordDataOffer = new CoordDataOffer_Bode();
                            }
                            else
                            {
                                m_CoordDataOffer = new CoordDataOffer_Stat();
                            }
                            break;
                        // Signal types 180, 182 and 183 share the torque statistics offer.
                        case 180:
                        case 182:
                        case 183:
                            m_CoordDataOffer = new CoordDataOffer_Stat_Torque();
                            break;
                        default:
                            // Every remaining signal type uses the VA statistics offer while the
                            // VA test flag is set, and the plain statistics offer otherwise.
                            if (MiddleData.m_bVATest)
                            {
                                m_CoordDataOffer = new CoordDataOffer_VAStat();
                            }
                            else
                            {
                                m_CoordDataOffer = new CoordDataOffer_Stat();
                            }
                            break;
                    }
                    break;
            }

            // These four assignments run for every offer type, so each variant receives the same
            // inputs whichever branch built it.
            m_CoordDataOffer.m_OriginDataCondition = singlelinecontroller.GetOriginDataCondition();
            m_CoordDataOffer.m_LineCoordData = singlelinecontroller.GetLineCoordData();
            m_CoordDataOffer.m_PelsPosition = singlelinecontroller.GetPelsPosition();
            m_CoordDataOffer.m_Condition = singlelinecontroller.GetCondition();
            return m_CoordDataOffer;
        }
    }
}
