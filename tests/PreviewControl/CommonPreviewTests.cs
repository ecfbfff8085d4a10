using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Display;
using Xunit;

namespace Tests.PreviewControlTests
{
    public class CommonPreviewTests
    {
        /// <summary>Answers the cursor query with a given CURSOR; fails every query when none.</summary>
        private class CursorChat : Chat
        {
            public CURSOR Cursor;
            public override bool Query(QueryCommand querycmd)
            {
                if (Cursor == null) return false;
                if (querycmd.m_OperateID == QUERY_ID.OPERATE_GET_CURSORVALUE) querycmd.m_wParam = Cursor;
                return true;
            }
            public override bool ReceiveOperateID(Command cmd) { return true; }
            public override void DrawAllLine(Graphics graph) { }
            public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false) { }
            public override void LoadLayOut(XmlNode node, Algorithm.IFindSignal findsignal = null, Algorithm.ISignalInfoQuery query = null) { }
            public override bool SaveWordData(string strPath) { return false; }
            public override bool LoadWordData(string strPath) { return false; }
            public override void SyncReceiveOperateID(Command cmd) { }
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

        private static CURSOR MakeCursor(CURSOR_TYPE type)
        {
            CURSOR c = new CURSOR();
            c.ChangeCursorType(type);
            c.SetDefaultCursorPos(10, 20, 30, 40);
            c.SetSelectCursorPos(11, 21, 31, 41);
            return c;
        }

        [Fact]
        public void GetCursorData_FourCursor_CopiesAllPositions()
        {
            PreviewControl.CursorInfo info;
            Assert.True(PreviewControl.CommonPreview.GetCursorData(new CursorChat { Cursor = MakeCursor(CURSOR_TYPE.CURSOR_TYPE_FOUR) }, out info));
            Assert.Equal((int)CURSOR_TYPE.CURSOR_TYPE_FOUR, info.cursortype);
            Assert.Equal(new long[] { 10, 20, 30, 40, 11, 21, 31, 41 },
                new[] { info.nLeft1, info.nRight1, info.nLeft2, info.nRight2, info.nSelectLeft1, info.nSelectRight1, info.nSelectLeft2, info.nSelectRight2 });
        }

        [Fact]
        public void GetCursorData_DoubleCursor_FillsOnlyFirstPair()
        {
            PreviewControl.CursorInfo info;
            Assert.True(PreviewControl.CommonPreview.GetCursorData(new CursorChat { Cursor = MakeCursor(CURSOR_TYPE.CURSOR_TYPE_DOUBLE) }, out info));
            Assert.Equal(new long[] { 10, 20, 0, 11, 21, 0 },
                new[] { info.nLeft1, info.nRight1, info.nLeft2, info.nSelectLeft1, info.nSelectRight1, info.nSelectLeft2 });
        }

        [Fact]
        public void GetCursorData_QueryFails_ReturnsFalse()
        {
            PreviewControl.CursorInfo info;
            Assert.False(PreviewControl.CommonPreview.GetCursorData(new CursorChat(), out info));
            Assert.Equal(0, info.cursortype);
        }
    }
}
