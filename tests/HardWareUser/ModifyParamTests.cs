using System;
using System.Collections.Generic;
using Channel;
using DHHardWare;
using LorveRa;
using ObdeVio;
using Tests.AnalysisManageTests;
using Xunit;

namespace Tests.HardWareUserTests
{
    public class ModifyParamTests
    {
        // HardWareUser.ModifyParam as far as Mono runs it: the change sent to the device, the channel read back from
        // it, then handed to the online AnalysisTime, which OnlineHardWare has none of.
        static void ModifyParam(HardWareUser hardWare, HardChannel channel, int nParamID, string strValue, bool bAssicateChn)
        {
            NullReferenceException e = Assert.Throws<NullReferenceException>(() => hardWare.ModifyParam(new Channel_Key(channel), nParamID, strValue, false, bAssicateChn));
            Assert.Contains("UpdateChn", e.StackTrace);
        }

        // A channel's range and sensitivity changed from a setup page, then read back as the page reads them; the other
        // channel of the group keeps its own.
        [Fact]
        public void RangeAndSensitivityComeBackAsSet()
        {
            GroupChannelManage online = new GroupChannelManage();
            online.GetAllChannelGroup().Add(OnlineChannels.AnalogGroup(1000, 2));
            HardWareUser hardWare = OnlineHardWare.Create(new RenbeToDevice(), online);
            List<HardChannel> channels = online.GetAllChannelGroup()[0].GetAllChannel();
            string[] before = { hardWare.GetParamValue(channels[0], ParamShowDefine.SHOW_CHANNEL_FULLVALUE), hardWare.GetParamValue(channels[0], ParamShowDefine.SHOW_CHANNEL_SENSECOEF) };

            ModifyParam(hardWare, channels[1], ParamShowDefine.SHOW_CHANNEL_FULLVALUE, "20", true);
            ModifyParam(hardWare, channels[1], ParamShowDefine.SHOW_CHANNEL_SENSECOEF, "2.5", true);

            Assert.Equal(new[] { "20", "2.5" }, new[] { hardWare.GetParamValue(channels[1], ParamShowDefine.SHOW_CHANNEL_FULLVALUE),
                hardWare.GetParamValue(channels[1], ParamShowDefine.SHOW_CHANNEL_SENSECOEF) });
            Assert.Equal(before, new[] { hardWare.GetParamValue(channels[0], ParamShowDefine.SHOW_CHANNEL_FULLVALUE),
                hardWare.GetParamValue(channels[0], ParamShowDefine.SHOW_CHANNEL_SENSECOEF) });
        }

        // A camera channel (not linked to an instrument) read as the video page reads it (VideoBrowser's row, BindRate,
        // BindFrame, BindCompress): its current frame size, rate and compression and the lists it offers; then a size
        // and rate picked from the lists (VideoSetup.SetChannel) become current.
        [Fact]
        public void TheVideoPagesFrameSizeAndRateComeBack()
        {
            ChannelGroup cameras = new ChannelGroup();
            cameras.Load(ExtFun.ToXmlDoc("<G><MachineIP>127.0.0.1</MachineIP><GroupChannelID>2</GroupChannelID><AssicateInstrument>False</AssicateInstrument></G>").DocumentElement);
            HardChannel camera = new HardChannel { m_strMachineIP = "127.0.0.1", m_nChannelGroupID = 2, m_nChannelID = 1,
                m_nChannelStyle = (int)CHANNEL_STYLE.VIDEO_CHANNEL_STYLE, m_bAssicateInstrument = false, m_bChanUsedFlag = true };
            cameras.AddChannel(camera);
            GroupChannelManage online = new GroupChannelManage();
            online.GetAllNotAssicateChnGroup().Add(cameras);
            HardWareUser hardWare = OnlineHardWare.Create(new RenbeToDevice(), online);

            Assert.Equal(new[] { "640*480", "12", "DIB " }, new[] { hardWare.GetParamValue(camera, 92), hardWare.GetParamValue(camera, 93), hardWare.GetParamValue(camera, 94) });
            Assert.Equal(new[] { "160*120", "320*240", "640*480" }, hardWare.GetParamSelectValue(camera, 92));
            Assert.Equal(new[] { "5", "10", "12", "15", "25" }, hardWare.GetParamSelectValue(camera, 93));
            Assert.Equal(new[] { "DIB " }, hardWare.GetParamSelectValue(camera, 94));

            ModifyParam(hardWare, camera, 92, "320*240", false);
            ModifyParam(hardWare, camera, 93, "10", false);

            Assert.Equal(new[] { "320*240", "10" }, new[] { hardWare.GetParamValue(camera, 92), hardWare.GetParamValue(camera, 93) });
            Assert.Equal(new[] { "160*120", "320*240", "640*480" }, hardWare.GetParamSelectValue(camera, 92));
        }

        // A signal source's level and frequency changed from its page (SignalSourceHelper.ModifyParam), then the channel as
        // HardWareUser reads it back from the device (UpdateChn, GetChannelInfo) before handing it on.
        [Fact]
        public void ASignalSourcesLevelAndFrequencyComeBackAsSet()
        {
            GroupChannelManage online = new GroupChannelManage();
            online.GetAllChannelGroup().Add(OnlineChannels.AnalogGroup(1000, 1));
            HardChannel source = online.GetAllChannelGroup()[0].GetAllChannel()[0];
            source.m_nChannelStyle = (int)CHANNEL_STYLE.SIGNAL_SOURCE;
            source.MeasureType = (ushort)MEASURE_TYPE.MEASURE_TYPE_SIGNAL;
            source.m_MeasureInfo = new WaveChanParam { m_fltLevel = 2.5f, m_fltFreq1 = 1000 };
            HardWareUser hardWare = OnlineHardWare.Create(new RenbeToDevice(), online);

            ModifyParam(hardWare, source, ParamShowDefine.SHOW_GENERATOR_LEVEL, "1.25", true);
            ModifyParam(hardWare, source, ParamShowDefine.SHOW_GENERATOR_START_FREQ, "2000", true);

            WaveChanParam wave = Assert.IsType<WaveChanParam>(source.m_MeasureInfo);
            Assert.Equal(new[] { 1.25f, 2000 }, new[] { wave.m_fltLevel, wave.m_fltFreq1 });
        }
    }
}
