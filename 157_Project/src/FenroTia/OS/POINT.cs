/*
 * Mirrors the Win32 POINT layout as two sequential ints, built either from raw coordinates or from
 * a System.Drawing.Point.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace FenroTia.OS
{
	/// <summary>Win32 POINT and PPOINT structures.</summary>
	[StructLayout(LayoutKind.Sequential), Serializable]
	public struct POINT
	{
		public int x;
		public int y;

		public POINT(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
		public POINT(Point point)
		{
			x = point.X;
			y = point.Y;
		}
	}
}
