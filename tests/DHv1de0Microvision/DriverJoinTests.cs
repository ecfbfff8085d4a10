using System.IO;
using System.Reflection;
using DHMedia;
using ObdeVio;
using Xunit;

namespace Tests.DHv1de0MicrovisionTests
{
    public class DriverJoinTests
    {
        // WelviRex.Video.Refresh loads each DHv1de0*.dll beside the program, creates the type its
        // name gives (DHv1de0Microvision: WelviRex.DHMicrovision) and asks it for its cameras;
        // this machine has no capture device, so the driver lists none.
        [Fact]
        public void VideoFindsTheDriverByItsFileNameAndItListsTheCapturedDevices()
        {
            string file = Path.Combine(Utility.BaseDir, "DHv1de0Microvision.dll");
            Assert.True(File.Exists(file));
            object driver = Utility.CreateInstance(file, "WelviRex.DHMicrovision");
            Assert.IsAssignableFrom<IDHCamera>(driver);
            IDHCamera[] found = (IDHCamera[])driver.GetType().InvokeMember("FindDevices",
                BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod, null, driver, new object[] { 12, 640, 480 });
            Assert.Empty(found);
        }

        // A recording stopped after the live preview was stopped must still close its file.
        [Fact]
        public void StopCaptureClosesTheWriterAfterTheLivePreviewStopped()
        {
            WelviRex.DHMicrovision cam = new WelviRex.DHMicrovision();
            BindingFlags f = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(WelviRex.DHMicrovision).GetField("writer", f).SetValue(cam, new AviWriter());
            typeof(WelviRex.DHMicrovision).GetField("writeable", f).SetValue(cam, true);
            cam.StopCapture();
            Assert.Null(typeof(WelviRex.DHMicrovision).GetField("writer", f).GetValue(cam));
            Assert.False((bool)typeof(WelviRex.DHMicrovision).GetField("writeable", f).GetValue(cam));
        }
    }
}
