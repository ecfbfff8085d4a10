using System;
using System.Drawing;

namespace DHMedia
{
    /// <summary>
    /// Common contract for live capture devices: preview, recording to file, and format changes.
    /// </summary>
    public interface IDHCamera
    {
        int VendorID { get; }

        string Driver { get; }

        bool IsEnable { get; set; }

        string Name { get; }

        string ID { get; }

        Size FrameSize { get;  }

        int FrameRate { get; }

        string Codec { get; set; }

        /// <summary>
        /// Named as a copy of the current live image, for use outside the frame event.
        /// </summary>
        Bitmap LiveImageCopy { get; }

        Size[] SupportedFrameSize { get; }

        float[] SupportedFrameRate { get;  }

        string[] SupportedCodec { get; }

        /// <summary>
        /// The sleep flag defaults to true.
        /// </summary>
        void LiveStart( bool sleep=true );

        void LiveStop();

        /// <summary>
        /// Recording goes to the given path; nFileIndex is passed through as given.
        /// </summary>
        void StartCapture( string path, int nFileIndex );

        void StopCapture();

        /// <summary>
        /// Changes rate and size in one call, unlike the separate ChangeFrameSize and
        /// ChangeFrameRate; note the rate here is an int.
        /// </summary>
        void ChangeVideoCapability( int frameRate, int width, int height );

        void ChangeFrameSize( int width, int height );

        void ChangeFrameRate( float rate );

        void DisplayPropertyPage( IntPtr hWnd );


        /// <summary>
        /// 新的一帧
        /// </summary>
        event FrameArrivedEventHandler NewFrame;
        /// <summary>
        /// FPS值改变
        /// </summary>
        event Action<int> FPSChanged;
    }

    
    /// <summary>
    /// FrameArrived event handler.
    /// </summary>
    /// <param name="sender"> The source of the event. </param>
    /// <param name="e"> A FrameArrivedEventArgs that contains the event data. </param>
    public delegate void FrameArrivedEventHandler(object sender, FrameArrivedEventArgs e);
}
