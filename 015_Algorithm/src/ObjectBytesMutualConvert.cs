/*
 * Converts between marshalable structures and raw byte arrays by staging the data in a block of
 * unmanaged memory sized by Marshal.SizeOf. Each method allocates that block, moves data through
 * it with the Marshal API, and frees it in a finally block, so the memory is released even when a
 * copy or conversion throws.
 */
using System;
using System.Runtime.InteropServices;

namespace Algorithm
{
    public class ObjectBytesMutualConvert
    {
        public static object BytesToObject(byte[] bytes, int offset,
            int count, Type type)
        {
            object obj = null;                          // 结果对象  
            int size = Marshal.SizeOf(type);                // 结构大小  
            // A count larger than the marshaled size returns null. A shorter count is accepted:
            // for example, 6 bytes into an 8-byte structure leaves the last 2 bytes zero.
            if (count > size)       // 参数检查  
            {
                return null;
            }
            IntPtr structPtr = Marshal.AllocHGlobal(size);  // 分配内存空间  
            try                                               // 转换.　  
            {
                // The block is zeroed first so that a short count leaves defined zeros in the
                // tail, not whatever the fresh allocation held.
                Marshal.Copy(new byte[size], 0, structPtr, size);   // 清零内存
                Marshal.Copy(bytes, offset, structPtr, count);      // 复制信息　  
                obj = Marshal.PtrToStructure(structPtr, type);  // 转换结构　  
            }
            finally
            {
                Marshal.FreeHGlobal(structPtr);             // 释放内存空间　  
            }
            return obj;
        }

        public static byte[] ObjectToBytes(object sourceObj)
        {
            byte[] bytes = null;                       // 结果数组　  
            int iSize = Marshal.SizeOf(sourceObj);      // 结果大小　  
            IntPtr structPtr = Marshal.AllocHGlobal(iSize); // 分配内存空间　  
            try               // 转换并复制.　  
            {
                // false because the block is freshly allocated and holds no earlier structure
                // whose referenced memory would need releasing.
                Marshal.StructureToPtr(sourceObj, structPtr, false);//转换结构
                bytes = new byte[iSize];                    // 初始化大小　  
                Marshal.Copy(structPtr, bytes, 0, iSize);     // 拷贝数据　 
            }
            finally
            {
                Marshal.FreeHGlobal(structPtr);               // 释放内存空间、 
            }
            return bytes;
        }

        public static void ObjectToBytes(object sourceObj, int offset, byte[] desbytes)
        {
            int iSize = Marshal.SizeOf(sourceObj);      // 结果大小　  
            IntPtr structPtr = Marshal.AllocHGlobal(iSize); // 分配内存空间　  
            try               // 转换并复制.　  
            {
                Marshal.StructureToPtr(sourceObj,structPtr,false);
                // Writes exactly iSize bytes at offset into the caller's array and leaves the rest
                // of it untouched, so desbytes must have room for offset + iSize bytes.
                Marshal.Copy(structPtr, desbytes, offset, iSize);     // 拷贝数据　
            }
            finally
            {
                Marshal.FreeHGlobal(structPtr);               // 释放内存空间　  
            }
        }
    }
}
