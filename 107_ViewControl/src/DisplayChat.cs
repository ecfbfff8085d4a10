/*
 * Implements Display.Chat with a do-nothing body for every override. Nothing is drawn, no command,
 * query or input event is taken up, and no layout or word data is saved or loaded. Every bool
 * method returns false whatever it is passed.
 */
using System;
using Display;
using System.Drawing;
using System.Windows.Forms;
using Algorithm;

namespace ViewControl
{
    class DisplayChat : Display.Chat
    {
        public override void DrawAllLine(Graphics graph)
        {
        }

        public override bool ReceiveOperateID(Command cmd)
        {
            return false;
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
        }

        public override bool Query(QueryCommand querycmd)
        {
            return false;
        }

        /// <summary>
        /// Both layout methods ignore all their arguments, including the optional flags, and leave
        /// the XML node exactly as passed.
        /// </summary>
        public override void SaveLayOut(System.Xml.XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
        }

        public override void LoadLayOut(System.Xml.XmlNode node, IFindSignal findsignal = null,
	        ISignalInfoQuery query = null)
        {
        }

        /// <summary>
        /// The word-data methods never touch strPath; they return false for any path, including
        /// null or empty.
        /// </summary>
        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        /// Each mouse and key handler below returns false for any point, wheel delta, key or window
        /// handle, and changes no state.
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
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
