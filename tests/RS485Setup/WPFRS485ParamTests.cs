extern alias RS485Setup;
using Channel;
using Xunit;
using WPFRS485Param = RS485Setup::ParamSetup.WPFRS485Param;

namespace Tests.RS485SetupTests
{
    public class WPFRS485ParamTests
    {
        // A row's baud rate and parity edits go through to the channel's RS422 parameters sent to the hardware.
        [Fact]
        public void BaudRateAndParityWriteThroughToTheChannel()
        {
            RS422Param param = new RS422Param();
            HardChannel channel = new HardChannel();
            channel.m_MeasureInfo = param;
            WPFRS485Param row = new WPFRS485Param() { m_HardChannel = channel };
            string changed = null;
            row.PropertyChanged += (s, e) => changed = e.PropertyName;

            row.SignalBaudrate = 115200;
            Assert.Equal(115200, param.m_BaudRate);
            Assert.Equal("SignalBaudrate", changed);

            row.ParityCheck = (int)RS485Setup::ParamSetup.ParityCheckEnum.VFY_STATUS_ODD;
            Assert.Equal(3, param.m_VerfyStatus);
        }

        // Setting the default 9600 again is no change: nothing is written.
        [Fact]
        public void SameBaudRateWritesNothing()
        {
            RS422Param param = new RS422Param();
            HardChannel channel = new HardChannel();
            channel.m_MeasureInfo = param;
            WPFRS485Param row = new WPFRS485Param() { m_HardChannel = channel };
            row.SignalBaudrate = 9600;
            Assert.Equal(0, param.m_BaudRate);
        }
    }
}
