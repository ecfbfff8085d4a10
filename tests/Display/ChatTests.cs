using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Display;
using Xunit;

namespace Tests.DisplayTests
{
    public class ChatTests
    {
        private class RecordingChat : Chat
        {
            public List<int> Received = new List<int>();
            public override bool ReceiveOperateID(Command cmd) { Received.Add(cmd.m_OperateID); return true; }
            public override void DrawAllLine(Graphics graph) { }
            public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false) { }
            public override void LoadLayOut(XmlNode node, Algorithm.IFindSignal findsignal = null, Algorithm.ISignalInfoQuery query = null) { }
            public override bool SaveWordData(string strPath) { return false; }
            public override bool LoadWordData(string strPath) { return false; }
            public override void SyncReceiveOperateID(Command cmd) { }
            public override bool Query(QueryCommand querycmd) { return false; }
            public override bool LButtonDown(Point point, IntPtr pWnd) { return false; }
            public override bool RButtonDown(Point point, IntPtr pWnd) { return false; }
            public override bool RButtonUp(Point point, IntPtr pWnd) { return false; }
            public override bool LButtonDblClk(Point point, IntPtr pWnd) { return false; }
            public override bool MouseMove(Point point, IntPtr pWnd) { return false; }
            public override bool MouseWheel(long detal, IntPtr pWnd) { return false; }
            public override bool LButtonUp(Point point, IntPtr pWnd) { return false; }
            public override bool KeyDown(Keys key, IntPtr pWnd) { return false; }
            public override bool KeyUp(Keys key, IntPtr pWnd) { return false; }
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
