using System.Runtime.CompilerServices;
using Display;

#region <GUID配置区>
//=====================================================================================
//系统名    :SFAnalyzer 
//文件路径: Display/OnlyShow_XPolar_XY/ICreateXYBaseLine_Builder.cs
//文件名    : ICreateXYBaseLine_Builder.cs
//创建时间: 2017/05/26
//======================================================================================
//GUID = 9755c4c2-7e15-4a88-b1e5-9da2b86dd9df
#endregion

namespace Display
{
    /// <summary>   XY基线. </summary>
	
	public partial class ICreateXYBaseLine_Builder
    {
	    //构造时的附加初始化：由另一部分类实现，未实现时调用被省略
	    partial void InitializeBuilder(ICreateXYBaseLine_Builder builder);

        /// <summary>   另存为的数据. </summary>
		
		public MiddleData m_MiddleData;

        /// <summary>   构造函数. </summary>
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ICreateXYBaseLine_Builder()
        {
            // The constructor hands itself to InitializeBuilder, so that setup runs before any
            // baseline is created.
            InitializeBuilder(this);
        }

        #region      <基线信息>
        /// <summary>   X基本线. </summary>
		/// <param name="singleline">   正在处理的singleline. </param>
		/// <returns>   返回值的创建完成的对象. </returns>
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual CalBaseLine CreateCalXBaseLine(BaseLineController singleline)
        {
           // The base builder yields no X baseline. A subclass overrides this method to supply
           // one.
           return null;
        }
        /// <summary>   Y的基本线. </summary>
		/// <param name="singleline">   正在处理的singleline. </param>
		/// <returns>   返回值的创建完成的对象. </returns>
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual CalBaseLine CreateCalYBaseLine(BaseLineController singleline)
        {
            // The base builder yields no Y baseline. A subclass overrides this method to supply
            // one.
            return null;
        }
        #endregion

    }
}
