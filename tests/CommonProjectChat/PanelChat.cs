using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Display;

namespace Tests.CommonProjectChatTests
{
    /// <summary>A chat that does nothing, for tests that need one on a control.</summary>
    internal class PanelChat : Chat
    {
        public override bool ReceiveOperateID(Command cmd) { return true; }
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
}
