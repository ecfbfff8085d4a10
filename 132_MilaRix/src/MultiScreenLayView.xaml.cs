/*
 * Lets the user choose a saved layout file and a non-primary screen, and moves that screen's part
 * of the layout between the host and the layout's XML. Two callbacks that the host assigns carry
 * the data. LoadLayOut receives the chosen screen's nodes whenever either selection changes.
 * GetCurrentScreenLayOut is handed the screen index and the layout root so the host can write the
 * current arrangement back, which happens on a mouse press before a selection moves and in Sure.
 * LoadLayOut must be assigned before SetParam, and SetParam must run before Sure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using System.Xml;
using System.IO;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// Interaction logic for MultiScreenLayView.xaml
    /// </summary>
    public partial class MultiScreenLayView : UserControl
    {
        #region 成员变量

        private ChatLayOutManage m_ChatLayOutManage;

        private ObservableCollection<LayOutItem> m_LayOutItems;
        private ObservableCollection<WpfScreen> m_Screens;

        //接口
        public Action<int, XmlNode> GetCurrentScreenLayOut;
        public Action<List<XmlNode>> LoadLayOut;

        /// <summary>
        /// Static, so a new view reopens on the layout chosen last time; it becomes -1 when the
        /// grid has no selection, which makes SaveCurrentLayOutToFile do nothing.
        /// </summary>
        private static int LastLayOutIndex = 0;
        public static bool IsUsingConfigLayOut = false;

        #endregion

        #region 构造

        public MultiScreenLayView()
        {
            InitializeComponent();

            InitLayOut();
            InitScreens();

            // Handlers are attached only after InitLayOut and InitScreens set their first
            // selections, so construction causes no LoadLayOut call; the first load comes from
            // SetParam.
            m_CmbScreen.SelectionChanged += new SelectionChangedEventHandler(m_CmbScreen_SelectionChanged);
            m_CmbScreen.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(m_CmbScreen_PreviewMouseLeftButtonDown);

            m_LayOutDataGrid.SelectionChanged += new SelectionChangedEventHandler(m_LayOutDataGrid_SelectionChanged);
            m_LayOutDataGrid.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(m_LayOutDataGrid_PreviewMouseLeftButtonDown);
            m_AddLayOutBtn.Click += new RoutedEventHandler(m_AddLayOutBtn_Click);
        }

        public void SetParam(ChatLayOutManage mgr)
        {
            m_ChatLayOutManage = mgr;

            InitChartPannelByCurrentSelect();
        }

        #endregion       

        #region 添加布局AddDefaultLayOut

        /// <summary>
        /// Writes an empty document with a ViewForm root to the next free numbered path, then
        /// reloads it through LayOutItem so m_Root finds that root; adding it to m_LayOutItems
        /// shows it in the grid.
        /// </summary>
        private LayOutItem AddDefaultLayOut()
        {
            string strLayOutFilePath = LayOutMgr.GetNewLayOutFilePath();

            XmlElement rootElement;
            var doc = ObdeVio.Utility.NewXmlDoc("ViewForm", out rootElement);
            doc.Save(strLayOutFilePath);

            LayOutItem item = new LayOutItem(strLayOutFilePath);
            m_LayOutItems.Add(item);

            return item;
        }

        #endregion

        /// <summary>
        /// 保存布局配置到文件
        /// </summary>
        /// <param name="element"></param>
        public static void SaveCurrentLayOutToFile(XmlElement element)
        {
            // LastLayOutIndex is used as a position in this freshly read list, not in
            // m_LayOutItems.
            List<LayOutItem> layOutList = LayOutMgr.ReadLayOut();
            if (LastLayOutIndex < 0 || layOutList.Count <= LastLayOutIndex)
            {
                return;
            }

            //删除所选序列中的当前屏幕布局
            int primaryScreenIndex = ViewControl.MultiScreenPanelMove.GetPrimaryScreenIndex();
            if (primaryScreenIndex == -1)
            {
                return;
            }
            // The primary screen's nodes and the current-layout node are removed from element
            // before its whole owner document replaces the selected layout file.
            MultiScreenMgrWindow.RemoveScreenIndexNode(primaryScreenIndex, element);
            MultiScreenMgrWindow.RemoveCurrentLayOutNode(element);

            LayOutItem item = layOutList[LastLayOutIndex];
            string strLayOutFilePath = item.LayOutFilePath;
            if (File.Exists(strLayOutFilePath))
            {
                File.Delete(strLayOutFilePath);
            }
            element.OwnerDocument.Save(strLayOutFilePath);
        }

        #region 初始化 布局下拉列表 InitLayOut

        private void InitLayOut()
        {
            m_LayOutItems = new ObservableCollection<LayOutItem>();
            m_LayOutDataGrid.ItemsSource = m_LayOutItems;

            List<LayOutItem> layOutList = LayOutMgr.ReadLayOut();
            foreach (LayOutItem item in layOutList)
            {
                m_LayOutItems.Add(item);
            }

            if (m_LayOutItems.Count == 0)
            {
                AddDefaultLayOut();
            }

            // Keeps the remembered index inside the list: with 3 items and LastLayOutIndex 5 it
            // becomes 2. The list cannot be empty here, because a default layout was just added if
            // none existed.
            if (m_LayOutItems.Count <= LastLayOutIndex)
            {
                LastLayOutIndex = m_LayOutItems.Count - 1;
            }
            m_LayOutDataGrid.SelectedIndex = LastLayOutIndex;
        }

        #endregion

        #region 初始化 屏幕下拉列表 InitScreens

        private void InitScreens()
        {
            m_Screens = new ObservableCollection<WpfScreen>();
            m_CmbScreen.ItemsSource = m_Screens;

            //获取所有辅屏
            var screens = ViewControl.MultiScreenPanelMove.GetAllScreens();
            // i is the position in the full screen array, primary included. With the primary at 0,
            // the secondaries keep indices 1 and 2, and the primary is never offered.
            for (int i = 0; i < screens.Length; ++i)
            {
                System.Windows.Forms.Screen s = screens[i];
                if (!s.Primary)
                {
                    WpfScreen screen = new WpfScreen(s,i);
                    this.m_Screens.Add(screen);
                }
            }

            if (m_Screens.Count > 0)
            {
                m_CmbScreen.SelectedIndex = 0;
            }
        }

        #endregion

        #region 布局下拉框 选中事件 m_LayOutDataGrid_SelectionChanged

        private void m_LayOutDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LastLayOutIndex = m_LayOutDataGrid.SelectedIndex;

            InitChartPannelByCurrentSelect();
        }

        //将当前屏幕的布局保存到xml中
        private void m_LayOutDataGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A preview press fires before the grid changes its selection, so the current screen's
            // arrangement is stored into the layout being left, not the one being chosen.
            AddCurrentScreenLayOut();
        }

        private void InitChartPannelByCurrentSelect()
        {
            if (m_LayOutDataGrid.SelectedItem == null)
            {
                return;
            }
            LayOutItem item = m_LayOutDataGrid.SelectedItem as LayOutItem;

            if (m_CmbScreen.SelectedItem == null)
            {
                return;
            }
            WpfScreen screen = m_CmbScreen.SelectedItem as WpfScreen;

            // Both selections must exist. The nodes for the chosen screen index are read from the
            // layout's in-memory root, not from disk.
            List<XmlNode> list = MultiScreenMgrWindow.GetScreenIndexNodes(item.m_Root, screen.ScreenIndex);
            LoadLayOut(list);
        }

        #endregion 

        #region 屏幕下拉框 选中事件 m_CmbScreen_SelectionChanged

        private void m_CmbScreen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            InitChartPannelByCurrentSelect();
        }

        //将当前屏幕的布局保存到xml中
        private void m_CmbScreen_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AddCurrentScreenLayOut();
        }

        private void AddCurrentScreenLayOut() 
        {
            if (m_LayOutDataGrid.SelectedItem == null)
            {
                return;
            }
            LayOutItem item = m_LayOutDataGrid.SelectedItem as LayOutItem;

            if (m_CmbScreen.SelectedItem == null)
            {
                return;
            }
            WpfScreen screen = m_CmbScreen.SelectedItem as WpfScreen;

            GetCurrentScreenLayOut(screen.ScreenIndex, item.m_Root);
        }

        #endregion

        #region 布局关闭窗口前保存当前页面 Sure

        /// <summary>
        /// 布局关闭窗口前保存当前页面
        /// </summary>
        public void Sure()
        {
            // Captures the screen on display first, so that change is included when every layout,
            // not only the selected one, is written to its file.
            AddCurrentScreenLayOut();

            foreach (LayOutItem item in m_LayOutItems)
            {
                item.Save();
            }

            LayOutItem rootItem = null;
            if (m_LayOutDataGrid.SelectedItem != null)
            {
                rootItem = m_LayOutDataGrid.SelectedItem as LayOutItem;

                ChartLayOut layOut = m_ChatLayOutManage.m_ViewFormLayOut;
                // Merges the selected layout's root into the manager's current ViewForm layout,
                // then reloads that layout by name; m_ChatLayOutManage must already be set by
                // SetParam.
                layOut.AddScreenToCurLayout(rootItem.m_Root);
                m_ChatLayOutManage.ForceLoadLayOut(layOut.GetLayOutName());
            }

            IsUsingConfigLayOut = true;
        }

        #endregion

        #region 删除布局 DelLayOutClick

        private void DelLayOutClick(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            if (element == null || element.DataContext == null)
            {
                return;
            }

            LayOutItem item = element.DataContext as LayOutItem;

            // Detached so that removing the item and resetting the selection do not each trigger a
            // reload. When items remain, the handler is then called once by hand with null
            // arguments, which it ignores.
            m_LayOutDataGrid.SelectionChanged -= new SelectionChangedEventHandler(m_LayOutDataGrid_SelectionChanged);

            item.RemoveLayOutFile();

            m_LayOutItems.Remove(item);
            // With no layouts left, nothing is selected or loaded, and LastLayOutIndex keeps its
            // old value until a new selection.
            if (m_LayOutItems.Count > 0)
            {
                m_LayOutDataGrid.SelectedIndex = 0;
                m_LayOutDataGrid_SelectionChanged(null,null);
            }

            m_LayOutDataGrid.SelectionChanged += new SelectionChangedEventHandler(m_LayOutDataGrid_SelectionChanged);
        }

        #endregion 

        #region 添加布局 m_AddLayOutBtn_Click

        private void m_AddLayOutBtn_Click(object sender, RoutedEventArgs e)
        {
            LayOutItem item = AddDefaultLayOut();
            // Selecting the new item raises SelectionChanged, which records its index and loads
            // its still empty screen layout.
            m_LayOutDataGrid.SelectedItem = item;
        }

        #endregion

        #region 清理 Dispose

        public void Dispose()
        {
        }

        #endregion
    }
}
