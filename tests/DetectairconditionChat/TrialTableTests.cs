extern alias DetectairconditionChat;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Algorithm;
using Display;
using ObdeVio;
using Tests.AnalysisManageTests;
using Tests.ViewControlInterfaceTests;
using Xunit;
using AirconditionParam = DetectairconditionChat::ViewControl.AirconditionParam;
using ChnData = DetectairconditionChat::ViewControl.ChnData;
using DetectControl = DetectairconditionChat::ViewControl.DetectControl;

namespace Tests.DetectairconditionChatTests
{
    [Collection("FuntionLib.Funtion")]
    public class TrialTableTests
    {
        [Fact]
        public void TwoTrialsOfTwoLiveChannels_GiveTheirAveragesMaximaAndJudgements()
        {
            OnlineChannels live = new OnlineChannels(100f, "V1", "V2");
            using (Form form = new Form { Size = new Size(800, 640) })
            {
                // the control as its constructor makes it (see ChartControl), then as ChatPlugin.GetBaseControl
                DetectControl air = ChartControl.Make<DetectControl>();
                ChartControl.Set(air, "m_AirParam", new AirconditionParam());
                ChartControl.Set(air, "m_lstChnData", new List<ChnData>());
                ChartControl.Set(air, "m_lstRealSignal", new List<Signal>());
                ChartControl.Set(air, "status", MultiLanguage.GetText(4506).Split(','));
                ChartControl.Set(air, "times", MultiLanguage.GetText(4507).Split(','));
                ChartControl.Call(air, "InitializeComponent");
                ((List<string>)ChartControl.Get(air, "m_NodesName")).Add("AirconditionParam");
                ChartControl.Call(air, "DelEvent");
                ChartControl.Call(air, "AddEvent");
                ChartControl.Set(air, "isLoad", true);
                air.Size = new Size(750, 580);
                form.Controls.Add(air);
                Chat chat = new DisplayFacade().CreateCommonChat(air.GetChatWnd(), air.GetChartRect());
                chat.m_Parent = air;
                air.SetChat(chat);
                ChartControl.Set(air, "m_OnlineSignalQuery", live.Manage.m_OnlineSignalQuery);
                // InitControl's first step: the table of the live channels
                air.FindAllUseChn();
                live.Start();

                var grid = (AxMSFlexGridLib.AxMSFlexGrid)ChartControl.Get(air, "axMSFlexGrid1");
                long taken = 0;
                Action<float> trial = a =>
                {
                    float[] block = new float[200];
                    for (int i = 0; i < 100; i++)
                    {
                        double s = Math.Sin(2 * Math.PI * 5 * i / 100.0);
                        block[2 * i] = (float)(2 + a * s);
                        block[2 * i + 1] = (float)(0.5 + 0.25 * s);
                    }
                    live.Feed(block);
                    // 取数 (CalDetectData, whose message boxes are WPF windows Mono cannot load): each row's channel
                    // between the cursors, half its peak-to-peak, into the chosen condition and trial
                    AirconditionParam param = (AirconditionParam)ChartControl.Get(air, "m_AirParam");
                    for (int r = 0; r < 2; r++)
                    {
                        float[] y = null, x = null;
                        live.Signals[r].ReadSerialDataFromBuffer(0, taken, 100, ref y, ref x, false);
                        ((List<ChnData>)ChartControl.Get(air, "m_lstChnData"))[r].ChangeValue(param.m_nWorkType, param.m_nLabIndex, (y.Max() - y.Min()) / 2f);
                    }
                    taken += 100;
                    ChartControl.Call(air, "InitTable");
                };
                trial(1);
                ((ComboBox)ChartControl.Get(air, "comboBoxCount")).SelectedIndex = 1;
                trial(2);

                // row 1 is V1's first condition, row 4 V2's; trials in columns 3..7, then average, maximum, judgement
                Func<int, int, string> cell = (r, c) => grid.get_TextMatrix(r, c);
                Assert.Equal(new[] { "1", "2", "", "", "", "1.5", "2" }, Enumerable.Range(3, 7).Select(c => cell(1, c)));
                Assert.Equal(new[] { "0.25", "0.25", "", "", "", "0.25", "0.25" }, Enumerable.Range(3, 7).Select(c => cell(4, c)));

                TextBox limit = (TextBox)ChartControl.Get(air, "txtPanDing");
                Func<int, Color> judged = r => { grid.Row = r; grid.Col = 10; return grid.CellBackColor; };
                limit.Text = "1.5";
                Assert.Equal(new[] { Color.Red, Color.White }, new[] { judged(1), judged(4) });
                limit.Text = "2.5";
                Assert.Equal(Color.White, judged(1));
                limit.Text = "1.5x";
                Assert.Equal(Color.White, judged(1));
            }
        }
    }
}
