extern alias SpeedMileChat;
using Algorithm;
using Tests.AnalysisManageTests;
using Tests.AnalysisMathTests;
using Xunit;
using SpeedMileAnalysis = SpeedMileChat::ViewControl.SpeedMileAnalysis;
using SpeedMileParam = SpeedMileChat::ViewControl.SpeedMileParam;

namespace Tests.SpeedMileChatTests
{
    [Collection("FuntionLib.Funtion")]
    public class SpeedMilePanelTests
    {
        // The panel online (MainPanel.SetAnalysis, a WPF control followed in its code) over the math analysis holding a
        // speed-and-mileage block on the tacho: the channel list offers the tacho (its signal named "1-2"), and a starting
        // mileage of 10 km counting up (mode 0) set for it (ButtonSet_Click → SetParamValue) reads back as the list's
        // selection reads it (GetAnalysisParamValue): "10;0".
        [Fact]
        public void ThePanelListsTheTachoAndItsStartingMileageReadsBack()
        {
            OnlineChannels channels;
            SpeedAndMileageTests.SpeedAndMileageBlock(out channels);
            SpeedMileParam param = new SpeedMileParam();
            foreach (Group group in channels.TimeAnalysis.m_AnalysisManage.FindAnalysis("ADA510AF-AF13-4B86-A8AE-F58B40DE9012").GetAllGroup())
                if (group.GroupName == "SpeedAndMileage")
                    group.Algorithms.FindAll(a => a.SourceSignals.Count > 0 && a.SourceSignals[0].IsSignalStatusON()).ForEach(param.AddAnalysis);

            SpeedMileAnalysis listed = Assert.Single(param.GetAllAnalysis());
            Assert.Equal("1-2", listed.Name);
            string serial = listed.Signal.GetSerialNumber();
            listed.SpeedAndMileageAlgorithm.SetParamValue("SpeedAndMileageSignalNum", serial + ";10;0");
            object value;
            Assert.True(listed.SpeedAndMileageAlgorithm.GetParamValue("SpeedAndMileageSignalNum", serial, out value));
            Assert.Equal("10;0", value.ToString());
        }
    }
}
