/*
 * Chat object behind the stress-load chart. It hands out a StressLoadModel through the query with
 * ID 84, stores and restores that model inside the chart layout XML, and forwards refreshes and
 * style changes to a MainPanel. Drawing only clears the background, and its key, mouse and
 * word-data handlers all return false. Both public fields must be assigned before RefreshChat or a
 * style call, because those methods dereference them.
 */
using Display;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using Algorithm;
using System.Xml.Serialization;

namespace ViewControl
{
    class StressLoadChat : Chat
    {
        /// <summary>
        /// Name of the child element that holds the model inside the chart's layout node.
        /// </summary>
        private const string XML_ChatParam = "StressLoadModel";

        /// <summary>
        /// Assigned from outside; Query hands it out, and the layout methods read and write through
        /// it.
        /// </summary>
        public StressLoadModel m_StressLoadModel;

        public MainPanel m_MainPanel;

        public override void DrawAllLine(Graphics graph)
        {
            // Paints nothing but the background colour of the current style.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        public override bool Query(QueryCommand querycmd)
        {
            // res stays false on every path, including ID 84, where the model is passed back
            // through m_wParam.
            bool res = false;

            int nID = querycmd.m_OperateID;
            switch (nID)
            {
                case 84:
                    querycmd.m_wParam = m_StressLoadModel;
                    break;
            }

            return res;
        }

        public override bool ReceiveOperateID(Command cmd)
        {
            bool res = false;

            int nID = cmd.m_OperateID;
            switch (nID)
            {
                case 0:
                    // Only operation 0 with an int payload reports true; the payload value itself
                    // is not used.
                    if (cmd.m_wParam is int)
                    {
                        res = true;
                    }
                    break;
            }
            return res;
        }

        public override void RefreshChat()
        {
            base.RefreshChat();

            // The result view refreshes only on the last step, the one that is not ParamSetup.
            if (m_MainPanel.resultView != null && m_StressLoadModel.IsLast)
            {
                m_MainPanel.resultView.RefreshChat();
            }
        }

        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo,bool bSaveData = false,bool bWordSave = false)
        {
            // Creates the child in the node's own document so it can be appended; replaceInfo and
            // the two flags are not consulted.
            XmlElement childEle = node.OwnerDocument.CreateElement(XML_ChatParam);
            m_StressLoadModel.SaveLayOut(childEle);
            node.AppendChild(childEle);
        }

        public override void LoadLayOut(XmlNode chatnode, IFindSignal findSignal = null, ISignalInfoQuery siQuery = null)
        {
            XmlNode subNode = chatnode.SelectSingleNode(XML_ChatParam);
            // A layout without the child element leaves the current model contents unchanged.
            if (subNode != null)
            {
                m_StressLoadModel.LoadLayOut(subNode);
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

        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            return true;
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
           
        }

        public override bool EndSample()
        {
            return base.EndSample();
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        public override void SetStyleParam(StyleParamter param)
        {
            base.SetStyleParam(param);
            // Passes the same style on to the main panel so it matches the chart.
            m_MainPanel.SetStyleParam(param);
        }

        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            // Runs after the base reset, so the panel receives m_CurrentStyle as it stands after
            // that reset.
            m_MainPanel.SetStyleParam(m_CurrentStyle);
        }
    }
}
