/*
 * Declares one native ArithCommon.dll routine that takes paired X/Y float arrays plus a count, and
 * returns two floats.
 */
using System.Runtime.InteropServices;

namespace ProjectModel
{
	public class DumpCal
	{
		/// <summary>
		/// Cdecl must match the native export; both bools marshal as four-byte Win32 BOOL by
		/// default.
		/// </summary>
		[DllImport("ArithCommon.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.Cdecl)]
		public static extern bool CalcDump(bool bDB, float[] pXValue, float[] pYValue, int nDataCount, out float  fltValue, out float fltFreq);
	}
}
