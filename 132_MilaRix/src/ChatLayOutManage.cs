/*
 * Builds and restores the arrangement of chart controls inside one host panel and on other
 * screens, working through a MultiChatManage that creates the controls and a ChartLayOut that
 * stores layouts by name. SetParam must run first: it keeps the chart manager and loads two XML
 * layout documents. SetPanel must run before any layout is loaded, because loading sizes controls
 * against the panel. Layouts are restored either from saved "Panel" nodes (LoadLayOut,
 * ForceLoadLayOut, project layouts) or from built-in "item" templates that hold fractional
 * positions (ShowView). For some layout keys, the built-in path also chooses a default signal for
 * each new chart. After SetPanel, each resize of the panel rescales every child control by the
 * ratio of the new size to the old.
 */
using Algorithm;
using Common;
using ObdeVio;
using Display;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ViewControl;

namespace MilaRix
{
    /// <summary>
    /// None of the references below are set at construction. SetParam and SetPanel must both have
    /// run before any load, show or save method, since those methods use m_ChatManage,
    /// m_MainController and m_SplitContainerLayout without null checks.
    /// </summary>
    public class ChatLayOutManage
    {
        /// <summary>
        /// Built-in layout keys. ShowView matches them against the ID attribute of "item" nodes,
        /// and the switch statements in AddSystemCustomLayoutPanel and GetDefaultLayoutShowSignal
        /// compare against these exact strings, so changing a value changes which template and
        /// which signal selection applies.
        /// </summary>
        public const String LAYOUT_RECORDER = "recorder";
        public const String LAYOUT_FFT = "fft";
        public const String LAYOUT_SPECTRUM = "spectrum";
        public const String LAYOUT_SAO = "SaoFreq";  //冲击保护     
        public const String LAYOUT_SRS = "SRS"; //冲击谱
        public const String LAYOUT_2D = "2D";
        public const String LAYOUT_DIGITAL_FUNC = "LayoutDigitalFunc";  //数字功能
        public const String LAYOUT_SHOCKCOIEF_FUNC = "LayoutShockCoiefFunc";//冲击系数法功能
        public const String LAYOUT_CABLE_FUNC = "LayoutCableFunc"; //炸线
        public const String LAYOUT_MODEL_FUNC = "LayoutModelFunc"; //模态
        public const String LAYOUT_STATIC_FUNC = "LayoutStaticFunc"; //静力
        public const String LAYOUT_MTS_FUNC = "LayoutMTSFunc"; //MTS

        /// <summary>
        /// Returns a new list on each call, holding all twelve built-in keys in declaration order,
        /// so callers may change it without affecting the constants.
        /// </summary>
        public static List<String> GetInsideLayout()
        {
            List<String> lst = new List<String>();
            lst.Add(LAYOUT_RECORDER);
            lst.Add(LAYOUT_FFT);
            lst.Add(LAYOUT_SPECTRUM);
            lst.Add(LAYOUT_SAO);
            lst.Add(LAYOUT_SRS);
            lst.Add(LAYOUT_2D);
            lst.Add(LAYOUT_DIGITAL_FUNC);
            lst.Add(LAYOUT_SHOCKCOIEF_FUNC);
            lst.Add(LAYOUT_CABLE_FUNC);
            lst.Add(LAYOUT_MODEL_FUNC);
            lst.Add(LAYOUT_STATIC_FUNC);
            lst.Add(LAYOUT_MTS_FUNC);
            return lst;
        }

        /// <summary>
        /// Set to true by every load entry point (ForceLoadLayOut, LoadLayOut(string),
        /// UpdateLayoutToNode, LoadProjectLayOut, ShowView); nothing in this class sets it back to
        /// false.
        /// </summary>
        public bool IsLoadLayOut { get; set; }

        /// <summary>
        /// Holds the current layout name and its saved form. SetParam and SetPanel give it the same
        /// control list and panel that this class uses, so both act on the same controls.
        /// </summary>
        public ChartLayOut m_ViewFormLayOut = new ChartLayOut();

        /// <summary>
        /// When true, ShowView reads built-in templates only from the default document and never
        /// from the measure document.
        /// </summary>
        private bool m_IsAnalysis = false;
        /// <summary>
        /// Loaded from the measure layout file; if that load fails, it holds the default file's
        /// content instead.
        /// </summary>
        private XmlDocument m_layoutDoc = new XmlDocument();
        /// <summary>
        /// Always loaded from the default layout file; ShowView uses it as the fallback template
        /// source.
        /// </summary>
        private XmlDocument m_layoutDocDefault = new XmlDocument();
        /// <summary>
        /// Host panel: its client size is the reference for fractional coordinates and the upper
        /// bound on control size when rescaling.
        /// </summary>
        Control m_SplitContainerLayout = null;
        /// <summary>
        /// The same list object as the chart manager's m_Controls, so controls created through
        /// m_ChatManage show up here without copying.
        /// </summary>
        List<IOrientation> m_AllControls = null;

        MultiChatManage m_ChatManage = null;

        IMainController m_MainController = null;//系统界面控制
        /// <summary>
        /// Stores the collaborators and then loads the layout documents. A failure at any step
        /// (clearing read-only, missing file, malformed XML) is logged, not thrown. If both loads
        /// fail, the documents stay empty, their lookups return null, and ShowView falls through to
        /// AddCustom.
        /// </summary>
        public void SetParam(IMainController main, MultiChatManage chatmange, bool bAnalysis)
        {
            m_MainController = main;
            m_ChatManage = chatmange;
            m_IsAnalysis = bAnalysis;
            m_AllControls = chatmange.m_Controls;
            m_ViewFormLayOut.m_AllControls = chatmange.m_Controls;
            // Tracks whether the measure file loaded, so that the second block can replace its
            // content with the default file.
            bool bAnalyseSuccess = true;
            try
            {
                ObdeVio.Utility.RemoveFileReadOnlyProp(ValteRio.LayoutFilePath_Measure);
                m_layoutDoc.Load(ValteRio.LayoutFilePath_Measure);
            }
            catch (Exception e)
            {
                bAnalyseSuccess = false;
                ObdeVio.Utility.WriteLog("Init -> LoadMeasureLayOut Error" + "\t" + e.Message + "\r\n" + e.StackTrace, Utility.LogLevel.Error);
            }

            try
            {
                ObdeVio.Utility.RemoveFileReadOnlyProp(ValteRio.LayoutFilePath);
                m_layoutDocDefault.Load(ValteRio.LayoutFilePath);
                // The measure document is refilled from the default file only when the measure
                // load failed, so both documents then hold the same templates.
                if (bAnalyseSuccess == false)
                {
                    m_layoutDoc.Load(ValteRio.LayoutFilePath);
                }
            }
            catch (Exception e)
            {
                ObdeVio.Utility.WriteLog("Init -> LoadDefaultLayOut Error" + "\t" + e.Message + "\r\n" + e.StackTrace, Utility.LogLevel.Error);
            }
        }
        /// <summary>
        /// Subscribes to Resize on each call and records the current size, which becomes the base
        /// for the first scaling ratio in splitContainerLayout_Resize.
        /// </summary>
        public void SetPanel(Control panel)
        {
            m_SplitContainerLayout = panel;
            m_ViewFormLayOut.m_SplitContainerLayout = panel;
            m_SplitContainerLayout.Resize += splitContainerLayout_Resize;
            m_LastWidth = m_SplitContainerLayout.Width;
            m_LastHeight = m_SplitContainerLayout.Height;
        }
        /// <summary>
        /// Names whose template has already been looked up in the measure document. After the first
        /// ShowView of a name in measurement mode, later calls skip the measure document and go
        /// straight to the default one.
        /// </summary>
        Dictionary<string, bool> m_DicLayoutUse = new Dictionary<string, bool>();
        /// <summary>
        /// Panel size at the last rescale; each new ratio is computed against it.
        /// </summary>
        int m_LastWidth, m_LastHeight;
        /// <summary>
        /// Rescales all children by the same ratio the panel grew or shrank. Example: 800x600 to
        /// 1000x600 gives kx=1.25 and ky=1, so a control at Left 80 with Width 400 becomes Left 100
        /// with Width 500.
        /// </summary>
        void splitContainerLayout_Resize(object sender, EventArgs e)
        {
            Int32 new_panelWidth = m_SplitContainerLayout.Width;
            Int32 new_panelHeight = m_SplitContainerLayout.Height;
            // A zero dimension, such as a minimized window, is ignored and the last nonzero size
            // is kept. Restoring then scales back against that size instead of dividing by zero.
            if (new_panelHeight == 0 || new_panelWidth == 0)
            {
                return;
            }
            // The stored size is updated only inside this block, so if SetPanel recorded a zero
            // dimension, this condition stays false and no scaling takes place.
            if (m_LastWidth != 0 && m_LastHeight != 0)
            {
                float kx = new_panelWidth / (float)m_LastWidth;
                float ky = new_panelHeight / (float)m_LastHeight;
                // The base is updated before scaling so that the next resize measures its ratio
                // from this size, not from the original one.
                m_LastWidth = m_SplitContainerLayout.Width;
                m_LastHeight = m_SplitContainerLayout.Height;
                SetScaling(kx, ky);
            }
        }

        /// <summary>
        /// Writes the four fractions (index 0 Left, 1 Top, 2 Width, 3 Height) and the screen index
        /// under the attribute names LoadLayOut reads back. The array must have at least four
        /// elements. Values are written with the current culture's number format.
        /// </summary>
        public static void SavePercentScreenIndexAttri(XmlElement panelnode, float[] panelRectangle, int screenIndex)
        {
            XmlAttribute xml_attribute1 = panelnode.OwnerDocument.CreateAttribute("Left");
            xml_attribute1.Value = panelRectangle[0].ToString();

            XmlAttribute xml_attribute2 = panelnode.OwnerDocument.CreateAttribute("Top");
            xml_attribute2.Value = panelRectangle[1].ToString();

            XmlAttribute xml_attribute3 = panelnode.OwnerDocument.CreateAttribute("Width");
            xml_attribute3.Value = panelRectangle[2].ToString();

            XmlAttribute xml_attribute4 = panelnode.OwnerDocument.CreateAttribute("Height");
            xml_attribute4.Value = panelRectangle[3].ToString();

            XmlAttribute xml_attribute5 = panelnode.OwnerDocument.CreateAttribute("ScreenIndex"); //屏幕索引
            xml_attribute5.Value = screenIndex.ToString();

            panelnode.Attributes.Append(xml_attribute1);
            panelnode.Attributes.Append(xml_attribute2);
            panelnode.Attributes.Append(xml_attribute3);
            panelnode.Attributes.Append(xml_attribute4);
            panelnode.Attributes.Append(xml_attribute5);
        }
        /// <summary>
        /// ChildIndex records the control's z-order position in the panel; LoadLayOut restores it
        /// with SetChildIndex after all controls exist.
        /// </summary>
        public static void SaveChildIndexAttri(XmlElement panelnode, int childIndex)
        {
            XmlAttribute xml_attribute6 = panelnode.OwnerDocument.CreateAttribute("ChildIndex");//Panel子控件索引
            xml_attribute6.Value = childIndex.ToString();

            panelnode.Attributes.Append(xml_attribute6);
        }


        ///获取当前布局文件名
        public string GetCurrentLayout()
        {
            return m_ViewFormLayOut.GetLayOutName();
        }

        // 将当前布局信息转换到XmlNode节点里
        public void ConvertLayoutToNode(XmlElement parentnode)
        {
            m_ViewFormLayOut.ConvertLayoutToNode(parentnode);
        }

        // 通过名称设置当前布局名
        public void SetLayOut(string name, XmlElement node)
        {
            m_ViewFormLayOut.SetValueByName(name, node);
        }

        #region 加载布局文件

        // 加载布局文件
        // 在对View布局窗口进行刷新时 或者 当View布局窗口初始化时
        public bool LoadLayOut(List<XmlNode> lstpanelnode, bool isForcePut, bool isPutInScreen)
        {
            m_ChatManage.ClearViewPanel();
            List<int> lstChildIndex = new List<int>();
            // 加载布局到窗体上
            for (int i = 0; i < lstpanelnode.Count; i++)
            {
                XmlNode panelnode = lstpanelnode[i];

                if (panelnode.Name != "Panel")
                {
                    continue;
                }

                XmlNode chatSerIDNode = panelnode.Attributes.GetNamedItem("ViewControlID");
                if (chatSerIDNode == null)
                {
                    continue;
                }

                XmlNode isProjectChatNode = panelnode.Attributes.GetNamedItem("ProjectChat");
                XmlNode chatprojectSerIDNode = panelnode.Attributes.GetNamedItem("ProjectChatSerialNumber");
                XmlNode isMultiNode = panelnode.Attributes.GetNamedItem("MultiScreen");
                XmlNode leftNode = panelnode.Attributes.GetNamedItem("Left");
                XmlNode topNode = panelnode.Attributes.GetNamedItem("Top");
                XmlNode widthNode = panelnode.Attributes.GetNamedItem("Width");
                XmlNode heightNode = panelnode.Attributes.GetNamedItem("Height");
                XmlNode screenIndexNode = panelnode.Attributes.GetNamedItem("ScreenIndex"); //屏幕索引
                XmlNode childIndexNode = panelnode.Attributes.GetNamedItem("ChildIndex");
                if (chatSerIDNode != null)
                {
                    bool isProjectChat = false;
                    if (isProjectChatNode != null)
                    {
                        bool.TryParse(isProjectChatNode.InnerText, out isProjectChat);
                    }

                    string chatprojectSerID = "";
                    if (chatprojectSerIDNode != null)
                    {
                        chatprojectSerID = chatprojectSerIDNode.InnerText;
                    }

                    bool isMulti = false;
                    // With isForcePut, the caller's isPutInScreen overrides each node's
                    // MultiScreen attribute, so every panel goes either into separate windows or
                    // into the host panel.
                    if (isForcePut)
                    {
                        isMulti = isPutInScreen;
                    }
                    else if (isMultiNode != null)
                    {
                        bool.TryParse(isMultiNode.InnerText, out isMulti);
                    }

                    float left = 0;
                    if (leftNode != null)
                    {
                        left = leftNode.InnerText.ToFloat();
                    }

                    float top = 0;
                    if (topNode != null)
                    {
                        top = topNode.InnerText.ToFloat();
                    }
                    float width = 0;
                    if (widthNode != null)
                    {
                        width = widthNode.InnerText.ToFloat();
                    }
                    float height = 0;
                    if (heightNode != null)
                    {
                        height = heightNode.InnerText.ToFloat();
                    }
                    int screenIndex = 0;
                    if (screenIndexNode != null)
                    {
                        screenIndex = screenIndexNode.InnerText.ToInt();
                    }

                    int childIndex = 0;
                    if (childIndexNode != null)
                    {
                        childIndex = childIndexNode.InnerText.ToInt();
                    }

                    // One entry per accepted Panel node, in node order. The reorder loop below
                    // pairs these entries with m_AllControls by position, and controls past the
                    // end of this list get index 0.
                    lstChildIndex.Add(childIndex);

                    bool isAddView = false;
                    // The control configured below is whatever FocusViewControl holds after this
                    // call; no reference is returned here.
                    m_ChatManage.AddControl(chatSerIDNode.InnerText, chatprojectSerID, false, isMulti, isProjectChat, true, out isAddView);
                    CommonControl commonControl = m_ChatManage.FocusViewControl;
                    if (commonControl != null)
                    {
                        // A control in a separate window loads with a 0x0 reference size and is
                        // then placed in screen coordinates from the stored fractions. A control
                        // in the panel loads against the panel size, passed as height then width.
                        if (isMulti)
                        {
                            commonControl.LoadLayOut(panelnode, 0, 0);
                            SetCommonControlLocation_OtherScreen(false, commonControl, screenIndex, left, top, width, height);
                        }
                        else
                        {
                            commonControl.LoadLayOut(panelnode, m_SplitContainerLayout.Height, m_SplitContainerLayout.Width);//加载布局
                        }
                    }
                }
            }

            m_ChatManage.RefreshTreeAndParamUI();

            // 调整界面顺序
            m_ChatManage.EventChangedStyle();
            // The z-order is reapplied only after every control exists, because SetChildIndex
            // positions depend on the full set of children.
            for (int i = 0; i < m_AllControls.Count; i++)
            {
                CommonControl chart = m_AllControls[i] as CommonControl;
                int childIndex = 0;
                if (lstChildIndex.Count > i)
                {
                    childIndex = lstChildIndex[i];
                }

                // Controls shown in separate windows are not children of the panel, so they are
                // skipped.
                if (m_SplitContainerLayout.Controls.Contains(chart))
                {
                    m_SplitContainerLayout.Controls.SetChildIndex(chart, childIndex);
                }
            }

            if (m_AllControls.Count > 0)
            {
                return true;
            }
            return false;
        }

        ///强制加载布局文件
        public bool ForceLoadLayOut(string name)
        {
            IsLoadLayOut = true;

            XmlNodeList lstpanelnode;
            int panelWidth;
            int panelHeight;

            if (!m_ViewFormLayOut.ForceLoadLayOut(name, out lstpanelnode, out panelWidth, out panelHeight))
            {
                return false;
            }

            List<XmlNode> lst = new List<XmlNode>();
            // Copies the XmlNodeList into a List because LoadLayOut takes a List.
            for (int i = 0; i < lstpanelnode.Count; i++)
            {
                lst.Add(lstpanelnode[i]);
            }

            return LoadLayOut(lst, false, false);
        }

        ///加载布局文件
        bool LoadLayOut(string name)
        {
            IsLoadLayOut = true;
            if (m_ViewFormLayOut.GetLayOutName() == name)
            {
                return true;
            }

            // 保存之前的布局文件
            m_ViewFormLayOut.SaveViewFormLayout(m_ViewFormLayOut.GetLayOutName(), null, true);
          

            // 根据名称参数 加载新的布局文件
            return ForceLoadLayOut(name);
        }

        #endregion

        ///清空当前布局  
        public void ClearCurLayOut()
        {
            m_ViewFormLayOut.ClearCurrentLayOut();
        }


        ///保存当前布局到文件
        public XmlElement Save(ReplaceOnlineSignalInfo info)
        {
            String strName = m_ViewFormLayOut.GetLayOutName();
            if (String.IsNullOrEmpty(strName))
            {
                strName = LAYOUT_RECORDER;
            }
            return m_ViewFormLayOut.SaveViewFormLayout(strName, info, false);
        }

        #region 工程布局

        //当工程选择工程布局 入口
        ///加载工程布局
        public void UpdateLayoutToNode(XmlNode parentnode)
        {
            IsLoadLayOut = true;
            m_ViewFormLayOut.UpdateLayoutToNode(parentnode);
            ForceLoadLayOut(m_ViewFormLayOut.GetLayOutName());//根据之前选择布局 重新加载当前布局
        }
        ///加载工程布局
        public void LoadProjectLayOut()
        {
            IsLoadLayOut = true;
            if (!m_MainController.GetIProject().IsOpenProject())
            {
                return;
            }

            m_ChatManage.ClearViewPanel();
            try
            {
                XmlNode projectLayoutNode = m_MainController.GetIProject().GetProjectLayout();
                if (projectLayoutNode == null)
                {
                    m_ChatManage.DataPreViewLoadDefaultSignal();//打开工程 打开数据预览
                }
                else
                {
                    if (!m_ChatManage.GetPreViewControl().GetDataPreview().LoadLayOut(projectLayoutNode, m_SplitContainerLayout.Height, m_SplitContainerLayout.Width))
                    {
                        m_ChatManage.DataPreViewLoadDefaultSignal();//打开工程 打开数据预览
                    }

                    // The "ChatManage" child is the element SaveProjectLayOut writes from
                    // ConvertLayoutToNode.
                    XmlNode xmlchat = projectLayoutNode.SelectSingleNode("ChatManage");
                    if (xmlchat != null)
                    {
                        UpdateLayoutToNode(xmlchat);
                    }
                }
                projectLayoutNode = null;
                m_ChatManage.CheckExistPanelAndCreateDefaultView();
            }
            catch (Exception xmlException)
            {
                Utility.WriteLog(xmlException.Message + xmlException.StackTrace, Utility.LogLevel.Error);
            }
        }

        ///保存工程布局
        public bool SaveProjectLayOut(IRun iRun)
        {
            if (iRun == null)
            {
                return false;
            }
            if (!m_MainController.GetIProject().IsOpenProject())
            {
                return false;
            }

            try
            {
                XmlElement projectLayOut;
                XmlDocument xmldoc = Utility.NewXmlDoc("ProjectLayOut", out projectLayOut);

                ReplaceOnlineSignalInfo tmpReplaceInfo = new ReplaceOnlineSignalInfo();
                m_ChatManage.GetPreViewControl().GetDataPreview().SaveLayOut(projectLayOut, m_SplitContainerLayout.Height, m_SplitContainerLayout.Width, tmpReplaceInfo);

                XmlElement xmlChat = projectLayOut.OwnerDocument.CreateElement("ChatManage");
                ConvertLayoutToNode(xmlChat);

                projectLayOut.AppendChild(xmlChat);
                m_MainController.GetIProject().SaveProjectLayOut(xmldoc, iRun);
                projectLayOut = null;
                xmldoc = null;
            }
            catch (Exception xmlException)
            {
              Utility.WriteLog(xmlException.Message + xmlException.StackTrace, Utility.LogLevel.Error);
            }

            return true;
        }

        #endregion

        #region 显示布局

        ///显示界面  动态加载布局
        public void ShowView(String name)
        {
            IsLoadLayOut = true;
            if (LoadLayOut(name))
            {
                return;
            }

            //自定义布局
            XmlNode node = null;
            bool bsuccess = false;
            if (m_IsAnalysis)
            {
                node = m_layoutDocDefault.SelectSingleNode("//item[@ID='" + name + "']");
            }
            else
            {
                // In measurement mode the measure document is consulted only on the first show of
                // each name. A second ShowView("fft") therefore leaves node null here and reads
                // the default document.
                if (!m_DicLayoutUse.ContainsKey(name))
                {
                    node = m_layoutDoc.SelectSingleNode("//item[@ID='" + name + "']");
                    m_DicLayoutUse[name] = true;
                }
                // A template node without children is treated as absent, so the default document's
                // version is used instead.
                if (node == null || node.ChildNodes.Count == 0)
                {
                    node = m_layoutDocDefault.SelectSingleNode("//item[@ID='" + name + "']");
                }
            }
            // Once a node is found, AddCustom is skipped even if AddSystemCustomLayoutPanel
            // returns early because the node has no children.
            if (node != null)
            {
                AddSystemCustomLayoutPanel(node, name);
                bsuccess = true;
                node = null;
            }

            if (!bsuccess)//自定义布局
            {
                AddCustom(name);
                return;
            }
        }

        /// <summary>
        /// Builds a layout from a template: each child needs ID, X, Y, Width and Height attributes,
        /// where the four coordinates are fractions of the panel. ScreenIndex and PrjID are
        /// optional. A missing required attribute throws a NullReferenceException. At the end the
        /// result is saved under layoutKey, so the next LoadLayOut of that name restores it
        /// directly.
        /// </summary>
        void AddSystemCustomLayoutPanel(XmlNode node, String layoutKey)
        {
            if (!node.HasChildNodes)
            {
                return;
            }
            m_ChatManage.ClearViewPanel();

            int index = 0;
            List<SignalInfo> lstShowSignal = GetDefaultLayoutShowSignal(layoutKey);

            // The spectrum counters restart for each build, so the first matching chart of each
            // kind again receives the first signal in its sequence.
            m_nSpectrumRec = 0;//索引重置 
            m_nSpectrum2D = 0;//索引重置
            foreach (XmlNode itemxnlNode in node.ChildNodes)
            {
                string chatSerialNo = itemxnlNode.Attributes["ID"].Value;
                float left, top, width, height;
                // An unparsable value leaves the coordinate at 0. Parsing follows the current
                // culture, the same one used when the values are written.
                float.TryParse(itemxnlNode.Attributes["X"].Value, out left);
                float.TryParse(itemxnlNode.Attributes["Y"].Value, out top);
                float.TryParse(itemxnlNode.Attributes["Width"].Value, out width);
                float.TryParse(itemxnlNode.Attributes["Height"].Value, out height);

                int screenIndex = 0;
                if (itemxnlNode.Attributes["ScreenIndex"] != null)
                {
                    int.TryParse(itemxnlNode.Attributes["ScreenIndex"].Value, out screenIndex);
                }

                bool isClass = false;
                string projectSerNo = "";
                // A PrjID attribute marks the chart as project-bound and supplies the project
                // serial number passed to AddView.
                XmlNode xmlPrjSerID = itemxnlNode.Attributes.GetNamedItem("PrjID");
                if (xmlPrjSerID != null)
                {
                    projectSerNo = xmlPrjSerID.InnerText;
                    isClass = true;
                }

                if (chatSerialNo == "38E3A905-083F-410C-4A3D-78C05AC12343")
                {
                    continue; //数据预览界面不加载
                }

                // Only the spectrum, SAO, SRS and digital-function keys create charts with
                // preselected signals; every other key creates plain views through AddView.
                switch (layoutKey)
                {
                    case LAYOUT_SPECTRUM: AddDefaultSpectrum(chatSerialNo, lstShowSignal); break;
                    case LAYOUT_SAO: AddDefaultSao(chatSerialNo, lstShowSignal); break;
                    case LAYOUT_SRS: AddDefaultSRS(chatSerialNo, lstShowSignal); break;
                    case LAYOUT_DIGITAL_FUNC://响应导纳
                        AddDefaultStatic(chatSerialNo, lstShowSignal);
                        break;
                    default:
                        m_ChatManage.AddView(chatSerialNo, projectSerNo, m_ChatManage.IsPutChartInWindow, false, isClass, false);
                        break;
                }

                // Example for a panel chart: a 1000x600 panel with X=0.5, Y=0, Width=0.5,
                // Height=0.5 gives Left 500, Top 0, Width 500, Height 300. The fractions are
                // truncated to whole pixels.
                CommonControl commonControl = m_ChatManage.FocusViewControl;
                if (commonControl != null)
                {
                    if (commonControl.IsOtherScreen)
                    {
                        SetCommonControlLocation_OtherScreen(true, commonControl, screenIndex, left, top, width, height);
                    }
                    else
                    {
                        commonControl.Left = (int)(m_SplitContainerLayout.Width * left);
                        commonControl.Top = (int)(m_SplitContainerLayout.Height * top);
                        commonControl.Width = (int)(m_SplitContainerLayout.Width * width);
                        commonControl.Height = (int)(m_SplitContainerLayout.Height * height);
                    }
                }

                index++;
            }
            m_ViewFormLayOut.SaveViewFormLayout(layoutKey, null, true);
        }

        //另外一个屏幕的位置设置
        private void SetCommonControlLocation_OtherScreen(bool isLoadDefaultLayOut, CommonControl commonControl, int screenIndex, float leftPercent, float topPercent, float widthPercent, float heightPercent)
        {
            Screen[] screenArr = MultiScreenPanelMove.GetAllScreens();
            if (screenArr.Length <= screenIndex)
            {//索引越界
                screenIndex = screenArr.Length - 1;
            }

            ChartWindow chartWindow = MultiChatManage.GetChartWindow(commonControl);
            Screen screenControl = screenArr[screenIndex];
            if (isLoadDefaultLayOut && screenControl.Primary)//默认布局 如果是主屏,那么放在主界面层(未弹窗)
            {
                if (chartWindow != null)
                {
                    Rectangle r = m_SplitContainerLayout.RectangleToScreen(m_SplitContainerLayout.ClientRectangle);
                    chartWindow.Left = r.Left;
                    chartWindow.Top = r.Top + r.Height * topPercent;
                }
                commonControl.Size = new System.Drawing.Size((int)(m_SplitContainerLayout.Width * widthPercent), (int)(m_SplitContainerLayout.Height * heightPercent));
                return;
            }

            if (chartWindow != null)
            {
                chartWindow.Left = (int)(screenControl.WorkingArea.Width * leftPercent + screenControl.WorkingArea.Left);
                chartWindow.Top = (int)(screenControl.WorkingArea.Height * topPercent);
            }

            commonControl.Size = new System.Drawing.Size((int)(screenControl.WorkingArea.Width * widthPercent), (int)(screenControl.WorkingArea.Height * heightPercent));
        }

        /// <summary>
        /// Returns signals in a fixed order per layout key, so the AddDefault methods can pick them
        /// by position. Spectrum: 0 and 1 are the same-channel sources of the two inputs, 2 and 3
        /// are the inputs, 4 is the found signal, 5 is its first NSCOH2 destination. SAO: 0 FFT
        /// source, 1 the SAOFREQALL signal, 2 ACP source. SRS: 0 first source, 1 the chosen signal.
        /// Digital function: every FFT signal found. Null fills any missing slot so later positions
        /// do not shift.
        /// </summary>
        private List<SignalInfo> GetDefaultLayoutShowSignal(String layoutKey)
        {
            List<SignalInfo> lstShowSignal = new List<SignalInfo>();
            List<Signal> findSignal = new List<Signal>();

            string runName = "";
            string runSerialNumber = "";

            switch (layoutKey)
            {
                case LAYOUT_DIGITAL_FUNC:
                    {
                        List<int> lstSignalType = new List<int>();
                        lstSignalType.Add(ESignalType.SIGNAL_FUN_FFT);

                        // GetSupportSignal also reports the run name and serial number; the loop
                        // at the end copies them into every entry of the result.
                        var tmp = m_ChatManage.GetSupportSignal(lstSignalType, out runSerialNumber, out runName);
                        findSignal.AddRange(tmp);
                        break;
                    }
                case LAYOUT_SHOCKCOIEF_FUNC: break;
                case LAYOUT_CABLE_FUNC: break;
                case LAYOUT_MODEL_FUNC: break;
                case LAYOUT_STATIC_FUNC: break;
                case LAYOUT_SPECTRUM://ZPOWARMS_LINE RMS
                    {
                        List<int> types = new List<int>();
                        types.Add(ESignalType.SIGNAL_CEQ_ZPOWERRMS_LINE);

                        var tmp = m_ChatManage.GetSupportSignal(types, out runSerialNumber, out runName);
                        if (tmp.Count <= 0)
                        {
                            break;
                        }

                        // Only the first supporting signal is used, even when several runs provide
                        // one.
                        Signal s = tmp[0];
                        var lst = s.GetSourceSignals();
                        var lst2 = s.GetDesSignals();
                        // At least two inputs are needed to fill slots 0 to 3; with fewer, four
                        // nulls keep slots 4 and 5 in place.
                        if (lst.Count >= 2)
                        {
                            List<Signal> lst1 = lst[0].GetSourceSignals();
                            List<Signal> lst3 = lst[1].GetSourceSignals();

                            bool bFind = false;
                            for (int i = 0; i < lst1.Count; i++)
                            {
                                // Takes the first source of each input whose channel description
                                // matches that input; later matches are ignored.
                                if (lst[0].GetAttri().IsSameChnDes(lst1[i].GetAttri()))
                                {
                                    findSignal.Add(lst1[i]);
                                    bFind = true;
                                    break;
                                }
                            }
                            if (!bFind)
                            {
                                findSignal.Add(null);
                            }

                            bFind = false;
                            for (int i = 0; i < lst3.Count; i++)
                            {
                                if (lst[1].GetAttri().IsSameChnDes(lst3[i].GetAttri()))
                                {
                                    findSignal.Add(lst3[i]);
                                    bFind = true;
                                    break;
                                }
                            }
                            if (!bFind)
                            {
                                findSignal.Add(null);
                            }
                        }
                        else
                        {
                            findSignal.Add(null);
                            findSignal.Add(null);
                        }

                        //ZPOWARMS_LINE粗去噪后功率
                        if (lst.Count >= 2)
                        {
                            findSignal.Add(lst[0]);
                            findSignal.Add(lst[1]);
                        }
                        else
                        {
                            findSignal.Add(null);
                            findSignal.Add(null);
                        }

                        findSignal.Add(s);

                        // Keeps only NSCOH2 destinations so that slot 5 holds the first of them,
                        // or null when there is none.
                        lst2.RemoveAll(delegate(Signal item)
                        {
                            return item.GetSignalType() != ESignalType.SIGNAL_CEQ_NSCOH2_LINE;
                        });
                        if (lst2.Count > 0)
                        {
                            findSignal.Add(lst2[0]);    //NSCOH2_LINE
                        }
                        else
                        {
                            findSignal.Add(null);
                        }

                        break;
                    }
                case LAYOUT_SAO:

                    List<int> types_SAO = new List<int>();
                    types_SAO.Add(ESignalType.SIGNAL_CEQ_SAOFREQALL);

                    var tmpSAO = m_ChatManage.GetSupportSignal(types_SAO, out runSerialNumber, out runName);
                    if (tmpSAO.Count <= 0)
                    {
                        break;
                    }

                    //SAO源信号排序  Rec->FFT->ACp->SAOALL
                    List<Signal> lstSaoSrc = tmpSAO[0].GetSourceSignals();
                    tmpSAO[0].GetDesSignals();


                    // The ACP source is taken before the FFT-only filter below, since that filter
                    // removes it from the list.
                    Signal sigAcp = null;
                    for (int i = 0; i < lstSaoSrc.Count; i++)
                    {
                        if (lstSaoSrc[i].GetSignalType() == ESignalType.SIGNAL_CEQ_SAOFREQACP)
                        {
                            sigAcp = lstSaoSrc[i];
                            break;
                        }
                    }

                    lstSaoSrc.RemoveAll(delegate(Signal item)
                    {
                        return item.GetSignalType() != ESignalType.SIGNAL_FUN_FFT;
                    });

                    if (lstSaoSrc.Count > 0)
                    {
                        findSignal.Add(lstSaoSrc[0]);    //FFT
                    }
                    else
                    {
                        findSignal.Add(null);
                    }

                    findSignal.Add(tmpSAO[0]);//SAOFREQALL

                    if (sigAcp != null)
                    {
                        findSignal.Add(sigAcp);//SAOFREQACP
                    }
                    else
                    {
                        findSignal.Add(null);
                    }

                    break;
                case LAYOUT_SRS://冲击谱
                    List<int> types_SRS = new List<int>();
                    types_SRS.Add(ESignalType.SIGNAL_CEQ_SRSALL);
                    types_SRS.Add(ESignalType.SIGNAL_CEQ_SRSACP);
                    types_SRS.Add(ESignalType.SIGNAL_CEQ_SRSNS);
                    types_SRS.Add(ESignalType.SIGNAL_CEQ_SRS);
                    types_SRS.Add(ESignalType.SIGNAL_CEQ_SRSF);

                    var tmpSRS = m_ChatManage.GetSupportSignal(types_SRS, out runSerialNumber, out runName);
                    if (tmpSRS.Count <= 0)
                    {
                        break;
                    }

                    Signal sigSRSF = null;
                    bool bFind2 = false;
                    // An SRSF signal is preferred. Otherwise the first signal of any of the five
                    // requested types is used, and its first source fills slot 0.
                    for (int i = 0; i < tmpSRS.Count; i++)//优先根据冲击反应谱筛选信号
                    {
                        if (tmpSRS[i].GetSignalType() == ESignalType.SIGNAL_CEQ_SRSF)
                        {
                            sigSRSF = tmpSRS[i];
                            bFind2 = true;
                            break;
                        }
                    }

                    if (!bFind2)//没有冲击反应谱判断
                    {
                        sigSRSF = tmpSRS[0];
                    }

                    List<Signal> lstSRSFSrc = sigSRSF.GetSourceSignals();
                    sigSRSF.GetDesSignals();
                    if (lstSRSFSrc.Count > 0)
                    {
                        findSignal.Add(lstSRSFSrc[0]);  //SRS
                    }
                    else
                    {
                        findSignal.Add(null);
                    }
                    findSignal.Add(sigSRSF);
                    break;
                default: break;
            }

            // Each entry, including null slots, is wrapped in a SignalInfo that carries the run
            // name and serial number, so positions match findSignal one to one.
            for (int i = 0; i < findSignal.Count; i++)
            {
                if (findSignal.Count == 0)
                {
                    lstShowSignal.Add(null);
                    continue;
                }

                SignalInfo info = new SignalInfo(findSignal[i]);
                info.RunName = runName;
                info.RunSerialNumber = runSerialNumber;
                lstShowSignal.Add(info);
            }
            return lstShowSignal;
        }

        /// <summary>
        /// Fallback for names with no saved layout and no template: the panel is cleared, the
        /// focused chart (if any) is stretched to fill the panel, and the layout is saved under the
        /// name, so the next LoadLayOut of that name finds it.
        /// </summary>
        private void AddCustom(string name)
        {
            m_ChatManage.ClearViewPanel();

            // 将当前图形界面的宽高设置为最大
            if (m_ChatManage.FocusViewControl != null)
            {
                m_ChatManage.FocusViewControl.Width = m_SplitContainerLayout.Width;
                m_ChatManage.FocusViewControl.Height = m_SplitContainerLayout.Height;
            }

            m_ViewFormLayOut.SaveViewFormLayout(name, null, true);
        }

        // 动态加载冲击保护布局
        private bool AddDefaultSao(string chatSerialNo, List<SignalInfo> lstShowSignal)
        {
            List<SignalInfo> lstNewRunInfo;
            if (!m_ChatManage.CreateControl(chatSerialNo, out lstNewRunInfo, m_ChatManage.IsPutChartInWindow))
            {
                return false;
            }

            SignalInfo info = null;
            try
            {
                switch (chatSerialNo)
                {
                    case "68A2CEEA-53C9-41AF-A4D7-B661A92C8424"://波形
                        if (lstShowSignal.Count > 0) info = lstShowSignal[0];
                        break;
                    case "85C950BE-936A-436B-A267-351613C422ED"://功率谱
                        if (lstShowSignal.Count > 1) info = lstShowSignal[1];
                        break;
                    case "02F83D6A-EA48-41CB-8276-3DC072F61581"://冲击保护
                        if (lstShowSignal.Count > 2) info = lstShowSignal[2];
                        break;
                    default:
                        if (lstNewRunInfo.Count > 0) info = lstNewRunInfo[0];
                        break;
                }
            }
            catch { }

            m_ChatManage.AnalogClick(m_ChatManage.FocusViewControl, info, null);
            return true;
        }

        // 动态加载静力布局
        private bool AddDefaultStatic(string chatSerialNo, List<SignalInfo> lstShowSignal)
        {
            List<SignalInfo> lstNewRunInfo;
            if (!m_ChatManage.CreateControl(chatSerialNo, out lstNewRunInfo, m_ChatManage.IsPutChartInWindow))
            {
                return false;
            }

            if (lstNewRunInfo.Count == 0)
            {
                return false;
            }

            m_ChatManage.AnalogMultiClick(m_ChatManage.FocusViewControl, lstNewRunInfo);
            return true;
        }

        // 动态加载冲击反应谱布局
        private bool AddDefaultSRS(string chatSerialNo, List<SignalInfo> lstShowSignal)
        {
            List<SignalInfo> lstNewRunInfo;
            if (!m_ChatManage.CreateControl(chatSerialNo, out lstNewRunInfo, m_ChatManage.IsPutChartInWindow))
            {
                return false;
            }

            SignalInfo info = null;
            try
            {
                switch (chatSerialNo)
                {
                    case "68A2CEEA-53C9-41AF-A4D7-B661A92C8424"://波形
                        if (lstShowSignal.Count > 0) info = lstShowSignal[0];
                        break;
                    case "85C950BE-936A-436B-A267-351613C422ED"://冲击保护
                        if (lstShowSignal.Count > 1) info = lstShowSignal[1];
                        break;
                    default:
                        if (lstNewRunInfo.Count > 0) info = lstNewRunInfo[0];
                        break;
                }
            }
            catch { }

            m_ChatManage.AnalogClick(m_ChatManage.FocusViewControl, info, null);

            return true;
        }

        // 动态加载谱分析布局
        private bool AddDefaultSpectrum(string chatSerialNo, List<SignalInfo> lstShowSignal)
        {
            List<SignalInfo> lstNewRunInfo;
            if (!m_ChatManage.CreateControl(chatSerialNo, out lstNewRunInfo, m_ChatManage.IsPutChartInWindow))
            {
                return false;
            }

            SignalInfo info = null;
            try
            {
                switch (chatSerialNo)
                {
                    case "68A2CEEA-53C9-41AF-A4D7-B661A92C8424"://波形
                        int nIndex = m_nSpectrumRec % 2;
                        m_nSpectrumRec++;
                        if (lstShowSignal.Count > nIndex) info = lstShowSignal[nIndex];
                        break;
                    case "85C950BE-936A-436B-A267-351613C422ED"://2D
                        int index2d = m_nSpectrum2D % 4 + 2;
                        m_nSpectrum2D++;
                        if (lstShowSignal.Count > index2d) info = lstShowSignal[index2d];
                        break;
                    default:
                        if (lstNewRunInfo.Count > 0) info = lstNewRunInfo[0];
                        break;
                }
            }
            catch { }

            m_ChatManage.AnalogClick(m_ChatManage.FocusViewControl, info, null);//模拟派发波形信号

            return true;
        }

        /// <summary>
        /// Slot counters for AddDefaultSpectrum, reset at the start of each
        /// AddSystemCustomLayoutPanel build.
        /// </summary>
        int m_nSpectrumRec = 0;
        int m_nSpectrum2D = 0;
        #endregion

        #region 动态加载界面

        /// <summary>
        /// Applies the same ratios to every child of the panel; each child is cast to CommonControl
        /// by the foreach.
        /// </summary>
        void SetScaling(float kx, float ky)
        {
            foreach (CommonControl item in m_SplitContainerLayout.Controls)
            {
                SetScaling(item, kx, ky);
            }
        }
        ///设置界面间的坐标是的缩放比例保持一致
        void SetScaling(CommonControl item, float kx, float ky)
        {
            if (item == null)
            {
                return;
            }

            item.Left = (int)ObdeVio.ExtFun.Round(kx * item.Left, 0);
            item.Top = (int)ObdeVio.ExtFun.Round(ky * item.Top, 0);
            Size size = new System.Drawing.Size((int)ObdeVio.ExtFun.Round(kx * item.Width, 0), (int)ObdeVio.ExtFun.Round(ky * item.Height, 0)); ///设置size
            if (size.Width > m_SplitContainerLayout.Width)
            {
                size.Width = m_SplitContainerLayout.Width;
            }
            if (size.Height > m_SplitContainerLayout.Height)
            {
                size.Height = m_SplitContainerLayout.Height;
            }
            item.Size = size;
        }


        #endregion

    }
}
