/*
 * A chart for the water-press view that draws only a cleared background and holds a
 * WaterPressModel. It saves the model to an XML file in the config folder when the chart closes,
 * and LoadLayOut reads it back. Init must run before RefreshChat, because Init fetches the main
 * panel that RefreshChat refreshes; queries with operate ID 84 receive the model. The mouse, key
 * and word-data handlers return false, and the base-class layout overrides are empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Display;
using System.Xml;
using ObdeVio;
using System.IO;

namespace ViewControl
{
    class WaterPressChat : Chat
    {
        public const string LayOutFileName = "Space41WaterPressModel.xml";
        /// <summary>
        /// Full path of the layout file, built once from the config folder and the file name.
        /// </summary>
        public static readonly string Space41ParamConfigPath = System.IO.Path.Combine(Utility.CfgDir, LayOutFileName);
        private const string XML_WATERPRESSMODEL = "WaterPressModel";

        public Algorithm.ILookupSignal m_OnlineSignalQuery;
        public WaterPressModel m_WaterPressModel;
        MainPanel mp;
        /// <summary>
        /// Set on the first close so the layout file is written only once, even if CloseChat runs
        /// again.
        /// </summary>
        private bool m_IsCloseChat;


        public override void DrawAllLine(Graphics graph)
        {
            graph.Clear(m_CurrentStyle.ClrChartPanel);

        }
        public override bool ReceiveOperateID(Command cmd)
        {
            bool ret = false;
            return ret;
        }
        /// <summary>
        /// The parent has to be a WaterPressControl; otherwise the cast yields null and reading
        /// MainPanel throws.
        /// </summary>
        public void Init()
        {
            mp = (m_Parent as WaterPressControl).MainPanel;
        }
        public override void SyncReceiveOperateID(Command cmd)
        {
        }
        /// <summary>
        /// ID 84 returns the model in m_wParam; any other ID leaves the command unchanged, yet the
        /// method returns true for every ID.
        /// </summary>
        public override bool Query(QueryCommand cmd)
        {
            int id = cmd.m_OperateID;
            switch (id)
            {
                case 84:
                    cmd.m_wParam = m_WaterPressModel;
                    break;
            }
            return true;



        }

        public override void CloseChat()
        {
            base.CloseChat();
            if (!m_IsCloseChat)
            {
                m_IsCloseChat = true;
                // Analysis charts never write the file, so only a live chart's settings are saved.
                if (!m_isAnalysisChat) SaveLayOut(Space41ParamConfigPath);
            }
        }
        private void SaveLayOut(string filePath)
        {
            // The old file is deleted before a new document with a WaterPressModel root is built
            // and saved, so the file holds only the latest model.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            XmlElement root;
            XmlDocument doc = Utility.NewXmlDoc(XML_WATERPRESSMODEL, out root);
            m_WaterPressModel.SaveLayOut(root);
            doc.Save(filePath);
        }
        public void LoadLayOut()
        {
            // Analysis charts skip loading; when no root node is returned, the model keeps its
            // current values. m_WaterPressModel must already be set.
            if (!m_isAnalysisChat)
            {
                XmlNode root = Utility.GetXmlNode(Space41ParamConfigPath, XML_WATERPRESSMODEL);
                if (root != null)
                {
                    m_WaterPressModel.LoadLayOut(root);
                }
            }
        }
        public override void RefreshChat()
        {
            mp.RefreshData();
        }

        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
        }

        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {

        }

        public override void LoadLayOut(XmlNode node, Algorithm.IFindSignal findsignal = null, Algorithm.ISignalInfoQuery query = null)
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
