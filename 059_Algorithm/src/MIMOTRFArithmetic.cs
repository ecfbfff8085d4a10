/*
 * Declares entry points into a native library that uses the C calling convention and Unicode
 * strings; the class holds no state of its own. From their parameters, SetMIMOParams takes the FFT
 * size, channel setup, windows, sample rate and averaging mode, and GetMIMOTRFDATA2 takes time
 * data and fills coherence, impulse-response and H1 buffers.
 */
using System.Runtime.InteropServices;

namespace Algorithm
{
    public class MIMOTRFArithmetic
    {
        public const string MIMOTRF_LIB = "MIMOTRF2010.dll";
        [DllImport(MIMOTRF_LIB, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void MIMOInit();
       
        [DllImport(MIMOTRF_LIB, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetMIMOParams(int nFFT, int nChannelNum, bool[] ReferenceFlag, int[] nWinType, float[] fltStartWinWidth,
            float[] fltEndWinWidth, float fltSampleFreq, int nAveType, ref int nInCount, ref int nOutCount);
    
        [DllImport(MIMOTRF_LIB, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetMIMOFileName( char[] strProjectPath, char[] strProjectName);

        [DllImport(MIMOTRF_LIB, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetMIMOTRFDATA2(float[] pTimeData, float[] pppCoh, float[] pppIRF, ref fcomplex pppH1);

        [DllImport(MIMOTRF_LIB, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ReturnMIMOData();

        [DllImport(MIMOTRF_LIB, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ResetMIMOAverageTimes();

       
        public MIMOTRFArithmetic()
        {
        }
    }
}
