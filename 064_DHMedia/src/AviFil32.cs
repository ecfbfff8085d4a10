using System;
using System.Runtime.InteropServices;

namespace DHMedia
{
    /// <summary>
    /// Video for Windows 文件接口 (avifil32.dll)
    /// </summary>
    public static class AviFil32
    {
        [Flags]
        public enum OpenMode
        {
            Write = 0x0001,
            Create = 0x1000
        }

        /// <summary>
        /// AVISTREAMINFOW
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct StreamInfo
        {
            public int type;
            public int handler;
            public int flags;
            public int caps;
            public short priority;
            public short language;
            public int scale;
            public int rate;
            public int start;
            public int length;
            public int initialFrames;
            public int suggestedBufferSize;
            public int quality;
            public int sampleSize;
            public int left, top, right, bottom;
            public int editCount;
            public int formatChangeCount;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string name;
        }

        /// <summary>
        /// AVICOMPRESSOPTIONS
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CompressOptions
        {
            public int type;
            public int handler;
            public int keyFrameEvery;
            public int quality;
            public int bytesPerSecond;
            public int flags;
            public IntPtr format;
            public int formatSize;
            public IntPtr parameters;
            public int parametersSize;
            public int interleaveEvery;
        }

        /// <summary>
        /// BITMAPINFOHEADER
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct BitmapInfoHeader
        {
            public int size;
            public int width;
            public int height;
            public short planes;
            public short bitCount;
            public int compression;
            public int sizeImage;
            public int xPelsPerMeter;
            public int yPelsPerMeter;
            public int colorsUsed;
            public int colorsImportant;
        }

        /// <summary>
        /// mmioFOURCC: 四个字符组成的编码, 如 "vids", "Xvid", "dib "
        /// </summary>
        public static int Mmio4CC(string str)
        {
            return str[0] | (str[1] << 8) | (str[2] << 16) | (str[3] << 24);
        }

        [DllImport("avifil32.dll")]
        public static extern void AVIFileInit();

        [DllImport("avifil32.dll")]
        public static extern void AVIFileExit();

        [DllImport("avifil32.dll", CharSet = CharSet.Unicode)]
        public static extern int AVIFileOpen(out IntPtr aviHandler, string fileName, OpenMode mode, IntPtr handler);

        [DllImport("avifil32.dll")]
        public static extern int AVIFileRelease(IntPtr aviHandler);

        [DllImport("avifil32.dll", CharSet = CharSet.Unicode)]
        public static extern int AVIFileCreateStream(IntPtr aviHandler, out IntPtr streamHandler, ref StreamInfo streamInfo);

        [DllImport("avifil32.dll")]
        public static extern int AVIMakeCompressedStream(out IntPtr compressedStream, IntPtr sourceStream, ref CompressOptions options, IntPtr clsidHandler);

        [DllImport("avifil32.dll")]
        public static extern int AVIStreamSetFormat(IntPtr streamHandler, int position, ref BitmapInfoHeader format, int formatSize);

        [DllImport("avifil32.dll")]
        public static extern int AVIStreamWrite(IntPtr streamHandler, int start, int samples, byte[] buffer, int bufferSize, int flags, IntPtr samplesWritten, IntPtr bytesWritten);

        [DllImport("avifil32.dll")]
        public static extern int AVIStreamRelease(IntPtr streamHandler);
    }
}
