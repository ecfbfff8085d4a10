using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// Names the smoothing methods by integer code; the filter factory compares against these
    /// values, so changing them changes which filter a stored setting selects.
    /// </summary>
    public class SmoothDefine
    {
        /// <summary>
        ///平滑方法   算术平均值
        /// </summary>
        public const int AveSmooth = 0;
        /// <summary>
        /// 平滑方法   S-G平滑
        /// </summary>
        public const int SGSmooth = 1;
        /// <summary>
        /// Offered window lengths. Each is odd, so a window splits evenly around its centre point,
        /// e.g. 11 gives 5 before and 5 after.
        /// </summary>
        public static readonly List<int> SmoothPointList = new List<int>()
        {
            5,11,21,
        };
    }
    /// <summary>
    /// Entry points into the native DHMath_c.dll, called with the Cdecl convention.
    /// </summary>
    class VASmooth
    {
        /// <summary>
        /// 滑动平均平滑
        /// </summary>
        /// <param name="nFilterLen">窗口大小</param>
        /// <param name="pdData">数据</param>
        /// <param name="pdResult">滑动滤波后的结果</param>
        /// <returns>是否正确执行</returns>
        [DllImport("DHMath_c.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool Slidingfilter(int nFilterLen, [In, MarshalAs(UnmanagedType.LPArray)] float[] pdData, ref float pdResult);
        /// <summary>
        /// 获取S-G平滑所需的系数
        /// </summary>
        /// <param name="nFilterLen">窗口长度：11，21， 5</param>
        /// <param name="pdFilterCoef">参与平滑计算的系数</param>
        /// <returns>窗口长度，与输入窗口长度相同</returns>
        [DllImport("DHMath_c.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int SGfilter(int nFilterLen, [Out, MarshalAs(UnmanagedType.LPArray)] float[] pdFilterCoef);
    }
}
