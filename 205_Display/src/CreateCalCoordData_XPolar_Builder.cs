/*
 * Builds the coordinate-calculation model for an X-polar line. CreateModel creates a CalXCoordData
 * and fills it from the controller it is given, taking the position, the axis settings and the
 * line coordinate data from that controller.
 */
using System.Runtime.CompilerServices;
using Display;

#region <GUID配置区>
//=====================================================================================
//系统名    :SFAnalyzer 
//文件路径: Display/OnlyShow_XPolar_XY/CreateCalCoordData_XPolar_Builder.cs
//文件名    : CreateCalCoordData_XPolar_Builder.cs
//创建时间: 2017/05/26
//======================================================================================
//GUID = 7100b8d7-7fe5-484b-8521-696b9cb1e684
#endregion

namespace Display
{
    /// <summary>   创建Cal坐标值. </summary>
	
	public class CreateCalCoordData_XPolar_Builder : ICreateCalCoordData_XType_Builder
    {
        #region 公共函数
        /// <summary>   创造模型. </summary>
		/// <param name="singleline">   正在处理的singleline. </param>
		/// <returns>   返回值的创建完成的对象. </returns>
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override CalCoordData CreateModel(BaseLineController singleline)
        {
            CalCoordData m_CalCoordData;

            Condition m_Condtion = singleline.GetCondition();

            // The object is always a CalXCoordData, whatever the condition holds. The builder's
            // own chart reference is passed on unchanged.
            m_CalCoordData = new CalXCoordData();
            m_CalCoordData.m_Chat = m_Chat;
            m_CalCoordData.m_Position = singleline.GetOriginDataCondition().m_Position;
            // The axis condition is taken from the Y-axis data condition of the origin data.
            m_CalCoordData.m_AxisDataCondition = singleline.GetOriginDataCondition().m_YAxisDataCondition;
            m_CalCoordData.m_LineCoordData = singleline.GetLineCoordData();

            return m_CalCoordData;
        }
        #endregion
    }
}
