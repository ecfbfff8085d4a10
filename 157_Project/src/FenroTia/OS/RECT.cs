/*
 * Mirrors the Win32 RECT layout with unsigned edges; width and height are edge differences, and
 * setting them moves only the right or bottom edge.
 */
using System;
using System.Runtime.InteropServices;

namespace FenroTia.OS
{
	/// <summary>Win32 RECT and PRECT structures.</summary>
	[StructLayout(LayoutKind.Sequential), Serializable]
	public struct RECT
	{
		public uint left;
		public uint top;
		public uint right;
		public uint bottom;

		public POINT Location
		{
			get {return new POINT((int)left, (int)top); }
			set
			{
				// Moves right and bottom together with left and top so the size is kept, e.g. left
				// 10, right 30, new x 15 gives right 35.
				right -= left - (uint)value.x;
				bottom -= top - (uint)value.y;
				left = (uint)value.x; 
				top = (uint)value.y;
			}
		}
		public uint Width
		{
			get {return right - left;}
			set {right = left + value;}
		}
		public uint Height
		{
			get {return bottom - top;}
			set {bottom = top + value;}
		}
		public override string ToString()
		{
			return (int)left + ":" + (int)top + ":" + (int)right + ":" + (int)bottom;
		}
	}
}
