using DHHardWare;
using LorveRa;
using Xunit;

namespace Tests.HardWareUserTests
{
    public class CheckSampleStatusTests
    {
        [Fact]
        public void ExceptStopWhenDeviceStopsWhileSoftwareSamples()
        {
            RenbeToDevice device = new RenbeToDevice();
            CheckSampleStatus status = new CheckSampleStatus();
            status.m_HardWareControl = device;
            int nRet;
            device.StartSample("run", 0, 1, out nRet);
            Assert.False(status.IsExceptStop());

            status.SetSampleStatus(true);
            Assert.True(status.IsSampleStop);
            Assert.False(status.IsExceptStop());

            device.StopSample(out nRet);
            Assert.True(status.IsExceptStop());
        }
    }
}
