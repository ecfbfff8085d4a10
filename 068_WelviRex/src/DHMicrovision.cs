/*
 * Wraps one WDMIAT capture device as an IDHCamera. The constructor selects the device, applies an
 * RGB32 format and a frame rate, and subscribes to continuous live frames. Each frame replaces a
 * shared snapshot under liveLock, is handed to VideoUtil.SaveFrame with the writer state that
 * StartCapture prepared, and is raised through NewFrame. StartCapture takes its recording size
 * from realFrameSize, which stays empty until the first frame after LiveStart arrives. Format
 * changes are refused while writeable is set, and live video is stopped and restarted around them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ObdeVio;
using DHMedia;
using IAT.Imaging;

namespace WelviRex
{
    public class DHMicrovision : IDHCamera
    {
        #region Variables and Properties
        /// <summary>
        /// Guards img between the frame callback, which disposes and replaces it, and
        /// LiveImageCopy, which clones it.
        /// </summary>
        private object liveLock = new object();

        private WDMIAT wdmiat = new WDMIAT();

        private string name = null;
        private string id = null;

        private string fileName = null;

        private int frameRate = 0;
        private Size frameSize = Size.Empty;
        /// <summary>
        /// Size of the first bitmap actually delivered after LiveStart; this, not the requested
        /// frameSize, becomes the recording size.
        /// </summary>
        private Size realFrameSize = Size.Empty;

        /// <summary>
        /// Both are passed by reference to VideoUtil, so the saving code may change them as frames
        /// are written.
        /// </summary>
        private int idx = 0;
        private int maxFrames = 0;

        /// <summary>
        /// Holds the result of VideoUtil.Capture; while true, ChangeVideoCapability throws and
        /// Dispose calls StopCapture.
        /// </summary>
        bool writeable = false;

        private Bitmap img = null;
        AviWriter writer;

        /// <summary>
        /// DLL 是否启用
        /// </summary>
        public bool IsEnable { get; set; }
        public string Name
        {
            get { return name; }
        }
        public string ID
        {
            get { return id;  }
        }
        public string Driver
        {
            get { return "Microvision"; }
        }
        public int VendorID
        {
            get
            {
                return 1;
            }
        }
        public Size FrameSize
        {
            get { return frameSize; }
        }
        public int FrameRate
        {
            get { return frameRate; }
        }
        public string Codec { get; set; }
        public Bitmap LiveImageCopy
        {
            get
            {
                if (img == null)
                    return null;

                Bitmap bmp = null;

                // Cloning under the lock gives the caller its own bitmap, which the callback
                // cannot dispose when the next frame replaces img.
                lock (this.liveLock)
                {
                    bmp = img.Clone() as Bitmap;
                }
                return bmp;
            }
        }
        public Size[] SupportedFrameSize
        {
            get
            {
                List<Size> lst = new List<Size>();
                foreach (VideoFormat f in this.wdmiat.VideoFormats)
                {
                    // Only RGB32 formats are listed, matching the format string ChangeFrameSize
                    // builds; a device offering RGB32 640x480 and YUY2 640x480 yields one entry.
                    if (f.FrameType.FourCC.Equals("RGB32", StringComparison.CurrentCultureIgnoreCase))
                        lst.Add(new Size(f.Width, f.Height));
                }

                return lst.ToArray();
            }
        }
        public float[] SupportedFrameRate
        {
            get
            {
                // Null means the device exposes no frame-rate control.
                if(this.wdmiat.DeviceFrameRateAvailable)
                {
                    return this.wdmiat.DeviceFrameRates;
                }

                return null;
            }
        }
        public string[] SupportedCodec
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region Constructor and VideoDevice Init
        public DHMicrovision()
        {
            this.Codec = "Xvid";
        }

        public DHMicrovision(Device deviceObject, int rate, int width, int height)
        {
            this.Codec = "Xvid";

            this.wdmiat.Device = (string)deviceObject;

            this.name = deviceObject.Name;
            // The ID is the device name as well.
            this.id = deviceObject.Name;

            this.frameRate = rate;
            this.frameSize = new Size(width, height);

            // Applied before the event is hooked up; live video is not running yet, so no stop and
            // restart happens here.
            this.ChangeVideoCapability(this.frameRate, this.frameSize.Width, this.frameSize.Height);

            this.wdmiat.LiveCaptureContinuous = true;
            this.wdmiat.ImageAvailable += WDMIAT_ImageAvailable;
        }
        #endregion

        #region IMicrovision Function
        public static IDHCamera[] FindDevices(int rate, int width, int height)
        {
            // A temporary WDMIAT is used only to enumerate devices; each camera created in the
            // loop gets its own WDMIAT.
            WDMIAT t = new WDMIAT();

            List<IDHCamera> devices = new List<IDHCamera>();
            foreach (Device d in t.Devices)
            {
                devices.Add(new DHMicrovision(d, rate, width, height));
            }
            t.Dispose();
            t = null;

            return devices.ToArray();
        }

        #endregion

        #region IDHCamera Information and Event

        private void WDMIAT_ImageAvailable(object sender, WDMIAT.ImageAvailableEventArgs e)
        {
            // Measured once per LiveStart, from the first frame only.
            if (this.realFrameSize.IsEmpty)
            {
                this.realFrameSize = new Size(e.ImageBuffer.Bitmap.Width, e.ImageBuffer.Bitmap.Height);
            }

            lock (this.liveLock)
            {
                if (this.img != null)
                {
                    // The previous snapshot is disposed inside the lock, so no reader can be
                    // cloning it at that moment.
                    this.img.Dispose();
                    this.img = null;
                }

                this.img = (e.ImageBuffer.Bitmap.Clone() as Bitmap);
            }

            // SaveFrame gets a separate clone, so the bitmap it receives is never the live
            // snapshot.
            VideoUtil.SaveFrame(e.ImageBuffer.Bitmap.Clone() as Bitmap, this.wdmiat.LiveVideoRunning,
    writeable, ref this.writer, maxFrames, this.fileName, ref this.idx);

            if (this.NewFrame != null)
                this.NewFrame(this, new FrameArrivedEventArgs(e.ImageBuffer.Bitmap, null));
        }

        public void LiveStart(bool sleep = true)
        {
            if (!wdmiat.LiveVideoRunning)
            {
                // Clearing it makes the next frame re-measure the delivered size, which may differ
                // after a format change.
                this.realFrameSize = Size.Empty;
                this.wdmiat.LiveStart();
            }
        }
        public void LiveStop()
        {
            if (this.wdmiat.LiveVideoRunning)
            {
                this.wdmiat.LiveStop();
            }
        }

        public void StartCapture(string fileName, int nFileIndex)
        {
            this.idx = nFileIndex;
            string path = VideoUtil.CombineVideoPath(fileName, nFileIndex);
            // The base name is kept for the later SaveFrame calls.
            this.fileName = fileName;

            // The device rate is truncated to an int, so 29.97 becomes 29.
            this.writeable = VideoUtil.Capture(this.wdmiat.LiveVideoRunning, path, this.Codec,
                (int)this.wdmiat.DeviceFrameRate, this.realFrameSize.Width, this.realFrameSize.Height,
            out this.writer, ref this.maxFrames);
        }

        public void StopCapture()
        {
            // The writer is closed whether or not live video is still running, so a recording
            // stopped after the preview is still finished.
            if (this.writer == null)
                return;

            // Cleared before Close, so frames arriving afterwards reach SaveFrame with writeable
            // false.
            writeable = false;
            this.writer.Close();
            this.writer = null;
        }

        public void ChangeVideoCapability(int frameRate, int width, int height)
        {
            if (writeable)
                throw new InvalidOperationException(MultiLanguage.GetText(LangCommon.当前设备不允许操作));
            
            bool live = false;
            if (this.wdmiat.LiveVideoRunning)
            {
                LiveStop();
                live = true;
            }
            // The format is changed while live video is stopped, and restarted afterwards only if
            // it was running before.
            ChangeFrameSize(width, height);

            if (this.wdmiat.DeviceFrameRateAvailable)
                this.wdmiat.DeviceFrameRate = frameRate;

            // Records the requested size; the size the device really delivers shows up in
            // realFrameSize after the next LiveStart.
            this.frameSize = new Size(width, height);

            if (live)
                LiveStart();
        }

        public void ChangeFrameSize(int width, int height)
        {
            // For 640 and 480 this gives "RGB32 (640x480)".
            this.wdmiat.VideoFormat = string.Format("{0} ({1}x{2})", "RGB32", width, height);
        }

        public void ChangeFrameRate(float rate)
        {
            // Sets the rate directly, without the recording check or the live stop and restart
            // that ChangeVideoCapability performs.
            this.wdmiat.DeviceFrameRate = rate;
        }

        public void DisplayPropertyPage(IntPtr hWnd)
        {
            if (wdmiat != null)
            {
                this.wdmiat.ShowPropertyDialog();
            }
        }
        #endregion

        #region Event
        public event FrameArrivedEventHandler NewFrame;

        public event Action<int> FPSChanged;
        #endregion

        #region Dispose
        public void Dispose()
        {
            //卸载
            if (writeable)
                StopCapture();

            if(wdmiat != null)
            {
                LiveStop();
            }
        }
        #endregion
    }
}
