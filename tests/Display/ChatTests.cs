using System.Drawing;
using System.Windows.Forms;
using Display;
using Lines = Tests.DisplayFacadeTests.DisplayFacadeTests;
using Xunit;

namespace Tests.DisplayTests
{
    public class ChatTests
    {
        // the built CommonChat, made through DisplayFacade as the program makes it
        private static BaseChat NewChat(Panel panel)
        {
            BaseChat chat = (BaseChat)new DisplayFacade().CreateCommonChat(panel.Handle, new Rectangle(0, 0, 100, 200));
            chat.m_Parent = panel;
            return chat;
        }

        [Fact]
        public void DelayedCommandsRunAtOnceWhileLiveAndOnlyTheProcessOnesReplayOnResume()
        {
            using (Panel panel = new Panel { Size = new Size(100, 200) })
            {
                BaseChat chat = NewChat(panel);
                Assert.True(Lines.AddLine(chat, null, Lines.TimeSignal()));
                Assert.True(Lines.AddLine(chat, null, Lines.TimeSignal()));

                // paused: the delete is queued, and on resume dropped, being no start, stop or update
                chat.ProcessUpdateChange(false);
                chat.DelayDealCmd(OPERATE_ID.OPERATE_DEL_ALLLINE);
                Assert.Equal(2, chat.GetAllLineController().Count);
                chat.ProcessUpdateChange(true);
                Assert.Equal(2, chat.GetAllLineController().Count);

                // live: it runs at once
                chat.DelayDealCmd(OPERATE_ID.OPERATE_DEL_ALLLINE);
                Assert.Empty(chat.GetAllLineController());
            }
        }

        [Fact]
        public void TitleMovesTheDrawingAreaDown()
        {
            using (Panel panel = new Panel { Size = new Size(100, 200) })
            {
                Chat chat = NewChat(panel);
                Rectangle rect = new Rectangle(0, 0, 100, 200);
                Assert.Equal(rect, chat.GetRect(rect));
                chat.m_IsDrawTitle = true;
                Assert.Equal(new Rectangle(0, Chat.TitleHeight, 100, 200), chat.GetRect(rect));
            }
        }
    }
}
