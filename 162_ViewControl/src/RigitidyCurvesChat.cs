/*
 * Hosts a RigitidyCurvesModel inside the Chat framework as a view that draws nothing but a cleared
 * background. Its work is to hand the model to other parts through Query, store the model as one
 * child element of the layout node and reload it from there, and pass refreshes on to the main
 * panel's result view once the model reports its last step. Mouse, key and wheel input are all
 * declined by returning false. The model and main panel fields are public and assigned from
 * outside, and every member that touches them assumes they are set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using Display;
using ObdeVio;

namespace ViewControl
{
    class RigitidyCurvesChat:Chat
    {
        /// <summary>
        /// Name of the child element that holds the model's layout; SaveLayOut writes and
        /// LoadLayOut looks up this same name.
        /// </summary>
        const string XML_ChatParam = "RigitidyCurvesModel";
        /// <summary>
        /// Operate ID 0 is answered by ReceiveOperateID and 84 by Query; any other ID falls through
        /// to default and changes nothing.
        /// </summary>
        const int ID_InterfaceInitial = 0;
        const int ID_GetRigitidyCurvesModel = 84;
        public RigitidyCurvesModel m_RigitidyCurvesModel;
        public MainPanel m_MainPanel;

        public override void DrawAllLine(Graphics graph)
        {
            // Only fills the surface with the current style's chart-panel colour; no curves are
            // painted here.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        public override bool Query(QueryCommand querycmd)
        {
            // For ID 84 the model is handed back through m_wParam, but the method returns false
            // for every ID, so callers read the result from querycmd rather than from the return
            // value.
            bool bRet = false;

            int id = querycmd.m_OperateID;
            switch (id)
            {
                case ID_GetRigitidyCurvesModel:
                    querycmd.m_wParam = this.m_RigitidyCurvesModel;
                    break;
                default:
                    break;
            }
            return bRet;
        }

        public override bool ReceiveOperateID(Command cmd)
        {
            bool bRet = false;

            int id = cmd.m_OperateID;
            switch (id)
            {
                case ID_InterfaceInitial:
                    // Accepts the initial-interface command only when its parameter is a boxed
                    // int; the value itself is not used.
                    if (cmd.m_wParam is int)
                    {
                        bRet = true;
                    }
                    break;

                default:
                    break;
            }
            return bRet;
        }

        public override void RefreshChat()
        {
            base.RefreshChat();
            // The result view is refreshed only when it exists and the model is at its last step,
            // so a refresh during the setup step stops at the base class.
            if (this.m_MainPanel.resultView != null)
            {
                if (m_RigitidyCurvesModel.IsLast)
                {
                    this.m_MainPanel.resultView.RefreshChat();
                }
            }
        }

        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            // Only the model is written, nested in a new XML_ChatParam element; replaceInfo and
            // both flags are not used.
            XmlElement mechanismNode = node.OwnerDocument.CreateElement(XML_ChatParam);
            this.m_RigitidyCurvesModel.SaveLayOut(mechanismNode);
            node.AppendChild(mechanismNode);
        }

        public override void LoadLayOut(XmlNode chatnode, IFindSignal findSignal = null, ISignalInfoQuery siQuery = null)
        {
            XmlNode mechanisAlarmNode = chatnode.SelectSingleNode(XML_ChatParam);
            // With no saved model element the current model is left unchanged rather than reset.
            if (mechanisAlarmNode != null)
            {
                m_RigitidyCurvesModel.LoadLayOut(mechanisAlarmNode);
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

        /// <summary>
        /// This and the other input handlers return false, declining the event.
        /// </summary>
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
            // Reports readiness for sampling unconditionally; no sample state is kept.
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
        }

        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
        }
    }
}
