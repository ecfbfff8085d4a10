using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace DHMedia
{
    /// <summary>
    /// AVI 视频文件写入 (Video for Windows), 每帧 24 位图像, 按 Codec 压缩
    /// </summary>
    public class AviWriter : IDisposable
    {
        private IntPtr file = IntPtr.Zero;
        private IntPtr stream = IntPtr.Zero;
        private IntPtr streamCompressed = IntPtr.Zero;
        private bool inited;
        private int stride;

        public AviWriter()
        {
            Codec = "DIB ";
            FrameRate = 25;
        }

        /// <summary>
        /// 压缩编码 (四个字符), 打开文件前设置
        /// </summary>
        public string Codec { get; set; }

        /// <summary>
        /// 帧率, 打开文件前设置
        /// </summary>
        public int FrameRate { get; set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>
        /// 已写入的帧数
        /// </summary>
        public int Position { get; private set; }

        public void Open(string fileName, int width, int height)
        {
            Close();
            Width = width;
            Height = height;
            // DIB 每行按 4 字节对齐
            stride = (width * 3 + 3) & ~3;

            AviFil32.AVIFileInit();
            inited = true;
            if (AviFil32.AVIFileOpen(out file, fileName, AviFil32.OpenMode.Create | AviFil32.OpenMode.Write, IntPtr.Zero) != 0)
                throw new IOException("Failed opening the AVI file: " + fileName);

            AviFil32.StreamInfo info = new AviFil32.StreamInfo();
            info.type = AviFil32.Mmio4CC("vids");
            info.handler = AviFil32.Mmio4CC(Codec);
            info.scale = 1;
            info.rate = FrameRate;
            info.suggestedBufferSize = stride * height;
            info.right = width;
            info.bottom = height;
            if (AviFil32.AVIFileCreateStream(file, out stream, ref info) != 0)
                throw new IOException("Failed creating the video stream");

            AviFil32.CompressOptions opts = new AviFil32.CompressOptions();
            opts.handler = AviFil32.Mmio4CC(Codec);
            opts.quality = -1;
            if (AviFil32.AVIMakeCompressedStream(out streamCompressed, stream, ref opts, IntPtr.Zero) != 0)
                throw new IOException("Failed creating the compressed stream for codec " + Codec);

            AviFil32.BitmapInfoHeader header = new AviFil32.BitmapInfoHeader();
            header.size = Marshal.SizeOf(typeof(AviFil32.BitmapInfoHeader));
            header.width = width;
            header.height = height;
            header.planes = 1;
            header.bitCount = 24;
            header.sizeImage = stride * height;
            if (AviFil32.AVIStreamSetFormat(streamCompressed, 0, ref header, header.size) != 0)
                throw new IOException("Failed setting the video format");

            Position = 0;
        }

        /// <summary>
        /// 写入一帧, 图像大小须与打开时一致
        /// </summary>
        public void AddFrame(Bitmap frame)
        {
            if (streamCompressed == IntPtr.Zero)
                throw new IOException("The AVI file is not open");
            if (frame.Width != Width || frame.Height != Height)
                throw new ArgumentException("The frame size differs from the video size");

            byte[] buffer = new byte[stride * Height];
            BitmapData data = frame.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            // DIB 自下而上存储, 图像最后一行先写
            for (int y = 0; y < Height; y++)
            {
                Marshal.Copy(data.Scan0 + (Height - 1 - y) * data.Stride, buffer, y * stride, Width * 3);
            }
            frame.UnlockBits(data);

            if (AviFil32.AVIStreamWrite(streamCompressed, Position, 1, buffer, buffer.Length, 0, IntPtr.Zero, IntPtr.Zero) != 0)
                throw new IOException("Failed adding a frame");
            Position++;
        }

        public void Close()
        {
            if (streamCompressed != IntPtr.Zero)
            {
                AviFil32.AVIStreamRelease(streamCompressed);
                streamCompressed = IntPtr.Zero;
            }
            if (stream != IntPtr.Zero)
            {
                AviFil32.AVIStreamRelease(stream);
                stream = IntPtr.Zero;
            }
            if (file != IntPtr.Zero)
            {
                AviFil32.AVIFileRelease(file);
                file = IntPtr.Zero;
            }
            if (inited)
            {
                AviFil32.AVIFileExit();
                inited = false;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
