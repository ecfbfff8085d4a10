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

        // A camera channel (not linked to an instrument) given its frame size and rate as the video page's lists set
        // them (VideoSetup.SetChannel), then the lists bound again as BindRate and BindFrame read them.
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

            ModifyParam(hardWare, camera, 92, "64*48", false);
            ModifyParam(hardWare, camera, 93, "10", false);

            Assert.Equal(new[] { "64*48" }, hardWare.GetParamSelectValue(camera, 92));
            Assert.Equal("64*48", hardWare.GetParamValue(camera, 92));
            Assert.Equal(new[] { "10" }, hardWare.GetParamSelectValue(camera, 93));
        }
    }
}
