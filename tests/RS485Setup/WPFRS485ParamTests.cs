extern alias RS485Setup;
using System.Xml;
using Channel;
using Xunit;
using WPFRS485Param = RS485Setup::ParamSetup.WPFRS485Param;

namespace Tests.RS485SetupTests
{
    public class WPFRS485ParamTests
    {
        // An RS485 row's baud rate and parity go to its RS422 channel and are kept when the run's channels
        // are saved and read back.
        [Fact]
        public void RowBaudRateAndParityAreSavedWithTheChannels()
        {
            GroupChannelManage manage = new GroupChannelManage();
            manage.GetAllChannelGroup().Add(Tests.HardChannelTests.ChannelGroupTests.MakeGroup("10.0.0.5", 1, CHANNEL_STYLE.RS422_CHANNEL_STYLE));
            GroupChannelManage online = new GroupChannelManage();
            Assert.True(online.LoadAndCreateChannelGroup(manage.ConvertAllChannelGroupToXML(), false, false));
            WPFRS485Param row = new WPFRS485Param() { m_HardChannel = online.GetAllChannelGroup()[0].GetAllChannel()[0] };
            row.SignalBaudrate = 115200;
            row.ParityCheck = (int)RS485Setup::ParamSetup.ParityCheckEnum.VFY_STATUS_ODD;

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("GroupChannelManage");
            doc.AppendChild(node);
            online.Save(node);
            GroupChannelManage loaded = new GroupChannelManage();
            loaded.Read(node);

            RS422Param param = Assert.IsType<RS422Param>(loaded.GetAllChannelGroup()[0].GetAllChannel()[0].m_MeasureInfo);
            Assert.Equal(115200, param.m_BaudRate);
            Assert.Equal(3, param.m_VerfyStatus);
        }
    }
}
