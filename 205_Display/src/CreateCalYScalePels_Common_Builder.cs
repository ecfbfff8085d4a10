/*
 * Builds the Y scale calculation object for one line. The result is always a CalYScalePels_Common.
 * The Y-axis type only decides which scale method it carries, logarithmic or linear, and the rest
 * of the setup is the same in both branches.
 */
using System.Runtime.CompilerServices;
using Display;

#region <GUID配置区>
//=====================================================================================
//系统名    :SFAnalyzer 
//文件路径: Display/OnlyShow_XPolar_XY/CreateCalYScalePels_Common_Builder.cs
//文件名    : CreateCalYScalePels_Common_Builder.cs
//创建时间: 2017/05/26
//======================================================================================
//GUID = 6dcd583b-1cab-46b7-9402-c02b00e66038
#endregion

namespace Display
{
    /// <summary>   创造显示尺度的数据信息. </summary>
	
	public class CreateCalYScalePels_Common_Builder : ICreateCalYScalePels_Type_Builder
    {
        /// <summary>   创造尺度列表的数据. </summary>
		/// <param name="singleline">   正在处理的singleline. </param>
		/// <returns>   返回值的创建完成的对象. </returns>
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override CalYScalePels CreateModel(BaseLineController singleline)
        {
            CalYScalePels m_YScalePels;

            // Only AXIS_YTYPE_LOG gets CalScaleMethodY_Log. Any other Y type uses
            // CalScaleMethodY_Lin.
            if (singleline.GetCondition().m_nYType == AXIS_Y_TYPE.AXIS_YTYPE_LOG)
            {
                CalScaleMethod m_ScaleMethod = new CalScaleMethodY_Log();

                m_YScalePels = new CalYScalePels_Common();
                m_YScalePels.m_CalScaleMethod = m_ScaleMethod;
                // The information, pixel position and line area are set the same way in the linear
                // branch below, so a change here must be made in both places.
                m_YScalePels.m_Information = singleline.GetInformation();
                m_YScalePels.m_PelsPosition = singleline.GetPelsPosition();
                m_YScalePels.m_SingleLineArea = singleline.GetLineArea();
                
            }
            else
            {
                // The linear branch builds the same object type with the same inputs and differs
                // only in the scale method.
                CalScaleMethod m_ScaleMethod = new CalScaleMethodY_Lin();

                m_YScalePels = new CalYScalePels_Common();
                m_YScalePels.m_CalScaleMethod = m_ScaleMethod;
                m_YScalePels.m_Information = singleline.GetInformation();
                m_YScalePels.m_PelsPosition = singleline.GetPelsPosition();
                m_YScalePels.m_SingleLineArea = singleline.GetLineArea();
               
            }

            return m_YScalePels;
        }
    }
}
