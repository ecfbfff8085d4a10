using System.Drawing;
using System.Windows.Forms;
using Display;
using Lines = Tests.DisplayFacadeTests.DisplayFacadeTests;
using Xunit;

namespace Tests.ViewControllerTests
{
    public class CommonChatTests
    {
        private static BaseChat NewChat(Panel panel)
        {
            BaseChat chat = (BaseChat)new DisplayFacade().CreateCommonChat(panel.Handle, new Rectangle(0, 0, 300, 200));
            chat.m_Parent = panel;
            return chat;
        }

        [Fact]
        public void LinesAreDeletedByCommand()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                BaseChat chat = NewChat(panel);
                Assert.True(Lines.AddLine(chat, null, Lines.TimeSignal()));
                Assert.True(Lines.AddLine(chat, null, Lines.TimeSignal()));

                Command del = new Command(OPERATE_ID.OPERATE_DELETE_LINE);
                del.m_wParam = 0;
                Assert.True(chat.ReceiveOperateID(del));
                Assert.Single(chat.GetAllLineController());
                // a delete without a line index is refused
                Assert.False(chat.ReceiveOperateID(new Command(OPERATE_ID.OPERATE_DELETE_LINE)));
            }
        }

        [Fact]
        public void ChartSettingCommandsChangeTheMiddleData()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                BaseChat chat = NewChat(panel);
                Command legend = new Command(OPERATE_ID.OPERATE_SHOW_LEGEND);
                legend.m_wParam = false;
                Assert.True(chat.ReceiveOperateID(legend));
                Assert.False(chat.GetMiddleData().m_bLegend);

                Command detach = new Command(OPERATE_ID.OPERATE_LINE_HASOWNSCALE);
                detach.m_wParam = false;
                chat.GetMiddleData().m_bSameXCoord = false;
                Assert.True(chat.ReceiveOperateID(detach));
                // attaching the lines again makes them share the X coordinate
                Assert.True(chat.GetMiddleData().m_bSameXCoord);
            }
        }

        [Fact]
        public void APressOnALineWithoutDrawGraphMovesNoBox()
        {
            // the builder leaves the draw information unset when the line has no draw graph
            IRespond move = new CreateControlMoveRespond_Common_Builder().CreateModel(new BaseLineController());
            Assert.False(move.LButtonDown(new Point(10, 10), System.IntPtr.Zero));
        }

        [Fact]
        public void ALogYAxisGetsALogPrecisionHelper()
        {
            BaseLineController line = new BaseLineController();
            line.GetCondition().m_nYType = AXIS_Y_TYPE.AXIS_YTYPE_LOG;
            Assert.NotNull(new CreateCalPrecisionLogY_Common_Builder().CreateModel(line));
            Assert.NotNull(new CreateCalPrecisionLogY_XY_Builder().CreateModel(line));
        }
    }
}
