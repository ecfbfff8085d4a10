/*
 * Binds a chart signal to either a set of recorded video files or a live camera, and supplies the
 * image for the chart's current time position. The constructor first tries to open every AVI or
 * MP4 file that shares the signal file's base name, in name order. Only when that returns false
 * does it look up a realtime camera from the "VideoID" parameter and subscribe to its frame and
 * frame-rate events, so the host view repaints. UpdateTime turns a time position into one frame
 * index across the joined files, and GetImage, Draw and Save read that index; with no files loaded
 * they fall back to the camera's live image. Release detaches the events and closes the readers.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using DHMedia;
using Display;
using System.Drawing;
using WelviRex;
using System.IO;


namespace ViewControl
{
    internal partial class MediaChat
    {
        MediaChatView host;
        Signal signal;
        IDHCamera camera;
        List<IMedia> m_lstMedia;
        /// <summary>
        /// Frame total summed over every reader opened in InitAviReader; the list is cleared there
        /// but this sum is not.
        /// </summary>
        Int64  totalFrames = 0;
        /// <summary>
        /// Frame index across all files joined end to end, written by UpdateTime and read by
        /// GetImage; 0 when the position falls in no file.
        /// </summary>
        Int32 frameIndex = 0;
        StyleParamter m_ColorStyle= null;

        public Signal ChatSignal
        {
            get { return signal; }
        }

        public void SetStyle(StyleParamter styleParam)
        {
            m_ColorStyle = styleParam;
        }

        public MediaChat(Signal signal, MediaChatView host)
        {
            string sourceID = null;//Device Name

            {
                m_lstMedia = new List<IMedia>();
                init_driver();

                this.signal = signal;
                this.host = host;

                string path = signal.GetFilePath();

                // When a file set opens, playback comes from the files, the camera stays null and
                // no events are subscribed.
                if (InitAviReader(path))
                {
                    return;
                }

                object val;
                signal.GetParamValue("VideoID", null, out val);
                if (val == null)
                {
                    return;
                }

                sourceID = val as string;

                if (string.IsNullOrEmpty(sourceID))
                {
                    return;
                }

                // A camera is only looked up for realtime signals; otherwise it stays null and the
                // subscription below is skipped.
                if (signal.IsRealTime())
                {
                    camera = Video.FindVideoSource(sourceID);
                    if (camera != null)
                    {
                        // Pushes the current rate once, so the host has a value before any
                        // FPSChanged event arrives.
                        host.OnOneChartFPSChanged(camera.FrameRate);

                        this.camera.FPSChanged += host.OnOneChartFPSChanged;
                    }
                }

                if (camera != null)
                {
                    camera.NewFrame += this.OnNewFrameArrived;
                }
            }
        }

        public string DeviceName
        {
            get
            {
                if (camera != null)
                {
                    return camera.Name;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Detaches the same two handlers attached in the constructor, then closes and disposes
        /// each reader; the list still holds the disposed readers afterwards.
        /// </summary>
        public void Release()
        {
            {
                if (camera != null)
                {
                    camera.NewFrame -= this.OnNewFrameArrived;
                    camera.FPSChanged -= host.OnOneChartFPSChanged;
                }

                if (m_lstMedia != null)
                {
                    foreach (IMedia media in m_lstMedia)
                    {
                        media.Close();
                        media.Dispose();
                    }
                }
            }
        }

        public string RunSerialNumber
        {
            get;
            set;
        }

        /// <summary>
        /// A new camera frame only triggers a repaint; the image itself is fetched later through
        /// GetImage.
        /// </summary>
        void OnNewFrameArrived(object sender, FrameArrivedEventArgs eventArgs)
        {
            if (host != null)
            {
                host.RefreshChartView();//Refresh view
            }
        }

        public void UpdateTime(double position)
        {
            // Returns without touching frameIndex when the signal has no duration or no sample
            // rate, or when no file, or an empty first file, is loaded.
            float totalTime = signal.GetTotalDataCount() / signal.GetSampleFreq();
            if (0f >= totalTime)
            {
                return;
            }

            float sampleFreq = signal.GetSampleFreq();
            if (0f >= sampleFreq)
            {
                return;
            }

            if (m_lstMedia.Count == 0)
            {
                return;
            }

            if (m_lstMedia[0].Length == 0)
            {
                return;
            }

            // Reset before the search, so a position that falls in no file shows frame 0.
            frameIndex = 0;

            double currentTime = position;

            Int32 z = 0;//Current AVI file index

            // Each file covers the interval (startTime, endTime] of summed durations. Example:
            // files of 10 s and 5 s give (0,10] and (10,15]; position 12 lands in the second file,
            // and position 0 in neither.
            for (z = 0; z < m_lstMedia.Count; z++)
            {
                double startTime = 0;
                double endTime = 0;

                for (Int32 i = 0; i < z; i++)
                {
                    startTime += m_lstMedia[i].TimeLength;
                }

                for (Int32 i = 0; i < z + 1; i++)
                {
                    endTime += m_lstMedia[i].TimeLength;
                }

                if (currentTime > startTime && currentTime <= endTime)
                {
                    double timeLength = m_lstMedia[z].TimeLength;
                    if (timeLength > 0)
                    {
                        // Frame within this file: elapsed share of the file's duration times its
                        // frame count. Example: 10 s file with 250 frames, position 4 s past its
                        // start gives (4/10)*250 = 100; the file's end gives its last frame. Adding
                        // the frame counts of all earlier files then turns it into a global index.
                        Int64 selectedFrameCount = Math.Min((Int64)((currentTime - startTime) / timeLength * m_lstMedia[z].Length), m_lstMedia[z].Length - 1);

                        for (Int32 i = 0; i < z; i++)
                        {
                            selectedFrameCount += m_lstMedia[i].Length;
                        }

                        frameIndex = (int)selectedFrameCount;
                    }
                    return;
                }
            }
        }


        /// <summary>
        /// Draw and Save dispose the returned bitmap, so callers treat it as their own.
        /// </summary>
        public Bitmap GetImage()
        {
            if (m_lstMedia.Count > 0)
            {
                return GetAviFrame(frameIndex);
            }
            else if (camera != null)
            {
                return camera.LiveImageCopy;
            }
            return null;
        }

        public void Save(string fileName)
        {
            Bitmap img = GetImage();
            if (img != null)
            {
                img.Save(fileName);
                img.Dispose();
                img = null;
            }
        }

        public void Draw(Graphics graph, Rectangle rect)
        {
            Bitmap img = GetImage() ;
            {
                if (img != null)
                {
                    graph.DrawImage(img, rect);
                    img.Dispose();
                }
            }
        }

        //Read mp4 or avi file
        private bool InitAviReader(string path)
        {
            // Returns false for a missing path or file and after any exception, which lets the
            // constructor go on to the camera lookup.
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            if (!System.IO.File.Exists(path))
            {
                return false;
            }

            try
            {
                
                m_lstMedia.Clear();

                System.IO.FileInfo info = new System.IO.FileInfo(path);
                // Inserts a wildcard before the extension, so "run.avi" becomes the pattern
                // "run*.avi" and picks up numbered siblings such as "run_1.avi" in the same
                // folder.
                string filter = info.Name.Replace(info.Extension, "*" + info.Extension);

                IMedia media = null;

                FileInfo[] fileInfos = info.Directory.GetFiles(filter);

                // Sorting sets the playback order, which UpdateTime and GetAviFrame rely on when
                // they add up durations and frame counts.
                System.Array.Sort(fileInfos, CompareByName);

                foreach (FileInfo file in fileInfos)
                {
                    string str = file.FullName;
                    string strName = System.IO.Path.GetExtension(str);
                    strName = strName.ToLower();

                    media = null;

                    // Only AVI or MP4 extensions get a reader; any other match is skipped.
                    if (strName.Contains("avi"))
                    {
                        media = new AviReader();
                    }
                    else if (strName.Contains("mp4"))
                    {
                        media = new Mp4Reader();
                    }

                    if (media != null)
                    {
                        media.Open(file.FullName); 
                        totalFrames += media.Length;
                        m_lstMedia.Add(media);
                    }
                }

            }
           
            catch (Exception err)
            {
                // Readers opened before the failure remain in the list.
                ObdeVio.Utility.WriteLog(string.Format("InitAviReader Error\t{0}\r\n{1}", err.Message, err.StackTrace), ObdeVio.Utility.LogLevel.Fatal);
            
                return false;
            }

             // Also returns true when the pattern matched no file, which leaves the list empty and
             // skips the camera lookup.
             return true;
        }

        /// <summary>
        /// Orders shorter names first, then by the number after the underscore. Example:
        /// "run_9.avi" sorts before "run_10.avi" because it is shorter, and "run_3.avi" before
        /// "run_4.avi" by index. Equal indices give 1.
        /// </summary>
        private int CompareByName(FileInfo fileA, FileInfo fileB)
        {
            if (fileA.Name.Length != fileB.Name.Length)
            {
                if (fileA.Name.Length < fileB.Name.Length)
                {
                    return -1;
                }
                return 1;
            }

            if (GetIndex(fileA.Name) < GetIndex(fileB.Name))
            {
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// Reads the number between the first underscore and ".avi" or ".mp4". Example:
        /// "run_12.avi" gives n2 = 4 and n1 = 6, so the substring is "12" and the result is 12.
        /// </summary>
        private int GetIndex(string aviFileName)
        {
            if (string.IsNullOrEmpty(aviFileName))
            {
                return 0;
            }

            aviFileName = aviFileName.ToLower();

            Int32 n2 = aviFileName.IndexOf('_') + 1;
            // No underscore makes IndexOf return -1, so n2 is 0 and the name counts as index 0.
            if (n2 == 0)
            {
                return 0;
            }

            Int32 n1 = 0;
            if (aviFileName.Contains(".avi"))
            {
                n1 = aviFileName.IndexOf(".avi");
            }
            else if (aviFileName.Contains(".mp4"))
            {
                n1 = aviFileName.IndexOf(".mp4");
            }

            // n1 stays 0 when neither extension is present, and the name then counts as index 0.
            if (n1 == 0)
            {
                return 0;
            }

            string no = aviFileName.Substring(n2, n1 - n2);

            return Convert.ToInt32(no);
        }

        //Quickly get a certain frame image of avi
        private Bitmap GetAviFrame(int frameIndex)
        {
            Int64 i = 0;

            foreach (IMedia media in m_lstMedia)
            {
                // Walks the cumulative frame offsets to find the file that holds the global index
                // and passes the index local to that file; an index equal to a file's end boundary
                // is the next file's frame 0.
                if (frameIndex >= i && frameIndex < i + media.Length)
                {
                    System.Drawing.Bitmap bmp = media.GetFrame(frameIndex - i);
                    return bmp;
                }

                i += media.Length;
            }

            // Null when the index is past the frames of every file.
            return null;
        }

    }
}
