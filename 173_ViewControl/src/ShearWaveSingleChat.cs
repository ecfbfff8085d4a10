/*
 * Chat for the single shear-wave view whose only active behavior is answering a query: for operate
 * ID 84 it places the model in the command's wParam, so other code can reach the model through the
 * chat. Drawing only clears the panel with the current style's panel color. Commands, layout, Word
 * data, mouse and keyboard handlers do nothing and return false where a result is required, so the
 * chat adds no drawing or interaction of its own.
 */
using System;
using System.Drawing;
using System.Xml;
using Algorithm;
using Display;
using System.Windows.Forms;

namespace ViewControl
{
    internal class ShearWaveSingleChat : Display.Chat
    {
        private const int CMD_QUERY_SHEARWAVESINGLECHAT = 84;

        /// <summary>
        /// This is a public field set from outside. Query hands out whatever reference it holds,
        /// which is null if it was never set.
        /// </summary>
        public ShearWaveSingleModel m_ShearWaveSingleModel;
        public override void DrawAllLine(Graphics graph)
        {
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        public override bool ReceiveOperateID(Command cmd)
        {
            bool bRet = false;
            // No operate ID is handled here, so the result is false for every command.
            int operateID = cmd.m_OperateID;
            return bRet;
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
        }

        public override bool Query(QueryCommand cmd)
        {
            bool bRet = false;
            int operateID = cmd.m_OperateID;
            // Only ID 84 fills wParam; for any other ID the command is left untouched.
            switch(operateID)
            {
                case CMD_QUERY_SHEARWAVESINGLECHAT:
                    cmd.m_wParam = m_ShearWaveSingleModel;
                    break;
                default:
                    break;
            }
            // The result is false even after wParam is filled, so the answer is read from wParam,
            // not from the return value.
            return bRet;
        }

        public override void CloseChat()
        {
            base.CloseChat();
        }

        /// <summary>
        /// Nothing is written to the node, so the layout keeps no state of this chat.
        /// </summary>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
        }

        /// <summary>
        /// Nothing is read from the node, which matches SaveLayOut writing nothing.
        /// </summary>
        public override void LoadLayOut(XmlNode node, Algorithm.IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
        }

        public override void RefreshChat()
        {
        }

        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
        }
        //存储World数据
        public override bool SaveWordData(string strPath)
        {
            // Returns false for any path without touching it.
            return false;
        }
        //获取World数据
        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        /// This and every input handler below return false for each event.
        /// </summary>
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

    }
}
