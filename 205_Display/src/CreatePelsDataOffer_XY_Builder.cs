/*
 * Supplies the pixel data offer for the XY display by returning a new PelsDataOffer on every call,
 * without reading the line controller passed in.
 */
using System.Runtime;
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// XY波形显示装饰器工厂
    /// </summary>
    public class CreatePelsDataOffer_XY_Builder : ICreatePelsDataOffer_Type_Builder
    {
        /// <summary>
        /// 创建XY图像素预处理装饰器
        /// 判断条件：始终创建
        /// </summary>
        /// <param name="singleline">数据源载体类BasrLineData</param>
        /// <returns>XY图像素预处理装饰器</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override PelsDataOffer CreateModel(BaseLineController singleline)
        {
            // No fields are assigned here, so any setup is left to the PelsDataOffer constructor
            // or to the caller.
            return new PelsDataOffer();
        }
    }
}
