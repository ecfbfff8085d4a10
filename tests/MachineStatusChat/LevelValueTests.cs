extern alias MachineStatusChat;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;
using MSC = MachineStatusChat::ViewControl;

namespace Tests.MachineStatusChatTests
{
    /// <summary>
    /// The values JallaLor takes at each level (GetValueAndFireSysEvent: CheckNewData, then GetValue) for the signals its
    /// data manager was given (Init). Utility.ImportsDir is shared state (OnlineChannels), so this runs with the other
    /// tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class LevelValueTests
    {
        // 1 s of readings at 1000 Hz: v1 reads 1 V, v2 reads 2 V
        static void FeedOneSecond(OnlineChannels channels)
        {
            channels.Feed(Enumerable.Range(0, 2000).Select(i => i % 2 == 0 ? 1f : 2f).ToArray());
        }

        [Fact]
        public void AfterASignalIsClosed_TheOtherSignalTakesItsOwnValue()
        {
            OnlineChannels channels = new OnlineChannels(1000, "v1", "v2");
            channels.Start();
            MSC.SignalDataMgr data = new MSC.SignalDataMgr();
            data.Init(new List<Signal>(channels.Signals), null);

            // v1 is closed (JallaLor.SignalClosed)
            data.RemoveSignal(channels.Signals[0]);
            FeedOneSecond(channels);
            data.CheckNewData();
            data.GetValue(50f, data);

            Assert.Equal(new[] { 2f }, data.GetSiganlValue(channels.Signals[1]).ValueItems.Select(v => v.Value).ToArray());
        }

        [Fact]
        public void AfterASyncedChartWithMoreSignalsTakesValues_TheFiringChartTakesItsNextValue()
        {
            OnlineChannels channels = new OnlineChannels(1000, "v1", "v2");
            channels.Start();
            MSC.SignalDataMgr firing = new MSC.SignalDataMgr();
            firing.Init(new List<Signal> { channels.Signals[0] }, null);
            MSC.SignalDataMgr synced = new MSC.SignalDataMgr();
            synced.Init(new List<Signal>(channels.Signals), null);
            FeedOneSecond(channels);

            // the firing chart takes its value and sends OPID_GET_CHANEL_DATA with its manager; the synced chart
            // (SyncReceiveOperateID) reads its signals from that manager
            firing.CheckNewData();
            firing.GetValue(50f, firing);
            synced.GetValue(50f, firing);
            // the firing chart's next level
            firing.CheckNewData();
            firing.GetValue(60f, firing);

            Assert.Equal(new[] { 50f, 60f }, firing.GetSiganlValue(channels.Signals[0]).ValueItems.Select(v => v.Level).ToArray());
        }
    }
}
