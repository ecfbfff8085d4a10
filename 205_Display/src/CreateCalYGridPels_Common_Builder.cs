/*
 * Chooses the Y grid calculation object for one line from the line's Y-axis type. It then attaches
 * the controller's information, pixel position and line area to that object before returning it.
 */
using System.Runtime.CompilerServices;
using Display;

#region <GUID配置区>
//=====================================================================================
//系统名    :SFAnalyzer 
//文件路径: Display/OnlyShow_XPolar_XY/CreateCalYGridPels_Common_Builder.cs
//文件名    : CreateCalYGridPels_Common_Builder.cs
//创建时间: 2017/05/26
//======================================================================================
//GUID = fd6d494d-7f3d-4364-b4fc-e907bf8bfaa7
#endregion

namespace Display
{
    /// <summary>   创造显示网格的数据信息. </summary>
	
	public class CreateCalYGridPels_Common_Builder : ICreateCalYGridPels_Type_Builder
    {
        /// <summary>   创造网格列表的数据. </summary>
		/// <param name="singleline">   正在处理的singleline. </param>
		/// <returns>   返回值的创建完成的对象. </returns>
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override CalYGridPels CreateModel(BaseLineController singleline)
        {
            CalYGridPels m_YGridPels;
            // Only AXIS_YTYPE_LOG selects the logarithmic grid. Every other Y type falls through
            // to the linear grid.
            if (singleline.GetCondition().m_nYType == AXIS_Y_TYPE.AXIS_YTYPE_LOG)
            {
                m_YGridPels = new CalYGridPels_Log();
            }
            else
            {
                m_YGridPels = new CalYGridPels_Lin();
            }
            // Both grid variants get the same three inputs, so these assignments come after the
            // branch and run for either result.
            m_YGridPels.m_Information = singleline.GetInformation();
            m_YGridPels.m_PelsPosition = singleline.GetPelsPosition();
            m_YGridPels.m_LineArea = singleline.GetLineArea();

            return m_YGridPels;
        }
    }
}
