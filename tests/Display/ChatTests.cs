using System.Collections.Generic;
using System.Drawing;
using Display;
using Xunit;

namespace Tests.DisplayTests
{
    public class ChatTests
    {
        private class RecordingChat : Tests.CommonProjectChatTests.PanelChat
        {
            public List<int> Received = new List<int>();
            public override bool ReceiveOperateID(Command cmd) { Received.Add(cmd.m_OperateID); return true; }
        }

        [Fact]
        public void DelayedCommandsRunAtOnceOrReplayOnceOnResume()
        {
            RecordingChat chat = new RecordingChat();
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

        [Fact]
        public void TitleMovesTheDrawingAreaDown()
        {
            RecordingChat chat = new RecordingChat();
            Rectangle rect = new Rectangle(0, 0, 100, 200);
            Assert.Equal(rect, chat.GetRect(rect));
            chat.m_IsDrawTitle = true;
            Assert.Equal(new Rectangle(0, Chat.TitleHeight, 100, 200), chat.GetRect(rect));
        }
    }
}
