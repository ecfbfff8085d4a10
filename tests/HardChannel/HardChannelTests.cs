using System.Xml;
using Channel;
using Xunit;

namespace Tests.HardChannelTests
{
    public class HardChannelTests
    {
        [Fact]
        public void ShowRangeFollowsTheCoiefTypeAndIsSorted()
        {
            HardChannel channel = new HardChannel();
            channel.m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE;
            channel.m_fltFullValue = 50;
            channel.m_fltFullVoltage = 10;
            double max, min;
            channel.GetShowMaxMin(out max, out min);
            Assert.Equal(50, max);
            Assert.Equal(-50, min);

            //线性系数K为负时量程上下限交换
            channel.m_nUseCoiefType = 1;
            channel.m_CalirateCoief.m_dbKCoief = -2;
            channel.m_CalirateCoief.m_dbBCoief = 1;
            channel.GetShowMaxMin(out max, out min);
            Assert.Equal(21, max, 6);
            Assert.Equal(-19, min, 6);
        }

        [Fact]
        public void DefaultNameIsMachineChannelAndCellWhenSplit()
        {
            HardChannel channel = new HardChannel { m_nCellID = 2 };
            Assert.Equal("1-4", channel.GetSignalName(null, 0, 3));
            channel.m_MeasureInfo = new SignalBaseParam { m_ChnParams = new SignalBaseParam[3] };
            Assert.Equal("1-4(3)", channel.GetSignalName(null, 0, 3));
        }

        // A run file keeps its channels (GroupChannelManage.Save/Read): unit, filters and input mode come back.
        [Fact]
        public void RunChannelsComeBackWithUnitFiltersAndInputMode()
        {
            GroupChannelManage manage = new GroupChannelManage();
            ChannelGroup group = ChannelGroupTests.MakeGroup("10.0.0.5", 1, CHANNEL_STYLE.ANALOG_CHANNEL_STYLE, CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            HardChannel acc = group.GetAllChannel()[0], volt = group.GetAllChannel()[1];
            acc.SetEngiUnit("m/s^2");
            acc.m_AmplifierInfo.m_cUpFrequency = 3;
            acc.m_AmplifierInfo.m_cDnFrequency = 2;
            acc.m_AcquisitionInfo.m_nAntiFilter = 1;
            acc.m_cSignalInputMode = 2;
            volt.SetEngiUnit("μV");
            manage.GetAllChannelGroup().Add(group);
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("GroupChannelManage");
            doc.AppendChild(node);
            manage.Save(node);

            GroupChannelManage loaded = new GroupChannelManage();
            loaded.Read(node);
            HardChannel back = loaded.GetAllChannelGroup()[0].GetAllChannel()[0];
            Assert.Equal("m/s^2", back.GetUnit());
            Assert.Equal(3, back.m_AmplifierInfo.m_cUpFrequency);
            Assert.Equal(2, back.m_AmplifierInfo.m_cDnFrequency);
            Assert.Equal(1, back.m_AcquisitionInfo.m_nAntiFilter);
            Assert.Equal(2, back.m_cSignalInputMode);
            Assert.Equal("μV", loaded.GetAllChannelGroup()[0].GetAllChannel()[1].GetUnit());
        }

        [Fact]
        public void OnlyThe5907And5908FamilyStopsForGPS()
        {
            Assert.True(HardChannel.IsNeedGPSStopSample((int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5907));
            Assert.True(new HardChannel { m_nInstrumentType = (int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5908K }.IsNeedGPSStopSample());
            Assert.False(HardChannel.IsNeedGPSStopSample((int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5935));
        }
    }
}
