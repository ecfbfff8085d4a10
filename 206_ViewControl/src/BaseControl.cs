/*
 * Hosts a Chat inside a WinForms view control that runs either embedded in Word (m_IsRunInWord) or
 * in the normal or designer workspace. Layout is saved and restored as XML: position and size
 * become fractions of the container, and each name in m_NodesName becomes a child element passed
 * to the virtual Save and SetValue hooks, with the optional LoadParamStyle and SaveParamStyle
 * delegates running last. Mouse events go to the shared OperateControlSize helper for moving and
 * resizing whenever a title is drawn or the designer is active. SetMainController fills the query
 * interfaces the signal helpers read, and CloseChat releases them, detaches handlers and disposes
 * the menus.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using Common;
using ObdeVio;
using FenbeVel;
using Display;

namespace ViewControl
{
    /// <summary>
    /// Derived views extend this class through the virtual SetValue, Save, InitPopMenu, DrawRect
    /// and GetBorderColor members and by adding names to m_NodesName.
    /// </summary>
    public class BaseControl : CommonControl
    {
        #region 属性
        /// <summary>
        /// Attribute names shared by LoadAttri and SaveLayOut; their values are fractions of the
        /// container size, not pixels.
        /// </summary>
        protected const string XML_LEFT = "Left";
        protected const string XML_TOP = "Top";
        protected const string XML_WIDTH = "Width";
        protected const string XML_HEIGHT= "Height";

        /// <summary>
        /// InitControl binds this helper to the control through InitFun, and SetIsDrawTitle keeps
        /// its IsDrawTitle flag in step with the base class.
        /// </summary>
        public OperateControlSize ControlMoveProcesser
        {
           get { return m_ControlMoveProcesser; }
        }

        protected OperateControlSize m_ControlMoveProcesser = new OperateControlSize();
        //设计界面控件的操作菜单：向前层叠,删除显示控件
        protected ContextMenuStrip m_DesignerPopMenu;
        //主控制器的引用
        protected IMainController m_MainController;
        //工程数据访问接口
        protected IProject m_Project;
        //事件数据访问接口
        protected IFindSignal m_SignalQuery;
        //仿真信号的访问接口(未启动时Null)
        protected ILookupSignal m_OnlineSignalQuery;
        //通用数据访问接口
        protected IQuery m_Query;

        /// <summary>
        /// Set by SetupForWord. In Word mode the menu handlers only repaint instead of raising
        /// EventResetParamter, DrawRect skips the border, and InitProject passes no parameter
        /// control.
        /// </summary>
        public bool m_IsRunInWord;
        //表明是否添加到分析工程中
        protected bool m_IsAnalysis = false;
        //check异常计数，超过一定次数（2次），自动关闭试图
        protected int m_nCheckErrorCount = 0;
        //属性改变参数保存的业务对应属性进行同步修改
        public delegate void LoadParam(XmlNode node); 
        /// <summary>
        /// Called at the end of LoadLayOut with the whole layout node, after every child node has
        /// gone through SetValue; null means no extra step.
        /// </summary>
        public LoadParam LoadParamStyle = null;
        //保存业务属性时进行参数整理
        public delegate void SaveParam(XmlNode node);
        /// <summary>
        /// Called at the end of SaveLayOut, after the child elements are appended, so it can add to
        /// or adjust the finished element.
        /// </summary>
        public SaveParam SaveParamStyle = null;

        /// <summary>
        /// SaveLayOut writes one child element per name here, and the same names reach Save and
        /// SetValue as keys; the base methods handle only "Chat".
        /// </summary>
        protected List<string> m_NodesName = new List<string>() { "Chat", };
        #endregion

        #region 打开关闭光标
        /// <summary>
        /// After the base toggles the cursor, a Word-embedded view just repaints, while elsewhere
        /// subscribers are told to resync their parameter settings.
        /// </summary>
        protected override void MenuItemClick_CursorChange(object sender, EventArgs e)
        {
            base.MenuItemClick_CursorChange(sender, e);
            if (m_IsRunInWord)
            {
                this.Invalidate();
            }
            else
            {
                FireResetParamter();
            }
        }
        #endregion
        #region 切换成稳态/暂态
        /// <summary>
        /// Same split as the cursor toggle: repaint in Word, otherwise notify EventResetParamter
        /// subscribers.
        /// </summary>
        protected override void MenuItemClick_StatChange(object sender, EventArgs e)
        {
            base.MenuItemClick_StatChange(sender, e);
            if (m_IsRunInWord)
            {
                this.Invalidate();
            }
            else
            {
                FireResetParamter();
            }
        }
        #endregion
        #region 向菜单中增加复制ActiveX控件
        /// <summary>
        /// The click handler captures data, fileName and isBigData, and the ProgID is built from
        /// ChatShortName at click time, not when the item is added.
        /// </summary>
        private void AddMenuOfCopyActiveX(string data, string fileName, bool isBigData)
        {
            var menuItem = new ToolStripMenuItem(MultiLanguage.GetText(10007));
            menuItem.Click += (sender, e) => 
            {
                MSOffice.MSWord.CopyActiveX(GetProgID(), data, fileName, isBigData);
            };
            m_ViewPopMenu.Items.Add(menuItem);
        }
        #endregion

        #region 保存成图片导出到Word中的功能函数
        /// <summary>
        /// Menu handler that exports the view image. Any exception, from the dialog, the save or
        /// the shell launch, ends in warning message 4025.
        /// </summary>
        protected void ToBmpInWord(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Title = MultiLanguage.GetText(4030);
                saveFileDialog.Filter = MultiLanguage.GetText(4055);
                saveFileDialog.InitialDirectory = ValteRio.Desktop;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The chosen filter index and the whole filter string go with the typed name,
                    // so the final path follows the file type the user picked.
                    string fileName = Utility.CheckFilePath(saveFileDialog.FilterIndex, saveFileDialog.Filter, saveFileDialog.FileName);
                    //保存图片
                    ExportImage.Save(fileName);

                    // Opens the saved image with the program associated with its file type.
                    System.Diagnostics.Process.Start(fileName);
                }
                saveFileDialog.Dispose();
                saveFileDialog = null;
            }
            catch
            {
                WpfUtil.WinMsgBox(4025, DHMsgBoxIcon.Warning);
            }	
        }
        #endregion
        #region 嵌入Word的设置
        /// <summary>
        /// 设置新增控件能够被插入到Word中
		/// 同时完成控件的设置
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="xml"></param>
        /// <param name="shortName"></param>
        /// <param name="chat"></param>
        public void SetupForWord(int width, int height, string xml, string shortName, 
            Chat chat, string fileName, bool isBigData, string xpath = "//LineSourceDataY", int id = 0)
        {
            // m_IsRunInWord is set before SetChat and InitControl, so everything that runs
            // afterwards already sees Word mode.
            Width = width;
            Height = height;
            m_IsRunInWord = true;
            ChatShortName = shortName;
            SetDesigner(false);
            //调用方已经设置好了Chat
            SetChat(chat);
            // Builds the designer menu and binds the move helper to this control; the chat is
            // linked back to this control only after that.
            InitControl(false);
            chat.m_Parent = this;

            // A null xpath selects the common project-chart path; otherwise xpath,
            // //LineSourceDataY by default, locates the layout node and its text.
            if (xpath == null)
            {
                //公共的显示工程数据
                CommonProjectChat.Init(xml, this);
                string data = ViewUtil.LoadDataForCommonChat(xml, ClientRectangle, chat, id, IsProjectChat, fileName, isBigData);
                
                Refresh();

                // shortName is reused as the out value for the //TotalLine text, so from here on
                // it holds that text, and the ThreeD/Model test further down compares against it.
                Utility.GetXmlNode(xml, "//TotalLine", out shortName);

                // The copy-data item is added only when TotalLine parses to exactly 1 and the data
                // was not loaded from a file.
                if (ObdeVio.ExtFun.ToInt(shortName) == 1 && !isBigData)
                {
                    AddMenuOfCopyData(data);
                }
                    
                data = null;
            }
            else
            {
                string data;

                // Returns the node at xpath and puts its text in data.
                XmlNode dock = ObdeVio.Utility.GetXmlNode(xml, xpath, out data);

                // The layout is applied with no signal finder and no query, so signal lookup is
                // not available at this point.
                chat.LoadLayOut(dock, null, null);

                dock = null;

                // In big-data mode, 3D and model charts read their data from fileName instead of
                // the XML.
                if (shortName == "ThreeD" || shortName == "Model")
                {
                    if (isBigData)
                    {
                        chat.LoadWordData(fileName);
                    }
                }

                if (id == 0 && !isBigData)
                {
                    // Commas become CRLF so each value copies onto its own line; for example
                    // "1.5,2,3" becomes three lines. This is added only for id 0 without big data.
                    AddMenuOfCopyData(data.Replace(",", "\r\n"));
                }
            }

            // The ActiveX copy item is never offered for ThreeD or Model.
            if (shortName != "ThreeD" && shortName != "Model")
            {
                AddMenuOfCopyActiveX(xml, fileName, isBigData);
            }

            Invalidate();
        }
        #endregion

        #region 增加视图保存布局的菜单
        /// <summary>
        /// Each call appends another separator and item pair, both wired to the caller's handler.
        /// </summary>
        public void AddMenuOfSaveLayout(EventHandler click)
        {
            m_ViewPopMenu.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(MultiLanguage.GetText(318));
            toolStripMenuItem.Click += click;
            m_ViewPopMenu.Items.Add(toolStripMenuItem);
        }
        #endregion
        #region 保存视图布局文件
        /// <summary>
        /// Builds a standalone layout string: the chat writes into a fresh "Chat" document, with
        /// bSaveData passed through and the final argument true, the same position where Save
        /// passes its bWordSave flag.
        /// </summary>
        public static string SaveLayout(string xmlData, Chat chat, bool bSaveData)
        {
            XmlNode nodePro = ObdeVio.ExtFun.ToXmlNode(xmlData, "//Project");
            XmlElement nodeChat;
            Utility.NewXmlDoc("Chat", out nodeChat);
            ReplaceOnlineSignalInfo replaceInfo = new ReplaceOnlineSignalInfo();
            chat.SaveLayOut(nodeChat, replaceInfo, bSaveData, true);

            // The result wraps the chat layout and the original Project content in one JALNETEC
            // root. A Project node missing from xmlData would throw at the InnerXml access.
            xmlData = string.Format("<JALNETEC>{0}<Project>{1}</Project></JALNETEC>", nodeChat.InnerXml, nodePro.InnerXml);
            nodePro = null;
            nodeChat = null;
            return xmlData;
        }
        #endregion

        /// <summary>
        /// Raised by FireResetParamter when the cursor or steady/transient state changes outside
        /// Word; CloseChat drops every subscriber.
        /// </summary>
        public event Action EventResetParamter;

        /// <summary>
        /// The focus subscriptions made here are removed again in CloseChat.
        /// </summary>
        public BaseControl()
        {

            this.GotFocus += new EventHandler(BaseControl_GotFocus);
            this.LostFocus += new EventHandler(BaseControl_LostFocus);
        }

        /// <summary>
        /// ControlFocus decides whether DrawRect draws the resize handles in designer mode.
        /// </summary>
        public void BaseControl_GotFocus(object sender, EventArgs e)
        {
            ControlFocus = true;
            Invalidate();
        }

        public void BaseControl_LostFocus(object sender, EventArgs e)
        {
            // The flag is cleared only when the control no longer reports Focused; the repaint
            // happens either way.
            if (!this.Focused)
            {
                ControlFocus = false;
            }

            Invalidate();
        }

        /// <summary>
        /// The helper's flag is updated before the base call, so both agree on whether a title is
        /// shown.
        /// </summary>
        public override void SetIsDrawTitle(bool isDrawTitle)
        {
            m_ControlMoveProcesser.IsDrawTitle = isDrawTitle;
            base.SetIsDrawTitle(isDrawTitle);
        }


        /// <summary>
        /// Releases the controller interfaces and event subscribers, then tears down the menus. The
        /// designer handlers are removed by index, matching InitPopMenu order (0 = bring forward, 1
        /// = delete). A new EventHandler with the same target and method compares equal, so the
        /// removal works.
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();
            m_MainController = null;
            m_Project = null;
            m_SignalQuery = null;
            m_OnlineSignalQuery = null;
            m_Query = null;
            this.EventResetParamter = null;
            GotFocus -= BaseControl_GotFocus;
            LostFocus -= BaseControl_LostFocus;

            if (m_DesignerPopMenu != null)
            {
                if (m_DesignerPopMenu.Items.Count >= 2)
                {
                    m_DesignerPopMenu.Items[0].Click -= new EventHandler(PopMenuItemBeforeClick);
                    m_DesignerPopMenu.Items[1].Click -= new EventHandler(PopMenuItemDeleteClick);
                }
                if (!m_DesignerPopMenu.IsDisposed)
                {
                    m_DesignerPopMenu.Dispose();
                }
                m_DesignerPopMenu = null;
            }
            if (m_ViewPopMenu != null && !m_ViewPopMenu.IsDisposed)
            {
                m_ViewPopMenu.Opening -= new System.ComponentModel.CancelEventHandler(Menu_Opening);
                m_ViewPopMenu.Dispose();
                m_ViewPopMenu = null;
            }

            // This may be the designer menu that MouseDown assigned; that menu is already disposed
            // above, so the IsDisposed check skips it.
            if (this.ContextMenuStrip != null && !this.ContextMenuStrip.IsDisposed)
            {
                this.ContextMenuStrip.Dispose();
                this.ContextMenuStrip = null;
            }
        }

        /// <summary>
        /// bLoadLayOut is ignored; every call builds a fresh designer menu.
        /// </summary>
        public override void InitControl(bool bLoadLayOut)
        {
            InitPopMenu();
            m_ControlMoveProcesser.InitFun(this);
        }

        /// <summary>
        /// 初始化工程图
        /// </summary>
        /// <param name="paramcontrol"></param>
        /// <param name="prjControls"></param>
        /// <param name="param"></param>
        public virtual void InitProject(IParamControl paramcontrol, List<string> prjControls, XmlNode param, XmlNode projectChatSignalType = null)
        {
            // In Word no parameter control is passed, so the project chart loads without a
            // parameter UI.
            if (m_IsRunInWord)
            {
                CommonProjectChat.Load(this, null, m_Chat, prjControls, param, projectChatSignalType);                
            }
            else
            {
                CommonProjectChat.Load(this, paramcontrol, m_Chat, prjControls, param, projectChatSignalType);
            }
        }

        /// <summary>
        /// With ChatShortName "Wave", for example, this gives "ViewControl.WaveControl".
        /// </summary>
        public string GetProgID()
        {
            return string.Format("ViewControl.{0}Control", ChatShortName);
        }

        #region 事件处理

        protected override void BaseControl_Load(object sender, EventArgs e)
        {
            base.BaseControl_Load(sender, e);
        }

        /// <summary>
        /// Presses are ignored until a chat is set. With a title, a hit on the maximize or close
        /// button consumes the press; otherwise the helper starts a move and the base handler still
        /// runs. In designer mode without a title, the designer menu is attached and the base
        /// handler is skipped.
        /// </summary>
        protected override void BaseControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_Chat == null)
            {
                return;
            }

            // Reset on every press, so only the designer branch below leaves a context menu
            // attached.
            ContextMenuStrip = null;

            if (m_IsDrawTitle)
            {
                ForceToFront();

                bool bMaxClose;

                bMaxClose = DealMaxCloseButton(e.Location);
                //WorkShopSystem的界面中没有标题显示（m_IsDrawTitle == false,所以不能进入判断）
                if (bMaxClose)
                {
                    return;
                }

                m_ControlMoveProcesser.MouseDown(this, e.X, e.Y);
            }
            else if (m_IsDesigner)
            {
                ContextMenuStrip = m_DesignerPopMenu;
                m_ControlMoveProcesser.MouseDown(this, e.X, e.Y);
                return;
            }

            base.BaseControl_MouseDown(sender, e);
        }

        /// <summary>
        /// With a title, the base handler runs only when the helper reports no size operation. In
        /// designer mode the base handler never runs.
        /// </summary>
        protected override void BaseControl_MouseMove(object sender, MouseEventArgs e)
        {
            bool bSizeOp = false;

            if (m_IsDrawTitle)
            {
                bSizeOp = m_ControlMoveProcesser.MouseMove(this, e.X, e.Y);
            }
            else if (m_IsDesigner)
            {
                bSizeOp = m_ControlMoveProcesser.MouseMove(this, e.X, e.Y);
                return;
            }

            if (bSizeOp)
            {
                return;
            }
            
            base.BaseControl_MouseMove(sender, e);
        }

        /// <summary>
        /// Always forwarded with the designer flag, so a move or resize started in either mode is
        /// finished here.
        /// </summary>
        protected override void BaseControl_MouseUp(object sender, MouseEventArgs e)
        {
            //WorkShopSystem的界面中没有标题显示（m_IsDrawTitle == false,所以不进入判断,但是进入处理是正常的）
            m_ControlMoveProcesser.MouseUp(this, e.X, e.Y, m_IsDesigner);
            base.BaseControl_MouseUp(sender, e);
        }

        /// <summary>
        /// CommonPaint may return its own Graphics, which is disposed here; the title check, image
        /// and border then draw on e.Graphics.
        /// </summary>
        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = null;

            try
            {
                g = CommonPaint(e);
                if (g != null)
                {
                    g.Dispose();
                    g = null;
                }

                CheckTitlePaint();
                DrawImage(e.Graphics);
                DrawRect(e.Graphics);
            }
            catch (Exception ex)
            {
                Utility.WriteLog("BaseControl_Paint " + ex.StackTrace + ex.Message);

                try
                {
                    if (g != null)
                    {
                        g.Dispose();
                    }
                }
                catch (Exception ex2)
                {
                    Utility.WriteLog("Graphics.Dispose " + ex2.StackTrace + ex2.Message);
                }

                // Only exceptions whose stack trace contains CheckErrorStatus are counted, and
                // this class never resets the count. From the second such failure on, each failing
                // paint flags the chat with m_bException.
                if (ex.StackTrace.Contains("CheckErrorStatus"))
                {
                    m_nCheckErrorCount++;
                }
         
                if (m_nCheckErrorCount >= 2) //连续异常，自动关闭试图
                {
                    if (m_Chat != null)
                    {
                        m_Chat.m_bException = true; 
                    }
                    Utility.WriteLog("BaseControl_Paint AutoCloseView ");
                }
                
            }
        }

        #endregion 

        /// <summary>
        /// Order: position and size, then each child node through SetValue, then the hook, then a
        /// resize command with GetChartRect so the chart fits the new bounds. Always returns true.
        /// </summary>
        public override bool LoadLayOut(XmlNode node, int containerHeight, int containerWidth)
        {
            LoadAttri(node, containerHeight, containerWidth);
            foreach (XmlNode childNode in node.ChildNodes)
            {
                SetValue(childNode, childNode.Name, childNode.InnerText, m_SignalQuery, null);
            }

            if(LoadParamStyle != null)
            {
                LoadParamStyle(node);
            }

            if (m_Chat != null)
            {
                ExtFun.SendCmd(m_Chat, (int)XMsgCmd.CMD_RESIZE_CHART, GetChartRect());
            }
            return true;
        }

        /// <summary>
        /// The base handles only "Chat" and does not null-check m_Chat, so a chat must be set
        /// before a layout that contains a Chat node is loaded.
        /// </summary>
        protected virtual void SetValue(XmlNode node, string key, string value, IFindSignal findsignal, ISignalInfoQuery query)
        {
            if (key == "Chat")
            {
                m_Chat.LoadLayOut(node, findsignal, query);
            }
        }
        
        /// <summary>
        /// Without a chat, the element stays empty but is still appended by SaveLayOut.
        /// </summary>
        protected virtual void Save(XmlElement node, string key, ReplaceOnlineSignalInfo replaceInfo, bool bWordSave = false)
        {
            if (key == "Chat" && m_Chat != null)
            {
                m_Chat.SaveLayOut(node, replaceInfo, false, bWordSave);
            }
        }

        /// <summary>
        /// A missing attribute leaves that property unchanged. The int cast truncates: Left "0.25"
        /// in an 800-wide container gives 200, and "0.2501" also gives 200.
        /// </summary>
        protected void LoadAttri(XmlNode node, int containerHeight, int containerWidth)
        {
            //因为在Word中回放的大小和默认新增时的大小存在比例上的差异
            //所以只能按照属性的比例计算出大小
            //比例所依据的基数就是外部容器的大小
            XmlNode attrinode = node.Attributes.GetNamedItem(XML_LEFT);
            if (attrinode != null)
            {
                Left = (int)(ObdeVio.ExtFun.ToFloat(attrinode.InnerText) * containerWidth);
            }

            attrinode = node.Attributes.GetNamedItem(XML_TOP);
            if (attrinode != null)
            {
                Top = (int)(ObdeVio.ExtFun.ToFloat(attrinode.InnerText) * containerHeight);
            }

            attrinode = node.Attributes.GetNamedItem(XML_WIDTH);
            if (attrinode != null)
            {
                Width = (int)(ObdeVio.ExtFun.ToFloat(attrinode.InnerText) * containerWidth);
            }

            attrinode = node.Attributes.GetNamedItem(XML_HEIGHT);
            if (attrinode != null)
            {
                Height = (int)(ObdeVio.ExtFun.ToFloat(attrinode.InnerText) * containerHeight);
            }
        }

        /// <summary>
        /// Inverse of LoadAttri: Left 200 in an 800-wide container is stored as "0.25". A zero
        /// container dimension yields Infinity, or NaN when the value is also 0.
        /// </summary>
        public override void SaveLayOut(XmlElement element, int containerHeight, int containerWidth, ReplaceOnlineSignalInfo replaceInfo)
        {
            element.SetAttribute("ViewControlID", m_MathMethod.ChartGuid.ToString());
            element.SetAttribute(XML_LEFT, ((float)Left / containerWidth).ToString());
            element.SetAttribute(XML_TOP, ((float)Top / containerHeight).ToString());
            element.SetAttribute(XML_WIDTH, ((float)Width / containerWidth).ToString());
            element.SetAttribute(XML_HEIGHT, ((float)Height / containerHeight).ToString());
            element.SetAttribute(XML_PROJECTCHAT, m_IsProjectChat.ToString());
            element.SetAttribute(XML_PROJECTCHAT_SERIALNUMBER, m_ProjectSerialNumber);
            element.SetAttribute(XML_MULTISCREEN, m_IsOtherScreen.ToString());

            XmlElement sonnode;
            
            // One element per name, created in the same document as element and appended even when
            // Save wrote nothing into it.
            foreach (string nodeName in m_NodesName)
            {
                sonnode = element.OwnerDocument.CreateElement(nodeName);
                Save(sonnode, nodeName, replaceInfo, false);
                element.AppendChild(sonnode);
            }

            if (SaveParamStyle != null)
            {
                SaveParamStyle(element);
            }
        }

        /// <summary>
        /// mainController itself serves as the IFindSignal used by LoadLayOut and the selection
        /// helpers, so this must run before those helpers can find signals.
        /// </summary>
        public void SetMainController(IMainController mainController)
        {
            m_MainController = mainController;
            m_Query = mainController.GetQuery();
            m_Project = mainController.GetIProject();
            m_OnlineSignalQuery = mainController.GetOnlineQuery();
            m_SignalQuery = mainController;
        }

        /// <summary>
        /// Copies the project-chart flag onto the chat; chat must not be null.
        /// </summary>
        public override void SetChat(Chat chat)
        {
            m_Chat = chat;
            m_Chat.m_bProjectChat = m_IsProjectChat;
        }

        public void SetIsAnalysis(bool bAnalysis)
        {
            m_IsAnalysis = bAnalysis;
        }

        /// <summary>
        /// The 2-pixel border is drawn only outside Word. The eight 8x8 handles appear only when
        /// there is no title, the control has focus and the designer is active. With Width 200 the
        /// top and bottom squares start at X 0, 96 and 192, and the side squares sit at Y
        /// Height/2-4.
        /// </summary>
        protected virtual void DrawRect(Graphics g)
        {
            Brush br = GetBorerBrush();
            Pen pen = new Pen(br, 2);

            if (!m_IsRunInWord)
            {
                g.DrawRectangle(pen, ClientRectangle);
            }
            pen.Dispose();

            //增加一个判断条件(由于视图没有标题，采用focus)
            if (!m_IsDrawTitle && ControlFocus && m_IsDesigner)
            {
                Rectangle[] rs = new Rectangle[8];
                int side = 4;
                int[] ispace = { side, Width / 2, Width - side };
                for (int i = 0; i < 3; i++)
                {
                    rs[i].X = ispace[i] - side;
                    rs[i].Y = 0;
                    rs[i].Width = rs[i].Height = 2 * side;

                    rs[i + 3].X = ispace[i] - side;
                    rs[i + 3].Y = Height - 2 * side;
                    rs[i + 3].Width = rs[i + 3].Height = 2 * side;
                }
                ispace = null;
                rs[6].X = 0;
                rs[7].X = Width - 2 * side;
                rs[7].Y = rs[6].Y = Height / 2 - side;
                rs[6].Width = rs[7].Width = 2 * side;
                rs[6].Height = rs[7].Height = 2 * side;
                g.FillRectangles(br, rs);
                rs = null;
            }
        }

        /// <summary>
        /// Starts from white and switches to black only when the controller's chart style is WHITE,
        /// so the border contrasts with the background.
        /// </summary>
        protected virtual Color GetBorderColor()
        {
            Color color = Color.White;
            if (m_MainController != null)
            {
                ChartStyleParamSet style = m_MainController.GetChartStyle();
                if (style.GetStyleEnum() == CHART_STYLE.WHITE)
                {
                    color = Color.Black;
                }
            }
            return color;
        }

        protected Brush GetBorerBrush()
        {
            Color color = GetBorderColor();
            Brush br = new SolidBrush(color);
            return br;
        }
		#region 事件触发（针对参数设置）
        /// <summary>
        /// Does nothing when there are no subscribers, which includes after CloseChat.
        /// </summary>
        protected void FireResetParamter()
        {
            if (EventResetParamter != null)
            {
                EventResetParamter();
            }
        }
        #endregion

        #region 根据光标类型控制工程图中的曲线
        /// <summary>
        /// Only project charts react. The cursor command is sent when no signal is selected, or
        /// exactly one, after GetSelectSignal refreshes m_SelSignalSerial.
        /// </summary>
        public void SetProjectCursor(CURSOR_TYPE cursorType)
        {
            if (!IsProjectChat)
            {
                return;
            }

            GetSelectSignal();
            if (m_SelSignalSerial == null || m_SelSignalSerial.Length == 1)
            {
                ExtFun.SendCmd(m_Chat, (int)XMsgCmd.CMD_SET_CURSOR, cursorType);
            }
        }
        #endregion 

        #region 波形标记

        /// <summary>
        /// 波形标记删除单制波形或某组波形（Del-al）
        /// </summary>
        /// <param name="signainfo"></param>
        protected void DelOrAndLine(SignalInfo signainfo)
        {
            if (m_SignalQuery == null)
            {
                return;
            }

            // The signal is found by run serial, type and serial number through the interface set
            // in SetMainController.
            Signal signal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);

            XMsgCmd cmd1 = XMsgCmd.CMD_SELECT_DEL_ONE;

            // Array.Exists throws on a null array, so m_SelSignalSerial must be set. If the signal
            // is among the selected ones, the one-and-all delete variant is sent.
            bool isSelect = Array.Exists(m_SelSignalSerial, (string F) => { return F == signainfo.SerialNumber; });

            if (isSelect)
            {
                cmd1 = XMsgCmd.CMD_SELECT_DEL_ONE_AND_ALL;
            }

            ExtFun.SendCmd(m_Chat, (int)cmd1, signal, signainfo.RunSerialNumber);   
        }

        /// <summary>
        /// Signals are keyed in a dictionary, so a signal listed twice is sent once with the last
        /// run serial seen. Signals that cannot be found are skipped, and the command is sent even
        /// if the dictionary is empty.
        /// </summary>
        protected void MultiSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {
            if (m_SignalQuery == null)
            {
                return;
            }

            Dictionary<Signal, string> lstsignal = new Dictionary<Signal, string>();
            Signal objSignal;
            foreach (SignalInfo signainfo in lstsignainfo)
            {
                objSignal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
                if (objSignal != null)
                {
                    if (lstsignal.ContainsKey(objSignal))
                    {
                        lstsignal[objSignal] = signainfo.RunSerialNumber;
                    }
                    else
                    {
                        lstsignal.Add(objSignal, signainfo.RunSerialNumber);
                    }
                }
            }

            ExtFun.SendCmd(m_Chat, (int)XMsgCmd.CMD_SELECT_MULTI, lstsignal, bAdd);
        }
        #endregion

        #region MixSizeChanged
        /// <summary>
        /// The chat returns its minimum rectangle in m_wParam, and the title height is added to it.
        /// The control then shifts to stay inside Parent when it fits, or is clamped to Parent's
        /// size. For example, with Parent 500 wide, Left 400 and Width 200, Left becomes 300.
        /// Parent must not be null.
        /// </summary>
        protected void SetMinSize()
        {
            ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)XMsgCmd.CMD_GET_MINSIZE, null);
            Rectangle rect = (Rectangle)m_QueyCmd.m_wParam;
            Width = rect.Width;
            Height = rect.Height + GetTitleHeight();
            if (this.Left + this.Width > this.Parent.Width && this.Width < this.Parent.Width)
            {
                this.Left = this.Parent.Width - this.Width;
            }
            if (this.Top + this.Height > this.Parent.Height && this.Height < this.Parent.Height)
            {
                this.Top = this.Parent.Height - this.Height;
            }
            if (this.Width > this.Parent.Width)
            {
                this.Width = this.Parent.Width;
            }
            if (this.Height > this.Parent.Height)
            {
                this.Height = this.Parent.Height;
            }
            Invalidate();
        }

       
        /// <summary>
        /// The Point in m_lParam multiplies the helper's minimums, and the title height is counted
        /// only once. For example, with MinHeight 100, a title of 20 and Y 2, the floor is 2*80+20
        /// = 180. The size is only ever raised, never lowered.
        /// </summary>
        protected void MixSizeChanged()
        {
            ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)XMsgCmd.CMD_GET_MINSIZE, null);
            if (m_QueyCmd.m_lParam is Point)
            {
                Point maxw = (Point)m_QueyCmd.m_lParam;
                if (this.Width <= maxw.X * m_ControlMoveProcesser.MinWidth)
                {
                    this.Width = maxw.X * m_ControlMoveProcesser.MinWidth;
                }
                if (this.Height <= maxw.Y * (m_ControlMoveProcesser.MinHeight - GetTitleHeight()) + GetTitleHeight())
                {
                    this.Height = maxw.Y * (m_ControlMoveProcesser.MinHeight - GetTitleHeight()) + GetTitleHeight();
                }
            }
        }
        #endregion

        /// <summary>
        /// 查询是否支持数据导出功能
        /// </summary>
        protected bool GetIsSupportExport()
        {
            // Defaults to true. Only a value that parses changes the result: "1" gives true and
            // "0" gives false, while an empty or unparsable value keeps true.
            bool isSupport = true;
            if (m_Query != null)
            {
                string data = m_Query.GetDataValue("IsSupportExport");
                if (!string.IsNullOrEmpty(data))
                {
                    int istrue = 1;
                    if (Int32.TryParse(data, out istrue))
                    {
                        isSupport = (istrue == 1);
                    }
                }
            }
            return isSupport;
        }

        #region 右击菜单
        /// <summary>
        /// The item order matters because CloseChat detaches the handlers by index 0 and 1.
        /// </summary>
        protected virtual void InitPopMenu()
        {
            //初始化设计菜单
            m_DesignerPopMenu = new ContextMenuStrip();
            ToolStripMenuItem toolstripMenuItemDesigner0 = new ToolStripMenuItem(MultiLanguage.GetText(10008));
            ToolStripMenuItem toolstripMenuItemDesigner1 = new ToolStripMenuItem(MultiLanguage.GetText(10009));
            toolstripMenuItemDesigner0.Click += new EventHandler(PopMenuItemBeforeClick);
            toolstripMenuItemDesigner1.Click += new EventHandler(PopMenuItemDeleteClick);
            m_DesignerPopMenu.Items.Add(toolstripMenuItemDesigner0);
            m_DesignerPopMenu.Items.Add(toolstripMenuItemDesigner1);
        }

        /// <summary>
        /// Index 0 in the parent's Controls collection is the front of the WinForms z-order.
        /// </summary>
        private void PopMenuItemBeforeClick(object sender, EventArgs e)
        {
            Parent.Controls.SetChildIndex(this, 0);
        }

        private void PopMenuItemDeleteClick(object sender, EventArgs e)
        {
            FireDelPanel();
        }
        #endregion
    }
}
