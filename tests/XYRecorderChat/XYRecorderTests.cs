extern alias XYRecorderChat;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Algorithm;
using Display;
using ObdeVio;
using Tests.AnalysisManageTests;
using ViewControl;
using Xunit;
using XYRecorderControl = XYRecorderChat::ViewControl.XYRecorderControl;
using XYRecorderQuery = XYRecorderChat::ViewControl.XYRecorderQuery;
using RecorderPlugin = XYRecorderChat::ViewControl.ChatPlugin;
using PairType = XYRecorderChat::ViewControl.PairType;

namespace Tests.XYRecorderChatTests
{
    /// <summary>
    /// The XY recorder pairs the signals picked on it into XY curves of its XY chart (207). Its control
    /// derives from 206's BaseControl, whose constructor makes a WPF object Mono cannot load, so the
    /// control is taken without running its constructor and given what the host hands it (the chart,
    /// the signal lookup and the chart's signal lists, as ChatPlugin does); the pairing runs as written.
    /// </summary>
    public class XYRecorderTests
    {
        /// <summary>The host's signal lookup (MainControl, a WPF host): the signals by serial number.</summary>
        internal class Signals : IFindSignal
        {
            public readonly List<Signal> All = new List<Signal>();
            public Signal FindSignal(string runSerialNumber, int signalType, string signalSerialNumber)
            {
                return All.Find(s => s.GetSerialNumber() == signalSerialNumber);
            }
            public void FindTermSignal(string runSerialNumber, List<int> lstSignalID, ref List<Signal> lstSignal, bool isIncludePrjSignal = true, bool isFindInside = false)
            {
            }
        }

        internal static void Set(object o, string field, object value)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(o, value); return; }
            }
            throw new MissingFieldException(field);
        }

        static XYRecorderControl Recorder(Panel panel, Signals signals, int pairType, params string[] serials)
        {
            XYChat chat = (XYChat)new DisplayFacade().CreateXYChat(panel.Handle, new Rectangle(0, 0, 300, 200));
            chat.m_Parent = panel;
            chat.m_nMaxLineCount = 32;
            XYRecorderControl ctl = (XYRecorderControl)FormatterServices.GetUninitializedObject(typeof(XYRecorderControl));
            Set(ctl, "m_Chat", chat);
            Set(ctl, "m_SignalQuery", signals);
            ctl.SetSignalInfos(chat.GetListSignalInfo(), chat.GetListSignalInfoBlock());
            ctl.m_SignalPairType = pairType;
            ctl.m_nDataCount = 200;
            foreach (string serial in serials)
            {
                Signal s = new Signal();
                s.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
                s.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
                s.SetSampleFreq(100f);
                s.SetSampleMode(0, false);
                s.SetMaxScreenSize(1001);
                s.SetMaxMinCoordValue(5, -5);
                s.SetSerialNumber(serial);
                signals.All.Add(s);
            }
            ctl.GetSelectSignal();
            return ctl;
        }

        /// <summary>
        /// The control as its constructor leaves it under Mono: its own fields are set first, then BaseControl's
        /// constructor stops on the WPF object (OperateControlSize's window) Mono cannot load.
        /// </summary>
        internal static T Constructed<T>() where T : BaseControl
        {
            return Constructed<T>(typeof(T));
        }

        internal static T Constructed<T>(Type type) where T : BaseControl
        {
            T ctl = (T)FormatterServices.GetUninitializedObject(type);
            TargetInvocationException stop = Assert.Throws<TargetInvocationException>(() => type.GetConstructor(Type.EmptyTypes).Invoke(ctl, null));
            Assert.IsType<TypeLoadException>(stop.InnerException);
            return ctl;
        }

        // the online signals picked as the host picks them (ViewUtil): each change, then the selection read back
        internal static void PickOnline(BaseControl ctl, IEnumerable<Signal> signals)
        {
            ctl.GetSelectSignal();
            foreach (Signal signal in signals)
            {
                ctl.ChangeSelectLine(new SignalInfo(signal) { RunSerialNumber = "OnLineRunSerialNumber" });
                ctl.GetSelectSignal();
            }
        }

        // the chart redrawn with what its lines' signals hold, as the host's refresh timer has it
        internal static LineCoordData Redrawn(BaseChat chat)
        {
            chat.m_bRefresChat = true;
            chat.m_bProcessSampleData = true;
            chat.RefreshChat();
            return chat.GetAllLineController().Single().GetLineCoordData();
        }

        // a pick as the host makes it (ViewUtil): the change, then the selection read back
        internal static void Pick(BaseControl ctl, Signals signals, params string[] serials)
        {
            foreach (string serial in serials)
            {
                ctl.ChangeSelectLine(new SignalInfo(signals.FindSignal("run", 1, serial)) { RunSerialNumber = "run" });
                ctl.GetSelectSignal();
            }
        }

        // the chart's curves as "X-Y" serial number pairs
        internal static string[] Curves(BaseControl ctl)
        {
            return ((BaseChat)ctl.GetChat()).GetAllLineController()
                .Select(l => l.GetOriginDataCondition().m_XAxisDataCondition.m_strSerialNumber + "-" + l.GetOriginDataCondition().m_YAxisDataCondition.m_strSerialNumber)
                .ToArray();
        }

        [Fact]
        public void SignalsPickedAfterTheSharedX_AreDrawnAgainstIt()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                Signals signals = new Signals();
                XYRecorderControl ctl = Recorder(panel, signals, (int)PairType.PT_Y_X, "x", "y1", "y2");
                Pick(ctl, signals, "x", "y1", "y2");
                Assert.Equal(new[] { "x-y1", "x-y2" }, Curves(ctl));
                // each curve holds the recorder's data count of its Y signal: 200 points at 100 Hz
                Position pos = ((BaseChat)ctl.GetChat()).GetAllLineController()[1].GetOriginDataCondition().m_Position;
                Assert.Equal(200, pos.ScreenDataCount);
                Assert.Equal(2.0, pos.ScreenTime, 6);
            }
        }

        [Fact]
        public void RemovingTheSharedAxis_RebuildsAgainstTheNext_AndAnotherRemovesOnlyItsCurve()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                Signals signals = new Signals();
                XYRecorderControl ctl = Recorder(panel, signals, (int)PairType.PT_X_Y, "y", "x1", "x2", "x3");
                Pick(ctl, signals, "y", "x1", "x2", "x3");
                Assert.Equal(new[] { "x1-y", "x2-y", "x3-y" }, Curves(ctl));
                Pick(ctl, signals, "x2");
                Assert.Equal(new[] { "x1-y", "x3-y" }, Curves(ctl));
                // without the shared Y, x1 becomes it
                Pick(ctl, signals, "y");
                Assert.Equal(new[] { "x3-x1" }, Curves(ctl));
                Pick(ctl, signals, "x1");
                Assert.Empty(Curves(ctl));
            }
        }

        [Fact]
        public void PairsFollowThePickOrder_AndARemovalRepairsTheRest()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                Signals signals = new Signals();
                XYRecorderControl ctl = Recorder(panel, signals, (int)PairType.PT_XY_PAIRS, "a", "b", "c", "d", "e");
                Pick(ctl, signals, "a", "b", "c");
                // c waits for its Y
                Assert.Equal(new[] { "a-b" }, Curves(ctl));
                Pick(ctl, signals, "d", "e");
                Assert.Equal(new[] { "a-b", "c-d" }, Curves(ctl));
                // b out: a pairs with c, d with e
                Pick(ctl, signals, "b");
                Assert.Equal(new[] { "a-c", "d-e" }, Curves(ctl));
            }
        }

        [Fact]
        public void AtMostEightCurvesShareOneX_TheNewestReplacingTheLast()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                Signals signals = new Signals();
                string[] ys = Enumerable.Range(1, 9).Select(i => "y" + i).ToArray();
                XYRecorderControl ctl = Recorder(panel, signals, (int)PairType.PT_Y_X, new[] { "x" }.Concat(ys).ToArray());
                Pick(ctl, signals, "x");
                Pick(ctl, signals, ys);
                string[] curves = Curves(ctl);
                Assert.Equal(8, curves.Length);
                Assert.Equal("x-y9", curves[7]);
                Assert.DoesNotContain("x-y8", curves);
            }
        }

        [Fact]
        public void AtMostEightPairs_TheNewestReplacingTheLastY()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                Signals signals = new Signals();
                string[] picks = Enumerable.Range(1, 17).Select(i => "s" + i).ToArray();
                XYRecorderControl ctl = Recorder(panel, signals, (int)PairType.PT_XY_PAIRS, picks);
                Pick(ctl, signals, picks);
                // s17 takes the place of s16 as the Y of s15
                string[] curves = Curves(ctl);
                Assert.Equal(8, curves.Length);
                Assert.Equal("s15-s17", curves[7]);
                Assert.DoesNotContain("s15-s16", curves);
            }
        }

        [Fact]
        public void ChangingThePairType_RedrawsThePickedSignals()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                Signals signals = new Signals();
                XYRecorderControl ctl = Recorder(panel, signals, (int)PairType.PT_Y_X, "p", "q", "r");
                Pick(ctl, signals, "p", "q", "r");
                Assert.Equal(new[] { "p-q", "p-r" }, Curves(ctl));
                ctl.ChangeXYPairType((int)PairType.PT_X_Y);
                Assert.Equal(new[] { "q-p", "r-p" }, Curves(ctl));
                ctl.ChangeXYPairType((int)PairType.PT_XY_PAIRS);
                Assert.Equal(new[] { "p-q" }, Curves(ctl));
            }
        }

        static void Limits(string max, string def, out int maxCount, out int defCount, out int[] options)
        {
            string ini = ValteRio.HardWareCfgPath;
            string old = File.Exists(ini) ? File.ReadAllText(ini) : null;
            try
            {
                CommonIniFile cfg = new CommonIniFile(ini);
                cfg.WriteString("SystemParameter", "XYRecorderMaxCount", max);
                cfg.WriteString("SystemParameter", "XYRecorderDefaultCount", def);
                // the limits are read once, at start: read them as a new start does
                typeof(XYRecorderQuery).TypeInitializer.Invoke(null, null);
                maxCount = (int)typeof(XYRecorderQuery).GetField("XYRecorderMaxCount").GetValue(null);
                defCount = (int)typeof(XYRecorderQuery).GetField("XYRecorderDefaultCount").GetValue(null);
                options = ((List<int>)typeof(XYRecorderQuery).GetField("XYRecorderCanSelectOpotion").GetValue(null)).ToArray();
            }
            finally
            {
                if (old != null) File.WriteAllText(ini, old); else File.Delete(ini);
                typeof(XYRecorderQuery).TypeInitializer.Invoke(null, null);
            }
        }

        [Fact]
        public void DataCountOptions_ArePowersOfTwoUpToTheSetMaximum()
        {
            int max, def; int[] options;
            Limits("300", "100", out max, out def, out options);
            Assert.Equal(300, max);
            Assert.Equal(100, def);
            Assert.Equal(new[] { 64, 128, 256 }, options);

            // a maximum below 64 is raised to 64, none or a negative one gives 2048
            Limits("10", "0", out max, out def, out options);
            Assert.Equal(64, max);
            Assert.Equal(64, def);
            Assert.Equal(new[] { 64 }, options);
            Limits("-5", "128", out max, out def, out options);
            Assert.Equal(2048, max);
            Assert.Equal(128, def);
            Assert.Equal(6, options.Length);

            // a default above the maximum resets both
            Limits("100", "200", out max, out def, out options);
            Assert.Equal(2048, max);
            Assert.Equal(64, def);
        }

    }

    /// <summary>
    /// Utility.ImportsDir is shared state, so this runs with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class XYRecorderPluginTests
    {
        [Fact]
        public void ANewRecordersOnlineCurve_ShowsTheLatestSamples()
        {
            // two live channels from AnalysisTime: X = 0..4, Y = 2X + 1
            OnlineChannels channels = new OnlineChannels(100, "X", "Y");
            channels.Start();
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                // ChatPlugin.GetBaseControl: the XY chart, the control with it, the host's lookup and the chart's pair type
                XYChat chat = (XYChat)new DisplayFacade().CreateXYChat(panel.Handle, new Rectangle(0, 0, 300, 200));
                chat.m_Parent = panel;
                chat.m_nMaxLineCount = 32;
                XYRecorderControl ctl = XYRecorderTests.Constructed<XYRecorderControl>();
                XYRecorderTests.Set(ctl, "m_Chat", chat);
                XYRecorderTests.Set(ctl, "m_SignalQuery", channels.Host);
                ctl.SetSignalInfos(chat.GetListSignalInfo(), chat.GetListSignalInfoBlock());
                ctl.m_SignalPairType = chat.GetMiddleData().m_XYPairType;
                XYRecorderTests.PickOnline(ctl, channels.Signals);

                channels.Feed(new float[] { 0, 1, 1, 3, 2, 5, 3, 7, 4, 9 });
                LineCoordData curve = XYRecorderTests.Redrawn(chat);
                Assert.Equal(new float[] { 0, 1, 2, 3, 4 }, curve.m_aXLineCoordData);
                Assert.Equal(new float[] { 1, 3, 5, 7, 9 }, curve.m_aYLineCoordData);
            }
        }

        [Fact]
        public void ShippedPluginList_FindsTheRecorderUnderTheKeyItCarries()
        {
            string dir = Path.Combine(Path.GetTempPath(), "xyrec" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            string here = Path.GetDirectoryName(typeof(XYRecorderPluginTests).Assembly.Location);
            File.Copy(Path.Combine(here, "Imports", "plugin.xml"), dir + "plugin.xml");
            File.Copy(typeof(RecorderPlugin).Assembly.Location, dir + "XYRecorderChat.dll");
            string old = Utility.ImportsDir;
            Utility.ImportsDir = dir;
            try
            {
                ChatPluginManage manage = new ChatPluginManage();
                string key = manage.m_AddinStructs.Single(a => a.Path == "XYRecorderChat.dll").Key;
                PluginInfo info = manage.GetPluginInfo(key);
                Assert.Equal(new Guid(key), info.Key);
                Assert.True(info.Validated);
                Assert.Equal("/XYRecorderChat;Component/Source/Images/XYRecorderChat.png", info.Icon);
            }
            finally { Utility.ImportsDir = old; }
        }
    }
}
