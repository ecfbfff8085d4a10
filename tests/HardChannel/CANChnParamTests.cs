using Channel;
using DHHardWare;
using Xunit;

namespace Tests.HardChannelTests
{
    public class CANChnParamTests
    {
        // A CAN channel sent to the device with the channels and read back keeps its messages: a message
        // added as the CAN page adds it (no length set), its signal switched on with a colour; a
        // 9-byte frame is refused as the page refuses it.
        [Fact]
        public void CANMessagesGoToTheDeviceAndComeBack()
        {
            GroupChannelManage manage = new GroupChannelManage();
            manage.GetAllChannelGroup().Add(ChannelGroupTests.MakeGroup("10.0.0.5", 1, CHANNEL_STYLE.CAN_CHANNEL_STYLE));
            GroupChannelManage online = new GroupChannelManage();
            Assert.True(online.LoadAndCreateChannelGroup(manage.ConvertAllChannelGroupToXML(), false, false));
            HardChannel channel = online.GetAllChannelGroup()[0].GetAllChannel()[0];
            CANChnParam param = Assert.IsType<CANChnParam>(channel.m_MeasureInfo);
            param.m_nBaudrate = 500;
            CANMessageParam msg = new CANMessageParam() { m_nMsgID = 0x18F, m_cMessage = "Engine" };
            msg.m_SignalParam.Add(new CANSignalParam() { m_cName = "Speed", m_nLength = 16, m_bUsed = true, m_Color = 0xFF8000 });
            param.m_MessageParam.Add(msg);
            param.m_MessageParam.Add(new CANMessageParam() { m_nMsgID = 0x190, m_nDLC = 9 });

            RenbeToDevice device = new RenbeToDevice();
            int nRet;
            device.SetAllGroupChannel(online.ConvertAllChannelGroupToXML(), out nRet);
            string xml;
            device.GetAllGroupChannel(out xml);
            GroupChannelManage back = new GroupChannelManage();
            Assert.True(back.LoadAndCreateChannelGroup(xml, false, false));

            CANChnParam loaded = Assert.IsType<CANChnParam>(back.GetAllChannelGroup()[0].GetAllChannel()[0].m_MeasureInfo);
            Assert.Equal(500, loaded.m_nBaudrate);
            CANMessageParam message = Assert.Single(loaded.m_MessageParam);
            Assert.Equal("Engine", message.m_cMessage);
            Assert.Equal(8, message.m_nDLC);
            CANSignalParam signal = Assert.Single(message.m_SignalParam);
            Assert.Equal(16, signal.m_nLength);
            Assert.True(signal.m_bUsed);
            Assert.Equal(0xFF8000, signal.m_Color);
        }

        // A signal is found by its name; an unknown name leaves the given one untouched.
        [Fact]
        public void GetCANSignalParamFindsByName()
        {
            CANMessageParam msg = new CANMessageParam();
            CANSignalParam speed = new CANSignalParam() { m_cName = "Speed" };
            msg.m_SignalParam.Add(speed);

            CANSignalParam found = new CANSignalParam();
            Assert.True(msg.GetCANSignalParam("Speed", ref found));
            Assert.Same(speed, found);

            CANSignalParam kept = new CANSignalParam();
            CANSignalParam before = kept;
            Assert.False(msg.GetCANSignalParam("Torque", ref kept));
            Assert.Same(before, kept);
        }
    }
}
