/*
 * Creates the X and Y base line calculation objects for an XY line. Both methods override
 * base-class versions that return null. Each call builds a new object and gives it the same three
 * inputs from the controller: information, line area and pixel position. The two methods share no
 * state, so they can be called in either order.
 */
using System.Runtime.CompilerServices;
using Display;

#region <GUID配置区>
//=====================================================================================
//系统名    :SFAnalyzer 
//文件路径: Display/OnlyShow_XPolar_XY/CreateXYBaseLine_Common_Builder.cs
//文件名    : CreateXYBaseLine_Common_Builder.cs
//创建时间: 2017/05/26
//======================================================================================
//GUID = dc392057-5938-4be8-81e2-c0755260c902
#endregion

namespace Display
{
    /// <summary>   创造XYBaseLine. </summary>
	
	public class CreateXYBaseLine_Common_Builder : ICreateXYBaseLine_Builder
    {
		/// <summary>   创造一个基线. </summary>
		/// <param name="singleline">   正在处理的singleline. </param>
		/// <returns>   返回值的创建完成的对象. </returns>
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override CalBaseLine CreateCalXBaseLine(BaseLineController singleline)
        {
      
            // A new CalXBaseLine is made on every call, so separate calls never share one object.
            CalXBaseLine m_CalXBaseLine = new CalXBaseLine();

            m_CalXBaseLine.m_Information = singleline.GetInformation();
            m_CalXBaseLine.m_LineArea = singleline.GetLineArea();
            m_CalXBaseLine.m_PelsPosition = singleline.GetPelsPosition();//添加识别的坐标区值
          

            return m_CalXBaseLine;
        }
		/// <summary>   创造一个Y级. </summary>
		/// <param name="singleline">   正在处理的singleline. </param>
		/// <returns>   返回值的创建完成的对象. </returns>
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override CalBaseLine CreateCalYBaseLine(BaseLineController singleline)
        {
           
            // The Y base line is filled exactly like the X one; only the type created differs.
            CalYBaseLine m_CircClalYBaseLine = new CalYBaseLine();

            m_CircClalYBaseLine.m_Information = singleline.GetInformation();
            m_CircClalYBaseLine.m_LineArea = singleline.GetLineArea();
            m_CircClalYBaseLine.m_PelsPosition = singleline.GetPelsPosition();

            return m_CircClalYBaseLine;
        }
    }
}
