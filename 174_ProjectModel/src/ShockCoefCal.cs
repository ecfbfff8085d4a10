/*
 * Wraps a native ArithCommon.dll routine that turns a count and a float array into one float,
 * keeping no state.
 */
using System.Runtime.InteropServices;



namespace ProjectModel
{
    //冲击系数计算文件
    public class ShockCoefCal
    {
        /// <summary>
        /// The Cdecl convention must match how the native export is compiled; CharSet has no effect
        /// because no strings are passed.
        /// </summary>
        [DllImport("ArithCommon.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "ShockCoefCalc")]
        static public extern float ShockCoefCalc(int nCount, float[] pLineData);




        public ShockCoefCal()
        { 
        }



    }
}
