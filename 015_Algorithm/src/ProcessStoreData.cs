using System;
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 存储数据处理：非托管内存(文件映射视图、硬件数据缓冲)与托管字节数组之间的拷贝
    /// </summary>
    public static partial class ProcessStoreData
    {
        /// <summary>
        /// 从src + srcOffset处拷贝count个字节到dst[dstOffset]
        /// </summary>
        public static void ReadBytesFromPointer(IntPtr src, long srcOffset, byte[] dst, long dstOffset, long count)
        {
            Marshal.Copy(new IntPtr(src.ToInt64() + srcOffset), dst, (int)dstOffset, (int)count);
        }

        /// <summary>
        /// 把src[srcOffset]开始的count个字节拷贝到dst + dstOffset处
        /// </summary>
        public static void WriteBytesToPointer(byte[] src, long srcOffset, IntPtr dst, long dstOffset, long count)
        {
            Marshal.Copy(src, (int)srcOffset, new IntPtr(dst.ToInt64() + dstOffset), (int)count);
        }

        /// <summary>
        /// 非托管内存之间拷贝count个字节
        /// </summary>
        public static unsafe void WritePointerToPointer(IntPtr src, long srcOffset, IntPtr dst, long dstOffset, long count)
        {
            Buffer.MemoryCopy((byte*)src + srcOffset, (byte*)dst + dstOffset, count, count);
        }
    }
}
