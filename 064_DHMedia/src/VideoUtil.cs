/*
 * Writes video frames to a chain of AVI files and starts a new numbered file when the current one
 * passes its frame limit. Capture opens a writer and works out that limit. SaveFrame adds frames
 * and rolls over to a new file through Capture. CombineVideoPath builds the name for each new file
 * from the base name and an index.
 */
using System;
using System.Windows;
using System.IO;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Xml.Serialization;

namespace DHMedia
{
    /// <summary>
    /// 视频录制
    /// </summary>
    public class VideoUtil
    {
        /// <summary>
        /// Returns false with a null writer when isRunning is false or opening fails. Any writer
        /// that was created is disposed before returning, and maxFrames only changes on success.
        /// </summary>
        public static bool Capture(bool isRunning, string fileName, string codec, int frameRate, int width, int height,out AviWriter writer, ref int maxFrames)
        {
            writer = null;
            try
            {
                if (!isRunning)
                {
                    return false;
                }
                writer = new AviWriter();
                writer.Codec = codec;
                writer.FrameRate = frameRate;
                writer.Open(fileName, width, height);
                double compressionRatio = 1.0;
                switch (codec.ToLower())
                {
                    case "xvid":
                        compressionRatio = 0.002;
                        break;

                    default:
                        compressionRatio = 1.0;
                        break;
                }
                // The limit is 1 GiB divided by the ratio and by the raw RGB frame size. At
                // 640x480, xvid gives 582542 frames and any other codec gives 1165.
                maxFrames = (int)(1024.0 * 1024.0 * 1024.0 / compressionRatio / (width * height * 3));
                return true;
            }
            catch
            {
                if (writer != null)
                {
                    writer.Dispose();
                    writer = null;
                }
                return false;
            }
        }

        /// <summary>
        /// The writer is passed by reference so the caller receives the new writer after a
        /// rollover. The bitmap is always disposed, even when nothing is written.
        /// </summary>
        public static bool SaveFrame(Bitmap bmp, bool isRunning, bool writeable, ref AviWriter writer, int maxFrames, string fileName, ref int idx)
        {
            if (writeable && writer != null)
            {
                // On rollover, idx is increased first, so a recording that starts at 0 continues
                // in files with the suffix _1, _2 and so on. The new writer copies the codec,
                // frame rate and size of the old one.
                if (writer.Position > maxFrames)
                {
                    idx++;
                    string path = CombineVideoPath(fileName, idx);
                    AviWriter previous = writer;
                    writeable = VideoUtil.Capture(isRunning, path, previous.Codec, previous.FrameRate, previous.Width, previous.Height, out writer, ref maxFrames);
                    // The old file is closed only after its replacement has been opened.
                    previous.Close();
                    previous.Dispose();
                }
                // If the new file could not be opened, the writer is null, the frame is dropped
                // and false is returned.
                if (writer != null)
                {
                    writer.AddFrame(bmp);
                }
            }
            bmp.Dispose();
            bmp = null;
            return writeable;
        }

        /// <summary>
        /// 若文件名称后索引为0, 则返回文件名称, 否则在文件名称后加上索引
        /// 如: path = c:\aaa.avi, fileIndex = 5; 返回 c:\aaa_5.avi
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileIndex"></param>
        /// <returns></returns>
        public static string CombineVideoPath(string path, int fileIndex)
        {
            // Index 0 keeps the base name unchanged; otherwise the index is inserted before the
            // extension in the same directory.
            if (fileIndex == 0)
            {
                return path;
            }
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), string.Format("{0}_{1}{2}", System.IO.Path.GetFileNameWithoutExtension(path), fileIndex, System.IO.Path.GetExtension(path)));
        }
    }
}
