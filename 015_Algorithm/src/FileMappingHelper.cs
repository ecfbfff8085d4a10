/*
 * Wraps Win32 file and file-mapping calls so a caller can size a file on disk, turn it into a
 * mapping object and map views of it into memory. A typical path opens or creates the file,
 * extends it with SetFileSize, builds a read-write mapping from the handle, then maps views at
 * offsets split into high and low 32-bit halves by GetHighLow. Those offsets are aligned to the
 * granularity GetPartitionsize reports. The class holds no state, every method is static, and the
 * handles it returns must be closed or unmapped by the caller.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;


namespace Algorithm
{
    /// <summary>
    /// 文件映射辅助类。
    /// </summary>
    public class FileMappingHelper
    {
        //定义API函数。
        [DllImport("kernel32.dll")]
        public static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, FileShare dwShareMode, IntPtr securityAttrs,FileMode dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll")]
        public static extern uint SetFilePointer(IntPtr hWnd, uint low, ref uint hight, uint from);

        [DllImport("kernel32.dll")]
        public static extern bool SetEndOfFile(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr CreateFileMapping(IntPtr hFile, IntPtr lpAttributes, uint flProtect, uint dwMaxSizeHi, uint dwMaxSizeLow, string lpName);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr OpenFileMapping(int dwDesiredAccess, [MarshalAs(UnmanagedType.Bool)] bool bInheritHandle, string lpName);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr MapViewOfFile(IntPtr hFileMapping, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, uint dwNumberOfBytesToMap);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool UnmapViewOfFile(IntPtr pvBaseAddress);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool FlushViewOfFile(IntPtr pvBaseAddress, uint dwNumberOfBytesToFlush);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern Boolean	CloseHandle(IntPtr handle);

        [DllImport("kernel32", SetLastError = true)]
        public static extern Int32 GetLastError();

        /// <summary>
        /// Field order and sizes must match the native SYSTEM_INFO layout, since GetSystemInfo
        /// writes into it directly; the private reserved field keeps pageSize and later fields at
        /// their native offsets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEM_INFO
        {
            public ushort processorArchitecture;
            ushort reserved;
            public uint pageSize;
            public IntPtr minimumApplicationAddress;
            public IntPtr maximumApplicationAddress;
            public IntPtr activeProcessorMask;
            public uint numberOfProcessors;
            public uint processorType;
            public uint allocationGranularity;
            public ushort processorLevel;
            public ushort processorRevision;
        }

        [DllImport("kernel32.dll")]
        static extern void GetSystemInfo(out SYSTEM_INFO lpSystemInfo);

        //分页大小。
        public static uint GetPartitionsize()
        {
            SYSTEM_INFO pSysInfo;
            GetSystemInfo(out pSysInfo);
            // Returns the allocation granularity rather than the page size; file offsets given to
            // MapViewOfFile must be a multiple of this value.
            return pSysInfo.allocationGranularity;
        }

        //把长整数拆分成对应的高位和低位整数。
        public static void GetHighLow(long lValue, ref uint nHigh, ref uint nLow)
        {
            // The shift keeps the upper 32 bits, and the XOR below clears them from the original,
            // leaving the lower 32. For 0x100000005 this gives nHigh 1 and nLow 5.
            nHigh = (uint)(lValue >> 32);
            long high = nHigh;
            long value1 = high << 32;
            long value2 = lValue ^ value1;
            nLow = (uint)value2;  
        }

        //设置文件大小
        public static IntPtr SetFileSize(string sFilePath, long nDataFileSize, out bool bSuccess)
        {
            //要映射文件的句柄
            IntPtr m_hFile;
            uint nHing;
            uint nLow;

            //打开文件
            m_hFile = OpenFile(sFilePath);

            nLow = 0;
            nHing = 0;

            // SetFilePointer takes the target position as a low word plus a high word passed by
            // reference, so a size above 4 GB reaches the native call intact.
            GetHighLow(nDataFileSize, ref nHing, ref nLow);

            //调用API分配节点
            SetFilePointer(m_hFile, nLow, ref nHing, 0);

            // Move method 0 positions the pointer from the start of the file, so SetEndOfFile cuts
            // or extends the file to exactly nDataFileSize bytes; the returned handle stays open
            // and belongs to the caller.
            bSuccess = SetEndOfFile(m_hFile);

            return m_hFile;
        }

        public static IntPtr CreateFileMapping(IntPtr oHandle)
        {
            // A maximum size of 0,0 makes the mapping as large as the file currently is, so the
            // file must be sized first; an empty file cannot be mapped this way.
            return CreateFileMapping(oHandle, IntPtr.Zero, PAGE_READWRITE,
                0, 0, "");
        }

        public static IntPtr CreateFileMapping(string sFilePath)
        {
            IntPtr oHandle;

            IntPtr oFileMemory;

            oHandle = OpenFile(sFilePath);

            oFileMemory = CreateFileMapping(oHandle);

            // The mapping object keeps its own reference to the file, so closing the file handle
            // here leaves the returned mapping usable.
            CloseHandle(oHandle);

            return oFileMemory;
        }

        public static IntPtr MapViewOfFile(IntPtr oFileMemory, uint nHigh, uint nLow, uint dwNumberOfBytesToMap)
        {
            // nHigh and nLow form the 64-bit view offset; a byte count of 0 maps from that offset
            // to the end of the mapping.
            return MapViewOfFile(oFileMemory, FILE_MAP_ALL_ACCESS, nHigh, nLow, dwNumberOfBytesToMap);
        }

        protected static IntPtr OpenFile(string sFileName)
        {
            // Asks for read and write access, shares both with other handles, and opens the file
            // or creates it when absent; the sequential-scan flag tells the cache how the file
            // will be read.
            return CreateFile(sFileName,GENERIC_READ | GENERIC_WRITE, FileShare.ReadWrite , IntPtr.Zero,
                FileMode.OpenOrCreate, FILE_ATTRIBUTE_NORMAL | FILE_FLAG_SEQUENTIAL_SCAN, IntPtr.Zero);
        }

        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const int OPEN_EXISTING = 3;

        private const int INVALID_HANDLE_VALUE = -1;

        private const int FILE_ATTRIBUTE_NORMAL = 0x80;
        private const uint FILE_FLAG_SEQUENTIAL_SCAN = 0x08000000;

        private const int PAGE_READONLY     = 0x02;
        protected const int PAGE_READWRITE    = 0x04;
        private const int PAGE_WRITECOPY    = 0x08;
        private const int PAGE_EXECUTE      = 0x10;
        private const int PAGE_EXECUTE_READ = 0x20;
        private const int PAGE_EXECUTE_READWRITE = 0x40;

        private const int FILE_MAP_COPY         = 0x01;
        protected const int FILE_MAP_WRITE        = 0x02;
        private const int FILE_MAP_READ         = 0x04;
        private const int FILE_MAP_ALL_ACCESS   = 0x06;

        private const int SEC_COMMIT    = 0x08000000;
        private const int SEC_IMAGE     = 0x1000000;
        private const int SEC_NOCACHE   = 0x10000000;
        private const int SEC_RESERVE   = 0x04000000;
    }
}
