/*
 * Decides whether a line gets a Y grid drawer and, if it does, gives the drawer the line's pixel
 * position, graph attributes and line area. When lines are detached, every line gets a grid.
 * Otherwise only the active line gets one and the others get null, so callers must allow for a
 * null result.
 */
using System.Runtime.CompilerServices;
using Display;

#region <GUID配置区>
//=====================================================================================
//系统名    :SFAnalyzer 
//文件路径: Display/OnlyShow_XPolar_XY/CreateDrawYGrid_Common_Builder.cs
//文件名    : CreateDrawYGrid_Common_Builder.cs
//创建时间: 2017/05/26
//======================================================================================
//GUID = 22cf7d11-6388-45ab-82c2-ae7c79f4e6b4
#endregion

namespace Display
{
    /// <summary>   为Y轴藕合图画出栅格. </summary>
	
	public class CreateDrawYGrid_Common_Builder : ICreateDrawYGrid_Builder
    {
        #region 公共函数
        /// <summary>   创造模型. </summary>
		/// <param name="singleline">   正在处理的singleline. </param>
		/// <returns>   返回值的创建完成的对象. </returns>
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override DrawGridY CreateModel(BaseLineController singleline)
        {
            DrawGridY m_DrawGridY;
            // For example, with detached lines off and an inactive line, both checks fail and the
            // method returns null without setting any field.
            if (m_MiddleData.m_bLineDetach)
            {
                m_DrawGridY = new DrawGridY_Common();
            }
            else
            {
                if (singleline.GetCondition().m_bActiveLine)
                {
                    m_DrawGridY = new DrawGridY_Common();
                }
                else
                {
                    m_DrawGridY = null;
                }
            }

            // This guard keeps the property setup from running on the null result.
            if (m_DrawGridY != null)
            {
                m_DrawGridY.m_PelsPosition = singleline.GetPelsPosition();
                m_DrawGridY.m_Graph = singleline.GetGraphAttribute();
                m_DrawGridY.m_SingleLineArea = singleline.GetLineArea();

            }

            return m_DrawGridY;
        }
        #endregion
    }
}
