extern alias StockWaveChat;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using Display;
using ObdeVio;
using ProjectChat;
using Tests.AnalysisManageTests;
using Tests.ViewControlInterfaceTests;
using Xunit;
using static Tests.XYRecorderChatTests.XYRecorderTests;

namespace Tests.StockWaveChatTests
{
    [Collection("FuntionLib.Funtion")]
    public class ShockPanelTests
    {
        [Fact]
        public void ALiveHalfSine_ClickedInTheTree_GivesItsVelocityChangeInThePanel()
        {
            OnlineChannels live = new OnlineChannels(10000f, "shock");
            using (Form panel = new Form { Size = new Size(800, 600) })
            {
                // the chart as ChatPlugin makes it; the control as its constructor makes it (see ChartControl)
                var ctl = ChartControl.Make<StockWaveChat::ViewControl.StockWaveControl>();
                ChartControl.Set(ctl, "stockParam", Activator.CreateInstance(typeof(StockWaveChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.StockControlParam")));
                DisplayResultControl param = new DisplayResultControl { Visible = false };
                ChartControl.Set(ctl, "stockParamControl", param);
                ctl.Controls.Add(param);
                panel.Controls.Add(ctl);
                Chat chat = (Chat)new DisplayFacade().CreateCommonChat(ctl.Handle, ctl.GetChartRect());
                chat.m_Parent = ctl;
                ctl.SetChat(chat);
                // MultiChatManage gives each new chart the program's chart style
                chat.SetStyleParam(new Common.ChartStyleParamSet().GetStyle());
                Signals signals = new Signals();
                signals.All.Add(live.Signals[0]);
                ChartControl.Set(ctl, "m_SignalQuery", signals);
                ChartControl.Call(ctl, "InitPopMenu");
                panel.Show();

                // the parameter panel's boxes (StockWaveView): a half-sine of 100 m/s², 11 ms
                ctl.Acceleration = 100;
                ctl.PluaseWidth = 11;
                // the channel clicked in the signal tree
                ctl.ChangeSelectLine(new SignalInfo(live.Signals[0]) { RunSerialNumber = "OnLineRunSerialNumber" });

                // sampling starts; the acquisition's blocks: 0.3 s at rest, the pulse, then rest
                live.Start();
                float[] data = new float[5000];
                for (int i = 0; i < 110; i++)
                    data[3000 + i] = (float)(100 * Math.Sin(Math.PI * i / 110));
                for (int b = 0; b < data.Length; b += 1000)
                    { float[] block = new float[1000]; Array.Copy(data, b, block, 0, 1000); live.Feed(block); }

                // the panel opened from the chart's menu
                ChartControl.Call(ctl, "paramView_Click", null, EventArgs.Empty);
                var rows = (Dictionary<string, DisplayInfo>)ChartControl.Get(param, "contentInfo");
                Assert.Equal("100.00", rows[MultiLanguage.GetText(3053)].valueInfo);
                Assert.Equal("11.00", rows[MultiLanguage.GetText(3054)].valueInfo);
                Assert.Equal("0.70", rows[MultiLanguage.GetText(3055)].valueInfo);
            }
        }

        static StockWaveChat::ViewControl.StockWaveControl ShockChart(Form panel, Signals signals)
        {
            var ctl = ChartControl.Make<StockWaveChat::ViewControl.StockWaveControl>();
            ChartControl.Set(ctl, "stockParam", Activator.CreateInstance(typeof(StockWaveChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.StockControlParam")));
            DisplayResultControl param = new DisplayResultControl { Visible = false };
            ChartControl.Set(ctl, "stockParamControl", param);
            ctl.Controls.Add(param);
            panel.Controls.Add(ctl);
            Chat chat = (Chat)new DisplayFacade().CreateCommonChat(ctl.Handle, ctl.GetChartRect());
            chat.m_Parent = ctl;
            ctl.SetChat(chat);
            // as the chart plug-in hands each control its parameters
            ctl.SetChartParam(new ViewControl.ViewControlParam { ChartGuid = new StockWaveChat::ViewControl.ChatPlugin().ChatGUID });
            chat.SetStyleParam(new Common.ChartStyleParamSet().GetStyle());
            ChartControl.Set(ctl, "m_SignalQuery", signals);
            ChartControl.Call(ctl, "InitPopMenu");
            return ctl;
        }

        [Fact]
        public void APageOfTwoShockCharts_GivesEachChartItsOwnSavedParameters()
        {
            OnlineChannels live = new OnlineChannels(10000f, "shock");
            Signals signals = new Signals();
            signals.All.Add(live.Signals[0]);
            using (Form panel = new Form { Size = new Size(800, 600) })
            {
                var first = ShockChart(panel, signals);
                var second = ShockChart(panel, signals);
                panel.Show();
                first.Acceleration = 100;
                first.PluaseWidth = 11;
                second.Acceleration = 200;
                second.PluaseWidth = 6;
                // the page's layout holds one element per chart, each saved by the chart
                XmlDocument doc = new XmlDocument();
                XmlElement page = doc.CreateElement("Page");
                doc.AppendChild(page);
                foreach (var ctl in new[] { first, second })
                {
                    ctl.ChangeSelectLine(new SignalInfo(live.Signals[0]) { RunSerialNumber = "OnLineRunSerialNumber" });
                    XmlElement element = doc.CreateElement("View");
                    ctl.SaveLayOut(element, 600, 800, new ReplaceOnlineSignalInfo());
                    page.AppendChild(element);
                }

                var reopened = ShockChart(panel, signals);
                Assert.True(reopened.LoadLayOut(page.ChildNodes[1], 600, 800));
                Assert.Equal(200f, reopened.Acceleration);
                Assert.Equal(6f, reopened.PluaseWidth);
            }
        }
    }
}
