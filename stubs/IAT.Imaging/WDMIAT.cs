// Stand-in for IAT.Imaging.WDMIAT, the WDM camera capture library that no registry serves.
// It has no capture driver to talk to, so it lists no devices; everything that needs an open
// device throws InvalidOperationException, as the library does when no device is open.
using System;
using System.Drawing;

namespace IAT.Imaging
{
    public class WDMIAT : IDisposable
    {
        private string device;
        private bool running;

        public Device[] Devices { get { return new Device[0]; } }

        /// <summary>Opens the named device; only a listed device can be opened.</summary>
        public string Device
        {
            get { return device; }
            set
            {
                if (Array.Find(Devices, d => d.Name == value) == null)
                    throw new InvalidOperationException("Device not found: " + value);
                device = value;
            }
        }

        public VideoFormat[] VideoFormats { get { return new VideoFormat[0]; } }

        /// <summary>Selects a format by name, e.g. "RGB32 (640x480)"; it must be one of VideoFormats.</summary>
        public string VideoFormat
        {
            set
            {
                if (Array.Find(VideoFormats, f => f.Name == value) == null)
                    throw new InvalidOperationException("Video format not supported: " + value);
            }
        }

        public bool DeviceFrameRateAvailable { get { return device != null; } }

        public float[] DeviceFrameRates { get { return new float[0]; } }

        public float DeviceFrameRate
        {
            get { return 0; }
            set { CheckDevice(); }
        }

        public bool LiveCaptureContinuous { get; set; }

        public bool LiveVideoRunning { get { return running; } }

        public event EventHandler<ImageAvailableEventArgs> ImageAvailable;

        public void LiveStart()
        {
            CheckDevice();
            running = true;
        }

        public void LiveStop()
        {
            running = false;
        }

        public void ShowPropertyDialog()
        {
            CheckDevice();
        }

        private void CheckDevice()
        {
            if (device == null)
                throw new InvalidOperationException("No device is open");
        }

        public void Dispose()
        {
            LiveStop();
            device = null;
        }

        public class ImageAvailableEventArgs : EventArgs
        {
            public ImageBuffer ImageBuffer { get; set; }
        }
    }

    public class Device
    {
        public string Name { get; set; }

        public static explicit operator string(Device d)
        {
            return d.Name;
        }
    }

    public class VideoFormat
    {
        public string Name { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public FrameType FrameType { get; set; }
    }

    public class FrameType
    {
        public string FourCC { get; set; }
    }

    public class ImageBuffer
    {
        public Bitmap Bitmap { get; set; }
    }
}
