using System;
using System.Drawing;
using System.IO;
using DHMedia;
using Xunit;

namespace Tests.DHMediaTests
{
    public class VideoUtilTests
    {
        [Fact]
        public void CombineVideoPathAddsIndexBeforeExtension()
        {
            string path = Path.Combine("rec", "a.avi");
            Assert.Equal(path, VideoUtil.CombineVideoPath(path, 0));
            Assert.Equal(Path.Combine("rec", "a_5.avi"), VideoUtil.CombineVideoPath(path, 5));
        }

        [Fact]
        public void CaptureOpensNothingWhenNotRunning()
        {
            int maxFrames = 7;
            AviWriter writer;
            Assert.False(VideoUtil.Capture(false, "a.avi", "xvid", 12, 640, 480, out writer, ref maxFrames));
            Assert.Null(writer);
            Assert.Equal(7, maxFrames);
        }

        [Fact]
        public void CaptureLeavesNoWriterWhenTheCodecIsMissing()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".avi");
            int maxFrames = 7;
            AviWriter writer;
            try
            {
                Assert.False(VideoUtil.Capture(true, path, "xvid", 12, 64, 48, out writer, ref maxFrames));
                Assert.Null(writer);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SaveFrameDisposesFrameWhenNotWriteable()
        {
            Bitmap bmp = new Bitmap(2, 2);
            AviWriter writer = null;
            int idx = 0;
            Assert.False(VideoUtil.SaveFrame(bmp, true, false, ref writer, 10, "a.avi", ref idx));
            Assert.Throws<ArgumentException>(() => bmp.Width);
            Assert.Equal(0, idx);
        }
    }
}
