using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// Each entry point takes the class id returned by InitSwepFreqObj to pick the native object.
    /// </summary>
    public class Swept
    {
        public const string SQOPINFREQ_LIB = "SaoFreq.dll";

        /// <summary>
        /// 初始化扫频对像 返回已初始化的类型
        /// </summary>
        /// <param name="nClassId">外部类型指针 -1当前已有对像 1-10为内部初始化类型</param>
        /// <param name="fStartFreq">起始频率</param>
        /// <param name="fEndFreq">截止频率</param>
        /// <param name="nSaoType">扫频类型 0－线性扫频 1-对数扫频</param>
        /// <param name="nSpecCount">谱线数 决定频率精度</param>
        /// <param name="fltSaoSpeed">扫频速度 Hz/Sec</param>
        /// <param name="nSaoDirect">扫频方向 0-正向 1-反向</param>
        /// <returns>初始化类别</returns>
        [DllImport(SQOPINFREQ_LIB, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InitSwepFreqObj(int nClassId, float fStartFreq, float fEndFreq,
            int nSaoType, int nSpecCount, float fltSaoSpeed, int nSaoDirect);

        /// <summary>
        /// 设置扫频实时数据
        /// </summary>
        /// <param name="nClassId">外部类ID</param>
        /// <param name="fSample">采样频率</param>
        /// <returns></returns>
        [DllImport(SQOPINFREQ_LIB, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetSwepFreqInfo(int nClassId, float fSample);

        /// <summary>
        /// 计算扫频数据
        /// </summary>
        /// <param name="nClassId">外部类Id</param>
        /// <param name="fRotateSpeed">转动速度</param>
        /// <param name="pSampleTimeBuffer">外部传入扫频数据</param>
        /// <param name="nDataCount">数据个数</param>
        /// <returns></returns>
        [DllImport(SQOPINFREQ_LIB, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AnalysisSwepFreqData
            (int nClassId, float fRotateSpeed, float[] pSampleTimeBuffer, int nDataCount);

        /// <summary>
        /// 释放扫频数据
        /// </summary>
        /// <param name="nClassId">外部类Id</param>
        /// <returns></returns>
        [DllImport(SQOPINFREQ_LIB, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ReleaseSwepFreqData(int nClassId);

        /// <summary>
        /// 获得计算的扫频数据个数
        /// </summary>
        /// <param name="nClassId">外部类Id</param>
        /// <returns></returns>
        [DllImport(SQOPINFREQ_LIB, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetSwepFreqCount(int nClassId);

        /// <summary>
        /// 获得扫频坐标数据
        /// </summary>
        /// <param name="nClassId">外部类Id</param>
        /// <param name="pXData">获得扫频频率值</param>
        /// <param name="pYData">获得扫频振幅值</param>
        /// <returns></returns>
        [DllImport(SQOPINFREQ_LIB, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetSwepFreqData(int nClassId, float[] pXData, float[] pYData);

        /// <summary>
        /// 擦除对像
        /// </summary>
        /// <param name="nClassId">ID</param>
        [DllImport(SQOPINFREQ_LIB, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void EraseObj(int nClassId);
    }
}
