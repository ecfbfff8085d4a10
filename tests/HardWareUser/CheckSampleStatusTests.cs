using DHHardWare;
using LorveRa;
using Xunit;

namespace Tests.HardWareUserTests
{
    public class CheckSampleStatusTests
    {
        // HardWareUser's start marks the status sampling (StartSampleEx), its stop reads and clears the
        // stop flag (StopSample) after the device stops: the program then reads not-sampling, and not an
        // exception stop. While sampling, MainControl.StartSample refuses a start (it reads IsSampling).
        [Fact]
        public void StopLeavesTheProgramNotSamplingAndNotExceptStopped()
        {
            RenbeToDevice device = new RenbeToDevice();
            CheckSampleStatus status = new CheckSampleStatus();
            status.m_HardWareControl = device;
            int nRet;
            device.StartSample("run", 0, 1, out nRet);
            status.SetSampleStatus(true);
            Assert.True(status.IsSampling());
            Assert.False(status.IsExceptStop());

            bool bSampleStop = status.IsSampleStop;
            device.StopSample(out nRet);
            status.IsSampleStop = false;

            Assert.True(bSampleStop);
            Assert.False(status.IsSampling());
            Assert.False(status.IsExceptStop());
        }

        // The device stopping on its own while the program samples is an exception stop.
        [Fact]
        public void DeviceStoppingAloneIsAnExceptStop()
        {
            RenbeToDevice device = new RenbeToDevice();
            CheckSampleStatus status = new CheckSampleStatus();
            status.m_HardWareControl = device;
            int nRet;
            device.StartSample("run", 0, 1, out nRet);
            status.SetSampleStatus(true);
            device.StopSample(out nRet);
            Assert.True(status.IsExceptStop());
        }
    }
}
