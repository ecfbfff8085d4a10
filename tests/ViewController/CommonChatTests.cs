using System.Drawing;
using System.Windows.Forms;
using Display;
using Lines = Tests.DisplayFacadeTests.DisplayFacadeTests;
using Xunit;

namespace Tests.ViewControllerTests
{
    public class CommonChatTests
    {
        private class MarkDrawLine_Builder : ICreateDrawLine_Builder
        {
            public override IDrawLine CreateModel(BaseLineController singleline)
            {
                return new DrawLineBase();
            }
        }

        // a module that only swaps the line painter, as the report and scatter modules do
        private class MarkCreateModule : CreateCommonModule
        {
            public MarkCreateModule()
            {
                m_DrawLineBuilder = new MarkDrawLine_Builder();
            }
        }

        private static CommonChat NewChat(Panel panel, ICreateModule create)
        {
            CommonChat chat = new CommonChat();
            chat.m_Parent = panel;
            chat.SetHWnd(panel.Handle);
            create.SetHWnd(panel.Handle);
            create.SetMiddleData(chat.GetMiddleData());
            create.SetListController(chat.GetAllLineController());
            create.SetChat(chat);
            chat.SetCreateModule(create);
            Command cmd = new Command(OPERATE_ID.OPERATE_VIEW_RESIZE);
            cmd.m_wParam = new Rectangle(0, 0, 300, 200);
            chat.ReceiveOperateID(cmd);
            return chat;
        }

        [Fact]
        public void ASubclassedModuleSuppliesItsOwnBuilder()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                CommonChat chat = NewChat(panel, new MarkCreateModule());
                Assert.True(Lines.AddLine(chat, null, Lines.TimeSignal()));
                Assert.IsType<DrawLineBase>(chat.GetAllLineController()[0].m_DrawGraph.m_DrawLine);
            }
        }

        [Fact]
        public void LinesAreAddedAndDeletedByCommand()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                CommonChat chat = NewChat(panel, new CreateCommonModule());
                Assert.True(Lines.AddLine(chat, null, Lines.TimeSignal()));
                Assert.True(Lines.AddLine(chat, null, Lines.TimeSignal()));
                Assert.Equal(2, chat.GetAllLineController().Count);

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
                CommonChat chat = NewChat(panel, new CreateCommonModule());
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
    }
}
