/*
 * Hosts a WPF tree of project, run, machine, group and signal nodes and turns mouse, keyboard and
 * context-menu actions on those nodes into calls on the project, main controller and hardware
 * interfaces. The host must call SetParam before the tree is used, and supplies the nodes through
 * SetTreeData. It rebuilds the tree itself whenever the Refresh event is raised, and performs
 * signal selection through the ClickNode and ClickNodes events. A right-click stores the clicked
 * node in m_MouseRightDownItem, and for run nodes its serial in StrRunSerialNumber, then opens the
 * popup menu for that node type; the menu click handlers act on those stored values. Filter
 * choices, search text, sort order and tree type live in the shared FilterSetting and TreeParam
 * objects. The vertical scroll position is saved and restored through the TreeCacheMgr.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Algorithm;
using Common;
using System.Reflection;
using FenbeVel;
using ObdeVio;
using Channel;
using ParamCommonControl;


namespace GalnoDor
{
    /// <summary>
    /// TreeControl.xaml 的交互逻辑
    /// </summary>
    public partial class TreeControl : UserControl, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The tree-type button currently marked selected. It starts as btnTree1 and changes only
        /// in SetIsSelect, so a click on the button that is already current does not rebuild the
        /// tree.
        /// </summary>
        private DHImageButton lastClickButton;
        /// <summary>
        /// Backing field for TreeItemDataList, which the XAML binds to because the constructor
        /// makes the control its own DataContext.
        /// </summary>
        private ObservableCollection<TreeItemData> treeItemDataList;
        private IMainController m_mainControl;
        /// <summary>
        /// Holds the same object as m_mainControl, assigned in SetParam, so signal lookups go
        /// through the main controller.
        /// </summary>
        private IFindSignal m_FindSignal;
        private IHardWareCtrl m_IHardWareCtrl;
        private IProcessChatEvent m_ProcessChatEvent;
        private IOnLineQuery m_IOnLineQuery;
        private Style dHMenuItemStyle;
        /// <summary>
        /// Public mode flag. In sp_MouseEnter, true skips the m_ProcessChatEvent requirement for
        /// the setup popup; it is also passed to GetCanCreateAlgorithm and lets popSignal_Opened
        /// ignore the sampling state.
        /// </summary>
        public bool m_bAnalysis;
        private IProject m_project;
        private TreeParam m_TreeParam;
        private FilterSetting m_FilterSetting;
        private ObservableCollection<WpfFilter> m_WpfFilters;
        private ScrollViewer m_TreeViewScrollViewer;
        private TreeCacheMgr m_TreeDataMgr;
        private Project.Run m_Run;
        /// <summary>
        /// These three switches are read once per process by the static constructor and are never
        /// changed afterwards.
        /// </summary>
        private static readonly bool IsSupportLoadSensitiveInAnalysis;
        private static readonly bool IsSupportDataCombine;
        private static readonly bool IsTreeVirtualizing;
        /// <summary>
        /// Serial of the run node last right-clicked. It is reset to null on every right-click and
        /// set only for a run node when data is not being reset. The run menu actions in
        /// ItemsTest_Click read it.
        /// </summary>
        private string StrRunSerialNumber;
        /// <summary>
        /// Node under the last right-click. Every popup menu handler reads its target from here, so
        /// it must be set by PART_Header_MouseRightButtonDown before any of them runs.
        /// </summary>
        private TreeItemData m_MouseRightDownItem;

        static TreeControl()
        {
            // Each switch is on only when its key reads exactly 1. A missing key falls back to 0,
            // so every feature is off by default.
            ObdeVio.CommonIniFile commonIni = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            IsSupportLoadSensitiveInAnalysis = commonIni.ReadInt("SystemParameter", "LoadSensitiveInAnalysis", 0) == 1;
            IsSupportDataCombine = commonIni.ReadInt("SystemParameter", "IsSupportDataCombine", 0) == 1;
            IsTreeVirtualizing = commonIni.ReadInt("SystemParameter", "IsTreeVirtualizing", 0) == 1;
            commonIni = null;
        }
        
        public TreeControl()
        {
            InitializeComponent();
            // UI virtualization with container recycling is turned on only when the config switch
            // asks for it. Otherwise the TreeView keeps its default setting.
            if (IsTreeVirtualizing)
            {
                treeView.SetValue(VirtualizingStackPanel.IsVirtualizingProperty, true);
                treeView.SetValue(VirtualizingStackPanel.VirtualizationModeProperty, VirtualizationMode.Recycling);
            }
            lastClickButton = btnTree1;
            // TryFindResource returns null when the resource is not found. Menu items built later
            // then get a null Style, which leaves them with the default look.
            dHMenuItemStyle = TryFindResource("DHMenuItemStyle") as Style;
            SetDisplay();
            InitFilters();
            // Finding the ScrollViewer is deferred to Loaded because the TreeView template has to
            // be applied before FindName can locate its parts.
            Loaded += TreeControl_Loaded;
            KeyDown += TreeControl_KeyDown;
            KeyUp += TreeControl_KeyUp;

            // The control is its own binding source, so the TreeItemDataList property and its
            // PropertyChanged notification drive the tree's ItemsSource in the XAML.
            DataContext = this;
        }

        

        /// <summary>
        /// 当没有数据的通道Shift被按下，则隔开节点都选中
        /// </summary>

        private KeyInfo m_keyInfo = new KeyInfo();

        /// <summary>
        /// Marks Shift as held so the next left click on a signal can complete a range with
        /// m_keyInfo.m_FirstNode as the anchor.
        /// </summary>
        private void TreeControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                m_keyInfo.m_IsPressShift = true;
            }
        }

        void TreeControl_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing any key, not only Shift, clears both the Shift flag and the range anchor.
            // A range therefore has to be started again after every key release.
            m_keyInfo.m_IsPressShift = false;
            m_keyInfo.m_FirstNode = null;
        }

        void TreeControl_Loaded(object sender, RoutedEventArgs e)
        {
            // SetParam may not have run yet when Loaded fires. SetMenuItemStatus handles that case
            // by skipping the TreeParam part, and SetParam calls it again.
            SetMenuItemStatus();
            FindTreeViewScrollView();
        }

        /// <summary>
        /// 获得TreeView的内部控件
        /// </summary>
        private void FindTreeViewScrollView()
        {
            // The ScrollViewer is looked up by its template part name. If the template has no such
            // part, m_TreeViewScrollViewer stays null, and every scroll save and restore method
            // returns early.
            object objTrack = treeView.Template.FindName("_tv_scrollviewer_", treeView);
            if (objTrack is ScrollViewer)
            {
                m_TreeViewScrollViewer = objTrack as ScrollViewer;
                m_TreeViewScrollViewer.ScrollChanged += m_TreeViewScrollViewer_ScrollChanged;
            }
        }

        /// <summary>
        /// 初始化过滤器参数
        /// </summary>
        private void InitFilters()
        {
            // The filters are listed in a fixed order. The three built with false are exactly the
            // ones whose IsVisible is recomputed in InitFiltersItems from the loaded signals.
            m_WpfFilters = new ObservableCollection<WpfFilter>();
            m_WpfFilters.Add(new WpfFilter(FilterType.MachineId));
            m_WpfFilters.Add(new WpfFilter(FilterType.MeasureType));
            m_WpfFilters.Add(new WpfFilter(FilterType.MeterageType));
            m_WpfFilters.Add(new WpfFilter(FilterType.YBHType, false));
            m_WpfFilters.Add(new WpfFilter(FilterType.CustomChnType, false));
            m_WpfFilters.Add(new WpfFilter(FilterType.PointPosition, false));
            cmbFilterType.ItemsSource = m_WpfFilters;
        }


        void SetDisplay()
        {
            // Tooltip text for the three tree-type buttons comes from the language table by
            // numeric id.
            btnTree1.ToolTip = ObdeVio.MultiLanguage.GetText(1511);
            btnTree2.ToolTip = ObdeVio.MultiLanguage.GetText(1512);
            btnTree3.ToolTip = ObdeVio.MultiLanguage.GetText(1513);
        }
        /// <summary>
        /// Must run before any mouse or menu handler, because those handlers dereference the
        /// controller, project, tree parameters, filter setting and cache manager stored here
        /// without null checks.
        /// </summary>
        public void SetParam(IMainController mainController, IProcessChatEvent _ProcessChatEvent, TreeParam treeParam,
            FilterSetting filterSetting,TreeCacheMgr treeCacheMgr)
        {
            m_mainControl = mainController;
            m_project = mainController.GetIProject();
            m_FindSignal = m_mainControl;
            m_IHardWareCtrl = m_mainControl.GetHardWareCtrl();
            m_ProcessChatEvent = _ProcessChatEvent;
            m_IOnLineQuery = m_mainControl.GetOnlineQuery();
            m_TreeParam = treeParam;
            m_FilterSetting = filterSetting;
            m_TreeDataMgr = treeCacheMgr;
            // InitFilterUI subscribes to the filter-type combo's SelectionChanged on each call, so
            // it relies on SetParam being called once per control.
            InitFilterUI();
            SetMenuItemStatus();
        }

        /// <summary>
        /// 初始化过滤器UI界面
        /// </summary>
        private void InitFilterUI()
        {
            cbUserFilter.IsChecked = m_FilterSetting.IsUserFilter;
            // No SelectionChanged handler is attached yet at this point. The handler is therefore
            // called by hand next, to fill the sub-type list for the restored filter type before
            // the subscription is added.
            cmbFilterType.SelectedItem = GetFilter(m_FilterSetting.FilterType);
            cmbFilterType_SelectionChanged(null, null);
            cmbFilterType.SelectionChanged += cmbFilterType_SelectionChanged;
        }
        /// <summary>
        /// 设置树的右键菜单的Checked状态
        /// </summary>
        private void SetMenuItemStatus()
        {
            // m_TreeParam is null until SetParam runs, and a call made from Loaded before that
            // skips straight to the hardware check.
            if (m_TreeParam != null)
            {
                menuItemDisplayChnName.IsChecked = m_TreeParam.IsChnNameVisible();
                menuItemDisplayDetail.IsChecked = m_TreeParam.IsDetailVisible();
                for (int i = 0; i < menuItemSort.Items.Count; i++)
                {
                    MenuItem item = menuItemSort.Items[i] as MenuItem;
                    // Each sort menu item's Tag holds the integer value of a SortType. Only the
                    // item whose value equals the current sort type ends up checked, which gives
                    // the menu radio-button behaviour.
                    SortType type = (SortType)((item.Tag.ToString()).ToInt());
                    if (type == m_TreeParam.SortType)
                    {
                        item.IsChecked = true;
                    }
                    else
                    {
                        item.IsChecked = false;
                    }
                }
            }
            // The export item is hidden whenever a hardware controller is present. It keeps its
            // XAML visibility only when GetHardWareCtrl returned null.
            if (m_IHardWareCtrl != null)
            {
                menuItemExportValrolorData.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 添加菜单项
        /// </summary>
        public void AddMenuItem(TreeItemType treeItemType, List<string> lstHeader, List<RoutedEventHandler> lstHandler)
        {
            // Headers and handlers are paired by index. Null lists, empty lists or lists of
            // different lengths reject the whole call, and nothing is added.
            if (lstHeader == null || lstHeader.Count == 0 || lstHandler == null ||
                lstHandler.Count == 0 || lstHeader.Count != lstHandler.Count)
            {
                return;
            }
            ItemsControl ctrl = null;
            // Only the Project and SignalInfo popup menus accept extra items. Any other node type
            // leaves ctrl null and the call returns without adding anything.
            switch (treeItemType)
            {
                case TreeItemType.Project:
                    ctrl = ItemsProject;
                    break;
                case TreeItemType.SignalInfo:
                    ctrl = ItemsSignal;
                    break;
                default:
                    break;
            }
            if (ctrl == null)
            {
                return;
            }
            for (int i = 0; i < lstHeader.Count; i++)
            {
                MenuItem item = new MenuItem();
                item.Header = lstHeader[i];
                item.Style = dHMenuItemStyle;
                item.Click += lstHandler[i];
                ctrl.Items.Add(item);
            }

        }

        /// <summary>
        /// Left click on a node header. A plain click on a signal toggles it and makes it the range
        /// anchor, a Shift-click can select a range, and a click on a machine node toggles all of
        /// its direct signal children.
        /// </summary>
        private void PART_Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement headerCtrl = e.OriginalSource as FrameworkElement;
            TreeItemData itemData = headerCtrl.DataContext as TreeItemData;
            if (itemData == null)
            {
                return;
            }
            // A click that lands on a machine node's TextBlock is ignored, so a machine only
            // toggles its signals when some other part of its header is clicked.
            if (itemData.NodeType == TreeItemType.Machine && headerCtrl is TextBlock)
            {
                return;
            }
            // A Shift-click counts as a range only when an anchor exists, the clicked node is a
            // signal other than the anchor, both share the same run serial and both have the same
            // non-null parent. Any other Shift-click falls through to the normal single-click
            // path.
            bool IsShiftClickChannelGroup = false;
            if (m_keyInfo.m_IsPressShift)
            {
                if (m_keyInfo.m_FirstNode != null && itemData.NodeType == TreeItemType.SignalInfo && itemData != m_keyInfo.m_FirstNode)
                {
                    string str1 = m_keyInfo.m_FirstNode.GetRunSerialNum();
                    string str2 = itemData.GetRunSerialNum();
                    if (str1 == str2)
                    {
                        TreeItemData parent1 = m_keyInfo.m_FirstNode.Parent;
                        TreeItemData parent2 = itemData.Parent;
                        if (parent1 != null && parent2 != null && parent1 == parent2)
                        {
                            IsShiftClickChannelGroup = true;
                        }
                    }
                }
            }            

            if (IsShiftClickChannelGroup)
            {
                // Example: plain-click signal A, then Shift-click signal D under the same parent.
                // GetMiddleItems(A, D) collects the span, and all of it is set to the opposite of
                // D's current check state. The anchor is then cleared, so the next Shift-click
                // needs a new plain click first.
                ClickSignalNode(m_keyInfo.m_FirstNode, itemData);
                m_keyInfo.m_FirstNode = null;
            }
            else
            {
                if (itemData.NodeType == TreeItemType.SignalInfo)
                {
                    ClickSignalNode(itemData);
                    // Only a plain signal click sets the anchor. Machine clicks and range clicks
                    // leave no anchor behind.
                    m_keyInfo.m_FirstNode = itemData;
                }
                else if (itemData.NodeType == TreeItemType.Machine)
                {
                    ClickMachineNode(itemData);
                }
            }
            // Every click that reaches this point resets the Single tree-type cache entry. The
            // early returns for null data or a machine TextBlock skip this reset.
            m_TreeDataMgr.Reset(TreeType.Single);
        }

        private void ClickSignalNode(TreeItemData item1, TreeItemData item2)
        {
            var lstMidItems = item1.GetMiddleItems(item2);
            // The target state comes from the clicked endpoint, not from the anchor. If D is
            // already checked, the whole span is unchecked.
            ChangeSelectLine(lstMidItems, !item2.IsChecked);
        }        

        private void ClickSignalNode(TreeItemData data)
        {
            ChangeSelectLine(data);
        }

        private void ClickMachineNode(TreeItemData data)
        {
            // Only direct children that are signal nodes carrying a SignalInfo are collected.
            // Signals nested deeper, for example under groups, are not included.
            if (data.Items == null || data.Items.Count == 0)
            {
                return;
            }
            List<TreeItemData> lstSignalNode = new List<TreeItemData>();
            foreach (TreeItemData d in data.Items)
            {
                if (d.NodeType == TreeItemType.SignalInfo && d.NodeValue is SignalInfo)
                {
                    lstSignalNode.Add(d);
                }
            }
            // The machine's own IsChecked decides the direction: an unchecked machine selects all
            // of its signals, a checked one deselects them.
            if (!data.IsChecked)
            {
                ChangeSelectLine(lstSignalNode, true);
            }
            else
            {
                ChangeSelectLine(lstSignalNode, false);
            }
        }

        /// <summary>
        /// The selection is not changed here. It is handed to the ClickNodes subscriber, and with
        /// no subscriber the click has no effect.
        /// </summary>
        private void ChangeSelectLine(List<TreeItemData> lstSignalNode, bool isSelect)
        {
            if (lstSignalNode == null)
            {
                return;
            }
            if (ClickNodes != null)
            {
                ClickNodes(lstSignalNode, isSelect);
            }
        }

        /// <summary>
        /// Single-node counterpart of the list overload. The ClickNode subscriber performs the
        /// toggle, and a null node or no subscriber does nothing.
        /// </summary>
        private void ChangeSelectLine(TreeItemData data)
        {
            if (data == null)
            {
                return;
            }
            if (ClickNode != null)
            {
                ClickNode(data);
            }
        }

        /// <summary>
        /// Recomputes the check states across the whole tree through the collection's
        /// ResetTreeNodeCheckedStatus, passing the main controller's maximum chart line count.
        /// </summary>
        public void ResetTreeNodeCheckedStatus()
        {
            if (TreeItemDataList != null)
            {
                TreeItemDataList.ResetTreeNodeCheckedStatus(m_mainControl.GetChatMaxLineCount());
            }
        }


        /// <summary>
        /// Assumed fixed row height in pixels. It is used to convert between row counts and scroll
        /// offsets, for example 2 rows equal an offset of 36.
        /// </summary>
        const int ItemHeight = 18;

        public void SetTreeData(ObservableCollection<TreeItemData> Items)
        {
            // Goes through the property setter, so PropertyChanged fires and the bound tree
            // rebinds to the new collection.
            TreeItemDataList = Items;
        }
        /// <summary>
        /// Checks the first node found for each non-empty key. Keys with no match, or whose first
        /// match is not a TreeItemData, are skipped, and any exception from Find only skips that
        /// key. Check states are recalculated once after all keys are done.
        /// </summary>
        public void SetSelect(params string[] keys)
        {
            if (keys != null && TreeItemDataList != null)
            {
                TreeItemData data;
                foreach (string key in keys)
                {
                    if (string.IsNullOrEmpty(key))
                    {
                        continue;
                    }
                    data = null;
                    try
                    {
                        object[] objs = TreeItemDataList.Find(key, true, true);
                        if (objs == null || objs.Length == 0)
                        {
                            continue;
                        }
                        data = objs.First() as TreeItemData;
                        if (data == null)
                        {
                            continue;
                        }
                    }
                    catch
                    {
                        data = null;
                    }

                    if (data != null)
                    {
                        data.IsChecked = true;
                    }
                }

                ResetTreeNodeCheckedStatus();
            }
        }

        /// <summary>
        /// Unchecks every signal node at any depth. Other node types keep their IsChecked, and no
        /// ResetTreeNodeCheckedStatus pass follows.
        /// </summary>
        public void ClearSelect()
        {
            if (TreeItemDataList != null)
            {
                foreach (TreeItemData item in TreeItemDataList)
                {
                    DelNodeState(item);
                }
            }
        }


        private  void DelNodeState(TreeItemData tcnode)
        {
            if (tcnode.NodeType == TreeItemType.SignalInfo)
            {
                tcnode.IsChecked = false;
            }
            // Recursion visits every child, which requires each node's Items to be non-null.
            foreach (TreeItemData item in tcnode.Items)
            {
                DelNodeState(item);
            }
        }

        /// <summary>
        /// Unchecks the first match for each key. A key with no match makes First throw, and that
        /// exception is swallowed, as is a null TreeItemDataList. No check-state recalculation
        /// follows.
        /// </summary>
        public void DelSelect(params string[] keys)
        {
            if (keys != null)
            {

                TreeItemData data;
                foreach (string key in keys)
                {
                    data = null;
                    try
                    {
                        data = TreeItemDataList.Find(key, true, true).First() as TreeItemData;
                        data.IsChecked = false;
                    }
                    catch
                    {
                        data = null;
                    }
                }
            }
        }
        

        /// <summary>
        /// Switching the tree type saves the current scroll offset under the old type first, so it
        /// can be restored when that type is shown again. The button's Tag is converted to a byte
        /// and cast to TreeType.
        /// </summary>
        private void lblTree_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DHImageButton lbl = sender as DHImageButton;
            if (lbl != lastClickButton && !lbl.IsSelected)
            {
                FillCurrentVerticalOffset();

                SetIsSelect(lbl);
                m_TreeParam.m_TreeType = (TreeType)Convert.ToByte(lbl.Tag);
                RefreshTree();
            }
            
        }

        /// <summary>
        /// 设置树类型选择状态
        /// </summary>
        /// <param name="btn"></param>
        private void SetIsSelect(DHImageButton btn)
        {
            lastClickButton = btn;
            btnTree1.IsSelected = false;
            btnTree2.IsSelected = false;
            btnTree3.IsSelected = false;
            btn.IsSelected = true;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. The WPF binding set up through
        /// DataContext is normally that handler.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The setter notifies on every assignment, even for the same instance. ExpandNodes and
        /// ShrinkNodes rely on this by assigning a fresh copy of the collection.
        /// </summary>
        public ObservableCollection<TreeItemData> TreeItemDataList
        {
            get { return treeItemDataList; }
            set
            {
                treeItemDataList = value;
                OnPropertyChanged("TreeItemDataList");
            }
        }

        /// <summary>
        /// Raised to ask the host to rebuild the tree data. All structural changes made here, such
        /// as opening runs, renaming, sorting, filtering and searching, finish by raising it.
        /// </summary>
        public event Action Refresh;


        /// <summary>
        /// Right-click on a node header: records the node and opens the popup menu for its type.
        /// isResetData is true only while sampling outside scope mode, and it hides the project and
        /// run items that would change data.
        /// </summary>
        private void PART_Header_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement headerCtrl = e.OriginalSource as FrameworkElement;
            TreeItemData itemData = headerCtrl.DataContext as TreeItemData;
            if (itemData == null)
            {
                return;
            }
            bool isResetData = false;
            if (m_mainControl.IsSampling())
            {
                if (!m_mainControl.IsScopeSample())
                {
                    isResetData = true;
                }
            }
            // Cleared first so a value left from an earlier run node is never used. It is filled
            // below only for run nodes, and only when data is not being reset.
            StrRunSerialNumber = null;
            m_MouseRightDownItem = itemData;
            if (itemData.NodeType == TreeItemType.Project)
            {
                string strProject = m_project.GetProjectName();
                if (isResetData)
                {
                    menuItem0.Visibility = Visibility.Collapsed;
                    menuItem1.Visibility = Visibility.Collapsed;
                }
                else
                {
                    menuItem0.Visibility = Visibility.Visible;
                    menuItem1.Visibility = Visibility.Visible;
                }
                // The item shown as menuItem2 depends on a project being open; an empty project
                // name hides it.
                if (string.IsNullOrEmpty(strProject))
                {
                    menuItem2.Visibility = Visibility.Collapsed;
                }
                else
                {
                    menuItem2.Visibility = Visibility.Visible;
                }
                // Sorting applies only to the List tree type, so the sort submenu is hidden in the
                // other views.
                if (m_TreeParam.m_TreeType == TreeType.List)
                {
                    menuItemSort.Visibility = Visibility.Visible;
                }
                else
                {
                    menuItemSort.Visibility = Visibility.Collapsed;
                }
                PopProject.IsOpen = true;
                PopProject.PlacementTarget = headerCtrl;
                PopProject.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;

            }
            else if (itemData.NodeType == TreeItemType.RunInfo)
            {
                if (isResetData)
                {
                    m_ReNameRunItem.Visibility = Visibility.Collapsed;
                    m_ActiveRunItem.Visibility = Visibility.Collapsed;
                    m_RebackTestDataItem.Visibility = Visibility.Collapsed;
                    m_NoDataItem.Visibility = Visibility.Collapsed;
                    m_LoadSensitiveItem.Visibility = Visibility.Collapsed;
                }
                else
                {
                    m_ReNameRunItem.Visibility = Visibility.Visible;
                    StrRunSerialNumber = itemData.StrRunSerialNumber;

                    // Compares this run with the project's active run. The activate item is hidden
                    // when the run is already active, and loading sensitivity is offered only for
                    // the active run.
                    bool isActive = m_project.GetActiveRunInfo().RunSerialNumber == StrRunSerialNumber;
                    if (isActive)
                    {
                        m_ActiveRunItem.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        m_ActiveRunItem.Visibility = Visibility.Visible;
                    }
                    var lstNeedRebackData = new List<HardChannel>();
                    IRun irun = m_project.GetIRun(itemData.StrRunSerialNumber);
                    if (irun != null)
                    {
                        // GetIRun's result is cast to IRunEx without a check, so any run returned
                        // here must implement IRunEx.
                        lstNeedRebackData =(irun as IRunEx).GetChannelGroupManage().GetAllNeedRebackDataChn();
                    }
                    // The restore-data item appears if the node itself is flagged or if any
                    // channel in the run's channel groups still needs its data restored.
                    if (itemData.IsNeedRebackData || lstNeedRebackData.Count>0)
                    {
                        m_RebackTestDataItem.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        m_RebackTestDataItem.Visibility = Visibility.Collapsed;
                    }

                    Visibility noDataItemVisibility = Visibility.Collapsed;
                    if (m_project.IsExistNoDataRange(StrRunSerialNumber))
                    {
                        noDataItemVisibility = Visibility.Visible;
                    }
                    // The ignore-missing-data item is shown only when the run has missing-data
                    // ranges, and its check mark mirrors the current ignore setting for that run.
                    m_NoDataItem.Visibility = noDataItemVisibility;
                    bool isIgnoreNoData = m_project.IsIgnoreNoDataRange(StrRunSerialNumber);
                    m_NoDataItem.IsChecked = isIgnoreNoData;
                    // Loading sensitivity needs both the active run and the config switch read in
                    // the static constructor.
                    if (isActive && IsSupportLoadSensitiveInAnalysis)
                    {
                        m_LoadSensitiveItem.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        m_LoadSensitiveItem.Visibility = Visibility.Collapsed;
                    }
                }
                PopTest.IsOpen = true;
                PopTest.PlacementTarget = headerCtrl;
                PopTest.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            }
            else if (itemData.NodeType == TreeItemType.SignalInfo)
            {
                popSignal.IsOpen = true;
                popSignal.PlacementTarget = headerCtrl;
                popSignal.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            }
            else if (itemData.NodeType == TreeItemType.Machine)
            {
                popMachine.IsOpen = true;
                popMachine.PlacementTarget = headerCtrl;
                popMachine.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            }
            else if(itemData.NodeType != TreeItemType.SignalInfo)
            {
                PopNode.IsOpen = true;
                PopNode.PlacementTarget = headerCtrl;
                PopNode.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            }
        }

        /// <summary>
        /// 取消父菜单下所有子菜单的选中状态
        /// </summary>
        /// <param name="menuItem"></param>
        private static void CancelSelect(MenuItem menuItem)
        {
            // Unchecks every child of the menu. Each child is assumed to be a MenuItem, because
            // the as-cast result is dereferenced directly.
            for (int i = 0; i < menuItem.Items.Count; i++)
            {
                MenuItem item = menuItem.Items[i] as MenuItem;
                item.IsChecked = false;
            }
        }

        /// <summary>
        /// Keeps exactly one sort item checked. mi.IsChecked is read as it stands after the click.
        /// If no other item is checked, the clicked item is forced back on, so the last one cannot
        /// be cleared. If another is checked and the clicked one is now on, all others are cleared.
        /// If the clicked one is now off, nothing changes.
        /// </summary>
        private void ItemsSort_Click(object sender, RoutedEventArgs e)
        {
            SortType oldSortType = m_TreeParam.SortType;
            MenuItem mi = e.OriginalSource as MenuItem;
            bool isChecked = mi.IsChecked;
            int checkCount = 0;
            foreach (MenuItem item in menuItemSort.Items)
            {
                if (item != mi)
                {
                    if (item.IsChecked)
                    {
                        checkCount++;
                    }
                }
            }
            if (checkCount == 0)
            {
                CancelSelect(menuItemSort);

                mi.IsChecked = true;
            }
            else
            {
                if (isChecked)
                {
                    CancelSelect(menuItemSort);
                    mi.IsChecked = true;
                }
            }
            // The first checked item's Tag becomes the new SortType, and the tree is rebuilt only
            // when that value actually changed.
            foreach (MenuItem item in menuItemSort.Items)
            {
                if (item.IsChecked)
                {
                    m_TreeParam.SortType = (SortType)((item.Tag.ToString()).ToInt());
                    break;
                }
            }
            if (oldSortType != m_TreeParam.SortType)
            {
                RefreshTree();
            }
        }

        /// <summary>
        /// Dispatches by comparing the clicked item against named menu items. The popup is closed
        /// at the end whatever was clicked.
        /// </summary>
        private void ItemsProject_Click(object sender, RoutedEventArgs e)
        {
            MenuItem clickItem = e.OriginalSource as MenuItem;
            ProjectRunParam projectRunParam = m_mainControl.GetProjectRunParam();
            if (clickItem == menuItem0)
            {
                string path = m_project.GetUseSelectProjectPath(projectRunParam.CreateProjectDir);
                if (!string.IsNullOrEmpty(path))
                {
                    // IsDirectOpenRun selects NewProjectNotClosePrj over NewProject. Either way
                    // the tree is rebuilt once a path was chosen.
                    if (m_project.IsDirectOpenRun())
                    {
                        m_project.NewProjectNotClosePrj(path);
                    }
                    else
                    {
                        m_project.NewProject(path);
                    }
                    RefreshTree();
                }

            }
            else if (clickItem == menuItem1)
            {
                // The numeric arguments are language ids for the dialog. The callback runs with
                // the chosen path, stores its directory as the next default folder, and rebuilds
                // only when the project opens successfully.
                WpfUtil.OpenFile(1009,
                    projectRunParam.CreateProjectDir, 
                    (path) => { 
                        projectRunParam.CreateProjectDir = System.IO.Path.GetDirectoryName(path);
                        if (m_project.OpenProject(path))
                        {
                            RefreshTree();
                        } }, 
                    1101
                    );

            }
            else if (clickItem == menuItem1_1)
            {
                WpfUtil.OpenFile(1070,
                    projectRunParam.CreateProjectDir,
                    (path) =>
                    {
                        projectRunParam.CreateProjectDir = System.IO.Path.GetDirectoryName(path);
                        if (m_project.OpenRun(path))
                        {
                            RefreshTree();
                        }
                    }, 1071
                    );
            }
            else if (clickItem == menuItemSelectFolder)
            {
                // Starting folder fallback: the user's last chosen folder, then the default
                // project folder, then the desktop. Each candidate is used only if it is non-empty
                // and exists.
                string folder = m_mainControl.GetProjectRunParam().UserSelectProjectPath;
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    folder = m_mainControl.GetProjectRunParam().DefaultProjectDir;
                    if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                    {
                        folder = ObdeVio.ValteRio.Desktop;
                    }
                }
                string path = WpfUtil.FolderBrowser(22024, folder);
                if (Directory.Exists(path))
                {
                    m_mainControl.GetProjectRunParam().UserSelectProjectPath = path;
                    DirectoryInfo dircInfo = new DirectoryInfo(path);
                    string strRunFilename = ObdeVio.MultiLanguage.GetText(18545);
                    // Every file in the chosen folder matching the suffix text from language id
                    // 18545 is opened together in one OpenRun call. No matches means nothing is
                    // opened and no rebuild happens.
                    var lstFileInfo = dircInfo.FileNamesOfsuffix(strRunFilename);
                    if (lstFileInfo != null && lstFileInfo.Count > 0)
                    {
                        List<string> lstRunPath = new List<string>();
                        bool isSuccess = false;
                        for (int i = 0; i < lstFileInfo.Count; i++)
                        {
                            lstRunPath.Add(lstFileInfo[i].FullName);
                        }
                        if (m_project.OpenRun(lstRunPath))
                        {
                            isSuccess = true;
                        }
                        if (isSuccess)
                        {
                            RefreshTree();
                        }
                    }
                }
            }
            else if (clickItem == menuItemSelectRun)
            {
                // 弹出选择Run窗口
                var wind = new SelectRunWindow();
                // Modal dialog centered on the main window. Its selected paths are opened only
                // when it reports IsOK, and the tree is rebuilt only if OpenRun succeeds.
                wind.Owner = Application.Current.MainWindow;
                wind.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                wind.SetParam(m_project, m_mainControl.GetProjectRunParam());
                wind.ShowDialog();
                if (wind.IsOK)
                {
                    var lstPath = wind.SelectPaths;
                    bool isOpenRunSuccess = false;
                    if (m_project.OpenRun(lstPath))
                    {
                        isOpenRunSuccess = true;
                    }
                    if (isOpenRunSuccess)
                    {
                        RefreshTree();
                    }
                }
            }
            else if (clickItem == menuItem2)
            {
                // The dialog title id depends on the sampling state, with 1103 while sampling
                // outside scope mode and 1155 otherwise.
                int stringID = 1155;
                if (m_mainControl.IsSampling())
                {
                    if (!m_mainControl.IsScopeSample())
                    {
                        stringID = 1103;
                    }
                }
                WpfUtil.OpenFile(stringID,
                    projectRunParam.CreateProjectDir, 
                    (path =>
                    {
                        string tempPath;
                        string name;
                        string suffix;
                        SystemGlobalOption.ParseString(path, out tempPath, out name, out suffix);
                        bool bIsOldRun = false;
                        // The suffix comparison ignores case. Files ending in dap, isdat or xml go
                        // to AddOldRun and return without a rebuild, and any other file goes
                        // through AddRun, which rebuilds on success.
                        if (string.Compare(suffix, "dap", true) ==0 || string.Compare(suffix, "isdat", true) == 0
                            || string.Compare(suffix, "xml", true) == 0)
                        {
                            bIsOldRun = true;
                        }
                        if (bIsOldRun)
                        {
                            m_project.AddOldRun(path);
                            return;
                        }
                        if(m_project.AddRun(path, true))
                        {
                            RefreshTree();
                        }
                    }),
                    1102
                    );
            }
            else if (clickItem == menuItemOpenFolder)
            {
                OpenFolder();
            }
            else if (clickItem == menuItemExpand1)
            {
                // Expand and collapse from the project menu act on the right-clicked node through
                // ControlTreeItemStatus.
                ControlTreeItemStatus(m_MouseRightDownItem, true);
            }
            else if (clickItem == menuItemshrink1)
            {
                ControlTreeItemStatus(m_MouseRightDownItem, false);
            }
            else if (clickItem == menuItemDisplayChnName)
            {
                // At least one of channel name and detail must stay visible. Unchecking one while
                // the other is already hidden re-checks the clicked item and changes nothing.
                bool isVisible = clickItem.IsChecked;
                if (isVisible || m_TreeParam.IsDetailVisible())
                {
                    m_TreeParam.SetChnNameVisible(isVisible);
                    RefreshTree();
                }
                else
                {
                    clickItem.IsChecked = true;
                }
            }
            else if (clickItem == menuItemDisplayDetail)
            {
                bool isVisible = clickItem.IsChecked;
                if (isVisible || m_TreeParam.IsChnNameVisible())
                {
                    m_TreeParam.SetDetailVisible(isVisible);
                    RefreshTree();
                }
                else
                {
                    clickItem.IsChecked = true;
                }
            }

            PopProject.IsOpen = false;
        }

        /// <summary>
        /// Opens the folder of the file named in the right-clicked node's ToolTip. The folder is
        /// the text before the last backslash, so a tooltip of A\B\c yields A\B. A tooltip without
        /// a backslash, or a folder that does not exist, does nothing.
        /// </summary>
        private void OpenFolder()
        {
            if (m_MouseRightDownItem == null)
            {
                return;
            }
            string tooltip = m_MouseRightDownItem.ToolTip;
            if (tooltip == null || !tooltip.Contains('\\'))
            {
                return;
            }
            string folder = tooltip.Substring(0, tooltip.LastIndexOf('\\'));
            if (folder == null)
            {
                return;
            }
            if (!Directory.Exists(folder))
            {
                return;
            }
            // Process.Start on a directory path hands it to the shell, which opens it in a file
            // browser window.
            System.Diagnostics.Process.Start(folder);
        }

        private void RefreshTree()
        {
            // With no subscriber the request is dropped, and the tree is not rebuilt.
            if (Refresh != null)
            {
                Refresh();
            }
        }
       
        /// <summary>
        /// Run menu actions are chosen by the clicked item's position in ItemsTest, so the case
        /// numbers must match the XAML item order. Index 8, or any index outside the listed cases,
        /// only closes the popup.
        /// </summary>
        private void ItemsTest_Click(object sender, RoutedEventArgs e)
        {

            int index = ItemsTest.Items.IndexOf(e.OriginalSource);
            switch (index)
            {
                case 0://删除Run
                    {
                        // The run is removed only after the user confirms the question box for
                        // message 1104.
                        if (FenbeVel.DHMsgBox.Show(1104,
                            DHMsgBoxIcon.Question, null, false, 9))
                        {
                            m_project.RemoveRun(StrRunSerialNumber);
                        }
                    }
                    break;
                case 1://重命名Run
                    {
                        DHFileName fn = new DHFileName();
                        fn.Title = ObdeVio.MultiLanguage.GetText(1106);
                        fn.ContentName = m_MouseRightDownItem.Name;
                        fn.LabelName = ObdeVio.MultiLanguage.GetText(1107);
                        fn.Owner = Application.Current.MainWindow;
                        fn.ShowDialog();
                        if (fn.ReturnResult)
                        {
                            var dirName = fn.ContentName;
                            // Counts existing runs whose name equals the new name, ignoring case.
                            // Exactly one match shows error 1105 and keeps the old name; any other
                            // count renames the run and rebuilds the tree.
                            var count = m_project.GetRunInfo().Count(w => String.Compare(w.Name, dirName, true) == 0);
                            if (count == 1)
                            {
                                DHMsgBox.Show(1105, DHMsgBoxIcon.Error, null, false, 9);
                            }
                            else
                            {
                                m_project.ReNameRun(StrRunSerialNumber, dirName);
                                RefreshTree();
                            }
                        }
                    }
                    break;
                case 2://激活Run
                    {
                        // The currently active run is saved before another run is activated.
                        IRun activeIRun = m_project.GetActiveIRun();
                        if (activeIRun != null)
                        {
                            activeIRun.SaveRun();
                        }
                        m_project.ActiveRun(StrRunSerialNumber);
                        RefreshTree();
                    }
                    break;
                case 3://恢复通道数据
                    {
                        // Collects the signals of every channel in the run that still needs its
                        // data restored. Each signal is tagged with the run's serial so the
                        // selection dialog and RebackData can identify it.
                        List<SignalInfo> lstNeedRebackDataSignal = new List<SignalInfo>();
                        
                        if (m_MouseRightDownItem != null)
                        {
                            IRun irun = m_project.GetIRun(m_MouseRightDownItem.StrRunSerialNumber);
                            
                            // Only a run implementing IRunEx exposes channel groups. Any other
                            // result leaves the list empty, which leads to the whole-run restore
                            // below.
                            if (irun is IRunEx)
                            {
                                var chnMgr = (irun as IRunEx).GetChannelGroupManage();
                                var timeAnalysis = (irun as IRunEx).GetITimeAnalysis() as AnalysisTime;
                                var lstNeedRebackHardChn = chnMgr.GetAllNeedRebackDataChn();
                                string strRunSerialNumber = (irun as IRunEx).GetRunSerialNumber();
                                if (lstNeedRebackHardChn != null && lstNeedRebackHardChn.Count > 0)
                                {
                                    foreach (var needRebackHardCh in lstNeedRebackHardChn)
                                    {
                                        var signal = timeAnalysis.GetSignalBaseHardChannel(needRebackHardCh);
                                        if (signal != null)
                                        {
                                            lstNeedRebackDataSignal.Add(new SignalInfo(signal) { RunSerialNumber = strRunSerialNumber });
                                        }
                                    }
                                }
                            }

                        }

                        // With specific channels the user picks which ones to restore, and
                        // cancelling or picking none restores nothing. Without any, the whole run
                        // is restored. The tree is rebuilt in both cases.
                        if (lstNeedRebackDataSignal.Count > 0)
                        {
                            // 弹出选择通道窗口
                            var wind = new SelectSignal();
                            wind.Owner = Application.Current.MainWindow;
                            wind.SetParam(lstNeedRebackDataSignal);
                            wind.ShowDialog();
                            if (wind.IsOK)
                            {
                                var selectLst = wind.GetSelectSignal();
                                if (selectLst.Count > 0)
                                {
                                    m_project.RebackData(StrRunSerialNumber, selectLst);
                                }
                            }
                        }
                        else
                        {
                            m_project.RebackData(StrRunSerialNumber);
                        }
                        
                        RefreshTree();
                    }
                    break;
                case 4://打开文件夹
                    OpenFolder();
                    break;
                case 5://展开
                    ControlTreeItemStatus(m_MouseRightDownItem, true);
                    break;
                case 6://收缩
                    ControlTreeItemStatus(m_MouseRightDownItem, false);
                    break;
                case 7://忽略数据缺失
                    {
                        // Toggles the ignore setting, but only for runs that have missing-data
                        // ranges. Other runs are left untouched.
                        if (m_project.IsExistNoDataRange(StrRunSerialNumber))
                        {
                            var isIgnore = m_project.IsIgnoreNoDataRange(StrRunSerialNumber);
                            m_project.ChangeIgnoreNoDataRange(StrRunSerialNumber, !isIgnore);
                            RefreshTree();
                        }
                    }
                    break;
                case 9://导入Excel灵敏度系数表格
                    var excelPath = this.GetExcelFilePath();
                    if (excelPath != null)
                    {
                        List<int> one_lefts = new List<int>();
                        List<int> one_rights = new List<int>();
                        List<double> two_collects = new List<double>();
                        // The three lists come back paired by row index. They are applied to the
                        // run only when the whole sheet parsed, and a cancelled file dialog skips
                        // everything.
                        if (this.ImportSensitiveExcel(excelPath, out one_lefts, out one_rights, out two_collects))
                        {
                            var irun = this.m_project.GetIRun(StrRunSerialNumber);
                            if (irun != null)
                            {
                                irun.MoidfyTransFactor(one_lefts, one_rights, two_collects);
                                RefreshTree();
                            }
                        }
                    }
                    break;
                case 10://数据合并
                    {
                        // Merges the run chosen in the dialog into the right-clicked run and shows
                        // success 22036 or failure 22037. The tree is rebuilt whenever the dialog
                        // was confirmed, even after a failed merge.
                        var wind = new SelectCombineRun();
                        wind.Owner = Application.Current.MainWindow;
                        wind.SetParam(m_project, StrRunSerialNumber);
                        wind.ShowDialog();
                        if (wind.IsOK)
                        {
                            var selectRun = wind.GetCombineRun();
                            if (m_project.CombineRun(StrRunSerialNumber, selectRun))
                            {
                                WpfUtil.WinMsgBox(22036,DHMsgBoxIcon.Information);//数据合并成功
                            }
                            else
                            {
                                WpfUtil.WinMsgBox(22037, DHMsgBoxIcon.Error);//数据合并失败
                            }

                            RefreshTree();
                        }
                    }
                    break;
            }
            PopTest.IsOpen = false;
        }

        /// <summary>
        /// Returns the chosen file path, or null when the dialog is cancelled. The filter string
        /// comes from language id 4059.
        /// </summary>
        private string GetExcelFilePath()
        {
            string path = "";
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = ObdeVio.MultiLanguage.GetText(4059);

            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                path = ofd.FileName;
            }
            else
            {
                return null;
            }
            return path;
        }

        /// <summary>
        /// Reads rows from row 2 down. Column 1 holds two integers joined by '-', and column 2
        /// holds a double, so a row of 3-5 and 1.25 adds 3, 5 and 1.25. Reading stops at the first
        /// empty cell in either column. Any parse failure or exception returns false. Excel is
        /// released in finally on every path.
        /// </summary>
        private bool ImportSensitiveExcel(string filename, out List<int> lstoneleft, out List<int> lstoneright, out List<double> lsttwocol)
        {
            bool result = false;
            lstoneleft = new List<int>();
            lstoneright = new List<int>();
            lsttwocol = new List<double>();
            string[] temp = new string[2];
            try
            {
                if (MSOffice.MSExcel.Open(filename))
                {

                    double tempdbl = 0.0;
                    int tempint = 0;
                    int pos = 2;
                    for (; ; )
                    {
                        var lab1 = MSOffice.MSExcel.GetCellValue(pos, 1);
                        if (string.IsNullOrEmpty(lab1))
                        {
                            break;
                        }
                        // A cell with no '-' leaves temp with one element, so reading temp[1]
                        // throws. The catch block then returns false.
                        temp = lab1.Split('-');
                        if (int.TryParse(temp[0], out tempint))
                        {
                            lstoneleft.Add(tempint);
                        }
                        else
                        {
                            return result;
                        }
                        if (int.TryParse(temp[1], out tempint))
                        {
                            lstoneright.Add(tempint);
                        }
                        else
                        {
                            return result;
                        }

                        var lab2 = MSOffice.MSExcel.GetCellValue(pos, 2);

                        if (string.IsNullOrEmpty(lab2))
                        {
                            // An empty value cell ends the loop after that row's pair was already
                            // added. The lists then differ in length, and the count check below
                            // returns false.
                            break;
                        }
                        if (double.TryParse(lab2, out tempdbl))
                        {
                            lsttwocol.Add(tempdbl);
                        }
                        else
                        {
                            return result;
                        }

                        pos += 1;
                    }
                    
                    // All three lists must be non-empty and of equal length. Otherwise the import
                    // fails even though the loop ended normally.
                    if (lstoneright.Count > 0 && lstoneleft.Count > 0
                        && lsttwocol.Count > 0
                        && lstoneright.Count == lstoneleft.Count
                        && lstoneleft.Count == lsttwocol.Count)
                    {
                        ;
                    }
                    else
                    {
                        return result;
                    }
                }
                else
                {
                    return result;
                }
            }
            catch
            {
                return result;
            }
            finally
            {
                MSOffice.MSExcel.Dispose();
            }
            result = true;
            return result;

        }


        /// <summary>
        /// Decides the main-machine item on the machine popup. It is shown only for a node whose
        /// value is a SignalInfo with instrument type 148, under multi-hardware management, when
        /// the default instrument types are exactly the two values 148 and 50. It is checked when
        /// the MainIP in the config equals the node's machine IP, and both must be non-empty.
        /// </summary>
        private void MachineNode_Opened(object sender, EventArgs e)
        {
            bool isShowMainMachineMenuItem = false;
            bool isChecked = false;
            if (m_MouseRightDownItem != null && m_MouseRightDownItem.NodeValue is SignalInfo)
            {
                SignalInfo info = m_MouseRightDownItem.NodeValue as SignalInfo;
                if (info.InstrumentType == 148)
                {
                    List<int> lstInstrumentType;
                    List<int> lstInterfaceType;
                    m_mainControl.GetDefInstrumentTypeAndInterfaceType(out lstInstrumentType, out lstInterfaceType);
                    bool isMultiHardManage = m_mainControl.IsMultiHardWareManage();
                    if (isMultiHardManage && lstInstrumentType.Count == 2
                        && lstInstrumentType.Contains(148)
                        && lstInstrumentType.Contains(50))
                    {
                        isShowMainMachineMenuItem = true;
                        ObdeVio.CommonIniFile commonIni = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
                        var mainMachineIP = commonIni.ReadString("SystemParameter", "MainIP", "");
                        commonIni = null;
                        if (!string.IsNullOrEmpty(mainMachineIP) && !string.IsNullOrEmpty(info.MachineIP)
                            && mainMachineIP == info.MachineIP)
                        {
                            isChecked = true;
                        }
                    }
                }
            }
            menuItemMainMachine.IsChecked = isChecked;
            menuItemMainMachine.Visibility = isShowMainMachineMenuItem ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The main-machine item writes the node's machine IP to MainIP in the hardware config, so
        /// the next opening of the menu shows it checked. The other items expand or collapse the
        /// right-clicked node.
        /// </summary>
        private void ItemsMachine_Click(object sender, RoutedEventArgs e)
        {
            MenuItem clickItem = e.OriginalSource as MenuItem;
            if (clickItem == menuItemMainMachine)
            {
                if (m_MouseRightDownItem != null && m_MouseRightDownItem.NodeValue is SignalInfo)
                {
                    SignalInfo info = m_MouseRightDownItem.NodeValue as SignalInfo;

                    ObdeVio.CommonIniFile commonIni = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
                    commonIni.WriteString("SystemParameter", "MainIP", info.MachineIP);
                }
            }
            else if (clickItem == menuItemMachineExpand)//展开
            {
                ControlTreeItemStatus(this.m_MouseRightDownItem, true);
            }
            else if (clickItem == menuItemMachineShrink)//收缩
            {
                ControlTreeItemStatus(m_MouseRightDownItem, false);

            }
            popMachine.IsOpen = false;
        }

        private void ItemsNode_Click(object sender, RoutedEventArgs e)
        {
            int index = ItemsNode.Items.IndexOf(e.OriginalSource);
            // The first item expands and every other position collapses.
            bool isExpand = (index==0)?true:false;
            ControlTreeItemStatus(m_MouseRightDownItem, isExpand);
            PopNode.IsOpen = false;
        }

        /// <summary>
        /// 控制树节点展开收缩
        /// </summary>
        /// <param name="itemData">操作的节点</param>
        /// <param name="isExpand">是否展开</param>
        private void ControlTreeItemStatus(TreeItemData itemData, bool isExpand)
        {
            if (itemData == null)
            {
                return;
            }
            if (itemData.NodeType == TreeItemType.SignalInfo)
            {
                return;
            }
            if (itemData.Items == null || itemData.Items.Count == 0)
            {
                return;
            }
            if (isExpand)
            {
                // Expanding opens the node itself, then ExpandNodes opens its direct children too.
                itemData.IsExpand = isExpand;
                ExpandNodes(itemData);
            }
            else
            {
                ShrinkNodes(itemData);
            }
        }

        /// <summary>
        /// Opens direct children until the first signal child is reached. Later children are not
        /// visited, so any non-signal child listed after a signal stays as it was.
        /// TreeItemData.IsRefreshTree is turned off around the batch of IsExpand changes.
        /// </summary>
        private void ExpandNodes(object obj)
        {
            TreeItemData itemData = obj as TreeItemData;
            if (itemData == null || itemData.Items.Count == 0)
            {
                return;
            }
            TreeItemData.IsRefreshTree = false;
            foreach (TreeItemData item in itemData.Items)
            {
                if (item.NodeType == TreeItemType.SignalInfo)
                {
                    break;
                }
                item.IsExpand = true;
            }
            TreeItemData.IsRefreshTree = true;
            // Assigning a new collection holding the same items makes the setter raise
            // PropertyChanged, so the view rebinds and shows the new expansion states.
            TreeItemDataList = new ObservableCollection<TreeItemData>(TreeItemDataList);
        }

        /// <summary>
        /// For an analysis node, or a group directly under an online or run node, only the
        /// non-signal children are collapsed and the node itself stays open. Every other node is
        /// collapsed as a whole.
        /// </summary>
        private void ShrinkNodes(object obj)
        {
            TreeItemData itemData = obj as TreeItemData;
            if (itemData == null || itemData.Items.Count == 0)
            {
                return;
            }
            TreeItemData.IsRefreshTree = false;
            TreeItemData parentItem = null;
            if (itemData.Parent != null)
            {
                parentItem = itemData.Parent;
            }
            if (itemData.NodeType == TreeItemType.AnalysisInfo
                || (parentItem != null && (parentItem.NodeType == TreeItemType.OnlineInfo
                || parentItem.NodeType == TreeItemType.RunInfo) && itemData.NodeType == TreeItemType.Group))
            {
                foreach (TreeItemData item in itemData.Items)
                {
                    if (item.NodeType != TreeItemType.SignalInfo)
                    {
                        item.IsExpand = false;
                    }
                }
            }
            else
            {
                itemData.IsExpand = false;
            }
            TreeItemData.IsRefreshTree = true;
            TreeItemDataList = new ObservableCollection<TreeItemData>(TreeItemDataList);
        }

        /// <summary>
        /// GetData collects signal nodes from the whole tree. Checked ones are mapped to their
        /// NodeValue, and a node whose value is not a SignalInfo contributes a null entry.
        /// </summary>
        public List<SignalInfo> GetSelectSignals()
        {
            if (TreeItemDataList == null)
            {
                return new List<SignalInfo>();
            }
            List<TreeItemData> allChannels = TreeItemDataList.ToList().GetData(TreeItemType.SignalInfo);
            return allChannels.Where(s => s.IsChecked).Select(s => s.NodeValue as SignalInfo).ToList();
        }

        /// <summary>
        /// Same collection as GetSelectSignals but without the check filter, so every signal node
        /// in the current tree is included.
        /// </summary>
        public List<SignalInfo> GetAllSignals()
        {
            if (TreeItemDataList == null)
            {
                return new List<SignalInfo>();
            }
            List<TreeItemData> allChannels = TreeItemDataList.ToList().GetData(TreeItemType.SignalInfo);
            return allChannels.Select(s => s.NodeValue as SignalInfo).ToList();
        }
        #region 设置属性
        /// <summary>
        /// Splits the tree's signals by their IsOnLine flag. The setup branches use it to offer
        /// only online or only offline signals of one kind.
        /// </summary>
        private List<SignalInfo> GetSignalsByIsOnline(bool isOnline)
        {
            List<SignalInfo> lstResult = new List<SignalInfo>();
            List<SignalInfo> lstSignalInfo = GetAllSignals();
            if (lstSignalInfo != null && lstSignalInfo.Count > 0)
            {
                lstResult = lstSignalInfo.Where(s => s.IsOnLine == isOnline).ToList();
            }
            return lstResult;
        }

        /// <summary>
        /// The search text goes into TreeParam and the tree is rebuilt. Enter, the clear button and
        /// emptying the box all route through this handler, which ignores its arguments.
        /// </summary>
        private void txtSearch_LostFocus(object sender, RoutedEventArgs e)
        {

            string type = txtSearch.Text;
            m_TreeParam.m_SearchInfo = type;

            RefreshTree();
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtSearch_LostFocus(null, null);
            }
        }

        /// <summary>
        /// Clears a non-empty search box. Setting Text to empty also raises TextChanged, which
        /// calls the same rebuild handler.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            string content = txtSearch.Text;
            if (!string.IsNullOrEmpty(content))
            {
                txtSearch.Text = "";
                txtSearch_LostFocus(null, null);
            }
        }

        /// <summary>
        /// Only an emptied box triggers a rebuild here. Typing text is applied on Enter or when
        /// focus leaves.
        /// </summary>
        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            string content = txtSearch.Text;
            if (string.IsNullOrEmpty(content))
            {
                txtSearch_LostFocus(null, null);
            }
        }

        #endregion

        #region 设置弹框
        /// <summary>
        /// Shows a signal's setup popup on hover only when every gate passes: the controller allows
        /// parameter changes, the popup exists and is closed, the node supports editing, the
        /// project is not computing, sampling outside scope mode is not running unless the signal
        /// is type 177 or 178, the setup button is enabled in TreeParam, and outside analysis mode
        /// a chart event processor is present.
        /// </summary>
        private void sp_MouseEnter(object sender, MouseEventArgs e)
        {
            bool isSetEnable = m_mainControl.IsCSCanModifyParam();
            if (!isSetEnable)
            {
                return;
            }
            StackPanel sp = null;
            Popup popUp;
            GetPopUp(sender as StackPanel, out sp, out popUp);
            if (popUp == null || sp == null)
            {
                return;
            }
            if (popUp.IsOpen)
            {
                return;
            }
            TreeItemData data = sp.DataContext as TreeItemData;
            if (data == null)
            {
                return;
            }
            bool bIsShowSetup = false;

            
            bool isSupportEdit = data.IsSupportEdit();
            bIsShowSetup = isSupportEdit;
            if (m_mainControl.GetIProject().IsComputing())
            {
                bIsShowSetup = false;
            }
            if (!data.IsSignalOfThisType(177)
                && !data.IsSignalOfThisType(178)
                && m_mainControl.IsSampling())
            {
                if (!m_mainControl.IsScopeSample())
                {
                    bIsShowSetup = false;
                }
            }

            bool isTreeSetupButtonVisible = m_TreeParam.IsTreeSetupButtonVisible();
            if (!isTreeSetupButtonVisible)
            {
                bIsShowSetup = false;
            }

            if (!m_bAnalysis)
            {
                if (m_ProcessChatEvent == null)
                {
                    bIsShowSetup = false;
                }
            }
            if (bIsShowSetup)
            {
                popUp.PlacementTarget = sp;
                popUp.IsOpen = true;
            }
        }

        private void sp_MouseMove(object sender, MouseEventArgs e)
        {
            StackPanel sp = null;
            Popup popUp;
            GetPopUp(sender as StackPanel, out sp, out popUp);
            if (popUp == null || sp == null)
            {
                return;
            }
            Point point = e.GetPosition(sp);
            // Closes the setup popup as soon as the pointer is above or below the stack panel's
            // height. Horizontal movement keeps it open.
            if (point.Y < 0 || point.Y > sp.ActualHeight)
            {
                popUp.IsOpen = false;
            }
        }

        /// <summary>
        /// Leaving the popup's border closes the popup. The sender is accepted only when the border
        /// is the Popup's direct child.
        /// </summary>
        private void SignalBorderMouseLeave(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            if (border == null || !(border.Parent is System.Windows.Controls.Primitives.Popup))
            {
                return;
            }
            System.Windows.Controls.Primitives.Popup popup = border.Parent as System.Windows.Controls.Primitives.Popup;
            if (popup.IsOpen)
            {
                popup.IsOpen = false;
            }
        }

        /// <summary>
        /// 根据鼠标绑定的Sp获得popup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="setUpPopUp"></param>
        private void GetPopUp(object sender, out StackPanel outSp, out Popup setUpPopUp)
        {
            // Relies on the XAML layout: a node panel with exactly three children whose third is
            // the Popup. Any other shape returns nulls, and the hover handlers then do nothing.
            outSp = null;
            setUpPopUp = null;
            if (sender != null)
            {
                if (sender is StackPanel)
                {
                    StackPanel sp = sender as StackPanel;
                    if (sp.Children != null && sp.Children.Count == 3)
                    {
                        outSp = sp;
                        setUpPopUp = sp.Children[2] as Popup;
                    }
                }
            }
        }

        /// <summary>
        /// Walks Popup, then Border, then a StackPanel with exactly two children, and returns the
        /// second child as a Button, or null when the layout differs at any step.
        /// </summary>
        private Button GetButton(Popup popup)
        {
            Button btn = null;
            if (popup != null && popup.Child != null)
            {
                Border border = popup.Child as Border;
                if (border != null)
                {
                    StackPanel sp = border.Child as StackPanel;
                    if (sp != null && sp.Children.Count == 2)
                    {
                        btn = sp.Children[1] as Button;
                    }
                }
            }
            return btn;
        }

        /// <summary>
        /// Setup button on a signal node. Offline time-domain signals open the channel setup
        /// dialog. Online time-domain signals of type 1 or 18 open a setup window loaded from a
        /// plug-in assembly. All other signals open their analysis algorithm's editor.
        /// </summary>
        private void SignalClick(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (!(btn.DataContext is TreeItemData))
            {
                return;
            }
            TreeItemData data = btn.DataContext as TreeItemData;
            if (!(data.NodeValue is SignalInfo))
            {
                return;
            }
            SignalInfo info = data.NodeValue as SignalInfo;
            int type = info.SignalType;
            bool isOnline = data.IsOnLine;

            bool isAnalysisTimeSignal = data.IsAnalysisTimeSignal();//是否是时域信号
            if (isAnalysisTimeSignal)
            {
                if (!isOnline)
                {
                    // m_Run is kept so the dialog's previous/next callbacks can walk the same
                    // run's channels. It stays set after the dialog closes.
                    Project.Run run = this.GetILookupSignal(data) as Project.Run;
                    if (run != null)
                    {
                        this.m_Run = run;
                        AnalysisTime timeAnalysis = run.GetTimeAnalysis();
                        List<HardChannel> lstChannel = run.GetChannelGroupManage().GetAllChannel();
                        if (lstChannel != null && lstChannel.Count > 0)
                        {
                            HardChannel hardChannel = null;
                            Signal signal = null;
                            // Searches every hardware channel's signals for the one whose serial
                            // matches the node. The break leaves only the inner loop, so the outer
                            // loop keeps scanning the remaining channels.
                            foreach (var item in lstChannel)
                            {
                                if (item != null)
                                {
                                    List<Signal> lstSignal = timeAnalysis.GetSignalsBaseHardChannel(item);
                                    if (lstSignal != null && lstSignal.Count > 0)
                                    {
                                        foreach (var subItem in lstSignal)
                                        {
                                            if (subItem != null && subItem.GetSerialNumber() == info.SerialNumber)
                                            {
                                                hardChannel = item;
                                                signal = subItem;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            if (hardChannel != null && signal != null)
                            {
                                WPFChannelInfo wpfInfo = WPFChannelInfo.CreateWPFChannelInfo(run, hardChannel, signal, this.m_IHardWareCtrl);
                                AnChannelSetupWindow an = new AnChannelSetupWindow();
                                an.Owner = Application.Current.MainWindow;
                                // The navigation callbacks are attached only for the life of the
                                // modal dialog and are removed after ShowDialog returns, so this
                                // control holds no lasting subscription on the window.
                                an.GetPreChannel += GetPreChannel;
                                an.GetNextChannel += GetNextChannel;
                                an.IsPreEnable += IsPreEnable;
                                an.IsNextEnable += IsNextEnable;
                                an.SetParam(this.m_IHardWareCtrl, wpfInfo);
                                an.ShowDialog();
                                an.GetPreChannel -= GetPreChannel;
                                an.GetNextChannel -= GetNextChannel;
                                an.IsPreEnable -= IsPreEnable;
                                an.IsNextEnable -= IsNextEnable;
                            }
                        }
                    }

                }
                else if (type == 1)
                {
                    // Both the clicked signal and the list of same-kind signals with the same
                    // online flag are required. Either one missing stops before the plug-in is
                    // loaded.
                    TimeSignal currentSignal = GetTimeSignal(info);
                    if (currentSignal == null)
                    {
                        return;
                    }
                    List<Signal> lstSignal = GetTimeSignals(isOnline);
                    if (lstSignal == null || lstSignal.Count == 0)
                    {
                        return;
                    }
                    object newObject = ObdeVio.Utility.CreateInstance(System.IO.Path.Combine(ObdeVio.Utility.ImportsDir, "AnalogSetup.dll"), "ParamSetup.InitWindow");
                    if (newObject != null)
                    {
                        Type type1 = newObject.GetType();
                        if (type1 != null)
                        {
                            var param = new object[5];
                            param[0] = this.m_mainControl;
                            param[1] = this.m_IHardWareCtrl;
                            param[2] = m_ProcessChatEvent;
                            param[3] = lstSignal;
                            param[4] = currentSignal;
                            // InvokeMember is called with a null target, so the plug-in method is
                            // resolved and invoked as a static member. The five arguments are
                            // passed in the order the array is filled above.
                            type1.InvokeMember("InitEditChannalWindow",
                                BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, param);
                        }
                        type1 = null;
                    }
                    newObject = null;
                }
                else if (type == 18)
                {
                    var currentSignal = GetOriRotateSignal(info);
                    if (currentSignal == null)
                    {
                        return;
                    }
                    var lstSignal = GetOriRotateSignals(isOnline);
                    if (lstSignal == null || lstSignal.Count == 0)
                    {
                        return;
                    }
                    object newObject = ObdeVio.Utility.CreateInstance(System.IO.Path.Combine(ObdeVio.Utility.ImportsDir, "QuaroLio.dll"), "ParamSetup.InitRenneliaWindow");
                    if (newObject != null)
                    {
                        Type type1 = newObject.GetType();
                        if (type1 != null)
                        {
                            var param = new object[4];
                            param[0] = this.m_mainControl;
                            param[1] = lstSignal;
                            param[2] = currentSignal;
                            param[3] = m_ProcessChatEvent;
                            // Same pattern as the type 1 branch, but with a different assembly and
                            // entry point, four arguments, and the signal list before the current
                            // signal.
                            type1.InvokeMember("InitRenneliaChannelWindow",
                                BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, param);
                        }
                        type1 = null;
                    }
                    newObject = null;
                }
                // Rebuilt after every time-domain branch, including the offline case where the
                // channel could not be found and no dialog was shown.
                RefreshTree();
            }
            else
            {
                // Non-time signals are edited through the analysis of their run and analysis type.
                // A missing signal or analysis ends the call with no rebuild.
                Signal signal = m_FindSignal.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                string strAnalysisTypeGuid = data.GetAnalysisType();
                Analysis analysis = GetAnalysis(data.StrRunSerialNumber, strAnalysisTypeGuid);
                if (signal == null || analysis == null)
                {
                    return;
                }
                analysis.EditAlgorithm(signal, GetILookupSignal(data), m_mainControl.GetIProject());
                RefreshTree();
            }
        }



        /// <summary>
        /// False when no run is remembered or the channel is the last one in its style list, so the
        /// dialog can disable its next button.
        /// </summary>
        bool IsNextEnable(WPFChannelInfo info)
        {
            bool result = true;
            if (this.m_Run == null)
            {
                result = false;
            }
            else
            {
                var lstHardChannel = this.GetListHardChannel(this.m_Run, info.m_HardChannel.IsRotateChn());
                var index = lstHardChannel.IndexOf(info.m_HardChannel);
                if (index == lstHardChannel.Count - 1)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// False when no run is remembered or the channel is first in its style list.
        /// </summary>
        bool IsPreEnable(WPFChannelInfo info)
        {
            bool result = true;
            if (this.m_Run == null)
            {
                result = false;
            }
            else
            {
                var lstHardChannel = this.GetListHardChannel(this.m_Run, info.m_HardChannel.IsRotateChn());
                var index = lstHardChannel.IndexOf(info.m_HardChannel);
                if (index == 0)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Rotation channels are navigated among rotation-style channels, and all others among
        /// analog-style channels.
        /// </summary>
        List<HardChannel> GetListHardChannel(Project.Run run, bool isRotate)
        {
            List<HardChannel> lstHardChannel = null;
            if (isRotate)
            {
                lstHardChannel = run.GetChannelGroupManage().GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE);
            }
            else
            {
                lstHardChannel = run.GetChannelGroupManage().GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            }
            return lstHardChannel;
        }


        /// <summary>
        /// Returns the setup info for the channel before the current one in the same style list. It
        /// is null at the start of the list, when the channel is not in the list, or when that
        /// channel has no signals. Only the channel's first signal is used.
        /// </summary>
        WPFChannelInfo GetPreChannel(WPFChannelInfo nowInfo)
        {
            WPFChannelInfo preInfo = null;
            if (this.m_Run != null)
            {
                var run = this.m_Run;
                var hardChannel = nowInfo.m_HardChannel;
                var analysisTime = run.GetTimeAnalysis();
                List<HardChannel> lstHardChannel = this.GetListHardChannel(run, hardChannel.IsRotateChn());
                if (lstHardChannel != null && lstHardChannel.Count > 0)
                {
                    var index = lstHardChannel.IndexOf(hardChannel);
                    if (index >= 0)
                    {
                        index--;
                        if (index >= 0)
                        {
                            var preChannel = lstHardChannel[index];
                            var lstSignal = analysisTime.GetSignalsBaseHardChannel(preChannel);
                            if (lstSignal != null && lstSignal.Count > 0)
                            {
                                preInfo = WPFChannelInfo.CreateWPFChannelInfo(run, preChannel, lstSignal[0], this.m_IHardWareCtrl);//暂时先取第一个Signal
                            }
                        }
                    }
                }
            }
            return preInfo;
        }

        /// <summary>
        /// Mirror of GetPreChannel one position forward. It returns null past the last channel.
        /// </summary>
        WPFChannelInfo GetNextChannel(WPFChannelInfo nowInfo)
        {
            WPFChannelInfo nextInfo = null;
            if (this.m_Run != null)
            {
                var run = this.m_Run;
                var hardChannel = nowInfo.m_HardChannel;
                var analysisTime = run.GetTimeAnalysis();
                List<HardChannel> lstHardChannel = this.GetListHardChannel(run, hardChannel.IsRotateChn());
                if (lstHardChannel != null && lstHardChannel.Count > 0)
                {
                    var index = lstHardChannel.IndexOf(hardChannel);
                    if (index >= 0)
                    {
                        index++;
                        if (index <= lstHardChannel.Count - 1)
                        {
                            var nextChannel = lstHardChannel[index];
                            var lstSignal = analysisTime.GetSignalsBaseHardChannel(nextChannel);
                            if (lstSignal != null && lstSignal.Count > 0)
                            {
                                nextInfo = WPFChannelInfo.CreateWPFChannelInfo(run, nextChannel, lstSignal[0], this.m_IHardWareCtrl);//暂时先取第一个Signal
                            }
                        }
                    }

                }

            }
            return nextInfo;
        }


        /// <summary>
        /// Resolves each type 1 SignalInfo with the requested online flag to its TimeSignal.
        /// Entries that do not resolve are skipped.
        /// </summary>
        private List<Signal> GetTimeSignals(bool isOnline)
        {
            List<Signal> lstResult = new List<Signal>();
            List<SignalInfo> lstSignalInfo = GetSignalsByIsOnline(isOnline);
            if (lstSignalInfo != null && lstSignalInfo.Count > 0)
            {
                TimeSignal timeSignal;
                foreach (SignalInfo item in lstSignalInfo)
                {
                    if (item.SignalType == 1)
                    {
                        timeSignal = GetTimeSignal(item);
                        if (timeSignal != null)
                        {
                            lstResult.Add(timeSignal);
                        }
                    }
                }
            }
            return lstResult;
        }

        /// <summary>
        /// Null unless the info is type 1 and FindSignal returns a TimeSignal for its run and
        /// serial.
        /// </summary>
        TimeSignal GetTimeSignal(SignalInfo info)
        {
            TimeSignal timeSignal = null;
            if (info != null && info.SignalType == 1)
            {
                Signal signal = m_FindSignal.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                if (signal is TimeSignal)
                {
                    timeSignal = signal as TimeSignal;
                }
            }
            return timeSignal;
        }
        /// <summary>
        /// Type 18 counterpart of GetTimeSignals. It keeps only results that resolve to
        /// OriRotateSignal.
        /// </summary>
        List<Signal> GetOriRotateSignals(bool isOnline)
        {
            List<Signal> lstResult = new List<Signal>();
            List<SignalInfo> lstSignalInfo = GetSignalsByIsOnline(isOnline);
            if (lstSignalInfo != null && lstSignalInfo.Count > 0)
            {
                OriRotateSignal rotateSignal;
                foreach (SignalInfo item in lstSignalInfo)
                {
                    if (item.SignalType == 18)
                    {
                        rotateSignal = GetOriRotateSignal(item);
                        if (rotateSignal != null)
                        {
                            lstResult.Add(rotateSignal);
                        }
                    }
                }
            }
            return lstResult;
        }

        OriRotateSignal GetOriRotateSignal(SignalInfo info)
        {
            OriRotateSignal rotateSignal = null;
            if (info != null && info.SignalType == 18)
            {
                Signal signal = m_FindSignal.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                if (signal is OriRotateSignal)
                {
                    rotateSignal = signal as OriRotateSignal;
                }
            }
            return rotateSignal;
        }

        /// <summary>
        /// Rebuilds the create-algorithm submenu each time the signal popup opens, so it always
        /// matches the right-clicked signal. It stays hidden in heat-flow mode, for non type 1
        /// signals, when the authorization check fails, and while sampling outside scope mode
        /// unless m_bAnalysis is set.
        /// </summary>
        private void popSignal_Opened(object sender, EventArgs e)
        {
            Visibility createAlgorithmVisibility = Visibility.Collapsed;
            if (!m_TreeParam.m_bHeatFlow)
            {
                string strRunSerialNumber = "";
                Signal signal = null;
                menuItemCreateAlg.Items.Clear();
                if (m_MouseRightDownItem != null)
                {
                    if (m_MouseRightDownItem.IsSignalOfThisType(1))
                    {
                        if (ObdeVio.AuthQuery.Validate("ADA510AF-AF13-4B86-A8AE-F58B40DE9012".ToGuid()))
                        {
                            if (m_bAnalysis)
                            {
                                createAlgorithmVisibility = Visibility.Visible;
                            }
                            else
                            {
                                createAlgorithmVisibility = Visibility.Visible;
                                if (m_mainControl.IsSampling())
                                {
                                    if (!m_mainControl.IsScopeSample())
                                    {
                                        createAlgorithmVisibility = Visibility.Collapsed;
                                    }

                                }
                            }
                            strRunSerialNumber = m_MouseRightDownItem.StrRunSerialNumber;
                            signal = GetTimeSignal(m_MouseRightDownItem.NodeValue as SignalInfo);
                        }
                    }
                }
                // Menu entries are created only when the submenu will be visible and a run serial
                // and a time signal were found. Each entry's Tag carries its AlgMenu_Info for
                // AlgMenuItem_Click.
                if (!string.IsNullOrEmpty(strRunSerialNumber)
                    && signal != null
                    && createAlgorithmVisibility == Visibility.Visible)
                {
                    Analysis analysis = GetAnalysis(strRunSerialNumber, "ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
                    if (analysis != null)
                    {
                        List<AlgMenu_Info> algMenuInfo = analysis.GetCanCreateAlgorithm(signal, this.m_bAnalysis);
                        if (algMenuInfo != null && algMenuInfo.Count > 0)
                        {

                            foreach (AlgMenu_Info info in algMenuInfo)
                            {
                                var item = new MenuItem();
                                item.Tag = info;
                                item.Header = info.AlgName;
                                item.Click += this.AlgMenuItem_Click;
                                item.Style = dHMenuItemStyle;
                                menuItemCreateAlg.Items.Add(item);
                            }
                        }
                    }
                }
            }
            menuItemCreateAlg.Visibility = createAlgorithmVisibility;
            // The restore-data item appears only for a type 1 signal whose machine, channel group
            // and channel are flagged by the run's channel manager as needing restoration.
            Visibility rebackVisibility = Visibility.Collapsed;
            {
                if (m_MouseRightDownItem != null)
                {
                    if (m_MouseRightDownItem.IsSignalOfThisType(1))
                    {
                        SignalInfo sInfo = m_MouseRightDownItem.NodeValue as SignalInfo;
                        IRun irun = m_project.GetIRun(sInfo.RunSerialNumber);
                        if (irun != null)
                        {
                            var chnMgr = (irun as IRunEx).GetChannelGroupManage();
                            if (chnMgr.IsChnNeedRebackData(sInfo.MachineIP, sInfo.ChannelGroupID, sInfo.ChannelId))
                            {
                                rebackVisibility = Visibility.Visible;
                            }
                        }
                    }
                }
            }
            this.m_RebackSignalDataItem.Visibility = rebackVisibility;
        }

        /// <summary>
        /// Creates the algorithm described by the clicked entry's Tag on the right-clicked time
        /// signal, then rebuilds the tree. It does nothing if the analysis or the signal can no
        /// longer be found.
        /// </summary>
        private void AlgMenuItem_Click(object sender, RoutedEventArgs e)
        {
            string strRunSerialNumber = m_MouseRightDownItem.StrRunSerialNumber;
            Analysis analysis = GetAnalysis(strRunSerialNumber, "ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
            if (analysis == null)
            {
                return;
            }
            TimeSignal timeSignal = GetTimeSignal(m_MouseRightDownItem.NodeValue as SignalInfo);
            if (timeSignal == null)
            {
                return;
            }
            MenuItem item = e.OriginalSource as MenuItem;

            if (item != null && item.Tag is AlgMenu_Info)
            {
                AlgMenu_Info algMenu = (AlgMenu_Info)item.Tag;
                analysis.CreateAlgorithm(timeSignal, algMenu,GetILookupSignal(m_MouseRightDownItem),m_mainControl.GetIProject());
                RefreshTree();
            }
        }

        /// <summary>
        /// The literal serial OnLineRunSerialNumber routes to the controller's online analysis; any
        /// other serial is looked up in the project.
        /// </summary>
        Analysis GetAnalysis(string strRunSerial, string analysisMathGuid)
        {
            Analysis analysis = null;
            if (strRunSerial == "OnLineRunSerialNumber")
            {
                analysis = m_mainControl.GetOnlineAnalysis(analysisMathGuid);
            }
            else
            {
                analysis = m_project.GetAnalysis(strRunSerial, analysisMathGuid);
            }
            return analysis;
        }


        /// <summary>
        /// 获取用于获得信号体的接口
        /// </summary>
        /// <param name="itemData"></param>
        /// <returns></returns>
        ILookupSignal GetILookupSignal(TreeItemData itemData)
        {
            // Offline nodes look signals up through their run's lookup from the project. Online
            // nodes use the online query interface taken in SetParam.
            ILookupSignal lookupSignal = null;
            string strRunSerial = itemData.StrRunSerialNumber;
            bool isOnline = itemData.IsOnLine;
            if (!isOnline)
            {
                lookupSignal = m_project.GetRunLookupSignal(strRunSerial);
            }
            else
            {
                lookupSignal = m_IOnLineQuery;
            }
            return lookupSignal;

        }

        /// <summary>
        /// Opens a menu item's submenu on mouse entry, but only when it has children. An empty
        /// create-algorithm menu therefore stays closed.
        /// </summary>
        private void OpenChildren(object sender, MouseEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item != null && item.Items != null && item.Items.Count > 0)
            {
                item.IsSubmenuOpen = true;
            }
        }

        private void ItemsSignal_Click(object sender, RoutedEventArgs e)
        {
            MenuItem clickItem = e.OriginalSource as MenuItem;
            // Restores data for just the right-clicked signal, then closes the popup. No rebuild
            // is requested here.
            if (clickItem == m_RebackSignalDataItem)
            {
                if (this.m_MouseRightDownItem != null)
                {
                    var info = this.m_MouseRightDownItem.NodeValue as SignalInfo;
                    m_project.RebackData(m_MouseRightDownItem.StrRunSerialNumber, new List<SignalInfo> { info });
                }
            }
            popSignal.IsOpen = false;
        }
        #endregion

        /// <summary>
        /// The work done here is clearing FontColor on every node in the tree. An empty or null
        /// tree returns at once.
        /// </summary>
        public void Dispose()
        {
            if (TreeItemDataList == null || TreeItemDataList.Count == 0)
            {
                return;
            }
            foreach (TreeItemData item in TreeItemDataList)
            {
                DisposeTreeItemData(item);
            }
        }

        private void DisposeTreeItemData(TreeItemData itemData)
        {
            if (itemData == null)
            {
                return;
            }
            itemData.FontColor = null;
            // Recurses into every child, which requires each node's Items to be non-null.
            foreach (TreeItemData item in itemData.Items)
            {
                DisposeTreeItemData(item);
            }
        }

        private void ItemsProject_MouseLeave(object sender, MouseEventArgs e)
        {
            PopProject.IsOpen = false;
        }

        private void ItemsSignal_MouseLeave(object sender, MouseEventArgs e)
        {
            popSignal.IsOpen = false;
        }

        /// <summary>
        /// The merge item is shown only when the config switch allows it and the project holds more
        /// than one run.
        /// </summary>
        private void PopTest_Opened(object sender, EventArgs e)
        {
            //根据RunCount的值来确定此菜单的显示
            var runlst = m_project.GetRunInfo();
            m_CombineRunItem.Visibility = IsSupportDataCombine && runlst.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
        }

        #region 显示项目控件数据
        /// <summary>
        /// Subscribers perform the actual selection changes. ClickNode receives a single toggled
        /// signal, and ClickNodes receives a list plus the state to apply to all of it.
        /// </summary>
        public event Action<TreeItemData> ClickNode;
        public event Action<List<TreeItemData>, bool> ClickNodes;
        /// <summary>
        /// Clicking a node's expander may ask the cache manager to scroll so that newly expanded
        /// children come into view.
        /// </summary>
        private void Expander_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Primitives.ToggleButton button = sender as System.Windows.Controls.Primitives.ToggleButton;
            if (button == null || !(button.DataContext is TreeItemData))
            {
                return;
            }
            TreeItemData data = button.DataContext as TreeItemData;
            SetTreeViewItemPostion(data);
        }

        /// <summary>
        /// Computes how many rows to scroll after an expand. Example: height 180 gives count 10
        /// visible rows. With offset 0, level 3 and 8 children, curLevel is 180/18-3 = 7, which is
        /// less than 8, so newItemCount is 3+8-10 = 1 and the restore later scrolls by 18. With 12
        /// children it is level-1 = 2, and with 5 children it returns because they already fit.
        /// </summary>
        private void SetTreeViewItemPostion(TreeItemData data)
        {
            if (m_TreeViewScrollViewer == null)
            {
                return;
            }
            // The offset is read before the checks. Collapsing a node or clicking a signal or
            // project node returns without requesting a scroll.
            double offset = m_TreeViewScrollViewer.VerticalOffset;
            if (!data.IsExpand)
            {
                return;
            }
            if (data == null || data.NodeType == TreeItemType.SignalInfo || data.NodeType == TreeItemType.Project)
            {
                return;
            }
            double height = treeView.ActualHeight;
            int count = (int)(height / ItemHeight);
            int level = 0;
            data.GetLevelCount(ref level);
            int childCount = 0;
            data.GetChildNodeCount(ref childCount);
            int curLevel = (int)((height + offset) / ItemHeight) - level;
            if (curLevel >= childCount)
            {
                return;
            }
            int newItemCount = 0;
            if (childCount >= count)
            {
                newItemCount = level - 1;
            }
            else
            {
                newItemCount = level + childCount - count;
                // A partly visible last row counts as hidden, so one more row is scrolled when the
                // height is not a whole multiple of ItemHeight.
                if (height % ItemHeight != 0)
                {
                    newItemCount++;
                }
            }
            if (newItemCount < 0)
            {
                newItemCount = 0;
            }
            // The scroll is not applied here. SetScrollViewerVerticalOffset applies it when the
            // ScrollViewer's extent changes after the expand.
            m_TreeDataMgr.SetItemCount(newItemCount);
            m_TreeDataMgr.SetNeedSetVerticalOffset(true);
        }
        #endregion

        #region 过滤设置
        private void btnFilterSetting_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the settings button toggles the filter popup, and a click on its border
            // closes it.
            popFilterSetting.IsOpen = !popFilterSetting.IsOpen;
        }

        private void FilterSettingBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (popFilterSetting.IsOpen)
            {
                popFilterSetting.IsOpen = false;
            }
        }

        /// <summary>
        /// Stores the dialog's filter choices in the shared FilterSetting. The tree is rebuilt when
        /// filtering is switched on or off, or, while it stays on, when the type or sub-type
        /// changes. Changes made while filtering stays off are stored without a rebuild.
        /// </summary>
        private void FilterSettingOKButton_Click(object sender, RoutedEventArgs e)
        {
            if (popFilterSetting.IsOpen)
            {
                popFilterSetting.IsOpen = false;
            }
            bool oldStatus = m_FilterSetting.IsUserFilter;
            FilterType oldFilterType = m_FilterSetting.FilterType;
            string oldSubFilterName = m_FilterSetting.SubFilterName;

            m_FilterSetting.IsUserFilter = cbUserFilter.IsChecked.Value;
            var selectTypeItem = GetSelectFilterType();
            if (selectTypeItem != null)
            {
                m_FilterSetting.ChangeFilterType(selectTypeItem.FilterType);
                if (cmbFilterSubType.SelectedItem != null)
                {
                    m_FilterSetting.SetParam(cmbFilterSubType.SelectedItem.ToString());
                }
            }

            bool newStatus = m_FilterSetting.IsUserFilter;
            FilterType newFilterType = m_FilterSetting.FilterType;
            string newSubFilterName = m_FilterSetting.SubFilterName;
            if (oldStatus != newStatus)//过滤器的启用状态变化需要刷新树
            {
                RefreshTree();
            }
            else
            {
                if (oldStatus)//之前和现在都是启用状态
                {
                    if (oldFilterType != newFilterType || oldSubFilterName != newSubFilterName)
                    {
                        RefreshTree();
                    }
                }
            }
        }

        /// <summary>
        /// Points the sub-type combo at the chosen filter's item list and selects its first entry.
        /// </summary>
        private void cmbFilterType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectTypeItem = GetSelectFilterType();
            if (selectTypeItem == null)
            {
                return;
            }
            cmbFilterSubType.ItemsSource = selectTypeItem.Items;
            SetCmbFilterSubTypeDefaultType();
        }

        /// <summary>
        /// 用于根据通道类型筛选列表
        /// </summary>
        /// <param name="lstInfoBeforeFilter"></param>
        /// <param name="signalType"></param>
        /// <returns></returns>
        private List<Signal> GetFilterItemSignals(List<SignalInfo> lstInfoBeforeFilter, int signalType)
        {
            // Resolves infos of one signal type to live signals through the main controller.
            // Unresolvable entries are dropped.
            List<Signal> lstSignals = new List<Signal>();
            Signal signal;
            foreach (var item in lstInfoBeforeFilter)
            {
                if (item.SignalType == signalType)
                {
                    signal = m_mainControl.FindSignal(item.RunSerialNumber, item.SignalType, item.SerialNumber);
                    if (signal!=null)
                    {
                        lstSignals.Add(signal);
                    }
                }
            }
            return lstSignals;
        }

        /// <summary>
        /// Refills every filter's sub-type choices from the signals before filtering, each list
        /// holding distinct values in first-seen order. The sub-type selected before the refill is
        /// reselected if it still exists, otherwise the first entry.
        /// </summary>
        public void InitFiltersItems(List<SignalInfo> lstInfoBeforeFilter)
        {
            string currentSelect = "";
            if (cmbFilterSubType.SelectedItem != null)
            {
                currentSelect = cmbFilterSubType.SelectedItem.ToString();
            }

            // Type 1 signals feed the machine, measure, meterage and measuring-point lists. Type 3
            // signals feed the type list below.
            List<Signal> lstSignals = this.GetFilterItemSignals(lstInfoBeforeFilter, 1);
            List<string> lstMachineName = new List<string>();
            List<string> lstMeasureType = new List<string>();
            List<string> lstMeterageType = new List<string>();
            string machineString;
            string measureString;
            string meterageString;
            foreach (var item in lstSignals)
            {
                machineString = MahcineIdFilter.GetMachineString(item);
                if (!lstMachineName.Contains(machineString))
                {
                    lstMachineName.Add(machineString);
                }
                measureString = MeasureTypeFilter.GetMeasureString(item);
                if (!lstMeasureType.Contains(measureString))
                {
                    lstMeasureType.Add(measureString);
                }
                meterageString = MeterageTypeFilter.GetMeterageString(item);
                if (!lstMeterageType.Contains(meterageString))
                {
                    lstMeterageType.Add(meterageString);
                }
            }
            FillItems(FilterType.MachineId, lstMachineName);
            FillItems(FilterType.MeasureType, lstMeasureType);
            FillItems(FilterType.MeterageType, lstMeterageType);

            {
                var pointPosFilterItem = GetFilter(FilterType.PointPosition);
                List<string> lstPointGroup = new List<string>();
                // Measuring-point groups are collected only in heat-flow mode, from signal details
                // that CheckIsCanSplit can split. The point filter is visible only in that mode
                // and when at least one group was found.
                if (m_TreeParam.m_bHeatFlow)
                {
                    string name, psi;
                    foreach (var item in lstSignals)
                    {
                        if (MSOffice.MeasureTempChanInfo.CheckIsCanSplit(item.GetSignalDetail(), out name, out psi))
                        {
                            if (!lstPointGroup.Contains(name))
                            {
                                lstPointGroup.Add(name);
                            }
                        }
                    }
                }
                FillItems(FilterType.PointPosition, lstPointGroup);
                pointPosFilterItem.IsVisible = m_TreeParam.m_bHeatFlow && lstPointGroup.Count > 0;
            }
            lstSignals.Clear();

            lstSignals = GetFilterItemSignals(lstInfoBeforeFilter, 3);
            {
                var ybhTypeFilterItem = GetFilter(FilterType.YBHType);
                // The type filter is offered only when type 3 signals exist.
                ybhTypeFilterItem.IsVisible = lstSignals.Count > 0;
                List<string> lstYBHType = new List<string>();
                foreach (var item in lstSignals)
                {
                    measureString = YBHTypeFilter.GetYBHTypeString(item);
                    if (!lstYBHType.Contains(measureString))
                    {
                        lstYBHType.Add(measureString);
                    }
                }
                FillItems(FilterType.YBHType, lstYBHType);
            }
            lstSignals.Clear();

            {
                var lstCustomChnName = CustomChnFilter.GetCustomChnGroupName();
                var customChnFilterItem = GetFilter(FilterType.CustomChnType);
                // The custom channel filter is offered only when custom channel group names exist.
                // Its names do not depend on the signals passed in.
                customChnFilterItem.IsVisible = lstCustomChnName.Count > 0;
                FillItems(FilterType.CustomChnType, lstCustomChnName);
            }
            SetCmbFilterSubTypeDefaultType(currentSelect);
        }

        /// <summary>
        /// 设置过滤器中的下拉选项默认值
        /// </summary>
        private void SetCmbFilterSubTypeDefaultType(string currentSelect = "")
        {
            // The ItemsSource is assumed to be an ObservableCollection of strings. A selection
            // that is absent, including the empty default, falls back to index 0, and an empty
            // list leaves the selection unchanged.
            var filters = cmbFilterSubType.ItemsSource as ObservableCollection<string>;
            if (filters.Count > 0)
            {
                var index = filters.IndexOf(currentSelect);
                if (index == -1)
                {
                    index = 0;
                }
                cmbFilterSubType.SelectedIndex = index;
            }
        }

        private WpfFilter GetSelectFilterType()
        {
            if (cmbFilterType.SelectedItem == null)
            {
                return null;
            }
            var item = cmbFilterType.SelectedItem as WpfFilter;
            return item;
        }

        /// <summary>
        /// Returns the first filter with the given type, or null. All six types are added in
        /// InitFilters, so lookups for those types find one.
        /// </summary>
        private WpfFilter GetFilter(FilterType filterType)
        {
            WpfFilter item = null;
            foreach (var i in m_WpfFilters)
            {
                if (i.FilterType == filterType)
                {
                    item = i;
                    break;
                }
            }
            return item;
        }

        /// <summary>
        /// Replaces the filter's items in place, so a combo already bound to that collection
        /// updates without being reassigned.
        /// </summary>
        private void FillItems(FilterType filterType, List<string> lst)
        {
            var item = GetFilter(filterType);
            item.Items.Clear();
            foreach (var i in lst)
            {
                item.Items.Add(i);
            }
        }
        #endregion

        /// <summary>
        /// Takes over the new cache manager and applies any pending or cached scroll offset
        /// straight away.
        /// </summary>
        public void ResetTreeCacheMgr(TreeCacheMgr treeCacheMgr)
        {
            m_TreeDataMgr = treeCacheMgr;
            SetScrollViewerVerticalOffset();
        }

        #region 记录当前滚动条数值

        /// <summary>
        /// Only a change in content height, meaning the tree was rebuilt or expanded, triggers a
        /// restore. Ordinary scrolling by the user leaves the saved offsets alone.
        /// </summary>
        void m_TreeViewScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.ExtentHeightChange != 0)//内容发送了变化才需要设置滚动条
            {
                SetScrollViewerVerticalOffset();
            }
        }

        void SetScrollViewerVerticalOffset()//设置之前记录的偏移量
        {
            if (m_TreeViewScrollViewer == null)
            {
                return;
            }
            // The handler is detached while the offset is applied and reattached at the end, so a
            // ScrollChanged raised by this method's own scrolling does not call back into it.
            m_TreeViewScrollViewer.ScrollChanged -= m_TreeViewScrollViewer_ScrollChanged;

            // A pending expand scroll takes precedence over the cached per-tree-type offset.
            // Example: an item count of 2 scrolls to 2 * 18 = 36. Each flag is cleared once used,
            // so each request is applied only once.
            if (m_TreeDataMgr.GetNeedSetVerticalOffset())
            {
                int itemCount = m_TreeDataMgr.GetItemCount();
                double offset = itemCount * ItemHeight;
                m_TreeViewScrollViewer.ScrollToVerticalOffset(offset);
                m_TreeDataMgr.SetNeedSetVerticalOffset(false);
            }
            else if (m_TreeDataMgr.GetUseCacheVerticalOffsetStatus())
            {
                double Offset=0;
                bool isFound = m_TreeDataMgr.GetVerticalOffset(m_TreeParam.m_TreeType, out Offset);
                if(isFound)
                {
                    m_TreeViewScrollViewer.ScrollToVerticalOffset(Offset);
                }
                m_TreeDataMgr.SetUseCacheVerticalOffsetStatus(false);
            }
            m_TreeViewScrollViewer.ScrollChanged += m_TreeViewScrollViewer_ScrollChanged;
        }

        /// <summary>
        /// Offsets within one pixel of the current position count as equal.
        /// </summary>
        bool IsOffsetEqual(double offset)
        {
            if (Math.Abs(offset - m_TreeViewScrollViewer.VerticalOffset) <= 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Saves the current offset under the current tree type and flags it for use, so the next
        /// content-height change restores it.
        /// </summary>
        public void FillCurrentVerticalOffset()//外部调用,在改变树状态时记录
        {
            if (m_TreeViewScrollViewer != null)
            {
                m_TreeDataMgr.SetVerticalOffset(m_TreeViewScrollViewer.VerticalOffset, m_TreeParam.m_TreeType);
                m_TreeDataMgr.SetUseCacheVerticalOffsetStatus(true);
            }
        }

        #endregion
    }
}
