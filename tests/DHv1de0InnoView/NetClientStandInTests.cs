using WelviRex;
using Xunit;

namespace Tests.DHv1de0InnoViewTests
{
    public class NetClientStandInTests
    {
        [Fact]
        public void TryConnect_FindsNoCamera_AndLeavesItsSlotEmpty()
        {
            DHInnoView[] devices = { null };
            DHInnoView.TryConnect(new LoginTaskParams
            {
                Server = "Gate", IP = "127.0.0.1", Port = 3000, UserName = "u", Password = "p", Devices = devices, Index = 0
            });
            Assert.Null(devices[0]);
        }
    }
}
