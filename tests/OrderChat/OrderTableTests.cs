extern alias OrderChat;
extern alias OrderAlgorithm;
using Algorithm;
using Xunit;
using WpfResult = OrderChat::ViewControl.WpfResult;
using OrderBodeSignal = OrderAlgorithm::Algorithm.OrderBodeSignal;
using OrderSignalAttri = OrderAlgorithm::Algorithm.OrderSignalAttri;

namespace Tests.OrderChatTests
{
    // The order chart's table (OrderTable, a WPF grid of WpfResult rows): one row per channel shows the
    // first order's peak, amplitude and phase, read from the order analysis's Bode signal.
    public class OrderTableTests
    {
        // OrderAlgorithm's Bode signal, live, with 4 lines per order: each point it stores holds the
        // spectrum's real and imaginary pairs, order 1 at line 4 (floats 8 and 9).
        private static OrderBodeSignal LiveBodeSignal(string name)
        {
            OrderBodeSignal bode = new OrderBodeSignal();
            bode.GetAttri().m_IsRealTime = true;
            bode.GetAttri().SetSignalName(name);
            ((OrderSignalAttri)bode.GetAttri()).OrderCycleCount = 4;
            bode.GetDataBuffer().SetStatBufferSize(10);
            return bode;
        }

        private static void AddBodePoint(Signal bode, float re, float im, double time)
        {
            float[] lines = new float[20];
            lines[8] = re;
            lines[9] = im;
            bode.SaveStatDataToBuffer(0, 0, 1500f, time, lines, true);
        }

        // the steps OrderTable.AddBodeSignal takes for the first Bode signal of a channel (the order
        // analysis makes no full-cycle signal, so that one is null)
        private static WpfResult AddRow(Signal source, Signal bode)
        {
            WpfResult row = WpfResult.CreateWpfResult(source, bode, 0f, 0, 0, 0, null);
            row.RegisterSourceEvent();
            row.FillBodeValue(bode);
            row.AddBodeSignal(bode);
            row.SetFullCycleSignalValue(null);
            row.AddFullSignal(null);
            return row;
        }

        [Fact]
        public void TheRowShowsTheFirstOrderOfTheBodePoint()
        {
            TimeSignal source = new TimeSignal();
            source.SetUnit("um");
            OrderBodeSignal bode = LiveBodeSignal("AI1-01_Bode");
            AddBodePoint(bode, 3f, -4f, 2.0);

            WpfResult row = AddRow(source, bode);

            Assert.Equal("AI1-01_Bode", row.ChannelName);
            Assert.Equal("um", row.Unit);
            // amplitude |3-4i| = 5, the peak twice that, the phase atan(4/3)
            Assert.Equal(5f, float.Parse(row.FuZhiX1));
            Assert.Equal(10f, float.Parse(row.TopValueX1));
            Assert.Equal(53.13f, float.Parse(row.XiangWeiX1), 2);
            Assert.Equal("", row.TopValueDirect);
        }

        // OrderChat.Refresh (cursor moved) has the table recompute each row from its Bode signal.
        [Fact]
        public void RefreshReadsTheNewestBodePoint()
        {
            OrderBodeSignal bode = LiveBodeSignal("AI1-01_Bode");
            AddBodePoint(bode, 3f, 4f, 2.0);
            WpfResult row = AddRow(new TimeSignal(), bode);

            AddBodePoint(bode, 0f, -2f, 2.5);
            row.RefreshResult();

            Assert.Equal(2f, float.Parse(row.FuZhiX1));
            Assert.Equal(90f, float.Parse(row.XiangWeiX1), 2);
        }

        // A live Bode signal updates its row on each new point until the table removes it.
        [Fact]
        public void ARemovedBodeSignalNoLongerUpdatesTheRow()
        {
            OrderBodeSignal bode = LiveBodeSignal("AI1-01_Bode");
            AddBodePoint(bode, 3f, 4f, 2.0);
            WpfResult row = AddRow(new TimeSignal(), bode);

            AddBodePoint(bode, 6f, 8f, 2.5);
            bode.FireDataChangedEvent(true);
            Assert.Equal(10f, float.Parse(row.FuZhiX1));

            // OrderTable.RemoveBodeSignal
            row.ClearBodeValue();
            row.RemoveDesSignal(bode);
            row.RemoveFullSignal(null);
            Assert.False(row.IsExistDesSignal());

            AddBodePoint(bode, 0f, 1f, 3.0);
            bode.FireDataChangedEvent(true);
            Assert.Equal("", row.FuZhiX1);
        }
    }
}
