using Algorithm;

namespace ZalneBex
{
    /// <summary>
    /// 传函类型
    /// </summary>
    internal enum FRFType
    {
        /// <summary>
        /// 非
        /// </summary>
        Non = 0,
        /// <summary>
        /// 多输入多输出
        /// </summary>
        Mimo = 1,
        /// <summary>
        /// 单输入多输出
        /// </summary>
        Simo = 2,
        /// <summary>
        /// 多输入单输出
        /// </summary>
        Miso = 3,
    };
}
