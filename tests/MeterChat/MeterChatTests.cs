extern alias MeterChat;
using System;
using System.Linq;
using Algorithm;
using Display;
using ObdeVio;
using Xunit;
using static Tests.DigitalChatTests.NewGetDigitalSignalValueTests;
using NewGetMeterSignalValue = MeterChat::ViewControl.NewGetMeterSignalValue;
using StatType = MeterChat::ViewControl.StatType;

namespace Tests.MeterChatTests
{
    public class MeterChatTests
    {
        // the gauge's value source, as NewMeterChatView.AddController sets it up
        static NewGetMeterSignalValue Gauge(Signal signal, StatType statType)
        {
            NewGetMeterSignalValue value = new NewGetMeterSignalValue();
            value.m_SelectSignal = signal;
            value.SetStatType((int)statType);
            value.SetIntervalTime(0.1);
            return value;
        }

        static double Read(NewGetMeterSignalValue value)
        {
            value.GetDataFromSignal();
            return value.GetCurrentValue();
        }

        static float[] Samples(int count, float level)
        {
            float[] data = new float[count];
            for (int i = 0; i < count; i++)
                data[i] = level;
            return data;
        }

        [Fact]
        public void LiveGauge_ShowsTheStatisticOfTheNewestWindow()
        {
            float[] data = Samples(50, 1f);
            data[13] = 20f;     // outside the newest window
            data[43] = 9.5f;
            data[45] = -3f;
            data[49] = 4f;

            Assert.Equal(9.5, Read(Gauge(LiveSignal(data), StatType.MAX)), 5);
            Assert.Equal(-3.0, Read(Gauge(LiveSignal(data), StatType.MIN)), 5);
            // the instant value is the newest sample
            Assert.Equal(4.0, Read(Gauge(LiveSignal(data), StatType.INSTANT)), 5);
        }

        [Fact]
        public void LiveGauge_KeepsItsValueUntilAWholeNewWindowHasArrived()
        {
            Signal signal = LiveSignal(Samples(50, 2f));
            NewGetMeterSignalValue gauge = Gauge(signal, StatType.MAX);
            Assert.Equal(2.0, Read(gauge), 5);

            // half a window of higher samples: no new value yet
            signal.SaveSerialDataToBuffer(0, 50, 5, Samples(5, 7f), 0, null, 0, true);
            Assert.Equal(2.0, Read(gauge), 5);

            signal.SaveSerialDataToBuffer(0, 55, 5, Samples(5, 7f), 0, null, 0, true);
            Assert.Equal(7.0, Read(gauge), 5);
        }

        [Fact]
        public void StatisticList_OffersEachStatisticAtTheIndexTheGaugeTakesItBy()
        {
            // MeterView lists this text split at commas (StatDataType.SetDataType) and sends the picked index (405)
            string[] list = MultiLanguage.GetText(3452).Split(',');
            Assert.Equal(new[] { (int)StatType.INSTANT, (int)StatType.AVE, (int)StatType.MAX, (int)StatType.MIN },
                new[] { "Instant", "Mean", "Max", "Min" }.Select(s => Array.IndexOf(list, s)));
        }

        [Theory]
        [InlineData("ViewControl.MeterChatView")]
        [InlineData("ViewControl.NewMeterChatView")]
        public void PanelCommands_AreAnsweredByTheMatchingQueries(string viewType)
        {
            // ChatPlugin creates either view as (handle, 300, 300, false)
            Type t = typeof(MeterChat::ViewControl.ChatPlugin).Assembly.GetType(viewType);
            Chat chat = (Chat)Activator.CreateInstance(t, new object[] { IntPtr.Zero, 300, 300, false });
            chat.m_Parent = new System.Windows.Forms.Panel();

            // MeterControl's menu: 407 sets the meter type, query 60 reads it back
            chat.ReceiveOperateID(new Command(407) { m_wParam = 2 });
            // StatDataType: 405 (type, interval); double.MinValue changes the type only
            chat.ReceiveOperateID(new Command(405) { m_wParam = 3, m_lParam = 0.5 });
            chat.ReceiveOperateID(new Command(405) { m_wParam = 1, m_lParam = double.MinValue });
            // 406 one shared coordinate range, 410 max/min marks, 415/416 first upper alarm
            chat.ReceiveOperateID(new Command(406) { m_wParam = true });
            chat.ReceiveOperateID(new Command(410) { m_wParam = true });
            chat.ReceiveOperateID(new Command(415) { m_wParam = true });
            chat.ReceiveOperateID(new Command(416) { m_wParam = System.Drawing.Color.Red.ToArgb(), m_lParam = 12.5 });

            QueryCommand q = new QueryCommand(60); chat.Query(q);
            Assert.Equal(2, q.m_wParam);
            q = new QueryCommand(61); chat.Query(q);
            Assert.Equal(1, q.m_wParam);
            q = new QueryCommand(63); chat.Query(q);
            Assert.Equal(0.5, q.m_lParam);
            q = new QueryCommand(51); chat.Query(q);
            Assert.Equal(true, q.m_wParam);
            q = new QueryCommand(58); chat.Query(q);
            Assert.Equal(true, q.m_wParam);
            q = new QueryCommand(117); chat.Query(q);
            Assert.Equal(true, q.m_wParam);
            q = new QueryCommand(118); chat.Query(q);
            Assert.Equal(12.5, q.m_wParam);
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), q.m_lParam);
        }
    }
}
