extern alias BarChat;
using System;
using Display;
using Xunit;

namespace Tests.BarChatTests
{
    public class BarChatViewTests
    {
        [Theory]
        [InlineData("ViewControl.BarChatView")]
        [InlineData("ViewControl.NewBarChatView")]
        public void PanelCommands_AreAnsweredByTheMatchingQueries(string viewType)
        {
            // Both views are internal; ChatPlugin creates them as (handle, 64, 217, false)
            Type t = typeof(BarChat::ViewControl.ChatPlugin).Assembly.GetType(viewType);
            Chat chat = (Chat)Activator.CreateInstance(t, new object[] { IntPtr.Zero, 64, 217, false });
            chat.m_Parent = new System.Windows.Forms.Panel();

            // BarView / StatDataType send: 407 bar type, 408 unit, 406 max-min area, 410 max-min lines, 414 stat cycle
            chat.ReceiveOperateID(new Command(407) { m_wParam = 2 });
            chat.ReceiveOperateID(new Command(408) { m_wParam = true });
            chat.ReceiveOperateID(new Command(406) { m_wParam = true });
            chat.ReceiveOperateID(new Command(410) { m_wParam = false });
            chat.ReceiveOperateID(new Command(414) { m_wParam = 5 });

            QueryCommand q = new QueryCommand(60);
            chat.Query(q);
            Assert.Equal(2, q.m_wParam);
            q = new QueryCommand(57); chat.Query(q);
            Assert.Equal(true, q.m_wParam);
            q = new QueryCommand(59); chat.Query(q);
            Assert.Equal(true, q.m_wParam);
            q = new QueryCommand(58); chat.Query(q);
            Assert.Equal(false, q.m_wParam);
            q = new QueryCommand(63); chat.Query(q);
            Assert.Equal(5, q.m_wParam);
        }

        [Fact]
        public void BaseControlLayoutQueries_AreAnsweredByTheNewBarChart()
        {
            Type t = typeof(BarChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.NewBarChatView");
            Chat chat = (Chat)Activator.CreateInstance(t, new object[] { IntPtr.Zero, 64, 217, false });

            // BaseControl.SetMinSize unboxes the answer as the chart's size
            QueryCommand q = new QueryCommand((int)ViewControl.XMsgCmd.CMD_GET_MINSIZE);
            chat.Query(q);
            Assert.Equal(new System.Drawing.Rectangle(0, 0, 64, 217), q.m_wParam);
            // CommonSetup asks the same query with 'C' for the bars per row, which the layout divides by
            q = new QueryCommand((int)ViewControl.XMsgCmd.CMD_GET_MINSIZE) { m_wParam = 'C' };
            chat.Query(q);
            Assert.Equal(8, q.m_wParam);
        }

        [Fact]
        public void ClickedSignalOfAMeasureTypeTheBarChartDoesNotOffer_GetsNoBar()
        {
            Type t = typeof(BarChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.NewBarChatView");
            Chat chat = (Chat)Activator.CreateInstance(t, new object[] { IntPtr.Zero, 64, 217, false });
            Algorithm.Signal signal = new Algorithm.Signal();
            signal.SetDataBuffer(new Algorithm.DataBuffer(Algorithm.DataBuffer.TIME_SERIAL_DATA));
            signal.SetMeasureType(56, 0);

            // what BaseControl sends for a signal clicked in the tree
            chat.ReceiveOperateID(new Command((int)ViewControl.XMsgCmd.CMD_SELECT_DEL_ONE) { m_wParam = signal, m_lParam = "Run1" });
            QueryCommand q = new QueryCommand(QUERY_ID.OPERATE_QUERY_SIGNAL);
            chat.Query(q);
            Assert.Empty((System.Collections.Generic.List<Algorithm.SignalInfo>)q.m_wParam);
        }

        [Fact]
        public void SignalsClickedInTurn_AreGroupedIntoOneRunPerMachineOrType()
        {
            // the bar control ChatPlugin builds, taken without its constructor (BaseControl makes a WPF object Mono cannot
            // load); MultiChatManage asks it for the signals at a rotating index
            Type t = typeof(BarChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.BarControl");
            ViewControl.CommonControl control = (ViewControl.CommonControl)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
            var signals = new System.Collections.Generic.List<Algorithm.SignalInfo>
            {
                new Algorithm.SignalInfo { SignalType = 1, MachineID = 1, SerialNumber = "a" },
                new Algorithm.SignalInfo { SignalType = 1, MachineID = 2, SerialNumber = "b" },
            };
            Assert.Equal(new[] { "a" }, control.GetSelectedSignals(signals, 0).ConvertAll(s => s.SerialNumber));
            Assert.Equal(new[] { "b" }, control.GetSelectedSignals(signals, 1).ConvertAll(s => s.SerialNumber));

            signals[0].SignalType = 2;
            signals[1].SignalType = 3;
            // the empty leading machine run, then one run per type
            Assert.Equal(new[] { "a" }, control.GetSelectedSignals(signals, 1).ConvertAll(s => s.SerialNumber));
            Assert.Equal(new[] { "b" }, control.GetSelectedSignals(signals, 2).ConvertAll(s => s.SerialNumber));
        }
    }
}
