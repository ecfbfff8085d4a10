/*
 * Declares native zoom FFT entry points in DHMath_c.dll through P/Invoke with cdecl calling, plus
 * a helper that takes the sample count from the signal's analysis block size. Zoom_GetNeedCount
 * returns a length through its ref parameter. ZoomFFT takes a length of the same name along with
 * caller-allocated X and Y arrays for the result.
 */
using System.Runtime.InteropServices;

namespace Algorithm
{
    public class ZoomFFTAlgorithm
    {
        /// <summary>
        /// 一次 Zoom FFT 读入的实际采样点数：信号的分析块长
        /// </summary>
        public static long Zoom_GetRealSampleNum(Signal signal)
        {
            return signal.GetAnalysisBlockSize();
        }

        /// <summary>
        /// The bool return uses default marshalling as a 4-byte Win32 BOOL, and nZoomLen is written
        /// back to the caller because it is passed by ref.
        /// </summary>
        [DllImport("DHMath_c.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Zoom_GetNeedCount(
            int nFFTSize,
            int nZoomTimes,
            float fSampleFreq,
            float fStartFreq,
            float fEndFreq,
            ref int nZoomLen
            );


        /// <summary>
        /// The float arrays are pinned during the call, so the native side's writes into
        /// pfZoomXData and pfZoomYData land in the caller's own arrays, which must already be
        /// allocated.
        /// </summary>
        [DllImport("DHMath_c.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ZoomFFT(
                int nFFTSize,
                int nZoomTimes, 
                float[] pfSrcData, 
                float fSampleFreq, 
                float fStartFreq, 
                float fEndFreq, 
                WIN_TYPE nWinType, 
                int nZoomLen, 
                float[] pfZoomXData, 
                float[] pfZoomYData);

    }
}
