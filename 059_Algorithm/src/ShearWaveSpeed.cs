using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// Managed entry points into the native shearWaveSpeed.dll. Every import uses Cdecl, so the
    /// declarations must match the native exports exactly or the stack is corrupted. Float arrays
    /// are passed as pointers without lengths, so each array must hold at least the count passed
    /// (ndat, datLen, datLen1, datLen2). Output arrays such as dd2, dd3 and dd4 must be allocated
    /// by the caller at that size. The bool result is marshalled as a 4-byte Win32 BOOL by default.
    /// </summary>
    public class ShearWaveSpeed
    {
        /// <summary>
        /// 显示对齐波形数据
        /// </summary>
        /// <param name="d2">通道2数据</param>
        /// <param name="d3">通道3数据</param>
        /// <param name="d4">通道4数据</param>
        /// <param name="dd2">通道2滤波波形</param>
        /// <param name="dd3">通道3滤波波形</param>
        /// <param name="dd4">通道4滤波波形</param>
        [DllImport("shearWaveSpeed.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public extern static bool showData(float[] d2, float[] d3, float[] d4,
            float[] dd2, float[] dd3, float[] dd4, int ndat);
        /// <summary>
        /// 单次高强度声波所用时间
        /// </summary>
        /// <param name="data2">通道2数据</param>
        /// <param name="data3">通道3数据</param>
        /// <param name="data4">通道4数据</param>
        /// <param name="datLen">通道数据</param>
        /// <param name="fs">采样频率</param>
        /// <param name="trigvalue">触发值</param>
        /// <param name="H">发射头高度</param>
        /// <param name="D">发射头直径</param>
        /// <param name="calValue">校正值</param>
        /// <param name="startPos">波形起始点</param>
        /// <param name="ds1">接收长方体头到接收最顶端头的距离</param>
        /// <param name="ds2">接收长方体头到接收最底端头的距离</param>
        [DllImport("shearWaveSpeed.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public extern static bool getSingleHitTime(float[] data2, float[] data3, float[] data4, int datLen,
            float fs, float trigvalue, float H, float D, float calValue,
            out int startPos, out int ds1, out int ds2);
        /// <summary>
        /// 获取双次剪切时所用时间
        /// </summary>
        [DllImport("shearWaveSpeed.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public extern static bool getDualHitTime(float[] data12, float[] data13, float[] data14, int datLen1,
            float[] data22, float[] data23, float[] data24, int datLen2,
            float fs, float trigvalue, float H, float D, float calValue,
             out int startPos1, out int startPos2, out int ds1, out int ds2);
    }
}
