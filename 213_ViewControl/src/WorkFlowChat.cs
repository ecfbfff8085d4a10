using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Display;

namespace ViewControl
{
    /// <summary>
    /// The chat behind the work-flow view (ChatPlugIn creates it beside WorkFlowControl). The
    /// view is a WPF control that shows and runs the steps itself, so the chat only paints the
    /// panel background and takes no commands, mouse or keys.
    /// </summary>
    class WorkFlowChat : Chat
    {
        public override void DrawAllLine(Graphics graph)
        {
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }
        public override bool ReceiveOperateID(Command cmd)
        {
            return false;
        }
        public override void SyncReceiveOperateID(Command cmd)
        {
        }
        public override bool Query(QueryCommand cmd)
        {
            return false;
        }
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
        }
        public override void LoadLayOut(XmlNode node, Algorithm.IFindSignal findsignal = null, Algorithm.ISignalInfoQuery query = null)
        {
        }
        public override bool SaveWordData(string strPath)
        {
            return false;
        }
        public override bool LoadWordData(string strPath)
        {
            return false;
        }
        public override bool LButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool RButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool RButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool LButtonDblClk(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool MouseMove(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool MouseWheel(Int64 detal, IntPtr pWnd)
        {
            return false;
        }
        public override bool LButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }
        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }
    }
}
