using System;
using System.Drawing;

namespace DHMedia
{
    /// <summary>
    /// Passes one frame bitmap and the id of its source device to frame event handlers.
    /// </summary>
    public class FrameArrivedEventArgs : EventArgs
    {
        private string id;
        private Bitmap img;

        public FrameArrivedEventArgs(Bitmap frame, string deviceID)
        {
            // The bitmap reference is stored as given, and Frame returns that same instance.
            img = frame;
            id = deviceID;
        }

        public Bitmap Frame
        {
            get
            {
                return img;
            }
        }

        public string DeviceID
        {
            get
            {
                return id;
            }
        }
    }
}
