using System;
using System.Collections.Generic;
using System.Reflection;
using Channel;
using Common;
using DHHardWare;
using LorveRa;
using Xunit;

namespace Tests.HardWareUserTests
{
    public class NIAndPFITests
    {
        // HardWareUser over the device as OnlineHardWare leaves it, with what these pages use of what its constructor
        // and Init make: the status check, and NICore and PFICore as Init makes them when the main controller supports
        // NI cards (Init itself takes the online AnalysisTime, which Mono cannot load). The pages take the two through
        // GetNIControl and GetPFIControl.
        static HardWareUser WithNIAndPFI(RenbeToDevice device, GroupChannelManage online)
        {
            HardWareUser hardWare = OnlineHardWare.Create(device, online);
            Action<string, object> set = (name, value) => typeof(HardWareUser).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hardWare, value);
            set("m_NICore", new NICore { m_HardWareCtrl = hardWare });
            set("m_PFICore", new PFICore { m_HardWareCtrl = hardWare });
            set("m_CheckSampleStatus", new CheckSampleStatus { m_HardWareControl = device });
            return hardWare;
        }

        // The NI page's apply (NIView.btnSetParam_Click): the rows copied into NICore's sample info and sent. HardWareUser
        // then reloads the output-data groups and NICore's info from the device, which the page's InitUI reads: a row for
        // each NI channel with an output-data channel of its ID. The reload goes on to hand the groups to the online
        // AnalysisTime, which Mono cannot load.
        [Fact]
        public void NIChannelsSentComeBackWithTheirOutputChannels()
        {
            GroupChannelManage online = new GroupChannelManage();
            INIControl ni = WithNIAndPFI(new RenbeToDevice(), online).GetNIControl();
            HardwareSampleInfo info = ni.GetHardwareSampleInfo();
            info.m_dSampleRate = 500000;
            info.m_lstChannelInfo.Add(new ChannelInfo { m_nChannelID = 1, m_nSlotNumber = 0, m_strChnName = "NI1", m_nMeasureType = 152, m_dVerticalRange = 5, m_nPFIID = 0 });
            info.m_lstChannelInfo.Add(new ChannelInfo { m_nChannelID = 2, m_nSlotNumber = 0, m_strChnName = "NI2", m_nMeasureType = 151, m_dVerticalRange = 1 });

            NullReferenceException stop = Assert.Throws<NullReferenceException>(() => ni.SetNIOutDataChannelParam());
            Assert.Equal("LoadOutDataSourceInfo", stop.TargetSite.Name);

            info = ni.GetHardwareSampleInfo();
            Assert.Equal(500000, info.m_dSampleRate);
            Assert.Equal(new[] { 1, 2 }, info.m_lstChannelInfo.ConvertAll(c => c.m_nChannelID));
            Assert.Equal(new[] { 5.0, 1.0 }, info.m_lstChannelInfo.ConvertAll(c => c.m_dVerticalRange));
            Assert.Equal(new[] { 0, -1 }, info.m_lstChannelInfo.ConvertAll(c => c.m_nPFIID));
            List<HardChannel> outChannels = online.GetAllOutDataChannel();
            Assert.Equal(new[] { 1, 2 }, outChannels.ConvertAll(c => c.m_nChannelID));
            Assert.IsType<OutMeasureChnParam>(outChannels[0].m_MeasureInfo);
        }

        // The PFI page switched on (PFIView.btnRefresh_Click: PFICore.SetStatus), then the gain of its 28144I view's row
        // edited (BaseView.ModifyParam for one channel): the row loads the channel the device answers, and the channel
        // list, reloaded from the device after the change, carries the gain. Switching on reloads the lists, then goes on
        // to the online AnalysisTime, which Mono cannot load.
        [Fact]
        public void APFIGainSetOnAChannelComesBackInTheChannelList()
        {
            IPFIControl pfi = WithNIAndPFI(new RenbeToDevice(), new GroupChannelManage()).GetPFIControl();
            NullReferenceException stop = Assert.Throws<NullReferenceException>(() => pfi.SetStatus(true, "127.0.0.1", 4000));
            Assert.Equal("LoadOutDataSourceInfo", stop.TargetSite.Name);
            string ip;
            int port;
            Assert.True(pfi.GetStatus(out ip, out port));
            Assert.Equal("127.0.0.1:4000", ip + ":" + port);
            ChannelInfo28000 chn = Assert.Single(pfi.GetGroupChannel().m_lstChn.FindAll(F => F.m_nCardType == 1 && F.m_nMeasureType == 0));

            int result;
            string xml;
            pfi.SetPFIOutDataChannelParam(ParamShowDefine.SHOW_PFI_GAIN, "2.5", 1, chn.m_nChnID.ToString(), out result, out xml);

            Assert.Equal(1, result);
            ChannelInfo28000 row = new ChannelInfo28000();
            row.Load(xml);
            Assert.Equal(2.5f, row.m_pChannelParam.m_fltGain);
            Assert.Equal(2.5f, Assert.Single(pfi.GetGroupChannel().m_lstChn).m_pChannelParam.m_fltGain);
        }
    }
}
