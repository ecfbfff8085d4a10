using System.Drawing;
using System.Windows.Forms;
using Display;
using Xunit;
using Lines = Tests.DisplayFacadeTests.DisplayFacadeTests;

namespace Tests.ViewControllerTests
{
    public class XYChatTests
    {
        [Fact]
        public void AnXYLineGetsTheXYControllerAndBuilders()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                BaseChat chat = (BaseChat)new DisplayFacade().CreateXYChat(panel.Handle, new Rectangle(0, 0, 300, 200));
                chat.m_Parent = panel;
                Assert.IsType<XYChat>(chat);
                Assert.True(chat.GetMiddleData().m_nXYChart);
                Assert.True(Lines.AddLine(chat, Lines.TimeSignal(), Lines.TimeSignal()));
                BaseLineController line = Assert.Single(chat.GetAllLineController());
                Assert.IsType<XYLineController>(line);
                Assert.IsType<CoordDataOffer_XY>(line.m_CoordDataOffer);
                Assert.IsType<MatchCondition_XY>(line.m_MatchCondition);
                Assert.True(line.GetCondition().m_bActiveLine);
            }
        }

        [Fact]
        public void ALineStillFollowsItsSharedXSignalAfterTheOtherLineIsDeleted()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                BaseChat chat = (BaseChat)new DisplayFacade().CreateXYChat(panel.Handle, new Rectangle(0, 0, 300, 200));
                chat.m_Parent = panel;
                Algorithm.Signal x = Lines.TimeSignal();
                Assert.True(Lines.AddLine(chat, x, Lines.TimeSignal()));
                Assert.True(Lines.AddLine(chat, x, Lines.TimeSignal()));
                Command del = new Command(OPERATE_ID.OPERATE_DELETE_LINE);
                del.m_wParam = 0;
                Assert.True(chat.ReceiveOperateID(del));
                // deleting the X signal takes the remaining line with it
                x.FireDelSignalEvent();
                Assert.Empty(chat.GetAllLineController());
            }
        }

        [Fact]
        public void ADecibelYAxisIsMappedAndGriddedLinearlyAsItsScale()
        {
            BaseLineController line = new BaseLineController();
            line.GetCondition().m_nYType = AXIS_Y_TYPE.AXIS_YTYPE_DB;
            Assert.IsType<CalScaleMethodY_Lin>(new CreateCalYScalePels_XY_Builder().CreateModel(line).m_CalScaleMethod);
            Assert.IsType<CalLinearYPels>(new CreateCalYPels_XY_Builder().CreateModel(line));
            Assert.IsType<CalYGridPels_Lin>(new CreateCalYGridPels_XY_Builder().CreateModel(line));
        }
    }
}
