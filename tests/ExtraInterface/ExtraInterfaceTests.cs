using System.IO;
using DauCom;
using Tests.AnalysisManageTests;
using Xunit;

namespace Tests.ExtraInterfaceTests
{
    [Collection("FuntionLib.Funtion")]
    public class ExtraInterfaceTests
    {
        // HardWareUser.Init connects the interface (InitInterface) and its sampling start hands it AnalysisTime's
        // signals (StartSampleEx); a 10 Hz channel fed 2.5 s of samples in blocks of 1.5 s and 1 s.
        [Fact]
        public void EachFullSecondOfALiveChannelReachesTheServiceUnderTheConfiguredId()
        {
            string config = ExtraInterface.ExtraInterface.ConfigFilePath;
            File.WriteAllText(config, "<Root><Channel><item machineid=\"0\" channelid=\"1\" id=\"DAU-7\"/></Channel><Machine/><MachineStatus/></Root>");
            try
            {
                OnlineChannels channels = new OnlineChannels(10, "a");
                ExtraInterface.ExtraInterface.Connect();
                ExtraInterface.ExtraInterface.InitDataInfoDeal(channels.TimeAnalysis.GetAllDesSignals());
                channels.Start();
                channels.Feed(new float[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 });
                channels.Feed(new float[] { 15, 16, 17, 18, 19, 20, 21, 22, 23, 24 });
                Assert.Equal(2, DauAuto.m_lstReceived.Count);
                Assert.Equal(new[] { "DAU-7", "0.1", "10", "0,1,2,3,4,5,6,7,8,9" }, new[] { DauAuto.m_lstReceived[0][0], DauAuto.m_lstReceived[0][3], DauAuto.m_lstReceived[0][4], DauAuto.m_lstReceived[0][5] });
                Assert.Equal("10,11,12,13,14,15,16,17,18,19", DauAuto.m_lstReceived[1][5]);
            }
            finally
            {
                File.Delete(config);
                ExtraInterface.ExtraInterface.Disconnect();
            }
        }
    }
}
