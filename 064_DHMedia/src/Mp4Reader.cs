/*
 * Reads frames from a video file through the Geb FFmpeg VideoFileReader, behind the IMedia
 * interface. Open creates the reader and opens the file, and the other members use that reader.
 * Length and TimeLength report the frame count and the duration in seconds, returning 0 until Open
 * has been called. GetFrame turns a frame index into a time and seeks there.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Xml.Serialization;

namespace DHMedia
{
    using FFmpeg = Geb.Video.FFMPEG;
    public class Mp4Reader : IMedia, IDisposable
    {
        private FFmpeg.VideoFileReader m_Reader;
        public long Length
        {
            get
            {
                if (m_Reader == null)
                {
                    return 0;
                }
                return m_Reader.FrameCount;
            }
        }

        /// <summary>
        /// Duration in seconds is the frame count divided by the frame rate, for example 250 frames
        /// at 25 fps gives 10.0. A zero frame rate returns 0 instead of dividing.
        /// </summary>
        public double TimeLength
        {
            get
            {
                if (m_Reader == null)
                {
                    return 0;
                }
                int nRateFPS = m_Reader.FrameRate;
                if (nRateFPS == 0)
                {
                    return 0;
                }
                return (double)m_Reader.FrameCount / nRateFPS;
            }
        }


        /// <summary>
        /// Each call creates a new reader and replaces the previous one without closing it.
        /// </summary>
        public void Open(String filePath)
        {
            m_Reader = new FFmpeg.VideoFileReader();
            // 打开视频文件
            m_Reader.Open(filePath);
        }

        public void Close()
        {
            if (m_Reader != null)
            { 
                // 关闭当前视频文件
                m_Reader.Close();
            }
        }

        /// <summary>
        /// 获取指定帧的图像
        /// </summary>
        /// <param name="frameIndex">帧索引</param>
        /// <returns></returns>
        public System.Drawing.Bitmap GetFrame(long frameIndex)
        {
            // Returns null when nothing is open, when the frame rate or frame count is zero, or
            // when no frame can be read.
            if (m_Reader != null)
            {
                int nRateFPS = m_Reader.FrameRate;
                long nTotalFrames = m_Reader.FrameCount;
                if (nRateFPS == 0 || nTotalFrames == 0)
                {
                    return null;
                }
                double dStartTime = m_Reader.GetStartTime();
                float szRateFPS = nRateFPS;
                // Example: a start time of 0, index 50 and 25 fps give a seek to 2.0 seconds.
                double dDestSec = dStartTime + frameIndex / szRateFPS;
                m_Reader.Seek(dDestSec, true);

                // Reads the frame at the position reached by the seek and converts it from RGB24
                // to a Bitmap.
                Geb.Image.ImageRgb24 imageRgb24 = m_Reader.ReadVideoFrame();
                if(imageRgb24 != null)
                {
                    return imageRgb24.ToBitmap();
                }
                return null;
            }
            return null;
        }

        public void Dispose()
        {
            if (m_Reader != null)
            {
                m_Reader.Dispose();
            }
        }
    }
}
