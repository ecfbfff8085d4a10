using System.Runtime;
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// XY图模式 统计工厂
    /// </summary>
    public class CreateCalStatInfo_XY_Builder : ICreateCalStatInfo_Type_Builder
    {
        /// <summary>
        /// 创建XY图统计类
        /// 判断条件：暂无相关功能，不创建
        /// </summary>
        /// <param name="singleline">数据源载体类BasrLineData</param>
        /// <returns>统计类</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CalStat CreateModel(BaseLineController singleline)
        {
            // This factory always returns null, so callers must handle having no statistics model
            // for XY plots.
            return null;
        }
    }
}
