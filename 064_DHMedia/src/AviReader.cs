using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace DHMedia
{
    /// <summary>
    /// 通过 Video for Windows (avifil32.dll) 按帧读取 AVI 文件的视频流
    /// </summary>
    public class AviReader : IMedia, IDisposable
    {
        private IntPtr m_File = IntPtr.Zero;
        private IntPtr m_Stream = IntPtr.Zero;
        private IntPtr m_GetFrame = IntPtr.Zero;
        private int m_nStart;
        private long m_nLength;
        private double m_dTimeLength;

        public long Length
        {
            get { return m_nLength; }
        }

        public double TimeLength
        {
            get { return m_dTimeLength; }
        }

        public void Open(string fileName)
        {
            // OF_READ 为 0
            if (AviFil32.AVIFileOpen(out m_File, fileName, 0, IntPtr.Zero) != 0)
                throw new InvalidOperationException("AVIFileOpen failed: " + fileName);
            if (AVIFileGetStream(m_File, out m_Stream, AviFil32.Mmio4CC("vids"), 0) != 0)
            {
                Close();
                throw new InvalidOperationException("no video stream: " + fileName);
            }
            AviFil32.StreamInfo info = new AviFil32.StreamInfo();
            AVIStreamInfo(m_Stream, ref info, Marshal.SizeOf(info));
            m_nStart = AVIStreamStart(m_Stream);
            m_nLength = AVIStreamLength(m_Stream);
            // 时长 = 帧数 * scale / rate，例如 300 帧、scale 1、rate 25 为 12 秒
            m_dTimeLength = info.rate == 0 ? 0 : (double)m_nLength * info.scale / info.rate;
            // 要求解码为 24 位 DIB，免去调色板
            AviFil32.BitmapInfoHeader bih = new AviFil32.BitmapInfoHeader();
            bih.size = Marshal.SizeOf(bih);
            bih.planes = 1;
            bih.bitCount = 24;
            bih.width = info.right - info.left;
            bih.height = info.bottom - info.top;
            m_GetFrame = AVIStreamGetFrameOpen(m_Stream, ref bih);
            if (m_GetFrame == IntPtr.Zero)
            {
                Close();
                throw new InvalidOperationException("no decoder: " + fileName);
            }
        }

        public void Close()
        {
            if (m_GetFrame != IntPtr.Zero)
            {
                AVIStreamGetFrameClose(m_GetFrame);
                m_GetFrame = IntPtr.Zero;
            }
            if (m_Stream != IntPtr.Zero)
            {
                AviFil32.AVIStreamRelease(m_Stream);
                m_Stream = IntPtr.Zero;
            }
            if (m_File != IntPtr.Zero)
            {
                AviFil32.AVIFileRelease(m_File);
                m_File = IntPtr.Zero;
            }
            m_nLength = 0;
            m_dTimeLength = 0;
        }

        /// <summary>
        /// 获取指定帧的图像，超出范围或解码失败返回null
        /// </summary>
        public Bitmap GetFrame(long pos)
        {
            if (m_GetFrame == IntPtr.Zero || pos < 0 || pos >= m_nLength)
                return null;
            IntPtr pDib = AVIStreamGetFrame(m_GetFrame, m_nStart + (int)pos);
            if (pDib == IntPtr.Zero)
                return null;
            AviFil32.BitmapInfoHeader bih = (AviFil32.BitmapInfoHeader)Marshal.PtrToStructure(pDib, typeof(AviFil32.BitmapInfoHeader));
            int height = Math.Abs(bih.height);
            // DIB 每行按 4 字节对齐，正高度为自下而上存放
            int stride = (bih.width * 3 + 3) & ~3;
            IntPtr pBits = new IntPtr(pDib.ToInt64() + bih.size);
            Bitmap bmp = new Bitmap(bih.width, height, PixelFormat.Format24bppRgb);
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, bih.width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            byte[] row = new byte[stride];
            for (int y = 0; y < height; y++)
            {
                int srcRow = bih.height > 0 ? height - 1 - y : y;
                Marshal.Copy(new IntPtr(pBits.ToInt64() + (long)srcRow * stride), row, 0, stride);
                Marshal.Copy(row, 0, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), Math.Min(stride, data.Stride));
            }
            bmp.UnlockBits(data);
            return bmp;
        }

        public void Dispose()
        {
            Close();
        }

        [DllImport("avifil32.dll")]
        private static extern int AVIFileGetStream(IntPtr aviHandler, out IntPtr streamHandler, int type, int param);

        [DllImport("avifil32.dll", CharSet = CharSet.Unicode)]
        private static extern int AVIStreamInfo(IntPtr streamHandler, ref AviFil32.StreamInfo info, int size);

        [DllImport("avifil32.dll")]
        private static extern int AVIStreamStart(IntPtr streamHandler);

        [DllImport("avifil32.dll")]
        private static extern int AVIStreamLength(IntPtr streamHandler);

        [DllImport("avifil32.dll")]
        private static extern IntPtr AVIStreamGetFrameOpen(IntPtr streamHandler, ref AviFil32.BitmapInfoHeader wanted);

        [DllImport("avifil32.dll")]
        private static extern IntPtr AVIStreamGetFrame(IntPtr getFrame, int position);

        [DllImport("avifil32.dll")]
        private static extern int AVIStreamGetFrameClose(IntPtr getFrame);
    }
}
