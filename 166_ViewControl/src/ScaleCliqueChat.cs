/*
 * Implements the Chat base class with no behavior. Drawing, command handling, layout and word-data
 * persistence, and all mouse and key handlers have empty bodies, and every override that returns a
 * bool returns false.
 */
using System;
using System.Windows.Forms;
using Algorithm;
using Display;
using System.Xml;

namespace ViewControl
{
    //定性图控件的图表类
    class ScaleCliqueChat : Chat
    {
        public override void DrawAllLine(System.Drawing.Graphics graph)
        {
        }

        /// <summary>
        /// Commands are not accepted: false comes back without cmd being inspected.
        /// </summary>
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
        /// Nothing is appended to node and replaceInfo is not used, so a saved layout holds no
        /// content for this chart.
        /// </summary>
        public override void SaveLayOut(System.Xml.XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
        }

        public override void LoadLayOut(System.Xml.XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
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

        /// <summary>
        /// This and the other mouse and key handlers below ignore the point, key or window handle
        /// and return false.
        /// </summary>
        public override bool LButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonDown(System.Drawing.Point point, IntPtr pWnd)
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

        public override bool MouseWheel(long detal, IntPtr pWnd)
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

        public override bool RButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

    }
}
