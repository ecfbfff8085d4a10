extern alias WaterPressChat;
using System.Xml;
using Algorithm;
using Channel;
using Tests.AnalysisManageTests;
using Xunit;
using WaterPressModel = WaterPressChat::ViewControl.WaterPressModel;
using WPFParam = WaterPressChat::ViewControl.WPFParam;

namespace Tests.WaterPressChatTests
{
    public class WaterPressModelTests
    {
        [Fact]
        public void SavedLayout_IsReadBackWithItsPressureStages()
        {
            WaterPressModel model = new WaterPressModel();
            model.Name = "Pump A";
            model.AlarmValue = 12.5f;
            model.Zhushui2 = false;
            model.GetGongkuang()[2].Pressure = 3.5f;
            model.GetGongkuang()[2].Time = 40f;

            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("WaterPress");
            doc.AppendChild(root);
            model.SaveLayOut(root);

            WaterPressModel loaded = new WaterPressModel();
            loaded.LoadLayOut(root);
            Assert.Equal("Pump A", loaded.Name);
            Assert.Equal(12.5f, loaded.AlarmValue);
            Assert.False(loaded.Zhushui2);
            Assert.True(loaded.Zhushui1);
            Assert.Equal(3.5f, loaded.GetGongkuang()[2].Pressure);
            Assert.Equal(40f, loaded.GetGongkuang()[2].Time);
            Assert.Equal(3, loaded.GetGongkuang()[2].Index);
        }

        // An IO row as WPFParam.CreateWPFChannel builds it for output bit 2 of a port whose stored trigger watches
        // two pressures: the row shows the stored bands and alarm values, and the channel keeps them.
        [Fact]
        public void IORow_ShowsTheStoredAlarmSettings_AndLeavesThemOnTheChannel()
        {
            ChannelGroup hard = OnlineChannels.AnalogGroup(1000, 1);
            HardChannel port = hard.GetAllChannel()[0];
            port.m_nChannelStyle = (int)CHANNEL_STYLE.IO_CHANNEL_STYLE;
            port.MeasureType = (ushort)MEASURE_TYPE.MEASURE_TYPE_IO;
            OutTrigParam trig = new OutTrigParam { m_nOutIndex = 2, m_bUsed = true, m_nDataType = 1 };
            trig.m_lstAlarmInfo[1] = new IOChnAlarmInfo { m_nChannelID = 3, m_fltRefUpValue = 10.5f, m_fltRefLowValue = 9.5f, m_fltAlarmValue = 1 };
            trig.m_lstAlarmInfo[2] = new IOChnAlarmInfo { m_nChannelID = 4, m_fltRefUpValue = 5f, m_fltRefLowValue = 3f, m_fltAlarmValue = 1 };
            port.m_MeasureInfo = new IOChnParam { m_nIOCount = 4, m_nIODirection = 0xC, m_TrigParam = { trig } };
            IOSignal out2 = new IOSignal();
            out2.UpdateIOChAttri(port, hard, false, 2);

            WPFParam row = new WPFParam { m_HardChannel = port, Signal = out2, DataIndex = out2.GetDataIndex() };
            row.RefreshParam();

            Assert.Equal(3, row.RefChn1);
            Assert.Equal(10.5f, row.RefUpValue1);
            Assert.Equal(9.5f, row.RefLowValue1);
            Assert.Equal(1f, row.AlarmValue1);
            Assert.Equal(4, row.RefChn2);
            Assert.Equal(1f, row.AlarmValue2);
            Assert.Equal(10.5f, trig.m_lstAlarmInfo[1].m_fltRefUpValue);
            Assert.Equal(5f, trig.m_lstAlarmInfo[2].m_fltRefUpValue);
        }
    }
}
