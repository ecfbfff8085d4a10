extern alias CtlBtnChat;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Algorithm;
using Channel;
using Display;
using ObdeVio;
using Tests.AnalysisManageTests;
using ViewControl;
using Xunit;
using static Tests.XYRecorderChatTests.XYRecorderTests;
using CtlBtnPlugin = CtlBtnChat::ViewControl.ChatPlugin;

namespace Tests.CtlBtnChatTests
{
    public class CtlBtnChatTests
    {
        [Fact]
        public void AddLine_TakesOnlyAnOutputSignal_AndDeleteClearsIt()
        {
            // CtlBtnChat is internal; ChatPlugin creates it with no arguments
            Type t = typeof(CtlBtnChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.CtlBtnChat");
            Chat chat = (Chat)Activator.CreateInstance(t);
            IOSignal input = new IOSignal();
            IOSignal output = new IOSignal();
            output.GetIOAttri().m_IsOut = true;

            Assert.False(chat.ReceiveOperateID(new Command(OPERATE_ID.OPERATE_ADD_LINE) { m_wParam = input, m_lParam = "r" }));
            QueryCommand q = new QueryCommand(0);
            chat.Query(q);
            Assert.Null(q.m_wParam);

            Assert.True(chat.ReceiveOperateID(new Command(OPERATE_ID.OPERATE_ADD_LINE) { m_wParam = output, m_lParam = "r" }));
            q = new QueryCommand(0);
            chat.Query(q);
            Assert.Single((List<SignalInfo>)q.m_wParam);

            Assert.True(chat.ReceiveOperateID(new Command(OPERATE_ID.OPERATE_DELETE_LINE) { m_wParam = output }));
            q = new QueryCommand(0);
            chat.Query(q);
            Assert.Null(q.m_wParam);
        }
    }

    /// <summary>
    /// Utility.ImportsDir is shared state, so this runs with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class CtlBtnOnlinePortTests
    {
        /// <summary>The instrument MainControl hands the sampling as Sample_Info.m_WriteIO: the values written to the port.</summary>
        class Instrument : IWriteIO
        {
            public readonly List<int> Written = new List<int>();
            public bool WriteIOChnOutputValue(int groupID, string ip, int channelID, int cellID, int value) { Written.Add(value); return true; }
            public bool WritePWMChnDutyValue(int groupID, string ip, int channelID, float fltValue) { return false; }
            public bool GetPWMChnDutyValue(int groupID, string ip, int channelID, out float fltValue) { fltValue = 0; return false; }
            public bool SendAlarmStatus(int status) { return false; }
            public bool SendHBAlarmStatus(int status) { return false; }
        }

        // a left press held for ms milliseconds, the window's messages (the hold timer's tick) handled meanwhile
        static void Press(Chat chat, int ms)
        {
            chat.LButtonDown(Point.Empty, IntPtr.Zero);
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < ms)
                Application.DoEvents();
            chat.LButtonUp(Point.Empty, IntPtr.Zero);
        }

        [Fact]
        public void TheTreeOffersThePortsOutputs_AndAHeldButtonSwitchesTheFirstOnUntilReleased()
        {
            // a 4-bit IO port, bits 2 and 3 outputs, its signals as AnalysisTime.CreateExtraIOChnSignal makes them
            ChannelGroup hard = OnlineChannels.AnalogGroup(1000, 1);
            HardChannel port = hard.GetAllChannel()[0];
            port.m_nChannelStyle = (int)CHANNEL_STYLE.IO_CHANNEL_STYLE;
            port.MeasureType = (ushort)MEASURE_TYPE.MEASURE_TYPE_IO;
            // each output with the settings the DIO page stores for it (dioview.InitIOChnParam): used, set once by hand, 1 when on
            port.m_MeasureInfo = new IOChnParam { m_nIOCount = 4, m_nIODirection = 0xC,
                m_TrigParam = { new OutTrigParam { m_nOutIndex = 2, m_bUsed = true }, new OutTrigParam { m_nOutIndex = 3, m_bUsed = true } } };
            OnlineChannels channels = new OnlineChannels(hard);
            channels.AddHardwareGroup<IOGroup>().CreateExtraIOAlgorithm(port.m_nMachineID, port.m_nChannelID)
                .LinkSourceSignal(hard, port, new List<string> { "in0", "in1", "out2", "out3" });
            Instrument instrument = new Instrument();
            channels.Start(instrument);

            // the plug-in's button and chart as ChatPlugin.GetBaseControl joins them (the control is taken
            // without its constructor, which makes a WPF object Mono cannot load)
            Type controlType = typeof(CtlBtnPlugin).Assembly.GetType("ViewControl.CtlBtnControl");
            CommonControl control = (CommonControl)FormatterServices.GetUninitializedObject(controlType);
            Chat chat = (Chat)Activator.CreateInstance(typeof(CtlBtnPlugin).Assembly.GetType("ViewControl.CtlBtnChat"));
            Set(control, "m_Chat", chat);
            Set(control, "m_OnlineSignalQuery", channels.Manage.m_OnlineSignalQuery);
            Set(control, "m_SignalQuery", channels.Host);
            Set(control, "m_SelSignalSerial", new string[0]);

            // the tree: the online signals of the types the chart settings give the chart, each shown if the chart takes it
            string cfg = Path.Combine(OnlineChannels.TestImportsDir, "config", MultiLanguage.LanguageType, "ChatCfg.xml");
            int[] types = ViewControlParam.GetChatInputSignalID(Utility.NewXmlDoc(cfg), new CtlBtnPlugin().ChatShortName);
            List<Signal> listed = new List<Signal>();
            channels.Manage.m_OnlineSignalQuery.FindSignal(types.ToList(), ref listed, true, false);
            Assert.Equal(4, listed.Count);
            Assert.Equal(new[] { "out2", "out3" }, listed.Select(s => new SignalInfo(s) { RunSerialNumber = "OnLineRunSerialNumber" })
                .Where(control.IsDisplayOnTreeControl).Select(i => i.SerialNumber));
            // the first output offered becomes the button's
            QueryCommand query = new QueryCommand(0);
            chat.Query(query);
            Assert.Equal("out2", ((List<SignalInfo>)query.m_wParam).Single().SerialNumber);

            // held past the 500 ms timer, the port gets bit 2 set, and on the release cleared; a click sends nothing
            Press(chat, 800);
            Assert.Equal(new[] { 4, 0 }, instrument.Written);
            Press(chat, 100);
            Assert.Equal(new[] { 4, 0 }, instrument.Written);

            // an input bit is refused
            Assert.False(chat.ReceiveOperateID(new Command(OPERATE_ID.OPERATE_ADD_LINE) { m_wParam = listed[0], m_lParam = "OnLineRunSerialNumber" }));
        }

        [Fact]
        public void AButtonHeldWhileItsSignalIsDeleted_SwitchesTheOutputBackOff()
        {
            // the same port as above, its output bit 2 given to the button
            ChannelGroup hard = OnlineChannels.AnalogGroup(1000, 1);
            HardChannel port = hard.GetAllChannel()[0];
            port.m_nChannelStyle = (int)CHANNEL_STYLE.IO_CHANNEL_STYLE;
            port.MeasureType = (ushort)MEASURE_TYPE.MEASURE_TYPE_IO;
            port.m_MeasureInfo = new IOChnParam { m_nIOCount = 4, m_nIODirection = 0xC,
                m_TrigParam = { new OutTrigParam { m_nOutIndex = 2, m_bUsed = true }, new OutTrigParam { m_nOutIndex = 3, m_bUsed = true } } };
            OnlineChannels channels = new OnlineChannels(hard);
            channels.AddHardwareGroup<IOGroup>().CreateExtraIOAlgorithm(port.m_nMachineID, port.m_nChannelID)
                .LinkSourceSignal(hard, port, new List<string> { "in0", "in1", "out2", "out3" });
            Instrument instrument = new Instrument();
            channels.Start(instrument);
            Chat chat = (Chat)Activator.CreateInstance(typeof(CtlBtnPlugin).Assembly.GetType("ViewControl.CtlBtnChat"));
            string cfg = Path.Combine(OnlineChannels.TestImportsDir, "config", MultiLanguage.LanguageType, "ChatCfg.xml");
            int[] types = ViewControlParam.GetChatInputSignalID(Utility.NewXmlDoc(cfg), new CtlBtnPlugin().ChatShortName);
            List<Signal> listed = new List<Signal>();
            channels.Manage.m_OnlineSignalQuery.FindSignal(types.ToList(), ref listed, true, false);
            Signal out2 = listed.Single(s => s.GetSerialNumber() == "out2");
            Assert.True(chat.ReceiveOperateID(new Command(OPERATE_ID.OPERATE_ADD_LINE) { m_wParam = out2, m_lParam = "OnLineRunSerialNumber" }));

            // held past the timer, the bit is set; the signal is taken off the chart before the release, which clears it
            chat.LButtonDown(Point.Empty, IntPtr.Zero);
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 800)
                Application.DoEvents();
            Assert.True(chat.ReceiveOperateID(new Command(OPERATE_ID.OPERATE_DELETE_LINE) { m_wParam = out2 }));
            chat.LButtonUp(Point.Empty, IntPtr.Zero);
            Assert.Equal(new[] { 4, 0 }, instrument.Written);
        }
    }
}
