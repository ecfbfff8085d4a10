using System;
using Channel;
using Common;
using DHHardWare;
using LorveRa;
using Tests.AnalysisManageTests;
using Xunit;

namespace Tests.HardWareUserTests
{
    public class SampleRateTests
    {
        // The rate chosen on the setup page (AnalogSetupHelper.ModifySampleFreq → ChangeSampleFreq): checked against
        // the device's limits, sent, then read back from the device into the online groups. The read-back goes on to
        // refresh the online time analysis's signals; Init takes that analysis (AnalysisTime) from the analysis
        // manager, and Mono cannot load it, so the path stops there.
        [Fact]
        public void ARateOf2560HzIsSentToTheDeviceAndReadBack()
        {
            RenbeToDevice device = new RenbeToDevice();
            int nRet;
            device.Init("", "", out nRet);
            GroupChannelManage groups = new GroupChannelManage();
            groups.GetAllChannelGroup().Add(OnlineChannels.AnalogGroup(1000, 2));
            // HardWareUser as MainControl and its Init leave it, with the main controller (a WPF host, answering as with
            // the shipped HardWareCfg.ini: no snapshot, no high/low sampling) and the instant-size limit it is handed
            HardWareUser hardWare = OnlineHardWare.Create(device, groups);
            hardWare.m_MainController = (IMainController)new CreateCheckAndLimitTests.Controller(false).GetTransparentProxy();
            hardWare.m_nMaxInstantSize = 10485760;
            // the start's first step (MainControl: HardWareUser.IsPrepareSample) lets it go on
            string showText;
            Assert.True(hardWare.IsPrepareSample(out showText));

            NullReferenceException stop = Assert.Throws<NullReferenceException>(() => hardWare.ChangeSampleFreq(2560));
            Assert.Equal("ReGetSampleParam", stop.TargetSite.Name);

            // the rate the page shows, and the one the device holds
            Assert.Equal(2560f, hardWare.GetSampleFreq());
            string xml;
            device.GetSampleParam(out xml, out nRet);
            SampleParam held = new SampleParam();
            Assert.True(held.LoadXML(xml));
            Assert.Equal(2560f, held.GetSampleFreq());
            // and the groups it hands back when the channels are read again (GetAllGroupChannelInfo)
            device.GetAllGroupChannel(out xml);
            GroupChannelManage reread = new GroupChannelManage();
            Assert.True(reread.LoadAndCreateChannelGroup(xml, false, false));
            Assert.Equal(2560f, reread.GetAllChannelGroup()[0].GetSampleParam().GetSampleFreq());
        }
    }
}
