/*
 * Declares the native dump calculation, called with cdecl from ArithCommon.dll; the algorithm does
 * not check its bool return.
 */
using System.Runtime.InteropServices;

namespace ProjectModel
{
   public  class FreqDumpCal
    {
       [DllImport("ArithCommon.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
       public static extern bool CalcDump(bool bDB, float[] pXValue, float[] pYValue, int nDataCount, out float fltValue, out float fltFreq);
    }
}
