/*
 * Parses XML menu definitions into MenuInfo and DHControlInfo lists, builds ribbon tabs and
 * toolbar buttons from them, and sends tab changes and button clicks to the module that handles
 * each command ID. A command goes to this module when its ID is in m_CanDealID, to a child module
 * created per DHNode.ModuleType, or to a module registered in OtherModuleButton. SetParam stores
 * the node, plugin and layout collections that parsing reads, so it comes before InitModule.
 * InitModule parses and creates children, ShowModule builds the tabs and shows one menu, and
 * CloseModule and DisposeModule tear this down. The shown menu is tracked only through the
 * Menu.IsSelected flags of the entries in m_MenusInfo.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Algorithm;
using System.Windows.Media;
using DH.CustomControls;
using FenbeVel;
using System.Windows.Input;
using System.Diagnostics;
using PreviewControl;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// Runs in one of the ModuleMode values. Only Default hooks ribbon events. Child modules reuse
    /// their parent's MenuInfo objects, and OtherModuleToolButton skips parsing completely.
    /// </summary>
    public abstract class DHBaseModule : IModule
    {
        /// <summary>
        /// Element and attribute names read by ParseNode from each menu node and its toolbar and
        /// Control children; lookups are case-sensitive, so "Default" and "default" differ.
        /// </summary>
        public const string XML_MENU = "menu";
        const string XML_ID = "id";
        const string XML_ANALYSIS = "analysis";
        const string XML_TOOLBAR = "toolbar";
        const string XML_CONTROL = "Control";
        const string XML_USERCONTROL = "UserControl";
        const string XML_LAYOUT = "layout";
        const string XML_SWITCH = "switch";
        const string XML_DEFAULT = "Default";
        const string XML_GROUPNAME = "groupName";
        const string XML_CHART_MENU = "chartMenu";
        const string XML_TYPE = "type";
        protected const string CHART_MENU_LAYOUT = "Layout";
        protected const string CHART_MENU_CHART = "Chart";
        protected string m_ModuleType;
        protected ModuleMode m_ModuleMode = ModuleMode.Default;

        protected IBaseWindow m_Basewindow = null;
        protected IMainController m_MainController = null;
        protected IProject m_Project = null;
        protected IHardWareCtrl m_HardWareCtrl = null;

        protected System.Windows.Controls.Control m_MainFrameControl = null;
        public System.Windows.Controls.Control MainFrameControl
        {
            set { m_MainFrameControl = value; }
        }

        /// <summary>
        /// Replaced as a whole by SetParam, so the empty dictionary created here only lasts until
        /// then.
        /// </summary>
        protected Dictionary<String, String> m_SwitchInfo = new Dictionary<string, string>();

        /// <summary>
        /// Filled by SetParam. GetDHNode, GetLayoutNode and FillNodePlugInfo read them without null
        /// checks, so they need SetParam to have run first.
        /// </summary>
        protected Dictionary<string, DHNode> m_DHNodes = null;
        protected Dictionary<string, PluginMenuIDInfo> m_Plugs = null;
        protected List<LayoutNode> m_LayoutNodes = null;
        private DH.CustomControls.Ribbon m_Ribbon = null;

        List<XmlNode> m_MenuNodes;

        /// <summary>
        /// Parsed menus in XML order; the first match wins in every lookup here. At most one entry
        /// has Menu.IsSelected set after ShowMenu runs.
        /// </summary>
        List<MenuInfo> m_MenusInfo = new List<MenuInfo>();
        /// <summary>
        /// Child modules created by CreateChildModule, one per ModuleType. They are searched in
        /// list order by FindChildModule.
        /// </summary>
        protected List<DHBaseModule> m_MenuChildModule = new List<DHBaseModule>();
        /// <summary>
        /// Command IDs this module handles itself, filled by the InitCalDealID override; IsCanDeal
        /// compares against it with exact string equality.
        /// </summary>
        protected List<string> m_CanDealID = new List<string>();

        public string CmdID { get; set; }

        private DHBaseModule m_ParentModule;
        public DHBaseModule ParentModule
        {
            set { m_ParentModule = value; }
        }
        /// <summary>
        /// Distinct layout nodes, by LayoutID, of the layout buttons found while parsing;
        /// IsSupportLayout queries it.
        /// </summary>
        protected List<LayoutNode> m_SupportLayoutNodes = new List<LayoutNode>();

        List<DHControlInfo> m_ToolButtons;
        public List<DHControlInfo> ToolButtons
        {
            set { m_ToolButtons = value; }
        }
        protected FontFamily m_CommonFont = new FontFamily("Microsoft YaHei");
        /// <summary>
        /// Registry of buttons that appear in this module's menus but are handled by another
        /// module. It gets its parent here and its base window in SetParam.
        /// </summary>
        protected OtherModuleButton m_OtherModuleToolButton = new OtherModuleButton();

        /// <summary>
        /// Hooks for derived modules. InitCalDealID runs from the constructor, OnInitModule at the
        /// end of InitModule, OnShowModule and OnCloseModule from ShowModule and CloseModule,
        /// OnDisposeModule from DisposeModule. OnShowMenu, OnCloseMenu, OnProcessToolButton and
        /// OnUpdateToolButtonStatus run on whichever module handles the menu or button.
        /// </summary>
        protected abstract void InitCalDealID();
        protected abstract bool OnInitModule();
        protected abstract bool OnDisposeModule();
        protected abstract void OnShowModule();
        protected abstract bool OnCloseModule();
        protected abstract bool OnShowMenu(MenuInfo menu, out System.Windows.Controls.UserControl control);
        protected abstract bool OnCloseMenu(MenuInfo menu);
        protected abstract bool OnProcessToolButton(DHControlInfo info);
        protected abstract void OnUpdateToolButtonStatus(DHControlInfo info);

        /// <summary>
        /// InitCalDealID runs from the base constructor, before the derived constructor body. Its
        /// override can use field initializers of the derived class, but not values that body
        /// assigns.
        /// </summary>
        public DHBaseModule()
        {
            m_OtherModuleToolButton.m_ParentModule = this;
            InitCalDealID();
        }
        /// <summary>
        /// Stores the shared collections and controllers that later parsing and display read. The
        /// hardware controller and project are fetched once here, so later changes in the main
        /// controller are not seen. The debug flag comes from the query value "IsDebugModule".
        /// </summary>
        public void SetParam(IBaseWindow basewindow, IMainController maincontrol, Dictionary<string, DHNode> nodes, Dictionary<string, PluginMenuIDInfo> plugs, List<LayoutNode> layoutNodes, Dictionary<string, string> switchInfo)
        {
            m_Basewindow = basewindow;
            m_MainController = maincontrol;
            m_HardWareCtrl = m_MainController.GetHardWareCtrl();
            m_Project = m_MainController.GetIProject();
            m_Plugs = plugs;
            m_DHNodes = nodes;
            m_LayoutNodes = layoutNodes;
            m_SwitchInfo = switchInfo;
            m_OtherModuleToolButton.m_Basewindow = basewindow;
            m_IsDebugModule = GetBoolValue(maincontrol.GetQuery().GetDataValue("IsDebugModule"));
        }

        /// <summary>
        /// Only text that parses as the integer 1 yields true. For example "1" gives true, while
        /// "0", "true", " " or null give false, because a failed TryParse leaves value at 0.
        /// </summary>
        private static bool GetBoolValue(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            int value;
            int.TryParse(str, out value);
            return value == 1;
        }

        bool m_IsDebugModule = false;
        /// <summary>
        /// Debug trace for the menu-switch path. It writes nothing unless SetParam found
        /// IsDebugModule set to 1. The timestamp is joined straight onto the message with no
        /// separator.
        /// </summary>
        protected void WriteLog(string str)
        {
            if (!m_IsDebugModule)
            {
                return;
            }
            Utility.WriteLog(DateTime.Now.ToString() + str, Utility.LogLevel.Debug);
        }

        /// <summary>
        /// The first menu whose CmdID matches decides the result. A blank toolButtonID asks only
        /// whether the menu exists; otherwise the button must be a control of that menu.
        /// </summary>
        public bool IsExistNode(string menuID, string toolButtonID)
        {

            for (int i = 0; i < m_MenusInfo.Count; i++)
            {
                if (m_MenusInfo[i].Menu.CmdID == menuID)
                {
                    if (string.IsNullOrWhiteSpace(toolButtonID))
                    {
                        return true;
                    }
                    else
                    {
                        return m_MenusInfo[i].IsExistControl(toolButtonID);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Changes only the IsSelected flags: no toolbar is built, no OnShowMenu runs and the
        /// ribbon tab is not moved. For an unknown or blank ID it returns null and leaves the
        /// current selection untouched.
        /// </summary>
        public MenuInfo ChangeShowMenu(string menuID)
        {
            if (string.IsNullOrWhiteSpace(menuID))
            {
                return null;
            }
            bool isExist = false;
            MenuInfo info = null;
            for (int i = 0; i < m_MenusInfo.Count; i++)
            {
                if (m_MenusInfo[i].Menu.CmdID == menuID)
                {
                    isExist = true;
                    info = m_MenusInfo[i];
                    break;
                }
            }
            if (!isExist)
            {
                return info;
            }
            for (int i = 0; i < m_MenusInfo.Count; i++)
            {
                m_MenusInfo[i].Menu.IsSelected = false;
            }
            info.Menu.IsSelected = true;
            return info;
        }

        /// <summary>
        /// Selects the menu's tab and then runs the named button. The current module runs it if it
        /// can; otherwise the registered other module runs it. FindDealModule returns null when no
        /// module can handle the menu, and the other module lookup is then used.
        /// </summary>
        public void ShowMenuAndButton(string menuID, string toolButton)
        {
            if (string.IsNullOrWhiteSpace(menuID))
            {
                return;
            }
            // Selecting the tab goes through Ribbon_SelectedTabChanged when the handler is hooked,
            // so the menu is shown before the button runs, and a lock check there can stop the
            // switch.
            SwitchMenu(menuID);
            MenuInfo showInfo = null;
            if (!GetMenuInfo(menuID, out showInfo))
            {
                return;
            }
            // The handling module is looked up before the button check, so a menu with no step
            // still resolves its module without using it.
            DHBaseModule module = FindDealModule(showInfo.Menu);
            // 没有步骤的菜单
            if (string.IsNullOrEmpty(toolButton))
            {
                return;
            }
            // 效果
            DHControlInfo childControl = showInfo.GetChildControlInfo(toolButton);
            if (childControl == null)
            {
                return;
            }
            if (module != null && module.IsCanDeal(childControl))
            {
                module.ProcessToolButton(childControl);
                return;
            }
            // 效果来自于其他Module
            module = m_OtherModuleToolButton.GetDealModule(menuID, childControl) as DHBaseModule;
            if (module != null)
            {
                module.ProcessToolButton(childControl);
            }
        }

        /// <summary>
        /// Generic command entry point for overrides. The base handles nothing: it returns false
        /// with both outputs null.
        /// </summary>
        public virtual bool Process(string cmdID, object param, out object obj, out object obj2)
        {
            obj = null;
            obj2 = null;
            return false;
        }
        /// <summary>
        /// The base test is membership of CmdID in m_CanDealID. Overrides change routing
        /// throughout: parsing, toolbar building, status updates and closing.
        /// </summary>
        public virtual bool IsCanDeal(Algorithm.DHControlInfo info)
        {
            return m_CanDealID.Contains(info.CmdID);
        }

        /// <summary>
        /// 创建菜单工具按钮
        /// </summary>
        protected virtual System.Windows.Controls.Control CreateToolButton(string menuid, DHControlInfo info)
        {
            System.Windows.Controls.Control control = null;
            if (string.IsNullOrEmpty(info.GroupName))
            {
                control = CreateMenuButton(info);
            }
            else
            {
                if (info.IsFirstOfGroup)
                {
                    control = CreateGroupButton(info);
                }
                else
                {
                    control = CreateMenuItem(info);
                }
            }
            if (control != null)
            {
                DHNode node = GetDHNode(info.CmdID);
                if (node != null)
                {
                    // A tooltip is only set when a DHNode exists for the ID; plugin and layout
                    // buttons without one get none.
                    WpfUtil.SetMenuButtonToolTip(m_MainFrameControl, control, node.TipType, node.TipTitle, node.TipContent);
                }
                // Set through the TextBlock attached property so text inside the control's
                // template inherits the common font.
                control.SetValue(TextBlock.FontFamilyProperty, m_CommonFont);
            }
            return control;
        }

        /// <summary>
        /// The click handler attached here belongs to the module creating the button. A button
        /// built by another module's CreateToolButton therefore runs that module's
        /// ProcessToolButton.
        /// </summary>
        private MenuButton CreateMenuButton(DHControlInfo info)
        {
            string content;
            ImageSource imageSource;
            ImageSource unableImageSource;
            if (!FillBtnContentImage(info, out content, out imageSource, out unableImageSource))
            {
                return null;
            }
            MenuButton bt = new MenuButton();
            bt.Content = content;
            bt.ImageSource = imageSource;
            // UnableImageSource keeps the control's own value when no disabled image exists.
            if (unableImageSource != null)
            {
                bt.UnableImageSource = unableImageSource;
            }
            bt.Style = ResourceMgr.m_DHMenuButtonStyle;
            bt.Click += new RoutedEventHandler(ToolButton_Click);
            bt.Tag = info;
            return bt;
        }

        /// <summary>
        /// The first group member appears twice: as the left part of the split button and as the
        /// first entry of its drop-down. Both carry the same DHControlInfo in Tag and route to
        /// ToolButton_Click.
        /// </summary>
        private GroupButton CreateGroupButton(DHControlInfo info)
        {
            string content;
            ImageSource imageSource;
            ImageSource unableImageSource;
            if (!FillBtnContentImage(info, out content, out imageSource, out unableImageSource))
            {
                return null;
            }
            GroupButton gb = new GroupButton();
            gb.m_GroupName = info.GroupName;
            DHMathButton mb = gb.GetDHMathButton();
            mb.LeftText = content;
            mb.LeftImageSource = imageSource;
            mb.LeftClick += new RoutedEventHandler(ToolButton_Click);
            mb.Tag = info;
            var mi = CreateMenuItem(info);
            gb.Children.Add(mi);
            return gb;
        }

        /// <summary>
        /// The icon is fixed at 20 by 20; a disabled image, if any, is not used for menu items.
        /// </summary>
        private MenuItem CreateMenuItem(DHControlInfo info)
        {
            string content;
            ImageSource imageSource;
            ImageSource unableImageSource;
            if (!FillBtnContentImage(info, out content, out imageSource, out unableImageSource))
            {
                return null;
            }
            MenuItem mi = new MenuItem()
            {
                Header = content,
                Style = ResourceMgr.m_MenuItemStyle,
                Icon = new Image()
                {
                    Height = 20,
                    Width = 20,
                    Source = imageSource
                }
            };
            mi.Click += new RoutedEventHandler(ToolButton_Click);
            mi.Tag = info;
            return mi;
        }

        /// <summary>
        /// Allows only the two listed pairs of menu IDs, each in both directions. For example
        /// "MeasureModuleAnalysis" to "MeasureChatDesignModuleAnalysis" is true, while
        /// "MeasureModuleAnalysis" to "AnalysisModuleAnalysis", or any ID to itself, is false.
        /// </summary>
        private bool IsCanSwitch(string sourceMenuId, string desMenuId)
        {
            bool isCansw = false;
            if (sourceMenuId == "AnalysisModuleAnalysis")
            {
                if (desMenuId == "AnalysisChatDesignModuleAnalysis")
                {
                    return true;
                }
            }
            else if (sourceMenuId == "AnalysisChatDesignModuleAnalysis")
            {
                if (desMenuId == "AnalysisModuleAnalysis")
                {
                    return true;
                }
            }
            else if (sourceMenuId == "MeasureModuleAnalysis")
            {
                if (desMenuId == "MeasureChatDesignModuleAnalysis")
                {
                    return true;
                }
            }
            else if (sourceMenuId == "MeasureChatDesignModuleAnalysis")
            {
                if (desMenuId == "MeasureModuleAnalysis")
                {
                    return true;
                }
            }
            return isCansw;
        }

        /// <summary>
        /// Decides whether CheckLockView must be asked before acting. For a tab change it is needed
        /// unless the target is the paired menu of the one shown. For a button it is needed only
        /// when the button opens its own user control.
        /// </summary>
        protected virtual bool IsNeedCheckLock(DHControlInfo info, bool bMenu)
        {
            if (bMenu)
            {
                // 一开始默认显示的效果模块加载为空（就是效果模块加载在最前面，是空处理）
                MenuInfo menu = GetShowMenu();
                if (menu == null)
                {
                    return true;// 默认获取焦点，产生点击按钮事件
                }
                return !IsCanSwitch(menu.Menu.CmdID, info.CmdID);
            }
            else
            {
                if (info.IsExistUserControl)
                {
                    return true;// 示波器,信号发生器,扫频仪 等
                }
            }
            return false;
        }

        public string GetModuleType()
        {
            return m_ModuleType;
        }

        /// <summary>
        /// Removing each handler before adding it keeps a second InitModule from subscribing twice.
        /// Child modules get the same ribbon but in Child mode, so only the top module reacts to
        /// its events. The result of OnInitModule is ignored and true is returned.
        /// </summary>
        public bool InitModule(System.Windows.Controls.Control control, List<XmlNode> node, ModuleMode mode)
        {
            m_ModuleMode = mode;
            this.m_Ribbon = control as Ribbon;
            if (m_Ribbon != null && m_ModuleMode == ModuleMode.Default)
            {
                m_Ribbon.SelectedTabChanged -= Ribbon_SelectedTabChanged;
                m_Ribbon.SelectedTabChanged += Ribbon_SelectedTabChanged;
                m_Ribbon.PreviewMouseLeftButtonDown -= Ribbon_PreviewMouseLeftButtonDown;
                m_Ribbon.PreviewMouseLeftButtonDown += Ribbon_PreviewMouseLeftButtonDown;
                m_Ribbon.PreviewMouseWheel -= Ribbon_PreviewMouseWheel;
                m_Ribbon.PreviewMouseWheel += Ribbon_PreviewMouseWheel;
            }
            m_MenuNodes = node;
            // An OtherModuleToolButton-mode module keeps m_MenusInfo empty and resolves its
            // buttons through m_OtherModuleToolButton instead.
            if (mode != ModuleMode.OtherModuleToolButton)
            {
                ParseNode();
            }
            OnInitModule();
            return true;
        }

        public virtual bool IsModuleVisible()
        {
            return true;
        }

        /// <summary>
        /// The tab-change handler is detached while tabs are removed, so the selection changes
        /// caused by Clear do not open or close menus.
        /// </summary>
        private void ClearRibbonChildren(Ribbon ribbon)
        {
            if (ribbon.Tabs == null || ribbon.Tabs.Count == 0)
            {
                return;
            }
            ribbon.SelectedTabChanged -= Ribbon_SelectedTabChanged;
            foreach (RibbonTabItem tabItem in ribbon.Tabs)
            {
                this.ClearTabItemChildren(tabItem);
            }
            ribbon.Tabs.Clear();
            ribbon.SelectedTabChanged += Ribbon_SelectedTabChanged;
        }

        /// <summary>
        /// Walks group box, then ToolBarTray, then ToolBar, and empties each toolbar before
        /// dropping the groups. Group items that are not a ToolBarTray are skipped.
        /// </summary>
        private void ClearTabItemChildren(RibbonTabItem tabItem)
        {
            if (tabItem == null || tabItem.Groups == null || tabItem.Groups.Count == 0)
            {
                return;
            }
            for (int i = 0; i < tabItem.Groups.Count; i++)
            {
                var box = tabItem.Groups[i];
                for (int j = 0; j < box.Items.Count; j++)
                {
                    var tt = box.Items[j] as ToolBarTray;
                    if (tt == null || tt.ToolBars == null || tt.ToolBars.Count == 0)
                    {
                        continue;
                    }
                    for (int k = 0; k < tt.ToolBars.Count; k++)
                    {
                        var tb = tt.ToolBars[k];
                        tb.Items.Clear();
                    }
                }
            }
            tabItem.Groups.Clear();
        }

        public bool ShowModule()
        {
            if (m_Ribbon != null)
            {
                m_Ribbon.Visibility = System.Windows.Visibility.Visible;
            }
            // One try covers the whole loop. An exception in this module's hook or a child's hook
            // skips the children after it, but the tabs are still built.
            try
            {
                OnShowModule();
                for (int index = 0; index < m_MenuChildModule.Count; ++index)
                {
                    DHBaseModule module = m_MenuChildModule[index];
                    module.OnShowModule();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            // The menu to show is, in order: the menu still flagged as selected, the Default menu,
            // or the first menu with IsShow set. Because CloseModule does not clear the flag,
            // reopening a module returns to the last shown menu.
            ResetMenus();
            MenuInfo showMenu = GetShowMenu();
            if (showMenu == null)
            {
                showMenu = GetDefaultMenu();
            }
            if (showMenu == null || !showMenu.IsShow)
            {
                for (int i = 0; i < m_MenusInfo.Count; ++i)
                {
                    MenuInfo menuInfo = m_MenusInfo[i];
                    if (menuInfo.IsShow)
                    {
                        showMenu = menuInfo;
                        break;
                    }
                }
            }
            for (int i = 0; i < m_MenusInfo.Count; ++i)
            {
                MenuInfo menuInfo = m_MenusInfo[i];
                if (!menuInfo.IsShow)
                {
                    continue;
                }
                // A tab is made for each shown menu, but only menus with at least one control list
                // get it stored in ToolBarControl and added to the ribbon. GetMenuInfo(control)
                // finds menus through that reference.
                RibbonTabItem item = new RibbonTabItem();
                item.Header = GetItemName(menuInfo.Menu);
                item.Tag = menuInfo;
                if (menuInfo.ControlsID.Count <= 0)
                {
                    continue;
                }
                menuInfo.Menu.ToolBarControl = item;
                if (m_Ribbon != null)
                {
                    m_Ribbon.Tabs.Add(item);
                }
            }
            // The menu is shown before its tab is selected, and the handler is detached around the
            // selection. Setting SelectedTabItem therefore does not run SelectedMenuChanged a
            // second time.
            ShowMenu(showMenu);
            if (m_Ribbon != null)
            {
                m_Ribbon.SelectedTabChanged -= Ribbon_SelectedTabChanged;
                if (showMenu != null)
                {
                    try
                    {
                        m_Ribbon.SelectedTabItem = showMenu.Menu.ToolBarControl as RibbonTabItem;
                    }
                    catch (Exception)
                    {
                        Utility.WriteLog("ShowModule  m_Ribbon.SelectedTabItem出错", Utility.LogLevel.Debug);
                    }
                }
                m_Ribbon.SelectedTabChanged += Ribbon_SelectedTabChanged;
            }
            return true;
        }

        /// <summary>
        /// Closes the shown menu through the module that handles it and empties the ribbon if this
        /// is the top module. The return value is OnCloseModule's result; it is false if that hook
        /// throws. Children are closed recursively after this module's own hook.
        /// </summary>
        public bool CloseModule()
        {
            MenuInfo menu = GetShowMenu();
            if (menu != null)
            {
                CloseMenu(menu);
            }
            if (m_Ribbon != null && m_ModuleMode == ModuleMode.Default)
            {
                ClearRibbonChildren(m_Ribbon);
            }
            bool result = false;
            try
            {
                result = OnCloseModule();
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            for (int index = 0; index < m_MenuChildModule.Count; ++index) {
                DHBaseModule module = m_MenuChildModule[index];
                module.CloseModule();
            }
            ResetMenus();
            return result;
        }

        /// <summary>
        /// Only a Default-mode module subscribed to ribbon events, so only it unsubscribes. Child
        /// modules are disposed separately by ReleaseAllChildModule.
        /// </summary>
        public void DisposeModule()
        {
            if (m_Ribbon != null && m_ModuleMode == ModuleMode.Default)
            {
                m_Ribbon.PreviewMouseLeftButtonDown -= Ribbon_PreviewMouseLeftButtonDown;
                m_Ribbon.SelectedTabChanged -= Ribbon_SelectedTabChanged;
            }
            try
            {
                OnDisposeModule();
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// True when the ID names any menu or any control of any menu of this module.
        /// </summary>
        public bool IsExistNode(string nodeCmdID)
        {
            for (int i = 0; i < m_MenusInfo.Count; ++i)
            {
                if (m_MenusInfo[i].IsExistControl(nodeCmdID) || m_MenusInfo[i].Menu.CmdID == nodeCmdID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Selects the tab whose Tag MenuInfo has this ID. When this module hooked the ribbon, the
        /// selection runs Ribbon_SelectedTabChanged, which checks locks and shows the menu. An
        /// unknown ID or a missing ribbon does nothing.
        /// </summary>
        protected void SwitchMenu(string menuID)
        {
            if (m_Ribbon == null)
            {
                return;
            }
            for (int i = 0; i < m_Ribbon.Tabs.Count; ++i)
            {
                var item = m_Ribbon.Tabs[i];
                MenuInfo info = item.Tag as MenuInfo;
                if (info == null)
                {
                    continue;
                }
                if (info.Menu.CmdID != menuID)
                {
                    continue;
                }
                m_Ribbon.SelectedTabItem = m_Ribbon.Tabs[i];
                return;
            }
        }

        /// <summary>
        /// Searches every parsed menu and returns the first control with this ID. In
        /// OtherModuleToolButton mode the registry is searched instead, because such a module
        /// parses no menus.
        /// </summary>
        protected DHControlInfo FindControlInfo(string cmdID)
        {
            if (m_ModuleMode == ModuleMode.OtherModuleToolButton)
            {
                return m_OtherModuleToolButton.FindChildControl(cmdID);
            }
            for (int i = 0; i < m_MenusInfo.Count; ++i)
            {
                MenuInfo info = m_MenusInfo[i];
                DHControlInfo childInfo = info.GetChildControlInfo(cmdID);
                if (childInfo != null)
                {
                    return childInfo;
                }
            }
            return null;
        }
        /// <summary>
        /// Unlike FindControlInfo, only the currently shown menu is searched; with no menu shown
        /// the result is null.
        /// </summary>
        protected DHControlInfo FindShowMenuControlInfo(string cmdID)
        {
            MenuInfo showInfo = GetShowMenu();
            if (showInfo == null)
            {
                return null;
            }
            if (m_ModuleMode == ModuleMode.OtherModuleToolButton)
            {
                return m_OtherModuleToolButton.FindChildControlInfo(showInfo.Menu.CmdID, cmdID);
            }
            return showInfo.GetChildControlInfo(cmdID);
        }
        /// <summary>
        /// True only when the control exists in the shown menu and was built as a MenuButton.
        /// Grouped controls, built as GroupButton or MenuItem, give false.
        /// </summary>
        protected bool FindMenuButton(string cmdId, out MenuButton btn)
        {
            btn = null;
            bool ret = false;
            // find menubutton
            DHControlInfo info = FindShowMenuControlInfo(cmdId);
            if (info != null)
            {
                if (info.ToolBarControl is MenuButton)
                {
                    ret = true;
                    btn = info.ToolBarControl as MenuButton;
                }
            }
            return ret;
        }

        /// <summary>
        /// Only a MenuButton can show a checked state. For any other control, or null, nothing
        /// changes and false is returned.
        /// </summary>
        protected bool SetToolButtonSelStatus(System.Windows.Controls.Control control, bool isSelected)
        {
            MenuButton btn = control as MenuButton;
            if (btn == null)
            {
                return false;
            }
            if (isSelected)
            {
                btn.IsChecked = true;
            }
            else
            {
                btn.IsChecked = false;
            }
            return true;
        }

        /// <summary>
        /// Requires both that FillNodePlugInfo marked the control as a plugin and that its type
        /// equals plugtype exactly.
        /// </summary>
        protected static bool IsPlugType(string plugtype, DHControlInfo info)
        {
            if (!info.IsPlugin)
            {
                return false;
            }
            if (info.PluginType != plugtype)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Label and image come from the first source found: the layout node for a layout button,
        /// then the plugin from the main controller, then the DHNode. A plugin's Validated flag is
        /// returned, so an unvalidated plugin yields no button. A missing DHNode also yields false,
        /// and Create* then return null.
        /// </summary>
        protected bool FillBtnContentImage(DHControlInfo info, out string content, out ImageSource imageSource, out ImageSource unableImageSource)
        {
            content = "";
            imageSource = null;
            unableImageSource = null;
            if (info.IsLayoutButton)
            {
                LayoutNode layoutNode = GetLayoutNode(info.CmdID);
                if (layoutNode != null)
                {
                    content = layoutNode.Name;
                    imageSource = layoutNode.Image;
                    return true;
                }
            }
            // 如果该info是Plugin，就读取Plugin的数据
            PluginInfo plugin = m_MainController.GetPlugInfo(info.PluginType, info.PlugGuid);
            if (plugin != null)
            {
                content = plugin.Name;
                imageSource = DHNode.LoadBitmap(2, plugin.Icon);
                return plugin.Validated;
            }
            // 原生Node数据
            DHNode node = GetDHNode(info.CmdID);
            if (node == null)
            {
                return false;
            }
            content = node.Name;
            imageSource = node.NodeBitmap;
            if (node.NodeUnableBitmap != null)
            {
                unableImageSource = node.NodeUnableBitmap;
            }
            return true;
        }

        /// <summary>
        /// Uses the same order of sources as FillBtnContentImage. A layout button with no layout
        /// node gives an empty name here rather than falling back to plugin or node data.
        /// </summary>
        protected string GetItemName(DHControlInfo info)
        {
            if (info.IsLayoutButton)
            {
                LayoutNode layoutNode = GetLayoutNode(info.CmdID);
                if (layoutNode != null)
                {
                    return layoutNode.Name;
                }
                return "";
            }

            PluginInfo plugin = m_MainController.GetPlugInfo(info.PluginType, info.PlugGuid);
            if (plugin != null)
            {
                return plugin.Name;
            }
            DHNode node = GetDHNode(info.CmdID);
            if (node == null)
            {
                return "";
            }
            return node.Name;
        }

        // 获取可以处理cmdID的子模块
        protected DHBaseModule FindChildModule(DHControlInfo info)
        {
            // 从子Module中查找
            for (int index = 0; index < m_MenuChildModule.Count; ++index)
            {
                DHBaseModule module = m_MenuChildModule[index];
                if (module.IsCanDeal(info))
                {
                    return module;
                }
            }
            return null;
        }

        /// <summary>
        /// This module wins over its children when both accept the ID. Null means no module in this
        /// tree handles it.
        /// </summary>
        protected DHBaseModule FindDealModule(DHControlInfo info)
        {
            DHBaseModule module = null;
            if (IsCanDeal(info))
            {
                module = this;
            }
            else
            {
                // 从子Module中查找
                module = FindChildModule(info);
            }
            return module;
        }

        /// <summary>
        /// m_Plugs is keyed by command ID. A hit copies the plugin fields into the control; a miss
        /// only clears IsPlugin and leaves the other plugin fields as they were. The three listed
        /// plugin types mark the control as having its own user control, which makes
        /// ToolButton_Click ask for a lock check.
        /// </summary>
        protected void FillNodePlugInfo(DHControlInfo info)
        {
            if (!m_Plugs.ContainsKey(info.CmdID))
            {
                info.IsPlugin = false;
                return;
            }
            info.IsPlugin = true;
            PluginMenuIDInfo plugin = m_Plugs[info.CmdID];
            info.PluginType = plugin.Type;
            info.PlugGuid = plugin.PlugGuid;
            info.AssicateGuid = plugin.AssicateGuid;
            info.m_MenuShowType = plugin.MenuShowType;
            if (info.PluginType == "PluginParamSetupType" || info.PluginType == "PluginMathSetupType" || info.PluginType == "PluginOutputType")
            {
                info.IsExistUserControl = true;
            }
        }

        /// <summary>
        /// Returns null for an unknown ID instead of throwing.
        /// </summary>
        protected DHNode GetDHNode(string id)
        {
            DHNode dhNode = null;
            if (m_DHNodes.ContainsKey(id))
            {
                dhNode = m_DHNodes[id];
            }
            return dhNode;
        }

        protected bool GetMenuInfo(string menuid, out MenuInfo info)
        {
            for (int i = 0; i < m_MenusInfo.Count; ++i)
            {
                if (m_MenusInfo[i].Menu.CmdID == menuid)
                {
                    info = m_MenusInfo[i];
                    return true;
                }
            }
            info = null;
            return false;
        }
        /// <summary>
        /// Matches by reference against the tab stored in Menu.ToolBarControl, so it only finds
        /// menus whose tab ShowModule added.
        /// </summary>
        protected bool GetMenuInfo(System.Windows.Controls.Control control, out MenuInfo info)
        {
            for (int i = 0; i < m_MenusInfo.Count; ++i)
            {
                if (m_MenusInfo[i].Menu.ToolBarControl == control)
                {
                    info = m_MenusInfo[i];
                    return true;
                }
            }
            info = null;
            return false;
        }

        protected MenuInfo GetShowMenu()
        {
            for (int i = 0; i < m_MenusInfo.Count; ++i)
            {
                if (m_MenusInfo[i].Menu.IsSelected)
                {
                    return m_MenusInfo[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The first menu whose Default attribute parsed as 1; null when none did.
        /// </summary>
        private MenuInfo GetDefaultMenu()
        {
            for (int i = 0; i < m_MenusInfo.Count; ++i)
            {
                if (m_MenusInfo[i].IsDefault)
                {
                    return m_MenusInfo[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Nothing happens for an empty target or while the main controller reports a locked view.
        /// </summary>
        protected void SwitchNode(string switchNode)
        {
            if (string.IsNullOrEmpty(switchNode))
            {
                return;
            }
            if (m_MainController.IsLockView())
            {
                return;
            }
            m_Basewindow.SwitchNode(switchNode);
        }

        protected bool IsSupportLayout(string layoutID)
        {
            for (int i = 0; i < m_SupportLayoutNodes.Count; ++i)
            {
                if (m_SupportLayoutNodes[i].LayoutID == layoutID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only controls whose button was built are touched. Each control is updated by this module
        /// if it handles it, otherwise by the module registered for it under this menu. The try
        /// sits inside the loop, so one failing control does not stop the rest.
        /// </summary>
        protected void UpdateStatus(MenuInfo menu)
        {
            if (menu == null)
                return;
            for (int i = 0; i < menu.ControlsID.Count; ++i)
            {
                for (int j = 0; j < menu.ControlsID[i].Count; ++j)
                {
                    DHControlInfo info = menu.ControlsID[i][j];
                    if (info.ToolBarControl != null)
                    {
                        try
                        {
                            if (IsCanDeal(info))
                            {
                                OnUpdateToolButtonStatus(info);
                            }
                            else
                            {
                                DHBaseModule module = m_OtherModuleToolButton.GetDealModule(menu.Menu.CmdID, info) as DHBaseModule;
                                if (module != null)
                                {
                                    module.OnUpdateToolButtonStatus(info);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The old menu is closed before the new one is shown, so its handling module can release
        /// its view before the next OnShowMenu. A null menu or a missing base window leaves both
        /// untouched.
        /// </summary>
        protected void SelectedMenuChanged(MenuInfo info)
        {
            WriteLog("SelectedMenuChanged");
            if (m_Basewindow == null || info == null)
            {
                WriteLog("if (m_Basewindow == null || info == null)");
                return;
            }
            CloseCurrentShowMenu();
            WriteLog("CloseCurrentShowMenu");
            ShowMenu(info);
            WriteLog("SelectedMenuChanged:ShowMenu");
        }

        private void ShowMenu(MenuInfo showMenu)
        {
            WriteLog("void ShowMenu(MenuInfo showMenu)");
            if (showMenu == null)
            {
                WriteLog("if (showMenu == null)");
                return;
            }
            try
            {
                // 之前选中的置为false
                for (int index = 0; index < m_MenusInfo.Count; ++index)
                {
                    m_MenusInfo[index].Menu.IsSelected = false;
                }
                showMenu.Menu.IsSelected = true;

                System.Windows.Controls.UserControl control = null;
                // The analysis state is switched before the toolbar is built and OnShowMenu runs,
                // so both see the state the menu asks for.
                if (showMenu.Menu.IsAnalysis != m_MainController.IsAnalysisStatus())
                {
                    m_MainController.ChangeAnalysisStatus(showMenu.Menu.IsAnalysis);
                }

                WriteLog("Pre FindDealModule(showMenu.Menu);");
                DHBaseModule module = FindDealModule(showMenu.Menu);
                WriteLog("DHBaseModule module = FindDealModule(showMenu.Menu)");
                // With no handling module the toolbar is not built and control stays null, so
                // ShowControl is given null.
                if (module != null)
                {
                    WriteLog("Pre module.CreateMenuToolBar(showMenu);");
                    module.CreateMenuToolBar(showMenu);
                    WriteLog("module.CreateMenuToolBar(showMenu);");
                    // OnShowMenu has its own try so a failing hook still lets button status be
                    // updated and the view and controller notified.
                    try
                    {
                        WriteLog("Pre module.OnShowMenu(showMenu, out control);");
                        module.OnShowMenu(showMenu, out control);
                        WriteLog("module.OnShowMenu(showMenu, out control);");
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                    }
                    WriteLog("Pre module.UpdateStatus(showMenu);");
                    module.UpdateStatus(showMenu);
                    WriteLog("module.UpdateStatus(showMenu);");
                }
                WriteLog("Pre m_Basewindow.ShowControl(control);");
                m_Basewindow.ShowControl(control);
                WriteLog("m_Basewindow.ShowControl(control);");
                WriteLog("Pre m_MainController.SwitchMenu(showMenu.Menu.CmdID);");
                m_MainController.SwitchMenu(showMenu.Menu.CmdID);
                WriteLog("m_MainController.SwitchMenu(showMenu.Menu.CmdID);");
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Clears IsSelected before the hook, so the hook marks the button as the selected one by
        /// setting it. If it does, all buttons of the shown menu are unselected and this one is set
        /// again. Status is refreshed, and refreshed once more after an analysis-state switch,
        /// since button states can depend on that state. The hook's result decides the return value
        /// and whether the node switch happens.
        /// </summary>
        protected bool ProcessToolButton(DHControlInfo info)
        {
            if (m_Basewindow == null)
            {
                return false;
            }
            bool ret = false;
            try
            {
                info.IsSelected = false;
                try
                {
                    ret = OnProcessToolButton(info);
                }
                catch (Exception ex)
                {
                    Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                }
                if (info.IsSelected)
                {
                    ResetAllButtonSelStatus();
                    info.IsSelected = true;
                }
                UpdateAllButtonStatus(info);

                if (info.IsSelected && info.IsAnalysis != m_MainController.IsAnalysisStatus())
                {
                    m_MainController.ChangeAnalysisStatus(info.IsAnalysis);
                    UpdateAllButtonStatus(info);
                }

                if (ret)
                {
                    SwitchNode(info.SwichNode);
                }
            }
            catch (Exception ex)
            {
                ret = false;
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            return ret;
        }
        /// <summary>
        /// A registry-mode module owns no menus, so the reset is passed to its parent, whose shown
        /// menu holds the buttons.
        /// </summary>
        private void ResetAllButtonSelStatus()
        {
            if (m_ModuleMode == ModuleMode.OtherModuleToolButton)
            {
                if (m_ParentModule != null)
                {
                    m_ParentModule.ResetAllButtonSelStatus();
                }
                return;
            }
            MenuInfo showMenu = GetShowMenu();
            if (showMenu != null)
            {
                showMenu.ResetSelectStatus();
            }
        }

        /// <summary>
        /// Refreshes through the module that handles the shown menu, which may be a child of this
        /// one. A registry-mode module again passes the call to its parent.
        /// </summary>
        private void UpdateAllButtonStatus(DHControlInfo info)
        {
            if (info == null)
            {
                return;
            }
            if (m_ModuleMode == ModuleMode.OtherModuleToolButton)
            {
                if (m_ParentModule != null)
                {
                    m_ParentModule.UpdateAllButtonStatus(info);
                }
                return;
            }
            MenuInfo showMenu = GetShowMenu();
            if (showMenu == null)
            {
                return;
            }
            DHBaseModule module = FindDealModule(showMenu.Menu);
            if (module != null)
            {
                module.UpdateStatus(showMenu);
            }
        }

        /// <summary>
        /// The selected flag is cleared even when no module handles the old menu, so GetShowMenu
        /// returns null until ShowMenu sets a new one.
        /// </summary>
        private void CloseCurrentShowMenu()
        {
            try
            {
                MenuInfo selInfo = GetShowMenu();
                DHBaseModule oldModule = null;
                if (selInfo != null)
                {
                    oldModule = FindDealModule(selInfo.Menu);
                    if (oldModule != null)
                    {
                        oldModule.CloseMenu(selInfo);
                    }
                    selInfo.Menu.IsSelected = false;
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Rebuilds m_MenusInfo from the stored menu nodes, one MenuInfo per menu that has an id
        /// and at least one non-empty toolbar. Menus this module does not handle are still parsed
        /// and kept, so the parent shows their tabs. They are also grouped by DHNode.ModuleType so
        /// CreateChildModule can create a child for each type. Any exception is logged and true is
        /// returned, keeping the menus parsed so far.
        /// </summary>
        private bool ParseNode()
        {
            if (m_MenuNodes == null)
            {
                return false;
            }
            try
            {
                m_MenusInfo.Clear();
                m_OtherModuleToolButton.Reset();
                Dictionary<string, List<XmlNode>> dicNode = new Dictionary<string, List<XmlNode>>();
                for (int i = 0; i < m_MenuNodes.Count; ++i)
                {
                    XmlNode menuId = m_MenuNodes[i].Attributes.GetNamedItem(XML_ID);
                    XmlNode analysis = m_MenuNodes[i].Attributes.GetNamedItem(XML_ANALYSIS);
                    XmlNode defaultShow = m_MenuNodes[i].Attributes.GetNamedItem(XML_DEFAULT);
                    if (menuId == null)
                    {
                        continue;
                    }
                    MenuInfo info = null;
                    // A child reuses the parent's MenuInfo object for the same ID, so the changes
                    // below apply to the instance the parent holds. IDs the parent did not parse
                    // are skipped.
                    if (m_ModuleMode != ModuleMode.Default)
                    {
                        if (m_ParentModule != null)
                        {
                            // 子模块不能重写父模块的菜单事件
                            m_ParentModule.GetMenuInfo(menuId.InnerText, out info);
                        }
                    }
                    else
                    {
                        info = new MenuInfo();
                        info.Menu.CmdID = menuId.InnerText;
                        info.Menu.IsAnalysis = true;
                    }
                    if (info == null)
                    {
                        continue;
                    }
                    // The analysis attribute can only clear the flag set above. For example "0" or
                    // "2" makes the menu non-analysis, while "1", a missing attribute or
                    // non-numeric text keeps the current value.
                    int menuAnalysis;
                    if (analysis != null && int.TryParse(analysis.InnerText, out menuAnalysis))
                    {
                        if (menuAnalysis != 1)
                        {
                            info.Menu.IsAnalysis = false;
                        }
                    }
                    int show;
                    if (defaultShow != null && int.TryParse(defaultShow.InnerText, out show) && show == 1)
                    {
                        info.IsDefault = true;
                    }
                    FillNodePlugInfo(info.Menu);
                    // Only menus this module handles register foreign buttons in its own registry;
                    // for menus passed to a child, the child registers them when it parses.
                    bool isAdd2OtherDeal = true;
                    if (!IsCanDeal(info.Menu))
                    {
                        // 此MenuItem交由子Module处理
                        isAdd2OtherDeal = false;
                        DHNode node = GetDHNode(info.Menu.CmdID);
                        // GetDHNode returns null for an unknown id, and such a menu is skipped.
                        if (node == null)
                        {
                            continue;
                        }
                        if (dicNode.ContainsKey(node.ModuleType))
                        {
                            dicNode[node.ModuleType].Add(m_MenuNodes[i]);
                        }
                        else
                        {
                            List<XmlNode> list = new List<XmlNode>();
                            list.Add(m_MenuNodes[i]);
                            dicNode[node.ModuleType] = list;
                        }
                    }
                    // XPath "toolbar" selects direct children only, so nested elements are not
                    // read.
                    XmlNodeList toolbars = m_MenuNodes[i].SelectNodes(XML_TOOLBAR);
                    if (toolbars.Count == 0)
                    {
                        continue;
                    }
                    List<List<DHControlInfo>> menuInfo = new List<List<DHControlInfo>>();
                    bool isExistMenu = false;
                    for (int j = 0; j < toolbars.Count; ++j)
                    {
                        XmlNodeList controls = toolbars[j].SelectNodes(XML_CONTROL);
                        if (controls == null || controls.Count == 0)
                        {
                            continue;
                        }
                        List<DHControlInfo> controlsInfo = new List<DHControlInfo>();
                        // Groups are gathered per toolbar, so controls with the same groupName in
                        // different toolbars never form one group.
                        Dictionary<string, List<DHControlInfo>> dicGroup = new Dictionary<string, List<DHControlInfo>>();
                        for (int n = 0; n < controls.Count; ++n)
                        {
                            XmlNode controlId = controls[n].Attributes.GetNamedItem(XML_ID);
                            XmlNode isUserControl = controls[n].Attributes.GetNamedItem(XML_USERCONTROL);
                            XmlNode layout = controls[n].Attributes.GetNamedItem(XML_LAYOUT);
                            XmlNode swich = controls[n].Attributes.GetNamedItem(XML_SWITCH);
                            XmlNode group = controls[n].Attributes.GetNamedItem(XML_GROUPNAME);
                            XmlNode chartMenu = controls[n].Attributes.GetNamedItem(XML_CHART_MENU);
                            XmlNode chartMenuType = controls[n].Attributes.GetNamedItem(XML_TYPE);
                            menuAnalysis = -1;
                            analysis = controls[n].Attributes.GetNamedItem(XML_ANALYSIS);
                            if (controlId == null || string.IsNullOrEmpty(controlId.InnerText))
                            {
                                continue;
                            }
                            DHControlInfo dcInfo = new DHControlInfo();
                            dcInfo.CmdID = controlId.InnerText;

                            // A missing or non-numeric analysis attribute inherits the menu's
                            // flag. An integer other than 1 gives false, and 1 leaves the value a
                            // new DHControlInfo starts with.
                            if (analysis == null)
                            {
                                dcInfo.IsAnalysis = info.Menu.IsAnalysis;
                            }
                            else
                            {
                                if (int.TryParse(analysis.InnerText, out menuAnalysis))
                                {
                                    if (menuAnalysis != 1)
                                    {
                                        dcInfo.IsAnalysis = false;
                                    }
                                }
                                else
                                {
                                    dcInfo.IsAnalysis = info.Menu.IsAnalysis;
                                }
                            }
                            if (swich != null)
                            {
                                dcInfo.SwichNode = swich.InnerText;
                            }
                            string groupName;
                            if (group != null)
                            {
                                groupName = group.InnerText;
                                if (!string.IsNullOrEmpty(groupName))
                                {
                                    if (dicGroup.ContainsKey(groupName))
                                    {
                                        dicGroup[groupName].Add(dcInfo);
                                    }
                                    else
                                    {
                                        dicGroup.Add(groupName, new List<DHControlInfo>() { dcInfo });
                                    }
                                }
                            }
                            // A chart menu needs both chartMenu and type; its path is the file
                            // name joined onto ObdeVio.Utility.MenuDir.
                            if (chartMenu != null && chartMenuType != null)
                            {
                                dcInfo.ChartMenuInfo.ChartMenuPath = ObdeVio.Utility.MenuDir + chartMenu.InnerText;
                                dcInfo.ChartMenuInfo.ChartMenuType = chartMenuType.InnerText;
                            }
                            FillNodePlugInfo(dcInfo);
                            int userControl;
                            // The UserControl attribute can only add the flag; it cannot clear one
                            // that FillNodePlugInfo set for the three plugin types.
                            if (isUserControl != null && int.TryParse(isUserControl.InnerText, out userControl) && userControl == 1)
                            {
                                dcInfo.IsExistUserControl = true;
                            }
                            if (isAdd2OtherDeal && !IsCanDeal(dcInfo))
                            {
                                m_OtherModuleToolButton.AddToolButton(info.Menu.CmdID, dcInfo);
                            }
                            int layoutInt;
                            if (layout != null && int.TryParse(layout.InnerText, out layoutInt) && layoutInt == 1)
                            {
                                dcInfo.IsLayoutButton = true;
                                AddSupportLayoutNode(dcInfo);
                            }
                            controlsInfo.Add(dcInfo);
                        }

                        // Only groups with two or more members are applied; a lone member keeps an
                        // empty GroupName and becomes a plain MenuButton. For example, A and B in
                        // group g and C alone in group h give A as first of g, B as its item, and
                        // C ungrouped.
                        if (dicGroup.Count > 0)
                        {
                            foreach (var group in dicGroup.Keys)
                            {
                                List<DHControlInfo> mbList = dicGroup[group];
                                if (mbList != null && mbList.Count > 1)
                                {
                                    for (int i2 = 0; i2 < mbList.Count; ++i2)
                                    {
                                        DHControlInfo mbInfo = mbList[i2];
                                        mbInfo.GroupName = group;
                                        if (i2 == 0)
                                        {
                                            mbInfo.IsFirstOfGroup = true;
                                        }
                                    }
                                }
                            }

                        }
                        if (controlsInfo.Count > 0)
                        {
                            menuInfo.Add(controlsInfo);
                            isExistMenu = true;
                        }
                    }
                    if (!isExistMenu)
                    {
                        continue;
                    }
                    info.ControlsID = menuInfo;
                    m_MenusInfo.Add(info);
                }
                // Runs once after all menus are read, so each ModuleType gets one child holding
                // all of its menu nodes.
                CreateChildModule(dicNode);
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }

            return true;
        }

        /// <summary>
        /// Layout buttons whose node cannot be found, or whose LayoutID is already listed, are not
        /// added again.
        /// </summary>
        private void AddSupportLayoutNode(DHControlInfo info)
        {
            if (!info.IsLayoutButton)
            {
                return;
            }
            LayoutNode node = GetLayoutNode(info.CmdID);
            if (node == null)
            {
                return;
            }
            bool isExist = false;
            for (int i = 0; i < m_SupportLayoutNodes.Count; ++i)
            {
                if (m_SupportLayoutNodes[i].LayoutID == node.LayoutID)
                {
                    isExist = true;
                    break;
                }
            }
            if (!isExist)
            {
                m_SupportLayoutNodes.Add(node);
            }
        }

        /// <summary>
        /// Existing children are disposed before new ones are made. The parent is set before
        /// InitModule because the child's ParseNode looks up the parent's MenuInfo objects. Child
        /// mode keeps the child from hooking the shared ribbon.
        /// </summary>
        private void CreateChildModule(Dictionary<string, List<XmlNode>> dicNode)
        {
            ReleaseAllChildModule();
            foreach (var node in dicNode)
            {
                DHBaseModule tempModule = m_Basewindow.CreateModule(node.Key) as DHBaseModule;
                if (tempModule == null)
                {
                    continue;
                }
                tempModule.m_ParentModule = this;
                tempModule.InitModule(m_Ribbon, node.Value, ModuleMode.Child);
                m_MenuChildModule.Add(tempModule);
            }
        }

        /// <summary>
        /// Each child is disposed but not closed; the other-module button registry is disposed as
        /// well.
        /// </summary>
        public void ReleaseAllChildModule()
        {
            for (int i = 0; i < m_MenuChildModule.Count; ++i)
            {
                m_MenuChildModule[i].DisposeModule();
            }
            m_MenuChildModule.Clear();

            m_OtherModuleToolButton.DisposeOtherButton();
        }
        /// <summary>
        /// 重置按钮信息
        /// </summary>
        private void ResetMenus()
        {
            for (int i = 0; i < m_MenusInfo.Count; ++i)
            {
                m_MenusInfo[i].ResetToolButtons();
            }
        }

        /// <summary>
        /// Linear search by CmdID; the first layout node wins and an unknown ID gives null.
        /// </summary>
        protected LayoutNode GetLayoutNode(string CmdID)
        {
            for (int i = 0; i < m_LayoutNodes.Count; ++i)
            {
                if (m_LayoutNodes[i].CmdID == CmdID)
                {
                    return m_LayoutNodes[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The main controller is asked when the control is a plugin or its type is one of the two
        /// listed; otherwise null is returned.
        /// </summary>
        private PluginInfo GetPluginInfo(DHControlInfo info)
        {
            if (!info.IsPlugin && info.PluginType != "PluginOutputType" && info.PluginType != "PluginMathChildSetupType")
            {
                //同样属于需要获取pluginInfo的类型
                return null;
            }

            PluginInfo plugInfo = m_MainController.GetPlugInfo(info.PluginType, info.PlugGuid);
            return plugInfo;
        }

        #region Event Process
        /// <summary>
        /// Handling the tunnelling wheel event keeps the wheel from reaching the ribbon and its
        /// tabs.
        /// </summary>
        private void Ribbon_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Filters clicks on tab headers before the ribbon selects them. Without a hardware
        /// controller every ribbon click is swallowed. Clicks on the current tab, or on tabs
        /// CheckCanChange refuses, are stopped. While a client control exists, only the paired
        /// menus in IsCanSwitch may be reached. Clicks whose source is not a tab item, such as
        /// toolbar buttons, pass through.
        /// </summary>
        private void Ribbon_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_HardWareCtrl == null)
            {
                e.Handled = true;
                return;
            }
            var tabItem = e.Source as RibbonTabItem;
            var ribbon = sender as Ribbon;

            if (tabItem == null || ribbon == null)
                return;
            if (tabItem == ribbon.SelectedTabItem)
            {
                e.Handled = true;
                return;
            }

            if (!CheckCanChange(tabItem, e))
            {
                e.Handled = true;
                return;
            }
            if (m_HardWareCtrl.IsExistClientControl())
            {
                MenuInfo sourceMenuinfo = GetShowMenu();
                MenuInfo desMenuInfo;
                if (sourceMenuinfo != null && GetMenuInfo(tabItem, out desMenuInfo))
                {
                    if (!IsCanSwitch(sourceMenuinfo.Menu.CmdID, desMenuInfo.Menu.CmdID))
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Runs for user clicks and for programmatic selection such as SwitchMenu. Only the first
        /// added item is used. The same checks as on mouse-down run before the old menu is closed
        /// and the new one shown.
        /// </summary>
        void Ribbon_SelectedTabChanged(object sender, SelectionChangedEventArgs e)
        {
            WriteLog("Ribbon_SelectedTabChanged");
            if (e.AddedItems.Count <= 0)
            {
                WriteLog("e.AddedItems.Count <= 0");
                return;
            }
            RibbonTabItem ti = e.AddedItems[0] as RibbonTabItem;
            WriteLog("RibbonTabItem ti = e.AddedItems[0] as RibbonTabItem;");
            if (ti == null)
            {
                WriteLog("ti == null");
                return;
            }
            if (!CheckCanChange(ti, e))
            {
                return;
            }
            MenuInfo info;
            if (!GetMenuInfo(ti, out info))
            {
                WriteLog("Ribbon_SelectedTabChanged:GetMenuInfo(ti, out info)");
                return;
            }
            SelectedMenuChanged(info);
        }

        /// <summary>
        /// Refuses tabs that belong to no parsed menu and the menu already shown. When a lock check
        /// is required, a true result from CheckLockView also refuses the change.
        /// </summary>
        private bool CheckCanChange(RibbonTabItem ti, RoutedEventArgs e)
        {
            WriteLog("CheckCanChange");
            MenuInfo info;
            if (!GetMenuInfo(ti, out info))
            {
                WriteLog("CheckCanChange:GetMenuInfo(ti, out info)");
                return false;
            }
            // 释放旧菜单
            MenuInfo selMenu = GetShowMenu();
            WriteLog("MenuInfo selMenu = GetShowMenu();");
            if (selMenu != null && selMenu == info)
            {
                WriteLog("selMenu != null && selMenu == info");
                return false;
            }
            if (IsNeedCheckLock(info.Menu, true))
            {
                WriteLog("IsNeedCheckLock(info.Menu, true)");
                if (m_Basewindow.CheckLockView(e))
                {
                    WriteLog("m_Basewindow.CheckLockView(e)");
                    return false;
                }
            }
            WriteLog("CheckCanChange return true;");
            return true;
        }

        /// <summary>
        /// Tag carries the DHControlInfo set by CreateMenuButton, CreateGroupButton or
        /// CreateMenuItem. Only buttons that open their own user control are lock-checked before
        /// running.
        /// </summary>
        private void ToolButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Control ctrl = sender as System.Windows.Controls.Control;
            if (ctrl == null)
            {
                return;
            }
            DHControlInfo info = ctrl.Tag as DHControlInfo;
            if (info == null)
            {
                return;
            }
            if (IsNeedCheckLock(info, false))
            {
                if (m_Basewindow.CheckLockView(e))
                {
                    return;
                }
            }
            ProcessToolButton(info);
        }
        #endregion

        #region OtherModuleDeal
        /// <summary>
        /// Rebuilds the tab's content as one group box holding one tray, with one ToolBar per
        /// control list of the menu. The registry loads this menu's foreign buttons first, so
        /// GetDealModule can find their modules. Toolbars left empty are dropped, and the group box
        /// is added only when at least one toolbar has items; the return value reports that.
        /// </summary>
        private bool CreateMenuToolBar(MenuInfo menu)
        {
            RibbonTabItem tabitem = menu.Menu.ToolBarControl as RibbonTabItem;
            if (tabitem == null || menu == null)
            {
                return false;
            }
            this.m_OtherModuleToolButton.ShowMenuLoadOtherButton(menu.Menu.CmdID);
            this.ClearTabItemChildren(tabitem);
            var bar = new RibbonGroupBox()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                Background = ResourceMgr.m_MenuSolidColorBrush
            };
            var tb = new ToolBarTray()
            {
                Style = ResourceMgr.m_DHToolBarTrayStyle
            };
            bool isAdd = false;
            for (int i = 0; i < menu.ControlsID.Count; ++i)
            {
                var dhToolBar = new ToolBar();
                dhToolBar.Style = ResourceMgr.m_DHToolBarStyle;
                for (int j = 0; j < menu.ControlsID[i].Count; ++j)
                {
                    DHControlInfo info = menu.ControlsID[i][j];
                    System.Windows.Controls.Control control = null;
                    if (IsCanDeal(info))
                    {
                        control = CreateToolButton(menu.Menu.CmdID, info);
                    }
                    else
                    {
                        DHBaseModule dealModule = m_OtherModuleToolButton.GetDealModule(menu.Menu.CmdID, info) as DHBaseModule;
                        if (dealModule != null)
                        {
                            control = dealModule.CreateToolButton(menu.Menu.CmdID, info);
                        }
                    }
                    if (control != null)
                    {
                        // The built control is stored on the info so UpdateStatus and
                        // FindMenuButton can reach it.
                        info.ToolBarControl = control;
                        // Later group members go into their group's drop-down instead of onto the
                        // toolbar. Their first member comes earlier in the same list, so its
                        // GroupButton is already on this toolbar.
                        if (!string.IsNullOrEmpty(info.GroupName) && !info.IsFirstOfGroup)
                        {
                            this.AddMenuItemToGroupButton(dhToolBar, info);
                        }
                        else
                        {
                            dhToolBar.Items.Add(control);
                        }
                    }
                }
                if (dhToolBar.Items.Count > 0)
                {
                    isAdd = true;
                    tb.ToolBars.Add(dhToolBar);
                }
            }
            if (isAdd)
            {
                bar.Items.Add(tb);
                tabitem.Groups.Add(bar);
            }
            return isAdd;
        }

        /// <summary>
        /// The first GroupButton on the toolbar with the same group name receives the item. If none
        /// is found, for example because the first member's button could not be built, the item is
        /// not shown at all.
        /// </summary>
        private void AddMenuItemToGroupButton(ToolBar toolBar, DHControlInfo dhControlInfo)
        {
            GroupButton gb;
            foreach (var item in toolBar.Items)
            {
                if (item is GroupButton)
                {
                    gb = item as GroupButton;
                    if (gb.m_GroupName == dhControlInfo.GroupName)
                    {
                        gb.Children.Add(dhControlInfo.ToolBarControl);
                        break;
                    }
                }
            }
        }

        // 告诉子Module 
        private bool CloseMenu(MenuInfo menu)
        {
            // UnLoad
            m_OtherModuleToolButton.CloseMenu(menu.Menu.CmdID);
            // Foreign buttons are unloaded first, then the hook of the module handling the menu
            // runs. A menu that no module here handles counts as closed, and a failing hook gives
            // false.
            if (IsCanDeal(menu.Menu))
            {
                try
                {
                    return OnCloseMenu(menu);
                }
                catch (Exception ex)
                {
                    Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                    return false;
                }
            }
            else
            {
                // 从子Module中查找
                DHBaseModule childModule = FindChildModule(menu.Menu);
                if (childModule == null)
                {
                    return true;
                }
                return childModule.CloseMenu(menu);
            }
        }
        #endregion
    }
}
