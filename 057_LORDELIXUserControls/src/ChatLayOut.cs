/*
 * Arranges chart view windows inside one container control. It loads a user layout file and a
 * default layout file, creates the view panels for a named layout, places them by fractional
 * coordinates and rescales them when the container resizes. SetParam must run first to set the
 * controller, the chart manager and both layout documents. SetPanel must also run before any
 * layout is shown, because placement and scaling read the container's size. ShowView first asks
 * the ViewFormLayOut helper to switch to the named layout, and reads the XML items only when that
 * fails. Project layouts go through the project interface as a ProjectLayOut document holding the
 * data preview state and a ChatManage element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using ObdeVio;
using Common;
using Display;
using ViewControl;
using Algorithm;

namespace LORDELIX.UserControls
{
    /// <summary>
    /// One instance serves one container. The spectrum counters and the m_DicLayoutUse record live
    /// per instance, so a new instance starts with the user layout file not yet consulted for any
    /// name.
    /// </summary>
    public class ChatLayOut
    {
        /// <summary>
        /// These layout names serve as the ID attribute of item elements in the layout files and as
        /// the keys that ShowView, AddLayoutPanel and GetDefaultLayoutShowSignal switch on. Only
        /// the spectrum, SAO and SRS names get preset signals.
        /// </summary>
        public const string LAYOUT_RECORDER = "recorder";
        public const string LAYOUT_FFT = "fft";
        public const string LAYOUT_SPECTRUM = "spectrum";
        public const string LAYOUT_SAO = "SaoFreq";
        public const string LAYOUT_SRS = "SRS";
        public const string LAYOUT_2D = "2D";
        public const string LAYOUT_TABLE_FUNC = "LayoutDigitalFunc";
        public const string LAYOUT_SHOCKCOIEF_FUNC = "LayoutShockCoiefFunc";
        public const string LAYOUT_CABLE_FUNC = "LayoutCableFunc";
        public const string LAYOUY_MODEL_FUNC = "LayoutModelFunc";
        /// <summary>
        /// 所有布局
        /// </summary>
        /// <returns></returns>
        public static List<string> GetInsideLayout()
        {
            // A new list is built on each call, so callers may change it freely; it holds all ten
            // layout name constants.
            return new List<string>()
            {
                ChatLayOut.LAYOUT_RECORDER, ChatLayOut.LAYOUT_FFT, ChatLayOut.LAYOUT_SPECTRUM, ChatLayOut.LAYOUT_SAO, ChatLayOut.LAYOUT_SRS,
                ChatLayOut.LAYOUT_2D, ChatLayOut.LAYOUT_TABLE_FUNC,ChatLayOut.LAYOUT_SHOCKCOIEF_FUNC,ChatLayOut.LAYOUT_CABLE_FUNC,
                ChatLayOut.LAYOUY_MODEL_FUNC
            };
        }
        /// <summary>
        /// Holds the named layouts and the current layout name. Most public methods here forward to
        /// it, and it gets the same container control in SetPanel.
        /// </summary>
        private ViewFormLayOut m_ViewFormLayOut;
        /// <summary>
        /// 是否为分析
        /// </summary>
        private bool m_IsAnalysis;
        /// <summary>
        /// 工作台显示窗口容器
        /// </summary>
        private Control m_SplitContainerLayout;
        /// <summary>
        /// 工作台管理模块
        /// </summary>
        private MultiChatManage m_ChatManage;
        /// <summary>
        /// 主程序
        /// </summary>
        private IMainController m_MainController;
        /// <summary>
        /// 上一次工作台宽度
        /// </summary>
        private int m_LastWidth;
        /// <summary>
        /// 上一次工作台高度
        /// </summary>
        private int m_LastHeight;
        /// <summary>
        /// 保存工作台布局的配置文件
        /// </summary>
        private XmlDocument m_layoutDoc;
        //默认布局配置文件
        private XmlDocument m_layoutDocDefault;
        /// <summary>
        /// 已使用过用户布局的视图
        /// </summary>
        private Dictionary<string, bool> m_DicLayoutUse;
        /// <summary>
        /// 记录已加载的波形窗体个数
        /// </summary>
        private int m_nSpectrumRec;
        /// <summary>
        /// 记录已加载的2D窗体个数
        /// </summary>
        private int m_nSpectrum2D;
        /// <summary>
        /// 是否已加载布局
        /// </summary>
        public bool IsLoadLayOut { get; set; }

        /// <summary>
        /// 视图布局构造函数
        /// </summary>
        public ChatLayOut()
        {
            m_ViewFormLayOut = new ViewFormLayOut();
            // Each time the helper raises its panel layout event, FireLayoutChange builds an item
            // element from the panel IDs and rectangles.
            m_ViewFormLayOut.EventGetPanelLayout += new Action<string, List<string>, List<float[]>>(FireLayoutChange);
            m_layoutDoc = new XmlDocument();
            m_layoutDocDefault = new XmlDocument();
            m_DicLayoutUse = new Dictionary<string, bool>();
        }

        /// <summary>
        /// 参数
        /// </summary>
        /// <param name="main"></param>
        /// <param name="chatmange"></param>
        /// <param name="bAnalysis"></param>
        public void SetParam(IMainController main, MultiChatManage chatmange, bool bAnalysis)
        {
            // These three must be set before ShowView, LoadProjectLayOut or SaveProjectLayOut,
            // which call through m_ChatManage and m_MainController.
            m_MainController = main;
            m_ChatManage = chatmange;
            m_IsAnalysis = bAnalysis;
            // Tracks whether the measurement layout file was read. If it was not, the default file
            // is loaded into m_layoutDoc as well, so both documents then hold the defaults.
            bool bLoadLayout = true;
            try
            {
                // The read-only attribute is cleared before loading. Any failure here is logged at
                // debug level and only marks the user layout as missing.
                Utility.RemoveFileReadOnlyProp(ValteRio.LayoutFilePath_Measure);
                m_layoutDoc.Load(ValteRio.LayoutFilePath_Measure);
            }
            catch (Exception ex)
            {
                bLoadLayout = false;
                Utility.WriteLog("Init -> LoadMeasureLayOut Error\t" + ex.Message + "\r\n" + ex.StackTrace, Utility.LogLevel.Debug);
            }
            try
            {
                Utility.RemoveFileReadOnlyProp(ValteRio.LayoutFilePath);
                m_layoutDocDefault.Load(ValteRio.LayoutFilePath);
                if (!bLoadLayout)
                {
                    m_layoutDoc.Load(ValteRio.LayoutFilePath);
                }
            }
            catch (Exception ex)
            {
                // If the default file fails to load, m_layoutDocDefault stays empty, so default
                // lookups in ShowView return null.
                Utility.WriteLog("Init -> LoadDefaultLayOut Error\t" + ex.Message + "\r\n" + ex.StackTrace, Utility.LogLevel.Debug);
            }
        }

        /// <summary>
        /// 设置处理视图界面控件
        /// </summary>
        /// <param name="panel"></param>
        public void SetPanel(Control panel)
        {
            // The helper gets the same container control as this class.
            m_ViewFormLayOut.m_SplitContainerLayout = panel;   
            m_SplitContainerLayout = panel;
            // The starting size is the base for the first resize ratio.
            m_LastWidth = m_SplitContainerLayout.Width;
            m_LastHeight = m_SplitContainerLayout.Height;
            m_SplitContainerLayout.Resize += new EventHandler(splitContainerLayout_Resize);
        }

        /// <summary>
        /// 窗体大小变化时，调整视图窗口位置和大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void splitContainerLayout_Resize(object sender, EventArgs e)
        {
            // A zero base size would make the ratios below divide by zero.
            if (m_LastWidth == 0 || m_LastHeight == 0)
            {
                return;
            }
            int w = m_SplitContainerLayout.Width;
            int h = m_SplitContainerLayout.Height;
            // A zero size would scale every window down to zero and lose its size. Returning here
            // also keeps the last nonzero size as the base for the next resize.
            if (h == 0 || w == 0)
            {
                return;
            }
            // Ratios are relative to the previous size: going from 800 to 1000 pixels wide gives
            // kx 1.25, so a window at Left 100 moves to 125.
            float kx = w / (float)m_LastWidth;
            float ky = h / (float)m_LastHeight;
            SetScaling(kx, ky);
            // The base is updated only after scaling, so each resize applies just the change since
            // the last one.
            m_LastWidth = m_SplitContainerLayout.Width;
            m_LastHeight = m_SplitContainerLayout.Height;
        }

        /// <summary>
        /// 布局变更时，生成布局节点
        /// </summary>
        /// <param name="layoutName"></param>
        /// <param name="panelId"></param>
        /// <param name="panelRectangle"></param>
        private void FireLayoutChange(string layoutName, List<string> panelId, List<float[]> panelRectangle)
        {
            // Each panel ID needs exactly one rectangle; on a count mismatch the method returns
            // without building anything.
            if (panelId.Count != panelRectangle.Count)
            {
                return;
            }
            XmlElement tempNode = m_layoutDoc.CreateElement("item");
            XmlAttribute idAttr = m_layoutDoc.CreateAttribute("ID");
            idAttr.Value = layoutName;
            tempNode.Attributes.Append(idAttr);
            // Each rectangle array is read as X, Y, Width and Height at indexes 0 to 3. Each value
            // is written with float.ToString in the current culture, the same format
            // AddLayoutPanel reads with float.TryParse.
            for (int i = 0; i < panelId.Count; i++)
            {
                XmlElement node = m_layoutDoc.CreateElement("panel");
                XmlAttribute attrChatId = m_layoutDoc.CreateAttribute("ID");
                attrChatId.Value = panelId[i];
                XmlAttribute attrX = m_layoutDoc.CreateAttribute("X");
                attrX.Value = panelRectangle[i][0].ToString();
                XmlAttribute attrY = m_layoutDoc.CreateAttribute("Y");
                attrY.Value = panelRectangle[i][1].ToString();
                XmlAttribute attrW = m_layoutDoc.CreateAttribute("Width");
                attrW.Value = panelRectangle[i][2].ToString();
                XmlAttribute attrH = m_layoutDoc.CreateAttribute("Height");
                attrH.Value = panelRectangle[i][3].ToString();
                node.Attributes.Append(attrChatId);
                node.Attributes.Append(attrX);
                node.Attributes.Append(attrY);
                node.Attributes.Append(attrW);
                node.Attributes.Append(attrH);
                tempNode.AppendChild(node);
            }

            tempNode = null;
            idAttr = null;
        }

        /// <summary>
        /// 获取当前布局名称
        /// </summary>
        /// <returns></returns>
        public string GetCurrentLayout()
        {
            // LoadLayOut compares the requested name against this to skip switching to the layout
            // already shown.
            return m_ViewFormLayOut.GetLayOutName();
        }

        /// <summary>
        /// 把当前布局转成节点写到对应文件
        /// </summary>
        /// <param name="parentnode"></param>
        public void ConvertLayoutToNode(XmlElement parentnode)
        {
            // SaveProjectLayOut uses this to fill its ChatManage element; the helper writes its
            // layout data into the given element.
            m_ViewFormLayOut.ConvertLayoutToNode(parentnode);
        }

        /// <summary>
        /// 设置当前布局
        /// </summary>
        /// <param name="name"></param>
        /// <param name="node"></param>
        public void SetLayOut(string name, XmlElement node)
        {
            // The node is handed to the helper under the given name; no panels are created here.
            m_ViewFormLayOut.SetValueByName(name, node);
        }

        /// <summary>
        /// 强制加载指定布局
        /// </summary>
        /// <param name="name"></param>
        /// <returns>返回加载是否成功</returns>
        public bool ForceLoadLayOut(string name)
        {
            XmlNodeList nodeChatList;
            int xml_width, xml_height;
            // The helper looks up the named layout and returns its child nodes plus the container
            // width and height the layout was stored with. On false, this method returns false
            // without clearing any panels.
            if (m_ViewFormLayOut.ForceLoadLayOut(name, out nodeChatList, out xml_width, out xml_height))
            {
                // Existing view panels are cleared before the stored ones are recreated.
                m_ChatManage.ClearViewPanel();
                //开始循环加载面板
                for (int i = 0; i < nodeChatList.Count; i++)
                {
                    XmlNode nodeChat = nodeChatList[i];
                    // Only elements named Panel are built. Other children, and panels without a
                    // ViewControlID attribute, are skipped.
                    if (nodeChat.Name != "Panel")
                    {
                        continue;
                    }
                    XmlNode nodeViewControlId = nodeChat.Attributes.GetNamedItem("ViewControlID");
                    XmlNode nodeProjectChat = nodeChat.Attributes.GetNamedItem("ProjectChat");
                    XmlNode nodeProjectChatSerialNumber = nodeChat.Attributes.GetNamedItem("ProjectChatSerialNumber");
                    if (nodeViewControlId == null)
                    {
                        continue;
                    }
                    string idChat = "";
                    // ProjectChat is parsed as a bool and passed as the 2D flag, so a missing or
                    // unparsable value leaves it false. A missing serial number leaves the chart
                    // ID empty.
                    bool use2d = false;
                    if (nodeProjectChat != null)
                    {
                        bool.TryParse(nodeProjectChat.InnerText, out use2d);
                    }
                    if (nodeProjectChatSerialNumber != null)
                    {
                        idChat = nodeProjectChatSerialNumber.InnerText;
                    }
                    bool bAdded;
                    m_ChatManage.AddControl(nodeViewControlId.InnerText, idChat, false, use2d, true, out bAdded);
                    //得到刚加载的视图
                    CommonControl chat = m_ChatManage.FocusViewControl;
                    if (null == chat)
                    {
                        continue;
                    }
                    // Geometry is restored at the container's current size; the scaling below then
                    // corrects for any size change since the layout was stored.
                    chat.LoadLayOut(nodeChat, m_SplitContainerLayout.Height, m_SplitContainerLayout.Width);
                }
                m_ChatManage.RefreshTreeAndParamUI();
                // Scaling runs only when the stored size is known. A layout stored at 1000 by 600
                // and shown when m_LastWidth is 800 and m_LastHeight is 600 gives scalx 0.8 and
                // scaly 1.
                if (xml_width != 0 && xml_height != 0)
                {
                    float scalx = m_LastWidth / (float)xml_width;
                    float scaly = m_LastHeight / (float)xml_height;
                    SetScaling(scalx, scaly);
                }
                m_ChatManage.EventChangedStyle();
                // Success means at least one control ended up in the container, not merely that
                // the layout was found.
                return m_SplitContainerLayout.Controls.Count > 0;
            }
            return false;
        }

        /// <summary>
        /// 加载指定布局
        /// </summary>
        /// <param name="name"></param>
        /// <returns>返回加载是否成功</returns>
        private bool LoadLayOut(string name)
        {
            //和当前布局名相同则不用转换
            if (m_ViewFormLayOut.GetLayOutName() == name)
            {
                // The layout is already current, so nothing is reloaded and ShowView stops here.
                return true;//加载成功
            }
            //保存当前布局
            m_ViewFormLayOut.SaveViewFormLayout(m_ViewFormLayOut.GetLayOutName());
            // Switching happens only after the outgoing layout has been saved under its name; the
            // result is whatever ForceLoadLayOut reports.
            return ForceLoadLayOut(name);
        }

        /// <summary>
        /// 清空当前布局
        /// </summary>
        public void ClearCurLayOut()
        {
            m_ViewFormLayOut.ClearCurrentLayOut();
        }

        /// <summary>
        /// 保存视图
        /// </summary>
        public XmlElement Save()
        {
            // When no layout name is current, the layout is saved and returned under the recorder
            // name.
            string curLayoutname = m_ViewFormLayOut.GetLayOutName();
            if (string.IsNullOrEmpty(curLayoutname))
            {
                curLayoutname = LAYOUT_RECORDER;
            }
            m_ViewFormLayOut.SaveViewFormLayout(curLayoutname);
            return m_ViewFormLayOut.GetValueByMenuId(curLayoutname);
        }

        /// <summary>
        /// 从节点更新布局并加载当前视图
        /// </summary>
        public void UpdateLayoutToNode(XmlNode parentnode)
        {
            // The flag is set before loading and is not reset anywhere in this class.
            IsLoadLayOut = true;
            m_ViewFormLayOut.UpdateLayoutToNode(parentnode);
            // The layout shown is whatever name the helper reports as current after reading the
            // node.
            ForceLoadLayOut(m_ViewFormLayOut.GetLayOutName());
        }

        /// <summary>
        /// 加载工程视图
        /// </summary>
        public void LoadProjectLayOut()
        {
            // Without an open project, nothing is loaded and the current views stay.
            if (!m_MainController.GetIProject().IsOpenProject())
            {
                return;
            }
            try
            {
                XmlNode nodeTemp = m_MainController.GetIProject().GetProjectLayout();
                if (nodeTemp != null)
                {
                    // The data preview restores its own part of the node at the current container
                    // size. If it reports failure, the default signal is loaded into it.
                    if (!m_ChatManage.GetPreViewControl().GetDataPreview().LoadLayOut(nodeTemp,
                        m_SplitContainerLayout.Height,
                        m_SplitContainerLayout.Width))
                    {
                        m_ChatManage.DataPreViewLoadDefaultSignal();
                    }
                    // A project layout without a ChatManage child leaves the view area empty
                    // rather than keeping the previous panels.
                    XmlNode nodeChatManage = nodeTemp.SelectSingleNode("ChatManage");
                    if (nodeChatManage == null)
                    {
                        m_ChatManage.ClearViewPanel();
                    }
                    else
                    {
                        UpdateLayoutToNode(nodeChatManage);
                    }
                }
                else
                {
                    // With no stored project layout, the views are cleared and the preview gets
                    // its default signal.
                    m_ChatManage.ClearViewPanel();
                    m_ChatManage.DataPreViewLoadDefaultSignal();
                }
                nodeTemp = null;
                // This runs after either branch and ends the load with the manager's own panel
                // check. An exception thrown earlier skips it.
                m_ChatManage.CheckExistPanelAndCreateDefaultView();
            }
            catch (Exception ex)
            {
                // Errors are only logged at debug level; any panels already created stay as they
                // are.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Debug);
            }
        }

        /// <summary>
        /// 保存工程视图
        /// </summary>
        /// <returns></returns>
        public bool SaveProjectLayOut()
        {
            // Returns false only when no project is open.
            if (!m_MainController.GetIProject().IsOpenProject())
            {
                return false;
            }
            try
            {
                XmlElement nodeCommon;
                // Builds a new document with root ProjectLayOut. Its nodeCommon element receives
                // the preview state and the ChatManage element, the same structure
                // LoadProjectLayOut reads back.
                XmlDocument doc = Utility.NewXmlDoc("ProjectLayOut", out nodeCommon);
                //保存实时PRE的状态信息
                ReplaceOnlineSignalInfo replaceOnlineInfo = new ReplaceOnlineSignalInfo();
                // The preview writes its layout at the current container size, together with a
                // fresh ReplaceOnlineSignalInfo.
                m_ChatManage.GetPreViewControl().GetDataPreview().SaveLayOut(nodeCommon,
                    m_SplitContainerLayout.Height,
                    m_SplitContainerLayout.Width,
                    replaceOnlineInfo);
                //保存视图区
                XmlElement tempNode = doc.CreateElement("ChatManage");
                ConvertLayoutToNode(tempNode);
                nodeCommon.AppendChild(tempNode);
                // The document is handed to the project together with the active run.
                m_MainController.GetIProject().SaveProjectLayOut(doc, m_MainController.GetIProject().GetActiveIRun());
                doc = null;
                nodeCommon = null;
            }
            catch (Exception ex)
            {
                // Failures are only logged at debug level.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Debug);
            }
            return true;
        }

        /// <summary>
        /// 显示界面
        /// 1.需要先保存上一个视图，再加载新视图
        /// </summary>
        /// <param name="name"></param>
        public void ShowView(string name)
        {
            // When the helper already shows or can switch to this layout, nothing below runs. The
            // XML files are consulted only when ForceLoadLayOut returns false.
            if (LoadLayOut(name))
            {
                return;
            }
            XmlNode node = null;
            // Analysis mode reads only the default file.
            if (m_IsAnalysis)
            {
                node = m_layoutDocDefault.SelectSingleNode("//item[@ID='" + name + "']");
            }
            else
            {
                // In measurement mode the user file is consulted only the first time this instance
                // shows a name. Later calls skip it, leave node null and use the default item.
                if (!m_DicLayoutUse.ContainsKey(name))
                {
                    node = m_layoutDoc.SelectSingleNode("//item[@ID='" + name + "']");
                    m_DicLayoutUse[name] = true;
                }
                // A user item with no panels counts as missing.
                if (node == null || node.ChildNodes.Count == 0)
                {
                    node = m_layoutDocDefault.SelectSingleNode("//item[@ID='" + name + "']");
                }
            }
            if (node != null)
            {
                AddLayoutPanel(node, name);
            }
            else
            {
                // When neither file has an item, the view area is cleared and the name is saved
                // through AddCustom.
                AddCustom(name);
            }
        }

        /// <summary>
        /// 添加布局面板
        /// </summary>
        /// <param name="node"></param>
        /// <param name="layoutKey"></param>
        private void AddLayoutPanel(XmlNode node, string layoutKey)
        {
            // An item without panels changes nothing, so the current views stay.
            if (node.HasChildNodes == false)
            {
                return;
            }
            m_ChatManage.ClearViewPanel();
            //布局下的节点
            List<SignalInfo> lstDefaultShowSig = GetDefaultLayoutShowSignal(layoutKey);
            // The counters restart so that, for each layout, spectrum panels are matched to
            // signals from their first slot.
            m_nSpectrumRec = 0;
            m_nSpectrum2D = 0;
            foreach (XmlNode nodeTemp in node.ChildNodes)
            {
                string sButtonChatSerialNo = nodeTemp.Attributes["ID"].InnerText;
                XmlNode nodeX = nodeTemp.Attributes["X"];
                XmlNode nodeY = nodeTemp.Attributes["Y"];
                XmlNode nodeW = nodeTemp.Attributes["Width"];
                XmlNode nodeH = nodeTemp.Attributes["Height"];
                float fPosX = 0;
                float fPosY = 0;
                float fW = 0;
                float fH = 0;
                // A value that does not parse stays 0, giving that window a zero position or size.
                float.TryParse(nodeX.Value, out fPosX);
                float.TryParse(nodeY.Value, out fPosY);
                float.TryParse(nodeW.Value, out fW);
                float.TryParse(nodeH.Value, out fH);
                if ("38E3A905-083F-410C-4A3D-78C05AC12343" == sButtonChatSerialNo)
                {
                    //2D 面板不在此加载
                    continue;
                }
                // Spectrum, SAO and SRS panels are created with a preset signal. Every other
                // layout adds the view by serial number with an empty chart ID.
                switch (layoutKey)
                {
                    case ChatLayOut.LAYOUT_SPECTRUM:
                        AddDefaultSpectrum(sButtonChatSerialNo, lstDefaultShowSig);
                        break;
                    case ChatLayOut.LAYOUT_SAO:
                        AddDefaultSao(sButtonChatSerialNo, lstDefaultShowSig);
                        break;
                    case ChatLayOut.LAYOUT_SRS:
                        AddDefaultSRS(sButtonChatSerialNo, lstDefaultShowSig);
                        break;
                    default:
                        m_ChatManage.AddView(sButtonChatSerialNo, "", false, false);
                        break;
                }
                
                //定位到指定视图控件
                CommonControl chatcmnCtrl = m_ChatManage.FocusViewControl;
                // If no control is focused after adding, the panel is skipped without placement.
                if (null == chatcmnCtrl)
                {
                    continue;
                }
                // Stored values are fractions of the container: X 0.5 and Width 0.25 in an 800
                // pixel wide container give Left 400 and Width 200.
                chatcmnCtrl.Left = (int)(m_SplitContainerLayout.Width * fPosX);
                chatcmnCtrl.Top = (int)(m_SplitContainerLayout.Height * fPosY);
                chatcmnCtrl.Width = (int)(m_SplitContainerLayout.Width * fW);
                chatcmnCtrl.Height = (int)(m_SplitContainerLayout.Height * fH);
            }
            //执行到这的都是加载过的布局
            m_ViewFormLayOut.SaveViewFormLayout(layoutKey);
        }

        /// <summary>
        /// 获取默认的布局的所有显示信号信息
        /// </summary>
        /// <returns></returns>
        private List<SignalInfo> GetDefaultLayoutShowSignal(string layoutKey)
        {
            // The result is positional: AddDefaultSpectrum, AddDefaultSao and AddDefaultSRS pick
            // entries by index. Null placeholders keep every slot in place when a signal is not
            // found.
            List<SignalInfo> lstInfo = new List<SignalInfo>();
            List<Signal> lstSig = new List<Signal>();
            string strRunName = "";
            string strRunSerialNumber = "";
            switch (layoutKey)
            {
                case ChatLayOut.LAYOUT_SPECTRUM:
                {
                    List<int> lstSigType = new List<int>();
                    lstSigType.Add(26);
                    // GetSupportSignal returns signals of type 26 and sets the run serial number
                    // and name applied to every entry at the end. Only its first match is used.
                    List<Signal> lst = m_ChatManage.GetSupportSignal(lstSigType, out strRunSerialNumber, out strRunName);
                    if (lst.Count > 0)
                    {
                        Signal cur = lst[0];
                        List<Signal> lstSource = cur.GetSourceSignals();
                        List<Signal> lstConfig = cur.GetDesSignals();
                        // With two or more sources, the first four slots are the source signal of
                        // source 0 whose channel description matches source 0, the same for source
                        // 1, then source 0 and source 1. Fewer sources give four nulls.
                        if (lstSource.Count >= 2)
                        {
                            List<Signal> lstSourceConfig1 = lstSource[0].GetSourceSignals();
                            List<Signal> lstSourceConfig2 = lstSource[1].GetSourceSignals();
                            int nLoop = 0;//防止循环越界
                            bool bFindOK = false;
                            // The search stops at the first match. No match adds null, so the slot
                            // count stays fixed.
                            while (nLoop < lstSourceConfig1.Count)
                            {
                                if (lstSource[0].GetAttri().IsSameChnDes(lstSourceConfig1[nLoop].GetAttri()))
                                {
                                    lstSig.Add(lstSourceConfig1[nLoop]);
                                    bFindOK = true;
                                    break;
                                }
                                ++nLoop;
                            }
                            if (!bFindOK)
                            {
                                lstSig.Add(null);
                            }
                            bFindOK = false;
                            for (int i = 0; i < lstSourceConfig2.Count; i++)
                            {
                                if (lstSource[1].GetAttri().IsSameChnDes(lstSourceConfig2[i].GetAttri()))
                                {
                                    lstSig.Add(lstSourceConfig2[i]);
                                    bFindOK = true;
                                    break;
                                }
                            }
                            if (!bFindOK)
                            {
                                lstSig.Add(null);
                            }
                            lstSig.Add(lstSource[0]);
                            lstSig.Add(lstSource[1]);
                        }
                        else
                        {
                            lstSig.Add(null);
                            lstSig.Add(null);
                            lstSig.Add(null);
                            lstSig.Add(null);
                        }
                        // Slot 4 is the type 26 signal itself, and slot 5 is the first of its
                        // destination signals of type 27, or null. This gives six entries in all.
                        lstSig.Add(cur);
                        lstConfig.RemoveAll(x => x.GetSignalType() != 27);
                        if (lstConfig.Count > 0)
                        {
                            lstSig.Add(lstConfig[0]);
                        }
                        else
                        {
                            lstSig.Add(null);
                        }
                    }
                }
                    break;
                case ChatLayOut.LAYOUT_SAO:
                {
                    List<int> lstSigType = new List<int>();
                    lstSigType.Add(34);
                    // For type 34 the list becomes: the first source of type 1 or null, then the
                    // found signal, then the first source of type 18 or null.
                    List<Signal> lst = m_ChatManage.GetSupportSignal(lstSigType, out strRunSerialNumber, out strRunName);
                    if (lst.Count > 0)
                    {
                        Signal cur = lst[0];
                        List<Signal> lstSource = cur.GetSourceSignals();
                        lst[0].GetDesSignals();
                        Signal objSAOConfig = null;
                        for (int i = 0; i < lstSource.Count; i++)
                        {
                            // The type 18 source is picked before the filter below, which keeps
                            // only type 1 sources.
                            if (lstSource[i].GetSignalType() == 18)
                            {
                                objSAOConfig = lstSource[i];
                                break;
                            }
                        }
                        lstSource.RemoveAll(x => x.GetSignalType() != 1);
                        if (lstSource.Count > 0)
                        {
                            lstSig.Add(lstSource[0]);
                        }
                        else
                        {
                            lstSig.Add(null);
                        }
                        lstSig.Add(lst[0]);
                        if (objSAOConfig != null)
                        {
                            lstSig.Add(objSAOConfig);
                        }
                        else
                        {
                            lstSig.Add(null);
                        }
                    }
                }
                    break;
                case ChatLayOut.LAYOUT_SRS:
                {
                    List<int> lstSigType = new List<int>();
                    lstSigType.Add(45);
                    lstSigType.Add(46);
                    lstSigType.Add(47);
                    lstSigType.Add(48);
                    lstSigType.Add(49);
                    List<Signal> lst = m_ChatManage.GetSupportSignal(lstSigType, out strRunSerialNumber, out strRunName);
                    if (lst.Count > 0)
                    {
                        // SRS accepts types 45 to 49 but prefers a type 49 signal; if there is
                        // none, the first match is used.
                        bool bFindIni = false;
                        Signal cur = null;
                        for (int i = 0; i < lst.Count; i++)
                        {
                            if (lst[i].GetSignalType() == 49)
                            {
                                cur = lst[i];
                                bFindIni = true;
                                break;
                            }
                        }
                        if (!bFindIni)
                        {
                            cur = lst[0];
                        }
                        // The list is then the chosen signal's first source or null, followed by
                        // the chosen signal.
                        List<Signal> lstSource = cur.GetSourceSignals();
                        cur.GetDesSignals();
                        if (lstSource.Count > 0)
                        {
                            lstSig.Add(lstSource[0]);
                        }
                        else
                        {
                            lstSig.Add(null);
                        }
                        lstSig.Add(cur);
                    }
                }
                    break;
                default:
                    break;
            }

            //转换成SignalInfo
            for (int i = 0; i < lstSig.Count; i++)
            {
                if (lstSig.Count == 0)
                {
                    lstInfo.Add(null);
                    continue;
                }
                // Each entry, null placeholders included, is wrapped in a SignalInfo and stamped
                // with the run found above. A layout key with no case, or with no matching signal,
                // gives an empty list.
                SignalInfo sig = new SignalInfo(lstSig[i]);
                sig.RunName = strRunName;
                sig.RunSerialNumber = strRunSerialNumber;
                lstInfo.Add(sig);
            }

            return lstInfo;
        }

        /// <summary>
        /// 添加自定义面板
        /// </summary>
        private void AddCustom(string name)
        {
            // Clears the view area, then stretches the focused control, if there is one, to fill
            // the container before saving the layout under this name.
            m_ChatManage.ClearViewPanel();
            //填充
            if (m_ChatManage.FocusViewControl != null)
            {
                m_ChatManage.FocusViewControl.Width = m_SplitContainerLayout.Width;
                m_ChatManage.FocusViewControl.Height = m_SplitContainerLayout.Height;
            }
            m_ViewFormLayOut.SaveViewFormLayout(name);
        }
        /// <summary>
        /// 添加默认的sao曲线窗口
        /// </summary>
        /// <param name="chatSerialNo"></param>
        /// <param name="lstShowSignal"></param>
        /// <returns></returns>
        private bool AddDefaultSao(string chatSerialNo, List<SignalInfo> lstShowSignal)
        {
            List<SignalInfo> lstLoadSignalInfo;
            // If the manager cannot create the control, nothing is shown and false is returned.
            // AddLayoutPanel does not check this result.
            if (!m_ChatManage.CreateControl(chatSerialNo, out lstLoadSignalInfo))
            {
                return false;
            }
            SignalInfo curShowSignInfo = null;
            try
            {
                // The three serial numbers take slots 0, 1 and 2 of the SAO list. Any other panel
                // shows the first signal its control was created with.
                switch (chatSerialNo)
                {
                    case "68A2CEEA-53C9-41AF-A4D7-B661A92C8424":
                        if (lstShowSignal.Count > 0)
                        {
                            curShowSignInfo = lstShowSignal[0];
                        }
                        break;
                    case "85C950BE-936A-436B-A267-351613C422ED":
                        if (lstShowSignal.Count > 1)
                        {
                            curShowSignInfo = lstShowSignal[1];
                        }
                        break;
                    case "02F83D6A-EA48-41CB-8276-3DC072F61581":
                        if (lstShowSignal.Count > 2)
                        {
                            curShowSignInfo = lstShowSignal[2];
                        }
                        break;
                    default:
                        if (lstLoadSignalInfo.Count > 0)
                        {
                            curShowSignInfo = lstLoadSignalInfo[0];
                        }
                        break;
                }
            }
            catch
            {

            }
            // An exception while picking leaves the signal null. The focused view is still passed
            // to AnalogClick with whatever was picked.
            m_ChatManage.AnalogClick(m_ChatManage.FocusViewControl, curShowSignInfo, null, false, "");
            return true;
        }

        /// <summary>
        /// 添加默认的SRS
        /// </summary>
        /// <param name="chatSerialNo"></param>
        /// <param name="lstShowSignal"></param>
        /// <returns></returns>
        private bool AddDefaultSRS(string chatSerialNo, List<SignalInfo> lstShowSignal)
        {
            List<SignalInfo> lstLoadSignalInfo;
            if (!m_ChatManage.CreateControl(chatSerialNo, out lstLoadSignalInfo))
            {
                return false;
            }
            SignalInfo curShowSignInfo = null;
            try
            {
                // The two serial numbers take slots 0 and 1 of the SRS list: the first source and
                // the chosen signal. Any other panel shows the first signal its control was
                // created with.
                switch (chatSerialNo)
                {
                    case "68A2CEEA-53C9-41AF-A4D7-B661A92C8424":
                        if (lstShowSignal.Count > 0)
                        {
                            curShowSignInfo = lstShowSignal[0];
                        }
                        break;
                    case "85C950BE-936A-436B-A267-351613C422ED":
                        if (lstShowSignal.Count > 1)
                        {
                            curShowSignInfo = lstShowSignal[1];
                        }
                        break;
                    default:
                        if (lstLoadSignalInfo.Count > 0)
                        {
                            curShowSignInfo = lstLoadSignalInfo[0];
                        }
                        break;
                }
            }
            catch
            {

            }
            // As in AddDefaultSao, the focused view is passed on even when no signal was picked.
            m_ChatManage.AnalogClick(m_ChatManage.FocusViewControl, curShowSignInfo, null, false, "");
            return true;
        }

        /// <summary>
        /// 添加默认的频谱窗口
        /// </summary>
        /// <param name="chatSerialNo"></param>
        /// <param name="lstShowSignal"></param>
        /// <returns></returns>
        private bool AddDefaultSpectrum(string chatSerialNo, List<SignalInfo> lstShowSignal)
        {
            List<SignalInfo> lstLoadSignalInfo;
            if (!m_ChatManage.CreateControl(chatSerialNo, out lstLoadSignalInfo))
            {
                return false;
            }
            SignalInfo curShowSignInfo = null;
            try
            {
                switch (chatSerialNo)
                {
                    case "68A2CEEA-53C9-41AF-A4D7-B661A92C8424":
                        // Panels with this serial number alternate between slots 0 and 1: the
                        // first gets 0, the second 1 and the third 0 again, as m_nSpectrumRec
                        // counts them within one layout.
                        int nIndex = m_nSpectrumRec % 2;
                        m_nSpectrumRec++;
                        // A shorter list, such as the empty one returned when no type 26 signal
                        // exists, leaves the signal null.
                        if (lstShowSignal.Count > nIndex)
                        {
                            curShowSignInfo = lstShowSignal[nIndex];
                        }
                        break;
                    case "85C950BE-936A-436B-A267-351613C422ED":
                        // Panels with this serial number cycle through slots 2 to 5: with
                        // m_nSpectrum2D at 0, 1, 2, 3 and 4, the slots are 2, 3, 4, 5 and 2.
                        int nIndex1 = m_nSpectrum2D % 4 + 2;
                        m_nSpectrum2D++;
                        if (lstShowSignal.Count > nIndex1)
                        {
                            curShowSignInfo = lstShowSignal[nIndex1];
                        }
                        break;
                    default:
                        if (lstLoadSignalInfo.Count > 0)
                        {
                            curShowSignInfo = lstLoadSignalInfo[0];
                        }
                        break;
                }
            }
            catch
            {

            }
            m_ChatManage.AnalogClick(m_ChatManage.FocusViewControl, curShowSignInfo, null, false, "");
            return true;
        }

        /// <summary>
        /// 缩放场景里所有窗口
        /// </summary>
        /// <param name="kx">X方向缩放系数</param>
        /// <param name="ky">Y方向缩放系数</param>
        private void SetScaling(float kx, float ky)
        {
            // Every child of the container is cast to CommonControl and scaled by the same two
            // factors.
            foreach (CommonControl item in m_SplitContainerLayout.Controls)
            {
                SetScaling(item, kx, ky);
            }
        }

        /// <summary>
        /// 缩放该窗口相关的数据
        /// </summary>
        /// <param name="item"></param>
        /// <param name="kx">X方向缩放系数</param>
        /// <param name="ky">Y方向缩放系数</param>
        private void SetScaling(CommonControl item, float kx, float ky)
        {
            if (item == null) return;
            // Position and size are each multiplied by their factor, passed through ExtFun.Round
            // with 0 digits and cast to int. With kx 0.8, a window 250 wide becomes 200.
            item.Left = (int)ObdeVio.ExtFun.Round(kx * item.Left, 0);
            item.Top = (int)ObdeVio.ExtFun.Round(ky * item.Top, 0);
            item.Size = new Size((int)ObdeVio.ExtFun.Round(kx * item.Width, 0), (int)ObdeVio.ExtFun.Round(ky * item.Height, 0));
            return;
        }
    }
}
