/*
 * A chart panel that hosts a water/gas model view: the drawing and data refresh are delegated to
 * the MainPanel of its parent WaterGasControl, and the model's layout is stored in a fixed XML
 * file in the config directory. Init must run before refresh or rename commands, and the layout is
 * loaded from and saved to that file only for non-analysis charts. Mouse and keyboard handlers
 * report events as unhandled.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using DisplayCommon;
using ObdeVio;
using Algorithm;
using AnalysisInterface;
using Common;
using System.Xml;
using Display;
using Channel;
using System.Windows.Threading;

namespace ViewControl
{
    class WaterGasChat : Chat
    {
        /// <summary>
        /// Refers to a const declared below; constants are compile-time values, so the declaration
        /// order does not matter here.
        /// </summary>
        public static readonly string Space41ParamConfigPath = Path.Combine(Utility.CfgDir, WaterGasChat.LayOutFileName);
        public const string LayOutFileName = "Space41WaterGasModel.xml";
        public ILookupSignal  m_OnlineSignalQuery;
        /// <summary>
        /// Analysis charts skip the load. A missing file or element leaves m_WaterGasModel
        /// unchanged. m_WaterGasModel must be assigned before this is called.
        /// </summary>
        public void LoadLayOut()
        {
            if (!m_isAnalysisChat)
            {
                XmlNode node = Utility.GetXmlNode(WaterGasChat.Space41ParamConfigPath, WaterGasChat.XML_WATERGASMODEL);
                if (node != null)
                {
                    this.m_WaterGasModel.LoadLayOut(node);
                }
            }
        }

        /// <summary>
        /// The base-class node-driven load is ignored, so this chart's layout comes only from its
        /// own file through the parameterless overload.
        /// </summary>
        public override void LoadLayOut(System.Xml.XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
        }
        public WaterGasModel m_WaterGasModel;
        private const string XML_WATERGASMODEL = "WaterGasModel";
        private MainPanel mp;
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
        }
        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        /// mp is set only in Init; before that this call throws.
        /// </summary>
        public override void RefreshChat()
        {
            mp.RefreshData();
        }
        
        public override void DrawAllLine(Graphics graph)
        {
            // Only fills the background with the panel colour; nothing else is painted here.
            graph.Clear(this.m_CurrentStyle.ClrChartPanel);
        }
        private bool m_IsCloseChat;

        /// <summary>
        /// base.CloseChat runs on every call, but the flag limits the layout save to the first
        /// close.
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();
            if (!m_IsCloseChat)
            {
                m_IsCloseChat = true;
                if (!m_isAnalysisChat)
                    SaveLayOut(Space41ParamConfigPath);
            }
        }

        #region 配置文件
        /// <summary>
        /// Replaces the whole file with a new document whose root element has the same name
        /// LoadLayOut looks up, so the pair round-trips.
        /// </summary>
        private void SaveLayOut(string filePath)
        {
            if (File.Exists(filePath))
                File.Delete(filePath);
            XmlElement root;
            XmlDocument doc = Utility.NewXmlDoc(XML_WATERGASMODEL, out root);
            m_WaterGasModel.SaveLayOut(root);
            doc.Save(filePath);
        }

        /// <summary>
        /// Always returns false, even after handling a rename, which refreshes the names shown in
        /// the panel.
        /// </summary>
        public override bool ReceiveOperateID(Command cmd)
        {
            bool b = false;
            int operateid = cmd.m_OperateID;
            switch (operateid)
            {
                case (int)ParamConfigDlgOperateID.UPDATESIGNALNAME:
                    mp.RefreshName();
                    break;
                default:
                    break;
            }
            return b;
        }

        /// <summary>
        /// Hands the model object to the caller through m_wParam, but still returns false.
        /// </summary>
        public override bool Query(QueryCommand cmd)
        {
            bool b = false;
            int operateid = cmd.m_OperateID;
            switch (operateid)
            {
                case (int)AnalysisQueryID.PARAMCONFIG:
                    cmd.m_wParam = m_WaterGasModel;
                    break;
                default:
                    break;
            }
            return b;
        }
        public override void SyncReceiveOperateID(Command cmd)
        {
        }

        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
        }

        #endregion

        public override bool LButtonDown(Point point, IntPtr pWnd)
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

        public override bool LButtonDblClk(Point point, IntPtr pWnd)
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
        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        /// m_Parent must be a WaterGasControl; otherwise the cast gives null and reading MainPanel
        /// throws.
        /// </summary>
        public void Init()
        {
            mp = (m_Parent as WaterGasControl).MainPanel;
        }
    }
}
