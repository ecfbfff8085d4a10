extern alias PolarChat;
extern alias OrderAlgorithm;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Algorithm;
using Display;
using ObdeVio;
using Tests.AnalysisManageTests;
using ViewControl;
using Xunit;
using static Tests.XYRecorderChatTests.XYRecorderTests;
using OrderGroup = OrderAlgorithm::Algorithm.OrderGroup;
using PolarPlugin = PolarChat::ViewControl.ChatPlugin;

namespace Tests.PolarChatTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class ChatJoinTests
    {
        // The view menu asks ChatPluginManage for each chart listed in the shipped Imports/plugin.xml;
        // the chart's plug-in must answer with the key it is listed under, or the menu entry and the
        // saved layouts cannot find it again. (The charts themselves are WPF views Mono cannot load.)
        [Theory]
        [InlineData("08654D60-5B5F-40FF-B5B5-065BE55D3FCF", "OscilloscopeChat")]
        [InlineData("D177FA95-FD0E-430F-8C96-250FF303585C", "PolarChat")]
        [InlineData("68A2CEEA-53C9-41AF-A4D7-B661A92C8411", "StockWaveChat")]
        [InlineData("7E971CEC-0DB9-4CD7-B588-B19B4D756921", "SwitchCliqueChat")]
        [InlineData("68AECEEA-53CC-41AF-A4D7-B661A92C8424", "TimeDumpChat")]
        [InlineData("85C950BE-936A-436B-A267-351613C422ED", "TwoDChat")]
        [InlineData("DB603BAF-3610-4AB4-81D7-51B56619F0D0", "Cloud3DChat")]
        [InlineData("39E31744-D1C3-4222-BA10-FBAE7235E9B5", "MediaChat")]
        public void TheListedChartAnswersWithItsKey(string key, string assembly)
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                ChatPluginManage manage = new ChatPluginManage();
                string path = manage.m_AddinStructs.Single(a => a.Key == key).Path;
                Assert.Equal(assembly + ".dll", path);
                // the program folder holds the plug-in in Imports/; the test build puts it beside Tests.dll
                File.Copy(Path.Combine(Utility.BaseDir, path), Utility.ImportsDir + path, true);
                PluginInfo info = manage.GetPluginInfo(key);
                Assert.Equal(new Guid(key), info.Key);
                Assert.True(info.Validated);
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }

    /// <summary>
    /// Utility.ImportsDir is shared state, so this runs with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class BodePolarTests
    {
        [Fact]
        public void TheChartIsOfferedTheOrderAnalysissBodeSignal_AndDrawsItsFirstOrder()
        {
            // the online order analysis of the shipped plug-in list, its group set up as its panel does (8 orders at
            // 4 lines an order) for a live channel, as in the run-up test
            File.Copy(Path.Combine(Utility.BaseDir, "AnalysisOrder.dll"), OnlineChannels.TestImportsDir + "AnalysisOrder.dll", true);
            OnlineChannels channels = new OnlineChannels(10240, "vib");
            OrderGroup group = (OrderGroup)channels.JoinPlugin("FC95877B-5D5A-4635-B503-2433DBACEA29").CreateGroup(14);
            group.OrderResolution = 4;
            group.OrderUpLimit = 8;
            group.SetSelectSignal(channels.Signals[0]);
            channels.Start();

            // the tree: the online signals of the types the chart settings give the chart
            string cfg = Path.Combine(OnlineChannels.TestImportsDir, "config", MultiLanguage.LanguageType, "ChatCfg.xml");
            int[] types = ViewControlParam.GetChatInputSignalID(Utility.NewXmlDoc(cfg), new PolarPlugin().ChatShortName);
            List<Signal> listed = new List<Signal>();
            channels.Manage.m_OnlineSignalQuery.FindSignal(types.ToList(), ref listed, true, false);
            Signal bode = Assert.Single(listed);
            Assert.Equal(SIGNAL_TYPE.SIGNAL_TYPE_BODE, bode.GetSignalType());

            // five Bode points as OrderAlgorithm.SaveDataToSignal stores them, one a 2560-sample block: 32 lines of
            // (re, im), order 1 (line 4) = 3 + 4i, then the four totals
            for (int i = 0; i < 5; i++)
            {
                float[] point = new float[132];
                point[8] = 3;
                point[9] = 4;
                bode.SaveStatDataToBuffer(0, 0, 1000 + 100 * i, 0.25 * (i + 1), point, false);
            }
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                // ChatPlugin.GetBaseControl: the polar chart, the control with it (given the query command and the
                // host's lookup, as BaseControl's constructor and InitBaseControl would), then the Bode signal picked
                BaseChat chat = (BaseChat)new DisplayFacade().CreatePolarChat(panel.Handle, new Rectangle(0, 0, 300, 200));
                BaseControl ctl = Constructed<BaseControl>(typeof(PolarPlugin).Assembly.GetType("ViewControl.PolarControl"));
                chat.m_Parent = ctl;
                chat.m_nMaxLineCount = 32;
                Set(ctl, "m_QueyCmd", new QueryCommand(0));
                Set(ctl, "m_Chat", chat);
                Set(ctl, "m_SignalQuery", channels.Host);
                PickOnline(ctl, listed);
                // the parameter view's refresh (PolarView.ReceiveOperate): its first unit, points, and first span, 64
                chat.ReceiveOperateID(new Command(OPERATE_ID.OPERATE_POLAR_SCREENTIME) { m_wParam = MultiLanguage.GetText(3303), m_lParam = 64 });

                // five points of amplitude 5 (|3 + 4i|) at the phase the program gives 3 + 4i (306.87°, Utility.CalPhaseToAngle), with the points' speeds
                LineCoordData curve = chat.GetAllLineController().Single().GetLineCoordData();
                Assert.Equal(new[] { 3.0, 3, 3, 3, 3 }, curve.m_aXLineCoordData.Select(x => Math.Round(x, 4)));
                Assert.Equal(new[] { -4.0, -4, -4, -4, -4 }, curve.m_aYLineCoordData.Select(y => Math.Round(y, 4)));
                Assert.Equal(new float[] { 1000, 1100, 1200, 1300, 1400 }, curve.m_aZLineCoordData);
                // on screen, about the dial's centre (0° right, 90° up; the scale is ±4 both ways): 3/4 of its half-width
                // right and its half-height down
                SingleLineArea dial = chat.GetAllLineController().Single().GetLineArea();
                int cx = (dial.GetFGraphLeft() + dial.GetFGraphRight()) / 2, rx = (dial.GetFGraphRight() - dial.GetFGraphLeft()) / 2;
                int cy = (dial.GetFGraphTop() + dial.GetFGraphBottom()) / 2, ry = (dial.GetFGraphBottom() - dial.GetFGraphTop()) / 2;
                Assert.All(chat.GetAllLineController().Single().GetPelsPosition().m_aLinePelsData,
                    p => { Assert.InRange(p.X - cx, 3 * rx / 4 - 1, 3 * rx / 4 + 1); Assert.InRange(p.Y - cy, ry - 1, ry + 1); });
            }
        }
    }
}
