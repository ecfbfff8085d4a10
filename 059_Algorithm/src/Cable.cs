/*
 * Declares two native routines for cable force measurement: one takes cable and analysis settings,
 * the other takes real and imaginary spectrum arrays and returns a base frequency and a cable
 * value.
 */
using System.Runtime.InteropServices;	//导入DLLImport特性	



namespace Algorithm
{
    public class Cable
    {
        [DllImport("ArithCommon.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public extern static void InitCableInfo(int nTimeBlockSize, float fltAnalysisFreq, float fltCableLenth, float fltCableDensity, float fltElas, float fltCableDia, int nCableType);

        /// <summary>
        /// Arrays reach native code as bare pointers with no length, so nFreqCount carries the
        /// count; the bool return marshals by default as a four-byte Win32 BOOL.
        /// </summary>
        [DllImport("ArithCommon.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public extern static bool CalAutoCableAndFreq(
            float[] pFreqReal,
            float[] pFreqIme,
            int nFreqCount,
            out float fltBaseFreq,
            out float fltCableData );
    }
}
