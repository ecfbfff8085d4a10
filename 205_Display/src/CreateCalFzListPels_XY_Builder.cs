using System.Runtime.CompilerServices;
using Display;

#region <GUID配置区>
//=====================================================================================
//系统名    :SFAnalyzer 
//文件路径: Display/OnlyShow_XPolar_XY/CreateCalFzListPels_XY_Builder.cs
//文件名    : CreateCalFzListPels_XY_Builder.cs
//创建时间: 2017/05/26
//======================================================================================
//GUID = b92d8903-8530-4681-90d5-72feb5bee590
#endregion

namespace Display
{
    /// <summary>   创造Cal的动态脉冲的构造。 </summary>
	
	public class CreateCalFzListPels_XY_Builder : ICreateCalFzListPels_Type_Builder
    {
		/// <summary>   创造模型。 </summary>
		/// <param name="singleline">   正在处理的singleline. </param>
		/// <returns>   返回值的创建完成的对象. </returns>
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override CalFzListPels CreateModel(BaseLineController singleline)
        {
          // This builder produces no pulse list model for the XY view, so anyone calling it always
          // gets null back and has to draw without that model.
          return null;
        }
    }
}
