/*
 * Chat variant that draws only the panel background and passes anchor-point commands to the shared
 * TrialGlobal to move the yellow line. It ignores every other command, query, mouse and key event
 * and every layout file call, by returning false or doing nothing. TrialControl.Init sets
 * m_StaticGlobal; it must be set before an anchor command arrives, because ReceiveOperateID uses
 * it without a null check.
 */
using System;



using System.Drawing;

using DrawingForm = System.Drawing;
using Algorithm;
using Display;
using System.Xml;
using DrawingFormDraw = System.Drawing.Drawing2D;
using CommonInterface;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace ViewControl
{
    internal class TrialChat : Chat
    {        
        /// <summary>
        /// 锚点操作命令ID
        /// </summary>
        private const int AnchorPointOperateId = 5;

        /// <summary>
        /// Shared with TrialControl, which assigns it in Init when the chat is a TrialChat.
        /// </summary>
        public TrialGlobal m_StaticGlobal;

        public override void DrawAllLine(System.Drawing.Graphics graph)
        {
            // Clears the graphics to the current style's panel color and draws no lines.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        public override bool ReceiveOperateID(Command cmd)
        {
            bool bRet = false;

            // Returns true only for the anchor-point ID, telling the caller that the command was
            // handled.
            switch (cmd.m_OperateID)
            {
                case AnchorPointOperateId:
                   bRet = true;                    
                    // The command's wParam must carry AnchorPointEventArgs; its instance index and
                    // position are passed on unchanged.
                    AnchorPointEventArgs eArgs = (cmd.m_wParam as AnchorPointEventArgs);
                    m_StaticGlobal.ChangeYellowPos(eArgs.m_nIntantIndex, eArgs.m_pos);
                    break;
                default:
                    break;
            }
            return bRet;
        }
       
        public override void SyncReceiveOperateID(Command cmd)
        {
            return;
        }

        public override bool Query(QueryCommand querycmd)
        {
            return false;
        }

        public override void CloseChat()
        {
   
        }

        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            // Sends the style that the base call has just reset on to TrialGlobal. It is skipped
            // while TrialControl.Init has not yet linked one.
            if (m_StaticGlobal != null)
            {
                m_StaticGlobal.SetStyleParam(m_CurrentStyle);
            }
        }

        /// <summary>
        /// Writes nothing. TrialControl.SaveLayOut records the live layout file path itself and has
        /// TrialGlobal write that file.
        /// </summary>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
           
        }

        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
           
            return ;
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
        /// All mouse and key handlers return false, so these events count as unhandled.
        /// </summary>
        public override bool LButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(System.Drawing.Point point, IntPtr pWnd)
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

        public override bool KeyDown(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            return false;
        }
    }
}
