using System.Linq;
using DHMedia;
using WelviRex;
using Xunit;

namespace Tests.WelviRexTests
{
    public class VideoTests
    {
        [Fact]
        public void GetListCameraDescribesDevicesAndFindVideoSourceMatchesExactID()
        {
            DHInnoView cam = new DHInnoView("Gate", "cam.local", 3000, "u", "p") { IsEnable = true };
            Video.Devices.Add(cam);
            try
            {
                CameraInfo info = Video.GetListCamera().Single(c => c.m_strDriveID == "cam.local:3000");
                Assert.Equal(new object[] { 1, "Gate", 2, 6, "Xvid" }, new object[] { info.m_bUse, info.m_strDetail, info.m_nType, info.m_nRate, info.m_strPress });
                Assert.Same(cam, Video.FindVideoSource("cam.local:3000"));
                Assert.Null(Video.FindVideoSource("CAM.LOCAL:3000"));
            }
            finally
            {
                Video.Devices.Remove(cam);
            }
        }
    }
}
