/*
 * Supplies the Chat object for the wrest-shake chart but does no drawing, input handling, querying
 * or persistence itself. Every handler returns false, and the layout and Word data methods are
 * empty or report failure. Its only work is passing style changes on to the parent
 * WrestShakeControl, which restyles its main panel.
 */
using System;
using System.Runtime.InteropServices;
using Display;
using ObdeVio;
using System.Xml;
using Algorithm;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Controls;
using MSOffice;

[assembly: ComVisible(false)]
namespace ViewControl
{
    class WrestShakeChat : Chat
    {
        #region 抽象函数

        public override void DrawAllLine(Graphics graph)
        {
        }
        /// <summary>
        /// Every command, mouse and key handler here reports false.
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
        #endregion

        /// <summary>
        /// Save and load keep no layout, so nothing is written to or read from the XML node.
        /// </summary>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {

        }

        public override void LoadLayOut(XmlNode node, Algorithm.IFindSignal findsignal = null, ISignalInfoQuery query = null)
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
        #region override
        public override bool LButtonDown(Point point, nint pWnd)
        {
            return false;
        }
        public override bool RButtonDown(Point point, nint pWnd)
        {
            return false;
        }

        public override bool RButtonUp(Point point, nint pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, nint pWnd)
        {
            return false;
        }

        public override bool MouseMove(Point point, nint pWnd)
        {
            return false;
        }

        public override bool MouseWheel(long detal, nint pWnd)
        {
            return false;
        }

        public override bool LButtonUp(Point point, nint pWnd)
        {
            return false;
        }
        public override bool KeyDown(Keys key, nint pWnd)
        {
            return false;
        }
        public override bool KeyUp(Keys key, nint pWnd)
        {
            return false;
        }
        public override void ReSetStyleParam()
        {
            // The base reset runs first, and then m_CurrentStyle as it stands is forwarded to the
            // parent.
            base.ReSetStyleParam();
            if (m_Parent != null)
            {
                (m_Parent as WrestShakeControl).SetSytleParam(m_CurrentStyle);
            }
        }
        public override void SetStyleParam(StyleParamter param)
        {
            // The style is applied to the chat first and then handed to the parent's
            // SetSytleParam, and with no parent only the chat changes.
            base.SetStyleParam(param);
            if (m_Parent != null)
            {
                (m_Parent as WrestShakeControl).SetSytleParam(param);
            }
        }
        #endregion
    }
}
