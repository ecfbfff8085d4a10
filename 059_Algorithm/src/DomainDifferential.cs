/*
 * Exposes a native differentiation routine from DHMath_c.dll to managed code through P/Invoke. The
 * caller supplies the source samples and sampling settings, and the native code writes its output
 * into the caller's result array.
 */
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// Holds no state. The extern method needs Cdecl to match the native export. Because double
    /// arrays are blittable, they are pinned and passed directly, so native writes land in
    /// pdResult. The bool return is marshalled as a 4-byte Win32 BOOL.
    /// </summary>
    public class DomainDifferential
    {
        #region 方法

        // 功能:进行Differential运算
        // 入口参数:
        //          nDataCount：数据个数；
        //          pdSrcData：原始数据数组；
        //          pdResult：输出数组
        //          nDifferentialTime：采用FIR法进行Differential运算，该参数控制FIR参数的求取时间，单位ms为，非Differential时间；
        //          dSampleFreq：采样频率，单位Hz；
        //          dCutoffFreq：Differential截至频率，为防止尖峰噪声引起的系统振荡，通常Differential截止频率应小于采样频率2倍，单位Hz

        [DllImport("DHMath_c.dll", EntryPoint = "Differential", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool Differential(int nDataCount, double[] pdSrcData,
                                                 double[] pdResult, int nDifferentialTime,
                                                 double dSampleFreq, double dCutoffFreq);

        #endregion
    }
}
