extern alias ScaleCliqueSetup;
using System.Collections.Generic;
using Channel;
using DHHardWare;
using Xunit;
using ScaleCliqueParamType = ScaleCliqueSetup::ParamSetup.ParamType;
using ScaleCliqueRow = ScaleCliqueSetup::ParamSetup.WPFParam;

namespace Tests.HardChannelTests
{
    public class SetupPageChannelsTests
    {
        // The channels sent to the device (SetAllGroupChannel) and loaded from what it hands back, as HardWareUser does.
        static GroupChannelManage SendAndLoadBack(GroupChannelManage manage)
        {
            RenbeToDevice device = new RenbeToDevice();
            int nRet;
            string xml;
            device.SetAllGroupChannel(manage.ConvertAllChannelGroupToXML(), out nRet);
            device.GetAllGroupChannel(out xml);
            GroupChannelManage loaded = new GroupChannelManage();
            Assert.True(loaded.LoadAndCreateChannelGroup(xml, false, false));
            return loaded;
        }

        // The setup pages' channels as the device hands them to the pages, each page's values set as its code sets them,
        // sent to the device and loaded back: a sine signal source (176, as the device reports the page's edits), a PWM
        // scale channel (167: its row, and the alarm window's OK), a 4-bit digital I/O port (074: InitIOChnParam and the
        // edit window's fields), a camera (203), a 1553 bus in BC mode (150: BCSet.FillParam), a rotation channel
        // switched to torque with its torque signals, and the digital input, NI output and laser distance channels whose
        // signals read their parameters.
        [Fact]
        public void EachPagesChannelParametersComeBackFromTheDevice()
        {
            GroupChannelManage manage = new GroupChannelManage();
            manage.GetAllChannelGroup().Add(ChannelGroupTests.MakeGroup("10.0.0.5", 1, CHANNEL_STYLE.SIGNAL_SOURCE, CHANNEL_STYLE.PWM_CHANNEL_STYLE,
                CHANNEL_STYLE.IO_CHANNEL_STYLE, CHANNEL_STYLE.VIDEO_CHANNEL_STYLE, CHANNEL_STYLE.PCI1553_CHANNEL_STYLE, CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE,
                CHANNEL_STYLE.DIGITAL_CHANNEL_STYLE, CHANNEL_STYLE.OUT_CHANNEL_STYLE, CHANNEL_STYLE.ANALOG_CHANNEL_STYLE));
            manage.GetAllChannelGroup()[0].GetAllChannel()[0].MeasureType = (ushort)MEASURE_TYPE.MEASURE_TYPE_SIGNAL;
            manage.GetAllChannelGroup()[0].GetAllChannel()[2].MeasureType = (ushort)MEASURE_TYPE.MEASURE_TYPE_IO;
            manage.GetAllChannelGroup()[0].GetAllChannel()[7].MeasureType = (ushort)MEASURE_TYPE.MEASURE_TYPE_OUT_VLT;
            manage.GetAllChannelGroup()[0].GetAllChannel()[8].MeasureType = (ushort)MEASURE_TYPE.MEASURE_TYPE_LASERDISTANCE;
            GroupChannelManage online = SendAndLoadBack(manage);
            List<HardChannel> channels = online.GetAllChannelGroup()[0].GetAllChannel();

            WaveChanParam wave = Assert.IsType<WaveChanParam>(channels[0].m_MeasureInfo);
            wave.SetWaveFormType(0);
            wave.m_fltLevel = 2.5f;
            wave.m_fltFreq1 = 1000;
            wave.m_fltPhase = 90;

            ScaleCliqueRow row = ScaleCliqueRow.CreateWPFChannel(null, channels[1]);
            channels[1].m_cDetail = "hull frame 12";
            row.AlarmRespone = true;
            row.ModifyOutTrigParam(ScaleCliqueParamType.IsAlarmResponse);
            // DI1 (channel 3) alarming on high, Strain 2 (channel 5) between -20 and 80 over 16 points
            row.m_PWMChnParam.m_lstAlarmInfo.Add(new IOChnAlarmInfo { m_nSignalType = 55, m_SignalSerial = "DI1", m_nChannelID = 3, m_fltAlarmValue = 1 });
            row.m_PWMChnParam.m_lstAlarmInfo.Add(new IOChnAlarmInfo { m_nSignalType = 1, m_SignalSerial = "Strain 2", m_nChannelID = 5,
                m_fltRefLowValue = -20, m_fltRefUpValue = 80, m_nAvgDataCount = 16 });

            // bits 2 and 3 out; output 2 (type 1) driven by AI1-02 on an edge at 2.4567, held 500; output 3 off; input 0 dry, input 1 wet
            IOChnParam io = Assert.IsType<IOChnParam>(channels[2].m_MeasureInfo);
            io.m_nIOCount = 4;
            io.m_nIODirection = 12;
            OutTrigParam out2 = new OutTrigParam { m_nOutIndex = 2, m_nDataType = 1, m_fltKeepTime = 500, m_bTrigOutOne = false, m_bUsed = true };
            out2.m_lstAlarmInfo[0].m_nSignalType = 1;
            out2.m_lstAlarmInfo[0].m_SignalSerial = "AI1-02";
            out2.m_lstAlarmInfo[0].m_fltTriggerLevel = 2.4567f;
            io.m_TrigParam.AddRange(new[] { out2, new OutTrigParam { m_nOutIndex = 3 }, new OutTrigParam { m_nOutIndex = 0, m_bUsed = true },
                new OutTrigParam { m_nOutIndex = 1, m_bUsed = true, m_DWCtrlStatus = true } });

            Assert.IsType<VideoChnParam>(channels[3].m_MeasureInfo).m_nType = 2;

            // addresses 3 and 5; messages A 1:2 -> 3:4 every 10, 8 words and B 5:6 -> 7:8 every 20, 16 words
            PCI1553ChnParam bus = Assert.IsType<PCI1553ChnParam>(channels[4].m_MeasureInfo);
            bus.m_nBusMode = 1;
            bus.m_bSel[3] = bus.m_bSel[5] = true;
            bus.m_nSelCount = bus.m_nTableCount = 2;
            bus.m_Table[0].CopyData(new BCTable { m_nSendAddress = 1, m_nSendSubAddress = 2, m_nReceiveAddress = 3, m_nReceiveSubAddress = 4, m_nCycTime = 10, m_nDataCount = 8 });
            bus.m_Table[1].CopyData(new BCTable { m_bSelA = 0, m_nSendAddress = 5, m_nSendSubAddress = 6, m_nReceiveAddress = 7, m_nReceiveSubAddress = 8, m_nCycTime = 20, m_nDataCount = 16 });

            RenneliaChnParam rotation = Assert.IsType<RenneliaChnParam>(channels[5].m_MeasureInfo);
            rotation.m_IsSwitchRenneliaToTorque = true;
            rotation.m_ChnParams = new[] { new SignalBaseParam { m_Name = "shaft deg/s", m_Unit = "deg/s", m_Color = 0xFF0000 }, new SignalBaseParam { m_Name = "shaft deg", m_Used = false } };

            Assert.IsType<DigitalChnParam>(channels[6].m_MeasureInfo).m_strUnit = "kN";
            Assert.IsType<OutMeasureChnParam>(channels[7].m_MeasureInfo).m_fltPrefixPlus = 10;
            Assert.IsType<DistanceChnParam>(channels[8].m_MeasureInfo).m_bNewVersion = true;

            List<HardChannel> back = SendAndLoadBack(online).GetAllChannelGroup()[0].GetAllChannel();

            wave = Assert.IsType<WaveChanParam>(back[0].m_MeasureInfo);
            Assert.Equal(new float[] { 0, 2.5f, 1000, 90 }, new[] { wave.m_nWaveFormType, wave.m_fltLevel, wave.m_fltFreq1, wave.m_fltPhase });

            row = ScaleCliqueRow.CreateWPFChannel(null, back[1]);
            Assert.Equal("hull frame 12", row.SignalDetail);
            Assert.True(row.m_PWMChnParam.m_bAlarmRespone);
            Assert.Equal(new[] { "DI1", "Strain 2" }, row.m_PWMChnParam.m_lstAlarmInfo.ConvertAll(a => a.m_SignalSerial));
            IOChnAlarmInfo high = row.m_PWMChnParam.m_lstAlarmInfo[0], strain = row.m_PWMChnParam.m_lstAlarmInfo[1];
            Assert.Equal(new float[] { 55, 3, 1 }, new float[] { high.m_nSignalType, high.m_nChannelID, high.m_fltAlarmValue });
            Assert.Equal(new float[] { 1, 5, -20, 80, 16 }, new[] { strain.m_nSignalType, strain.m_nChannelID, strain.m_fltRefLowValue, strain.m_fltRefUpValue, strain.m_nAvgDataCount });

            io = Assert.IsType<IOChnParam>(back[2].m_MeasureInfo);
            Assert.Equal(new[] { 4, 12 }, new[] { io.m_nIOCount, io.m_nIODirection });
            Assert.Equal(new[] { 2, 3, 0, 1 }, io.m_TrigParam.ConvertAll(t => t.m_nOutIndex));
            Assert.Equal(new[] { true, false, true, true }, io.m_TrigParam.ConvertAll(t => t.m_bUsed));
            Assert.Equal(new[] { false, false, false, true }, io.m_TrigParam.ConvertAll(t => t.m_DWCtrlStatus));
            out2 = io.m_TrigParam[0];
            Assert.Equal(new float[] { 1, 0, 500, 1, 2.4567f }, new[] { out2.m_nDataType, out2.m_nTrigMode, out2.m_fltKeepTime,
                out2.m_lstAlarmInfo[0].m_nSignalType, out2.m_lstAlarmInfo[0].m_fltTriggerLevel });
            Assert.False(out2.m_bTrigOutOne);
            Assert.Equal("AI1-02", out2.m_lstAlarmInfo[0].m_SignalSerial);

            Assert.Equal(2, Assert.IsType<VideoChnParam>(back[3].m_MeasureInfo).m_nType);

            bus = Assert.IsType<PCI1553ChnParam>(back[4].m_MeasureInfo);
            Assert.Equal(new[] { 1, 2, 2 }, new[] { bus.m_nBusMode, bus.m_nSelCount, bus.m_nTableCount });
            Assert.Equal(new[] { 3, 5 }, System.Array.FindAll(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, i => bus.m_bSel[i]));
            Assert.Equal(new[] { 1, 1, 2, 3, 4, 10, 8 }, new[] { bus.m_Table[0].m_bSelA, bus.m_Table[0].m_nSendAddress, bus.m_Table[0].m_nSendSubAddress,
                bus.m_Table[0].m_nReceiveAddress, bus.m_Table[0].m_nReceiveSubAddress, bus.m_Table[0].m_nCycTime, bus.m_Table[0].m_nDataCount });
            Assert.Equal(new[] { 0, 5, 6, 7, 8, 20, 16 }, new[] { bus.m_Table[1].m_bSelA, bus.m_Table[1].m_nSendAddress, bus.m_Table[1].m_nSendSubAddress,
                bus.m_Table[1].m_nReceiveAddress, bus.m_Table[1].m_nReceiveSubAddress, bus.m_Table[1].m_nCycTime, bus.m_Table[1].m_nDataCount });

            Assert.True(back[5].IsRenneliaSwitchToTorque());
            rotation = Assert.IsType<RenneliaChnParam>(back[5].m_MeasureInfo);
            Assert.Equal(new[] { "shaft deg/s", "shaft deg" }, System.Array.ConvertAll(rotation.m_ChnParams, p => p.m_Name));
            Assert.Equal("deg/s", rotation.m_ChnParams[0].m_Unit);
            Assert.Equal(0xFF0000, rotation.m_ChnParams[0].m_Color);
            Assert.Equal(new[] { true, false }, System.Array.ConvertAll(rotation.m_ChnParams, p => p.m_Used));

            Assert.Equal("kN", Assert.IsType<DigitalChnParam>(back[6].m_MeasureInfo).m_strUnit);
            Assert.Equal(10, Assert.IsType<OutMeasureChnParam>(back[7].m_MeasureInfo).m_fltPrefixPlus);
            Assert.True(Assert.IsType<DistanceChnParam>(back[8].m_MeasureInfo).m_bNewVersion);
        }
    }
}
