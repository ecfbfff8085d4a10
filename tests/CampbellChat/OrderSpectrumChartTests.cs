extern alias CampbellChat;
extern alias OrderAlgorithm;
using System;
using System.IO;
using System.Linq;
using Algorithm;
using ObdeVio;
using Tests.AnalysisManageTests;
using Xunit;
using OrderGroup = OrderAlgorithm::Algorithm.OrderGroup;
using CampbellChatPart = CampbellChat::ViewControl.CampbellChat;

namespace Tests.CampbellChatTests
{
    // The order spectrum of the online order analysis (fixed 1200 r/min, 8 orders at 4 lines an order) added to the
    // Campbell chart as a click in the signal tree adds it. CampbellChatView names the WPF CampbellControl, which Mono
    // cannot load: the steps of its ADD_CHART command and of UpdateDataSource are followed, the chart driven directly.
    [Collection("FuntionLib.Funtion")]
    public class OrderSpectrumChartTests
    {
        [Fact]
        public void AnOrderSpectrumAddedFromTheTreeShowsItsOrdersAtTheSpeed()
        {
            File.Copy(Path.Combine(Utility.BaseDir, "AnalysisOrder.dll"), OnlineChannels.TestImportsDir + "AnalysisOrder.dll", true);
            OnlineChannels channels = new OnlineChannels(5120, "vib");
            // PhasePanel: the group with its speed range and a fixed speed, then the channel ticked
            OrderGroup group = (OrderGroup)channels.JoinPlugin("FC95877B-5D5A-4635-B503-2433DBACEA29").CreateGroup(14);
            group.OrderResolution = 4;
            group.OrderUpLimit = 8;
            group.IsCanAnalysis = true;
            group.CanUpLimit = 3000;
            group.CanDownLimit = 100;
            group.IsUseCanValue = true;
            group.UseCanValue = 1200;
            group.SetSelectSignal(channels.Signals[0]);
            channels.Start();
            Signal signal = group.Algorithms.Single().DesSignals.Single(s => s.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_ORDER_FFT);

            // ReceiveOperateID(ADD_CHART) reads the limits as ints, then AddController → ChangeParam
            object value;
            signal.GetParamValue("ORDER_UPLIMIT", null, out value);
            int upOrder = (int)value;
            signal.GetParamValue("ORDER_ENDCANV", null, out value);
            int upSpeed = (int)value;
            signal.GetParamValue("ORDER_RESOLUTION", null, out value);
            CampbellChatPart chat = new CampbellChatPart(signal, "Run1", null) { UpSpeedValue = 3000, LowSpeedValue = 100,
                OrderUpLimit = 8, OrderOffset = 1f / (int)value, ManualOrderRate = 1, ManualUpSpeedValue = upSpeed, ManualOrderUpLimit = upOrder };
            Assert.Equal(3000, upSpeed);
            chat.GetOrderDatas();
            Assert.Empty(chat.CurrentChart.DataCollection.ListOrderData);
            signal.EventDataChanged += (s, e) => { if (e.datachangesignal.IsBlcokSerial()) chat.GetOrderDatas(); };

            // orders 1 to 7: four blocks of four revolutions
            float[] amps = { 1, 0.5f, 0.25f, 0.8f, 0.1f, 0.3f, 0.6f };
            for (int block = 0; block < 4; block++)
                channels.Feed(Enumerable.Range(block * 1024, 1024).Select(n => (float)Enumerable.Range(0, 7)
                    .Sum(k => amps[k] * Math.Cos(2 * Math.PI * 20 * (k + 1) * n / 5120))).ToArray());

            var columns = chat.CurrentChart.DataCollection.ListOrderData;
            Assert.Equal(4, columns.Count);
            Assert.All(columns, c => Assert.Equal(1200f, c.XData));
            Assert.Equal(Enumerable.Range(1, 8).Select(k => 20f * k), columns[3].YData);
            Assert.Equal(new[] { 1, 0.5, 0.25, 0.8, 0.1, 0.3, 0.6, 0 }, columns[3].ZData.Select(z => Math.Round(z, 2)));

            // the order limit lowered to 4 in the view (SetManualUpOrderLimit): a new column ends on order 4
            chat.ManualOrderUpLimit = 4;
            chat.ResetChatData();
            channels.Feed(Enumerable.Range(4 * 1024, 1024).Select(n => (float)Enumerable.Range(0, 7)
                .Sum(k => amps[k] * Math.Cos(2 * Math.PI * 20 * (k + 1) * n / 5120))).ToArray());
            Assert.Equal(new[] { 1, 0.5, 0.25, 0.8 }, chat.CurrentChart.DataCollection.ListOrderData.Single().ZData.Select(z => Math.Round(z, 2)));
        }
    }
}
