/*
 * Registers the AC speciality chart with the plugin host and supplies the chat object behind it.
 * GetBaseControl builds the control and its parameter view, hands both and a new ACSpecialityChat
 * to InitBaseControl, and then calls the control's Init, which gives the chat its shared global.
 * The chat draws only a background, answers one command id and one query id, and forwards style
 * changes to the global and the control. It stores its layout as one child element, and every
 * mouse and key callback returns false.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;
using Display;
using CommonInterface;
using ObdeVio;
using Algorithm;
using System.Windows.Forms;

namespace ViewControl
{
    [ComVisible(false)]
    [AttributeEx(16)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public const string ACSPECIALITY_GUID = "F997CB61-B2AF-4444-983D-7A2C59B1A8E9";

        public ChatPlugin()
        {
            ChatNameID = 51211;
            ChatShortName = "ACSpeciality";
            ChatGUID = ACSPECIALITY_GUID;
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            ACSpecialityControl cont = new ACSpecialityControl();
            // Integer arithmetic multiplies before dividing, so a 1000 x 600 area gives 7000 / 10
            // = 700 by 4800 / 10 = 480.
            cont.Size = new System.Drawing.Size(width * 7 / 10, height * 8 / 10);
            baseControl = cont;

            ACSpecialityView paramCont = new ACSpecialityView();
            paramControl = paramCont;

            InitBaseControl(baseControl, paramControl, new ACSpecialityChat(), projectParam, node, isProjectChat);

            // Init runs only after InitBaseControl has received the chat and the parameter view.
            cont.Init(paramCont);
        }
    }

    class ACSpecialityChat : Chat
    {
        private const string XML_ACSpecialityChat = "ACSpecialityChat";
        /// <summary>
        /// Set by ACSpecialityControl.Init and null until then, which ReSetStyleParam checks for.
        /// </summary>
        public ACSpecialityGlobal m_StaticGlobal = null;

        public override void DrawAllLine(System.Drawing.Graphics graph)
        {
            // Only fills the surface with the panel colour; no lines are drawn here.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        public override bool ReceiveOperateID(Command cmd)
        {
            bool bret = false;
            int nOpertateID = cmd.m_OperateID;
            // Only operate id 0 is handled: it repaints the parent and returns true. Any other id
            // returns false.
            switch (nOpertateID)
            {
                case 0:
                    bret = true;
                    Invalidate();
                    break;
            }
            return bret;
        }
        private void Invalidate()
        {
            if (m_Parent != null)
            {
                m_Parent.Invalidate();
            }
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
        }

        public override bool Query(QueryCommand querycmd)
        {
            bool bret = false;
            int nOperateID = querycmd.m_OperateID;
            // Id 84 hands the shared global back through m_wParam; the method returns false for
            // every id, 84 included.
            switch (nOperateID)
            {
            case 84:
                {
                    querycmd.m_wParam = m_StaticGlobal;
                    break;
                }
            default:
                break;
            }
            return bret;
        }

        public override void CloseChat()
        {

        }

        /// <summary>
        /// After the base reset, the current style is pushed to the global once one is attached.
        /// </summary>
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            if (m_StaticGlobal != null)
                m_StaticGlobal.SetStyleParam(m_CurrentStyle);
        }

        /// <summary>
        /// The style goes to the chat base first, then to the hosting control, which passes it on
        /// to its main panel.
        /// </summary>
        public override void SetStyleParam(StyleParamter param)
        {
            base.SetStyleParam(param);
            if (m_Parent != null)
            {
                ((m_Parent as ACSpecialityControl)).SetSytleParam(param);
            }
        }
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            // All layout lives under one element named by XML_ACSpecialityChat, which LoadLayOut
            // looks up again.
            XmlElement showNode = node.OwnerDocument.CreateElement(XML_ACSpecialityChat);
            m_StaticGlobal.SaveLayOut(showNode);
            node.AppendChild(showNode);
        }
        public override void LoadLayOut(System.Xml.XmlNode node, Algorithm.IFindSignal findsignal = null, Algorithm.ISignalInfoQuery query = null )
        {
            XmlNode pNode = node.SelectSingleNode(XML_ACSpecialityChat);
            // A node without that child leaves the current layout unchanged.
            if (pNode != null)
            {
                m_StaticGlobal.LoadLayOut(pNode);
                m_StaticGlobal.m_MainPanel.ReloadParam();
                
                // A layout loaded while sampling is running makes the panel prepare its sample
                // again after the parameters are reloaded.
                if (m_bSampling)
                {
                    m_StaticGlobal.m_MainPanel.PrepareSample();
                }
            }
        }
        /// <summary>
        /// Word data is neither saved nor loaded; the path is ignored and false is returned.
        /// </summary>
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
