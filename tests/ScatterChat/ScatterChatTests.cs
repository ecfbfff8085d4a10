extern alias ScatterChat;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Algorithm;
using Channel;
using Display;
using Tests.AnalysisTimeTests;
using Xunit;
using static Tests.XYRecorderChatTests.XYRecorderTests;
using Preview = Tests.XYPackageChatTests.XYPackageTests.Preview;
using ScatterControl = ScatterChat::ViewControl.ScatterControl;
using ScatterPlugin = ScatterChat::ViewControl.ChatPlugin;
using DrawLine_ScatterIncrease = ScatterChat::ViewControl.DrawLine_ScatterIncrease;

namespace Tests.ScatterChatTests
{
    /// <summary>
    /// The scatter chart pairs the signals picked on it into XY curves of its own chart (ScatterChatView on
    /// 207's XY chart), made as its ChatPlugin makes it. Its control derives from 206's BaseControl, whose
    /// constructor makes a WPF object Mono cannot load, so the control is taken without running its
    /// constructor and given what the host hands it (the chart, the signal lookup, the chart's signal list).
    /// </summary>
    public class ScatterChatTests
    {
        static ScatterControl Scatter(Panel panel, Signals signals, int pairType, params string[] serials)
        {
            BaseChat chat = (BaseChat)new ScatterPlugin().CreateScatterChat(panel.Handle, new Rectangle(0, 0, 300, 200));
            chat.m_Parent = panel;
            chat.m_nMaxLineCount = 32;
            ScatterControl ctl = (ScatterControl)FormatterServices.GetUninitializedObject(typeof(ScatterControl));
            Set(ctl, "m_Chat", chat);
            Set(ctl, "m_SignalQuery", signals);
            // the chart's signal list, as ChatPlugin hands it on (ScatterChatView.GetListSignalInfo)
            QueryCommand q = new QueryCommand(QUERY_ID.OPERATE_QUERY_XY_SIGNALINFO);
            Assert.True(chat.Query(q));
            ctl.SetSignalInfos((List<SignalInfo>)q.m_wParam);
            ctl.m_SignalPairType = pairType;
            foreach (string serial in serials)
            {
                Signal s = Tests.DisplayFacadeTests.DisplayFacadeTests.TimeSignal();
                s.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
                s.SetSerialNumber(serial);
                signals.All.Add(s);
            }
            ctl.GetSelectSignal();
            return ctl;
        }

        [Fact]
        public void SignalsPickedAfterTheSharedX_AreScatteredAgainstIt()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                Signals signals = new Signals();
                ScatterControl ctl = Scatter(panel, signals, 0, "x", "y1", "y2");
                Pick(ctl, signals, "x", "y1", "y2");
                Assert.Equal(new[] { "x-y1", "x-y2" }, Curves(ctl));
                // the curves' signals are what the control reports as selected
                Assert.Equal(new[] { "x", "y1", "y2" }, ctl.GetSelectSignal());
            }
        }

        [Fact]
        public void RemovingTheSharedX_RebuildsTheCurvesAgainstTheNext()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                Signals signals = new Signals();
                ScatterControl ctl = Scatter(panel, signals, 0, "x", "y1", "y2", "y3");
                Pick(ctl, signals, "x", "y1", "y2", "y3");
                Pick(ctl, signals, "x");
                Assert.Equal(new[] { "y1-y2", "y1-y3" }, Curves(ctl));
                // another signal picked again removes only its own curve
                Pick(ctl, signals, "y2");
                Assert.Equal(new[] { "y1-y3" }, Curves(ctl));
            }
        }

        [Fact]
        public void InPairs_ARemovalPairsTheFollowingSignalsAgain()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                Signals signals = new Signals();
                ScatterControl ctl = Scatter(panel, signals, 2, "a", "b", "c", "d", "e");
                Pick(ctl, signals, "a", "b", "c", "d", "e");
                // e waits for a partner
                Assert.Equal(new[] { "a-b", "c-d" }, Curves(ctl));
                Pick(ctl, signals, "b");
                Assert.Equal(new[] { "a-c", "d-e" }, Curves(ctl));
            }
        }

        [Fact]
        public void InPairs_ASeventeenthSignalTakesTheLastPairsPlace()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                Signals signals = new Signals();
                string[] s = Enumerable.Range(0, 17).Select(i => "s" + i).ToArray();
                ScatterControl ctl = Scatter(panel, signals, 2, s);
                Pick(ctl, signals, s);
                Assert.Equal(8, Curves(ctl).Length);
                Assert.Contains("s14-s16", Curves(ctl));
                Assert.DoesNotContain("s14-s15", Curves(ctl));
            }
        }

        [Fact]
        public void ChangingThePairType_RedrawsThePickedSignals()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                Signals signals = new Signals();
                ScatterControl ctl = Scatter(panel, signals, 0, "s0", "s1", "s2");
                Pick(ctl, signals, "s0", "s1", "s2");
                ctl.ChangeScatterPairType(1);
                Assert.Equal(new[] { "s1-s0", "s2-s0" }, Curves(ctl));
            }
        }

        [Fact]
        public void AnEmptyChannel_IsNotPicked()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                Signals signals = new Signals();
                ScatterControl ctl = Scatter(panel, signals, 0, "x", "y");
                Pick(ctl, signals, "x");
                ctl.ChangeSelectLine(new SignalInfo(null) { SerialNumber = "empty", SignalType = (int)SignalType.UNKNOWN });
                ctl.GetSelectSignal();
                Pick(ctl, signals, "y");
                Assert.Equal(new[] { "x-y" }, Curves(ctl));
            }
        }

        // Three values of a stored RS422 channel recorded every 0.5 s (x = -2..2, y1 = 2x + 1, y2 = x²), picked on the
        // chart in analysis mode over the preview's 0..2.5 s, then "highlight maximum" from its menu.
        [Fact]
        public void ScreenDataOfTheActiveCurve_GivesItsTimesAndValues_AndTheMaximumIsHighlighted()
        {
            StoredRun run = new StoredRun(100, 0, new RS422Param { m_ChnParams = new[] { new SignalBaseParam(), new SignalBaseParam(), new SignalBaseParam() } });
            RS422Group group;
            RS422Algorithm alg = run.AddRS422(out group);
            byte[] data = StoredRun.RS422Records(50, Enumerable.Range(-2, 5).Select(x => new float[] { x, 2 * x + 1, x * x }).ToArray());
            group.SaveRS422Data(run.Channel.m_nChannelID, 0, 0, 5, data, data.Length);

            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                Signals signals = new Signals();
                signals.All.AddRange(alg.DesSignals);
                ScatterControl ctl = Scatter(panel, signals, 0);
                Set(ctl, "m_DataPreView", new Preview { Area = new PreviewInfo { StartTime = 0, EndTime = 2.5 } });
                Set(ctl, "m_IsAnalysis", true);
                Set(ctl, "m_MaxPoint", new ScatterChat::ViewControl.WpfPoint());
                Pick(ctl, signals, alg.DesSignals.Select(s => s.GetSerialNumber()).ToArray());
                Assert.Equal(2, Curves(ctl).Length);

                // the active curve, x against y1
                Dictionary<float[], float[]> xData, yData;
                Assert.True(ctl.GetScreenData(out xData, out yData));
                Assert.Equal(new[] { 0f, 0.5f, 1f, 1.5f, 2f }, xData.Keys.Single());
                Assert.Equal(new[] { -2f, -1f, 0f, 1f, 2f }, xData.Values.Single());
                Assert.Equal(new[] { -3f, -1f, 1f, 3f, 5f }, yData.Values.Single());
                typeof(ScatterControl).GetMethod("MaxValueMenuItem_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(ctl, new object[] { new ToolStripMenuItem { Tag = "" }, EventArgs.Empty });
                Assert.Equal(4, ctl.m_MaxPoint.DataIndex);
            }
            group.CloseAllFile();
        }

        [Fact]
        public void IncreasingDraw_LeavesOutPointsThatStepBackInX()
        {
            using (Bitmap bmp = new Bitmap(100, 40))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                GraphAttribute graph = new GraphAttribute();
                graph.SetLineColor(Color.Black);
                graph.m_BoldLine = 2;
                PelsPosition pels = new PelsPosition();
                pels.m_aLinePelsData = new[] { new Point(10, 20), new Point(30, 20), new Point(20, 20), new Point(50, 20) };
                DrawLine_ScatterIncrease draw = new DrawLine_ScatterIncrease { m_Graph = graph, m_PelsPosition = pels };
                draw.DrawLine(g);
                Func<int, bool> dot = x => bmp.GetPixel(x, 20).ToArgb() == Color.Black.ToArgb();
                Assert.True(dot(10));
                Assert.True(dot(30));
                Assert.False(dot(20));
                Assert.True(dot(50));
            }
        }
    }
}
