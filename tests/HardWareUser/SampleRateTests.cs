using System;
using System.Reflection;
using System.Runtime.Serialization;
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
        /// <summary>
        /// HardWareUser as its constructor and Init leave it (the constructor opens a WPF tip window, which Mono cannot
        /// load): over the initialised device, with the online groups and the main controller MainControl hands it, the
        /// control type MainControl.ReadCfg gives it with the shipped HardWareCfg.ini (1) and its instant-size limit.
        /// The main controller (MainControl, a WPF host) answers as with that file: no snapshot, no high/low sampling.
        /// </summary>
        static HardWareUser Online(RenbeToDevice device, GroupChannelManage groups)
        {
            HardWareUser hardWare = (HardWareUser)FormatterServices.GetUninitializedObject(typeof(HardWareUser));
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(HardWareUser).GetField("m_HardWareControl", flags).SetValue(hardWare, device);
            typeof(HardWareUser).GetField("m_OnlineGroupChannelManage", flags).SetValue(hardWare, groups);
            hardWare.m_MainController = (IMainController)new CreateCheckAndLimitTests.Controller(false).GetTransparentProxy();
            hardWare.m_CSControlType = 1;
            hardWare.m_nMaxInstantSize = 10485760;
            return hardWare;
        }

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
            HardWareUser hardWare = Online(device, groups);

            NullReferenceException stop = Assert.Throws<NullReferenceException>(() => hardWare.ChangeSampleFreq(2560));
            Assert.Equal("ReGetSampleParam", stop.TargetSite.Name);

            // the rate the page shows, and the one the device holds
            Assert.Equal(2560f, hardWare.GetSampleFreq());
            string xml;
            device.GetSampleParam(out xml, out nRet);
            SampleParam held = new SampleParam();
            Assert.True(held.LoadXML(xml));
            Assert.Equal(2560f, held.GetSampleFreq());
        }
    }
}
