/*
 * Binds entry points of a native arithmetic library as static Cdecl extern methods; the class
 * holds no state, and its empty constructor is not needed to call them.
 */
using System;
using System.Runtime.InteropServices;
namespace Algorithm
{
    public class StockAlgorithmCal
    {
        [DllImport("ArithCommon.dll", CallingConvention = CallingConvention.Cdecl,
     EntryPoint = "CalPulseDataCount", CharSet = CharSet.Unicode)]
        public static extern int CalPulseDataCount(Single fltSamFreq, Single fltDuration);

        /// <summary>
        /// pData must be allocated by the caller; as a blittable float array it is pinned during
        /// the call, so what the native routine writes lands in it directly.
        /// </summary>
        [DllImport("ArithCommon.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "CalDeviationData", CharSet = CharSet.Unicode)]
        public static extern void CalDeviationData(Single fltSamFreq, Single fltAcceleration, Single fltDuration, Int32 nErrorUp, Int32 nErrorDown, int nPulseType, float[] pData);

        /// <summary>
        /// The three ref arguments are passed by reference, so values the native side stores in
        /// them reach the caller.
        /// </summary>
        [DllImport("ArithCommon.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "CalcPulseShockData", CharSet = CharSet.Unicode)]
        public static extern void CalcPulseShockData(Int32 nPulseType, float[] pData, Int32 nDataCount, Single fltFreq, ref Single fltAcce, ref Single fltTime, ref Single fltSped);

        public StockAlgorithmCal()
        {

        }
    }
}
