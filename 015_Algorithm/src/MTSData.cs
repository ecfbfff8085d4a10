/*
 * Holds one string that marshals inline as a fixed 32-character Unicode buffer, byte-packed, for
 * native interop.
 */
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 通道定义信息
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    unsafe public struct MTSData
    {
        /// <summary>
        /// Marshaling truncates longer strings to fit the 32 slots, including the terminating null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string m_MTSData;
    }
}
