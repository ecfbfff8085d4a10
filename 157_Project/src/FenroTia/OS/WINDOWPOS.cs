/*
 * Mirrors the Win32 WINDOWPOS layout for window position data; ToString prints position, size and
 * the flags read as SWP_Flags enum names.
 */
using System;
using System.Runtime.InteropServices;

namespace FenroTia.OS
{
	/// <summary>Win32 structure WINDOWPOS.</summary>
	[StructLayout(LayoutKind.Sequential), Serializable]
	public struct WINDOWPOS
	{
		public System.IntPtr hwnd;
		public System.IntPtr hwndAfter;
		public int x;
		public int y;
		public int cx;
		public int cy;
		public uint flags;

		public override string ToString()
		{
			return x + ":" + y + ":" + cx + ":" + cy + ":" + ((SWP_Flags)flags).ToString();
		}
	}
}
