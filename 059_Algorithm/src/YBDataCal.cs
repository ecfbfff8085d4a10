/*
 * Declares a single cdecl entry point in YBData.dll that takes a source float array and a result
 * float array.
 */
using System.Runtime.InteropServices;
namespace Algorithm
{
    public class YBDataCal
    {
        public const string YBData_LIB = "YBData.dll";

        [DllImport(YBData_LIB, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CalYBData(float[] SourceData, float[] ResData);
    }
}
