extern alias MediaChat;
using System;
using System.Drawing;
using System.Reflection;
using Xunit;

namespace Tests.MediaChatTests
{
    /// <summary>
    /// With proportional display on, the video chart (MediaChatView) draws each stream's frame
    /// letterboxed in the stream's slice of the panel; the fit that DrawAllLine asks for is run on
    /// its own.
    /// </summary>
    public class ProportionalFitTests
    {
        static RectangleF Fit(int width, int height, RectangleF slice)
        {
            // MediaChatView is internal; ChatPlugin creates it on the chart's window handle
            Type t = typeof(MediaChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.MediaChatView");
            object view = Activator.CreateInstance(t, new object[] { IntPtr.Zero });
            MethodInfo zoomFit = t.GetMethod("ZoomFit", BindingFlags.Instance | BindingFlags.NonPublic);
            return (RectangleF)zoomFit.Invoke(view, new object[] { width, height, slice });
        }

        [Fact]
        public void ALargeFrameKeepsItsAspectAndIsCentredInItsSlice()
        {
            // 640x480 in the second of two 320x400 slices: 320x240, 80 px above and below
            Assert.Equal(new RectangleF(320, 80, 320, 240), Fit(640, 480, new RectangleF(320, 0, 320, 400)));
            // a tall frame is bound by the height: 300x600 in 400x300 gives 150x300, 125 px each side
            Assert.Equal(new RectangleF(125, 0, 150, 300), Fit(300, 600, new RectangleF(0, 0, 400, 300)));
            // a small frame keeps its own size
            Assert.Equal(new RectangleF(60, 80, 200, 140), Fit(200, 140, new RectangleF(0, 0, 320, 300)));
        }
    }
}
