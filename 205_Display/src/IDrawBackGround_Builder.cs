/*
 * Base builder for background drawing tools, carrying a MiddleData reference for subclasses and a
 * virtual CreateModel that they override.
 */
namespace Display
{
    using System.Drawing.Imaging;

    /// <summary>
    /// 解释：
    /// 名称：IDraw_BackGround_Builder
    /// 接口说明：公共背景绘制工具构造器。
    /// Time:2012年12月3日
    /// </summary>
    public class IDrawBackGround_Builder
    {
        //中间变量
        public MiddleData m_MiddleData = null;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IDrawBackGround_Builder()
        {          
        }

        /// <summary>
        /// 解释：创建背景绘制工具方法。
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual IDrawBackGround CreateModel(BaseLineController line)
        {
            // Without an override, no background drawer is created, so callers receive null for
            // every line.
            return null;
        }

    }
}
