/*
 * Chart that draws only its background and acts as a bridge between command traffic and the tables
 * of m_StaticGlobal's main panel. Command 5 moves the top table's yellow line, and query 127
 * returns the bottom table's auto-getting flag. Style changes and layout save and load are passed
 * to StaticGlobal. Every mouse and key handler returns false.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Display;
using System.Xml;
using Algorithm;

namespace ViewControl
{    
    class StaticChat : Display.Chat
    {
        /// <summary>
        /// ReceiveOperateID and Query use this without a null check, so it has to be assigned
        /// before commands or queries arrive. The style and layout methods skip their work when it
        /// is null.
        /// </summary>
        public StaticGlobal m_StaticGlobal;
        public override void  DrawAllLine(Graphics graph)
        {
            // Nothing is plotted; the panel is only filled with the current style's chart-panel
            // colour.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }
        public override  bool ReceiveOperateID(Command cmd)
        {
            bool reback = false;

            int operateID = cmd.m_OperateID;
            switch (operateID)
            {
                case 5: //改变黄线位置
                    {
                        reback = true;
                        // The parameter is cast with as, so the command must carry
                        // AnchorPointEventArgs for the following call.
                        AnchorPointEventArgs e = cmd.m_wParam as AnchorPointEventArgs;

                        // Passes the instant index and position straight to the top table's
                        // ChangeYellowPos.
                        m_StaticGlobal.m_MainPanel.GetTopTable().ChangeYellowPos(e.m_nIntantIndex,e.m_pos);
                    }
                    break;
                default:
                    break;
            }          
            // True only for command 5; every other command is reported as not handled here.
            return reback;
        }

        public override  void SyncReceiveOperateID(Command cmd)
        {
            ;
        }
        
        public override  bool Query(QueryCommand querycmd)
        {
            bool reback = false;
            int operateID = querycmd.m_OperateID;
            switch (operateID)
            {
                case 127: //是否自动取值
                    // The answer is written back into the query object's m_wParam, where the
                    // caller reads it.
                    querycmd.m_wParam = m_StaticGlobal.m_MainPanel.GetBottomTable().IsAutoGettingValue;
                    
                    reback = true;
                    break;
                default:
                    break;
            }
          
            return reback;
        }
        
        public override  void CloseChat()
        {
        }
        public override  void ReSetStyleParam()
        {
            // Runs the base reset first, then passes the resulting m_CurrentStyle to StaticGlobal.
            base.ReSetStyleParam();
            if (m_StaticGlobal != null)
            {
                m_StaticGlobal.SetStyleParam(m_CurrentStyle);
            }
        }

        public override  void SaveLayOut(System.Xml.XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            // Only StaticGlobal's parameters are written; replaceInfo and both flags are ignored.
            if (m_StaticGlobal != null)
                m_StaticGlobal.WriteParamNode(node);
        }

        public override  void LoadLayOut(XmlNode node, Algorithm.IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            if (m_StaticGlobal != null)
                m_StaticGlobal.LoadParamNode(node);
        }

        /// <summary>
        /// Word data is not supported here; saving and loading both report false.
        /// </summary>
        public override  bool SaveWordData(string strPath)
        {
            return false;
        }

        public override  bool LoadWordData(string strPath)
        {
            return false;
        }

    
        public override  bool LButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override  bool RButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override  bool RButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override  bool LButtonDblClk(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }
        public override  bool MouseMove(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }
        public override  bool MouseWheel(Int64 detal, System.IntPtr pWnd)
        {
            return false;
        }
        public override  bool LButtonUp(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }
        public override  bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }
        public override  bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }
    }
}
