/*
 * Chat object behind the vibration/shock display. It draws only a background clear, answers query
 * 84 with its model, and saves and loads the model under a "VibrationShockModel" XML element.
 * Refreshes reach the result view only while the model is on its last step, and style changes are
 * passed on to the main panel. The key and mouse handlers and the Word data methods all return
 * false. The public fields m_VibrationShockModel and m_MainPanel are used without null checks, so
 * they must be set before refresh, layout or style calls.
 */
using System;
using Display;
using Algorithm;
using Common;
using System.Xml;

namespace ViewControl
{
    class VibrationShockChat : Chat
    {
        private const string XML_ChatParam = "VibrationShockModel";
        public VibrationShockModel m_VibrationShockModel;
        public MainPanel m_MainPanel;     
        public override void DrawAllLine(System.Drawing.Graphics graph)
        {
            // Drawing only clears the area to the current style's panel colour.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        /// <summary>
        /// Returns false in every case, including ID 84, where the model is placed in m_wParam for
        /// the caller.
        /// </summary>
        public override bool Query(QueryCommand querycmd)
        {
            bool bhandle = false;
            int operateID = querycmd.m_OperateID;
            switch (operateID)
            {
                case 84:
                    querycmd.m_wParam = m_VibrationShockModel;
                    break;           
                default:
                    break;
            }
            return bhandle;
        }

        public override bool ReceiveOperateID(Command cmd)
        {
            bool bhandle = false;
            int operateID = cmd.m_OperateID;
            switch (operateID)
            {
                // Case 0 reports the command as handled only when its parameter is an int; every
                // other ID returns false.
                case 0:
                    if (cmd.m_wParam is int)
                    {                       
                        bhandle = true;
                        CommonControl parent = m_Parent as CommonControl;
                    }
                    break;
            }
            return bhandle;
        }

        public override void RefreshChat()
        {
            base.RefreshChat();
            // The result view is refreshed only while the model is on its last step; resultView
            // may be null, but m_MainPanel must be set.
            if (m_MainPanel.resultView != null)
            {
                if (m_VibrationShockModel.IsLast)
                {
                    m_MainPanel.resultView.RefreshChat();
                }
                    
            }
        }

        /// <summary>
        /// SaveLayout
        /// </summary>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            // The element name matches the one LoadLayOut looks for, so a saved layout can be
            // found again.
            XmlElement chatNode = node.OwnerDocument.CreateElement(XML_ChatParam);
            m_VibrationShockModel.SaveLayOut(chatNode);          
            node.AppendChild(chatNode);
        }

        /// <summary>
        /// LoadLayout
        /// </summary>
        public override void LoadLayOut(XmlNode chatnode, IFindSignal findSignal = null, ISignalInfoQuery siQuery = null)
        {
            XmlNode nodeModel = chatnode.SelectSingleNode(XML_ChatParam);
            if (nodeModel != null)
            {
                m_VibrationShockModel.LoadLayOut(nodeModel);
                // ResetIntergralGroup runs only when the element exists, after the model already
                // holds the loaded serial numbers and selection.
                m_MainPanel.ResetIntergralGroup();
            }

        }
        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        public override void CloseChat()
        {
            base.CloseChat();
        }
        public override bool KeyDown(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            return false;
        }
        public override bool KeyUp(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            return false;
        }
        public override bool LButtonDblClk(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool LButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool LButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool MouseMove(System.Drawing.Point point, IntPtr pWnd)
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

        /// <summary>
        /// Always reports that the chat is ready to sample.
        /// </summary>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            return true;
        }
        public override void SyncReceiveOperateID(Command cmd)
        {
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }
        public override bool EndSample()
        {
            return base.EndSample();
        }
        public override void SetStyleParam(StyleParamter param)
        {
            base.SetStyleParam(param);
            // The panel receives the style after the base chat has applied it.
            m_MainPanel.SetStyleParam(param);
        }
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            // After the base reset, the panel receives m_CurrentStyle, that is, whichever style
            // the base left current.
            m_MainPanel.SetStyleParam(m_CurrentStyle);
        }
    }
}
