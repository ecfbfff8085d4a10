extern alias OverloadChat;
using System.Drawing;
using Display;
using Xunit;
using OC = OverloadChat::ViewControl;

namespace Tests.OverloadChatTests
{
    public class OverloadChatTests
    {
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
