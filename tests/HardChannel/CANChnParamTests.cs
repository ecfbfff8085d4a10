using System.Xml;
using Channel;
using Xunit;

namespace Tests.HardChannelTests
{
    public class CANChnParamTests
    {
        // The CAN view exports a channel's baud rate and messages to xml and imports them back.
        [Fact]
        public void SaveThenLoadKeepsBaudrateMessagesAndSignals()
        {
            CANChnParam param = new CANChnParam() { m_nBaudrate = 500 };
            CANMessageParam msg = new CANMessageParam() { m_nMsgID = 0x18F, m_cMessage = "Engine", m_nType = 1, m_nOutputCyc = 100 };
            msg.SetDLC(8);
            msg.m_SignalParam.Add(new CANSignalParam() { m_cName = "Speed", m_nStartPos = 8, m_nLength = 16, m_nDataFormat = 1, m_fFactor = 0.5f });
            param.m_MessageParam.Add(msg);

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("MeasureInfo");
            doc.AppendChild(node);
            ((MeasureInfo)param).Save(node);

            CANChnParam loaded = new CANChnParam();
            ((MeasureInfo)loaded).Load(node);
            Assert.Equal(500, loaded.m_nBaudrate);
            CANMessageParam back = Assert.Single(loaded.m_MessageParam);
            Assert.Equal((uint)0x18F, back.m_nMsgID);
            Assert.Equal("Engine", back.m_cMessage);
            Assert.Equal(8, back.m_nDLC);
            Assert.Equal(1, back.m_nType);
            CANSignalParam signal = Assert.Single(back.m_SignalParam);
            Assert.Equal(16, signal.m_nLength);
            Assert.Equal(0.5f, signal.m_fFactor);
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
