using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Display;
using Xunit;

namespace Tests.DisplayTests
{
    public class ChatTests
    {
        // the built CommonChat, made through DisplayFacade, noting the commands it receives
        private class RecordingChat : CommonChat
        {
            public List<int> Received = new List<int>();
            public override bool ReceiveOperateID(Command cmd) { Received.Add(cmd.m_OperateID); return base.ReceiveOperateID(cmd); }
        }

        private static RecordingChat NewChat(Panel panel)
        {
            RecordingChat chat = new RecordingChat();
            new DisplayFacade().InitCommonChat(chat, panel.Handle, new Rectangle(0, 0, 100, 200));
            chat.m_Parent = panel;
            chat.Received.Clear();
            return chat;
        }

        [Fact]
        public void DelayedCommandsRunAtOnceOrReplayOnceOnResume()
        {
            using (Panel panel = new Panel { Size = new Size(100, 200) })
            {
                RecordingChat chat = NewChat(panel);
                chat.DelayDealCmd(OPERATE_ID.OPERATE_REFRESH_CHAT);
                Assert.Equal(new[] { OPERATE_ID.OPERATE_REFRESH_CHAT }, chat.Received);

                chat.Received.Clear();
                chat.ProcessUpdateChange(false);
                chat.DelayDealCmd(OPERATE_ID.OPERATE_REFRESH_CHAT);
                chat.DelayDealCmd(OPERATE_ID.OPERATE_CREATE_MODULE);
                chat.DelayDealCmd(OPERATE_ID.OPERATE_CREATE_MODULE);
                Assert.Empty(chat.Received);

                // the rebuild covers the refresh, so only it is sent, once
                chat.ProcessUpdateChange(true);
                Assert.Equal(new[] { OPERATE_ID.OPERATE_CREATE_MODULE }, chat.Received);
                chat.ProcessUpdateChange(true);
                Assert.Single(chat.Received);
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
