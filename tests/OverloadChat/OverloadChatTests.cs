extern alias OverloadChat;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Algorithm;
using Channel;
using Display;
using Tests.AnalysisManageTests;
using Xunit;
using OC = OverloadChat::ViewControl;

namespace Tests.OverloadChatTests
{
    [Collection("FuntionLib.Funtion")]
    public class OverloadChatTests
    {
        [Fact]
        public void LiveChannelsNearAndPastTheirFullScale_AreMarkedAttentionAndOverload()
        {
            // three live channels of full scale 10, their newest peaks 5, 9.5 and -12
            ChannelGroup hard = OnlineChannels.AnalogGroup(100, 3);
            foreach (HardChannel channel in hard.GetAllChannel())
                channel.m_fltFullValue = 10;
            OnlineChannels online = new OnlineChannels(hard, "AI1-01", "AI1-02", "AI1-03");
            using (Panel panel = new Panel { Width = 1010, Height = 100 })
            {
                // the chart as ChatPlugin.GetBaseControl makes it and hands it the online time signals; SetParam's
                // steps (its cast to MainControl cannot load under Mono): the check's table and each data event
                OC.OverloadChat chat = new OC.OverloadChat(panel.Handle);
                List<Signal> signals = new List<Signal>();
                online.Manage.m_OnlineSignalQuery.FindSignal(new List<int> { 1 }, ref signals, true, false);
                OC.OverloadCal cal = new OC.OverloadCal();
                cal.InitSignalInfo(signals);
                typeof(OC.OverloadChat).GetField("overloadCal", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(chat, cal);
                foreach (Signal signal in signals)
                    signal.EventDataChanged += chat.UpdateDataSource;
                online.Start();
                online.Feed(new float[] { 1, 2, -3, 5, 9.5f, -12, 4, 9, -11 });

                using (Bitmap bmp = new Bitmap(1010, 100))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    chat.DrawAllLine(g);
                    // 100-pixel columns from x = 5, the status row under the name row
                    Assert.Equal(Color.Green.ToArgb(), bmp.GetPixel(55, 35).ToArgb());
                    Assert.Equal(Color.Yellow.ToArgb(), bmp.GetPixel(155, 35).ToArgb());
                    Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(255, 35).ToArgb());
                }
            }
        }

        [Fact]
        public void EachChannelsStatusCell_IsPaintedInItsAlarmColour()
        {
            // three channels after OverloadCal's check: under 90% of full scale, at 90%, above full scale
            OC.SignalCalInfo[] cells =
            {
                new OC.SignalCalInfo { serial = "1-1", signalName = "AI1-01", signalStatus = OC.SignalStatus.Normal },
                new OC.SignalCalInfo { serial = "1-2", signalName = "AI1-02", signalStatus = OC.SignalStatus.Attention },
                new OC.SignalCalInfo { serial = "1-3", signalName = "AI1-03", signalStatus = OC.SignalStatus.OverLoad },
            };
            OC.GridManager grid = new OC.GridManager { parentWidth = 510, parentHeight = 100, colCount = 5 };
            using (Bitmap bmp = new Bitmap(520, 100))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Black);
                grid.DrawAllLine(g, cells);

                // 100-pixel columns from x = 5; the status row lies under the name row (y 25..45)
                Assert.Equal(2, grid.rowCount);
                Assert.Equal(Color.Green.ToArgb(), bmp.GetPixel(55, 35).ToArgb());
                Assert.Equal(Color.Yellow.ToArgb(), bmp.GetPixel(155, 35).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(255, 35).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(355, 35).ToArgb());
            }
            // the status row of the third channel, and nothing on a name row
            Assert.Equal(2, grid.GetCellIndex(new Point(255, 35)));
            Assert.Equal(-1, grid.GetCellIndex(new Point(255, 15)));
        }

        [Fact]
        public void AutoLayoutInAPanelShorterThanTwoCells_PutsAllChannelsInOneRow()
        {
            // automatic layout after the window is resized to 30 pixels, less than a name and a status row
            OC.SignalCalInfo[] cells =
            {
                new OC.SignalCalInfo { serial = "1-1", signalName = "AI1-01", signalStatus = OC.SignalStatus.Normal },
                new OC.SignalCalInfo { serial = "1-2", signalName = "AI1-02", signalStatus = OC.SignalStatus.OverLoad },
            };
            OC.GridManager grid = new OC.GridManager { parentWidth = 210, parentHeight = 30 };
            grid.SetAutoRows(cells.Length);
            using (Bitmap bmp = new Bitmap(220, 50))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                grid.DrawAllLine(g, cells);
                Assert.Equal(2, grid.colCount);
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(155, 35).ToArgb());
            }
        }

        [Fact]
        public void ColumnCountTheGridCannotHold_IsRefusedAndAutoLayoutIsReported()
        {
            using (System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel { Width = 300, Height = 200 })
            {
                OC.OverloadChat chat = new OC.OverloadChat(panel.Handle);

                // OverloadView: 2 sets the column count, 75 turns on automatic layout; nothing is
                // drawn yet, so the grid holds no column and any count is refused
                Assert.Equal(-1, chat.SetDisplayParam(2, 6));
                QueryCommand q = new QueryCommand(2);
                chat.Query(q);
                Assert.Equal(10, q.m_wParam);
                // the current count is taken without a check
                Assert.Equal(0, chat.SetDisplayParam(2, 10));

                q = new QueryCommand(75);
                chat.Query(q);
                Assert.Equal(false, q.m_wParam);
            }
        }
    }
}
