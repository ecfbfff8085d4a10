// Stand-in for Geb.Video.FFMPEG.VideoFileReader, the FFmpeg-based video decoder that no registry serves.
// It decodes uncompressed AVI only (the "dib " codec the cameras can record with: 24- or 32-bit DIB frames
// of the first stream in a RIFF 'AVI ' file); any other codec makes Open throw NotSupportedException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Geb.Image;

namespace Geb.Video.FFMPEG
{
    public class VideoFileReader : IDisposable
    {
        private FileStream stream;
        private List<long> frames = new List<long>();
        private int width, height, bitCount, compression, scale, rate, start, position;

        public long FrameCount { get { return frames.Count; } }

        /// <summary>Frames per second of the video stream (rate / scale, rounded); 0 when nothing is open.</summary>
        public int FrameRate { get { return rate == 0 ? 0 : (int)Math.Round((double)rate / scale); } }

        public void Open(string fileName)
        {
            Close();
            stream = File.OpenRead(fileName);
            BinaryReader r = new BinaryReader(stream);
            if (Tag(r) != "RIFF" || r.ReadUInt32() == 0 || Tag(r) != "AVI ")
            {
                Close();
                throw new InvalidDataException("Not an AVI file: " + fileName);
            }
            ReadChunks(r, stream.Length);
            if (rate == 0 || compression != 0 || (bitCount != 24 && bitCount != 32))
            {
                Close();
                throw new NotSupportedException("Only uncompressed 24/32-bit AVI video is decoded: " + fileName);
            }
        }

        private void ReadChunks(BinaryReader r, long end)
        {
            while (stream.Position + 8 <= end)
            {
                string id = Tag(r);
                long size = r.ReadUInt32();
                long next = stream.Position + size + (size & 1);
                if (id == "LIST")
                {
                    Tag(r);
                    ReadChunks(r, Math.Min(next, end));
                }
                else if (id == "strh" && scale == 0 && Tag(r) == "vids")
                {
                    // fccHandler, flags, priority + language, initial frames; then scale, rate, start.
                    stream.Position += 16;
                    scale = r.ReadInt32();
                    rate = r.ReadInt32();
                    start = r.ReadInt32();
                }
                else if (id == "strf" && scale != 0 && bitCount == 0)
                {
                    // BITMAPINFOHEADER: size, width, height (negative: rows top-down), planes, bit count, compression.
                    r.ReadInt32();
                    width = r.ReadInt32();
                    height = r.ReadInt32();
                    r.ReadInt16();
                    bitCount = r.ReadInt16();
                    compression = r.ReadInt32();
                }
                else if ((id == "00db" || id == "00dc") && size > 0)
                {
                    frames.Add(stream.Position);
                }
                stream.Position = next;
            }
        }

        private static string Tag(BinaryReader r)
        {
            return Encoding.ASCII.GetString(r.ReadBytes(4));
        }

        /// <summary>Time in seconds of the stream's first frame.</summary>
        public double GetStartTime()
        {
            return rate == 0 ? 0 : (double)start * scale / rate;
        }

        /// <summary>
        /// Moves to the frame nearest the given time. Every DIB frame is a key frame, so seeking backward
        /// to a key frame lands on that same frame.
        /// </summary>
        public void Seek(double seconds, bool backward)
        {
            double index = Math.Round((seconds - GetStartTime()) * rate / scale);
            position = (int)Math.Max(0, Math.Min(frames.Count, index));
        }

        /// <summary>Decodes the frame at the current position and moves on; null past the last frame.</summary>
        public ImageRgb24 ReadVideoFrame()
        {
            if (stream == null || position >= frames.Count)
            {
                return null;
            }
            int h = Math.Abs(height), bytes = bitCount / 8, stride = (width * bitCount + 31) / 32 * 4;
            stream.Position = frames[position++];
            byte[] src = new byte[stride * h];
            stream.Read(src, 0, src.Length);
            ImageRgb24 image = new ImageRgb24(width, h);
            for (int y = 0; y < h; y++)
            {
                int row = (height > 0 ? h - 1 - y : y) * stride;
                for (int x = 0; x < width; x++)
                {
                    Buffer.BlockCopy(src, row + x * bytes, image.Data, (y * width + x) * 3, 3);
                }
            }
            return image;
        }

        public void Close()
        {
            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }
            frames.Clear();
            width = height = bitCount = compression = scale = rate = start = position = 0;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
