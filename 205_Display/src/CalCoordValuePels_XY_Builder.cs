using System.Runtime.CompilerServices;
using Display;

#region <GUID配置区>
//=====================================================================================
//系统名    :SFAnalyzer 
//文件路径: Display/OnlyShow_XPolar_XY/CalCoordValuePels_XY_Builder.cs
//文件名    : CalCoordValuePels_XY_Builder.cs
//创建时间: 2017/05/26
//======================================================================================
//GUID = e8a0f6b8-c43b-4bfd-8049-48a953e803d8
#endregion

namespace Display
{
    /// <summary>   打印XY坐标和数值. </summary>
	
	public class CalCoordValuePels_XY_Builder : ICalCoordValuePels_Builder
    {
		/// <summary>   创造模型. </summary>
		/// <param name="singleline">   正在处理的singleline. </param>
		/// <returns>   返回值的创建完成的对象. </returns>
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override CalCoordValuePels CreateModel(BaseLineController singleline)
        {
            // Returns an empty model. No data from singleline is copied in, so the coordinate and
            // value text drawn for XY comes only from the model's own defaults.
            return new CalCoordValuePels();
        }
    }
}
