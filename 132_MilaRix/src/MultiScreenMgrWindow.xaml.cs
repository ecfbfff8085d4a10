/*
 * Code-behind for a dialog that arranges charts for multiple screens. It hosts a
 * BaseMultiChartControl with a MultiScreenLayView in its first parameter row. The layout view
 * raises events that either write the current chart arrangement into a ViewForm node for one
 * screen or load panel nodes back into the chart control. On Loaded it adds five tool buttons and
 * one button per configured chart. A single click handler dispatches on each button's Tag, and any
 * tag other than the tool tags is taken as a chart GUID to add. OK commits through the layout view
 * and closes; closing unhooks every handler and disposes both hosted controls.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Xml;
using Algorithm;
using Common;
using ObdeVio;
using FenbeVel;
using Display;
using ViewControl;
using MenuButton = FenbeVel.MenuButton;

namespace MilaRix
{
    public partial class MultiScreenMgrWindow
    {
        private MultiScreenLayView m_MultiScreenLayView;

        /// <summary>
        /// Tags for the five tool buttons; chart buttons carry their GUID string as the tag
        /// instead.
        /// </summary>
        private const string DelAllButtonTag = "0";
        private const string DelOneButtonTag = "1";
        private const string HorizonButtonTag = "2";
        private const string VerticalButtonTag = "3";
        private const string DesignButtonTag = "4";
        private BaseMultiChartControl m_BaseMultiChartControl;

        public MultiScreenMgrWindow()
        {
            InitializeComponent();

            m_MultiScreenLayView = new MultiScreenLayView();
            m_MultiScreenLayView.Margin = new System.Windows.Thickness(2, 0, 2, 0);
            // Both handlers are removed again in MultiScreenMgrWindow_Closed.
            m_MultiScreenLayView.GetCurrentScreenLayOut += GetCurrentScreenLayOutFunc;
            m_MultiScreenLayView.LoadLayOut += LoadLayOutFunc;

            m_BaseMultiChartControl = new BaseMultiChartControl();
            m_BaseMultiChartControl.SetDisplayButtonVisibility(false);
            m_Grid.Children.Add(m_BaseMultiChartControl);
            m_BaseMultiChartControl.AddChartParamGridFirstRowContorl(m_MultiScreenLayView);

            AddEvent();

            Loaded += MultiScreenMgrWindow_Loaded;
            Closed += MultiScreenMgrWindow_Closed;
        }

        /// <summary>
        /// Returns the direct Panel children whose ScreenIndex attribute equals the index as text,
        /// so 1 matches "1" but not "01". The result is a separate list, so callers can remove
        /// these nodes while walking it.
        /// </summary>
        public static List<XmlNode> GetScreenIndexNodes(XmlNode viewFormNode, int screenIndex)
        {
            List<XmlNode> lstNodes = new List<XmlNode>();

            var nodeList = viewFormNode.SelectNodes(@"Panel");

            var nodeListCount = nodeList.Count;

            for (int i = 0; i < nodeListCount; i++)
            {
                var panelNode = nodeList[i];
                var screenIndexAttribute = panelNode.Attributes[@"ScreenIndex"];
                if (screenIndexAttribute != null && screenIndexAttribute.Value == screenIndex.ToString())
                {
                    lstNodes.Add(panelNode);
                }
            }
            return lstNodes;
        }

        /// <summary>
        /// Returns the direct Panel children that have no ScreenIndex attribute.
        /// </summary>
        public static List<XmlNode> GetCurrentLayOutNodes(XmlNode viewFormNode)
        {
            List<XmlNode> lstNodes = new List<XmlNode>();

            var nodeList = viewFormNode.SelectNodes(@"Panel");

            var nodeListCount = nodeList.Count;

            for (int i = 0; i < nodeListCount; i++)
            {
                var panelNode = nodeList[i];
                var screenIndexAttribute = panelNode.Attributes[@"ScreenIndex"];
                if (screenIndexAttribute == null)
                {
                    lstNodes.Add(panelNode);
                }
            }
            return lstNodes;
        }       

        public static void RemoveScreenIndexNode(int screenIndex, XmlNode viewFormNode)
        {
            var lstNodes = GetScreenIndexNodes(viewFormNode, screenIndex);
            foreach (var node in lstNodes)
            {
                viewFormNode.RemoveChild(node);
            }
        }

        public static void RemoveCurrentLayOutNode(XmlNode viewFormNode)
        {
            var lstNodes = GetCurrentLayOutNodes(viewFormNode);
            foreach (var node in lstNodes)
            {
                viewFormNode.RemoveChild(node);
            }
        }

        private void GetCurrentScreenLayOutFunc(int screenIndex, XmlNode viewFormNode)
        {
            // Removes the screen's old panels before appending the current ones, so repeated
            // captures of the same screen do not pile up duplicates.
            RemoveScreenIndexNode(screenIndex,viewFormNode);         
            m_BaseMultiChartControl.m_ChatLayOut.m_ViewFormLayOut.SaveLayoutForScreen(screenIndex, viewFormNode);
        }

        private void LoadLayOutFunc(List<XmlNode> lstNode)
        {
            m_BaseMultiChartControl.m_ChatLayOut.LoadLayOut(lstNode, true, false);
        }

        private void AddEvent()
        {
            btnSure.Click += btnSure_Click;
            btnCancel.Click += btnCancel_Click;
        }

        private void RemoeEvent()
        {
            btnSure.Click -= btnSure_Click;
            btnCancel.Click -= btnCancel_Click;
        }

        /// <summary>
        /// Undoes AddEvent and the layout view subscriptions, then disposes both hosted controls.
        /// </summary>
        private void MultiScreenMgrWindow_Closed(object sender, System.EventArgs e)
        {
            RemoeEvent();

            if (m_BaseMultiChartControl != null)
            {
                m_BaseMultiChartControl.Dispose();
            }
            if (m_MultiScreenLayView != null)
            {
                m_MultiScreenLayView.GetCurrentScreenLayOut -= GetCurrentScreenLayOutFunc;
                m_MultiScreenLayView.LoadLayOut -= LoadLayOutFunc;
                m_MultiScreenLayView.Dispose();
            }
        }

        private void MultiScreenMgrWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Tool buttons are added in a fixed order ahead of any chart buttons, each tagged so
            // ChartButton_Click can tell them apart.
            MenuButton deleteAllButton = CreateMenuButton(MultiLanguage.GetText(27210), @"/LORDELIX.Theming;component/Source/Images/designDeleteAll.png");
            deleteAllButton.Tag = DelAllButtonTag;
            m_ChartBtnPanel.Children.Add(deleteAllButton);

            MenuButton deleteOneButton = CreateMenuButton(MultiLanguage.GetText(27211), @"/LORDELIX.Theming;component/Source/Images/designDeleteOne.png");
            deleteOneButton.Tag = DelOneButtonTag;
            m_ChartBtnPanel.Children.Add(deleteOneButton);

            MenuButton horizonButton = CreateMenuButton(MultiLanguage.GetText(27212), @"/LORDELIX.Theming;component/Source/Images/designHorizontal.png");
            horizonButton.Tag = HorizonButtonTag;
            m_ChartBtnPanel.Children.Add(horizonButton);

            MenuButton verticalButton = CreateMenuButton(MultiLanguage.GetText(27213), @"/LORDELIX.Theming;component/Source/Images/designVertical.png");
            verticalButton.Tag = VerticalButtonTag;
            m_ChartBtnPanel.Children.Add(verticalButton);

            MenuButton designButton = CreateMenuButton(MultiLanguage.GetText(27214), @"/LORDELIX.Theming;component/Source/Images/measure9.png");
            // The design toggle starts out matching the chart control's current designer mode.
            designButton.IsChecked = m_BaseMultiChartControl.IsDesigner;
            designButton.Tag = DesignButtonTag;
            m_ChartBtnPanel.Children.Add(designButton);

            // One button per configured chart, tagged with its GUID; that tag falls through to the
            // AddView branch when clicked.
            var lstChartItem = MultiScreenCfgHelper.m_lstChartItem;
            foreach (ChartItem item in lstChartItem)
            {
                MenuButton butChart = CreateMenuButton(MultiLanguage.GetText(item.m_Name), item.m_ImagePath);
                butChart.Tag = item.m_Guid;
                m_ChartBtnPanel.Children.Add(butChart);
            }
        }

        private MenuButton CreateMenuButton(string strContent, string image)
        {
            MenuButton menuButton = new MenuButton();
            menuButton.Content = strContent;
            menuButton.ImageSource = DHNode.LoadBitmap(2, image);
            menuButton.Style = ResourceMgr.m_DHMenuButtonStyle;
            menuButton.Click += ChartButton_Click;
            return menuButton;
        }


        private void ChartButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var chartbutton = sender as MenuButton;
            // Every button made by CreateMenuButton is given a Tag before it is added to the
            // panel, so the tag is set when a click arrives.
            var tag = chartbutton.Tag.ToString();
            if (tag == DelAllButtonTag)
            {
                m_BaseMultiChartControl.RemoveAllControl();
            }
            else if (tag == DelOneButtonTag)
            {
                m_BaseMultiChartControl.m_ChatsManage.RemoveActiveChart();
            }
            else if (tag == HorizonButtonTag)
            {
                m_BaseMultiChartControl.m_ChatsManage.CheckIsNeedMemorizeInfo();
                m_BaseMultiChartControl.m_ChatsManage.Horizontal();
            }
            else if (tag == VerticalButtonTag)
            {
                m_BaseMultiChartControl.m_ChatsManage.CheckIsNeedMemorizeInfo();
                m_BaseMultiChartControl.m_ChatsManage.Vertical();
            }
            else if (tag == DesignButtonTag)
            {
                // The checked state is flipped here and then copied to the chart control, keeping
                // the button and designer mode in step.
                chartbutton.IsChecked = !chartbutton.IsChecked;
                m_BaseMultiChartControl.IsDesigner = chartbutton.IsChecked;
            }
            else
            {
                // Any tag that is not a tool tag is treated as a chart GUID and passed to AddView.
                m_BaseMultiChartControl.m_ChatsManage.AddView(tag, "", false, true, false, false);
            }
        }

        /// <summary>
        /// Passes the controller, event processor and analysis flag to the chart control, and the
        /// layout manager to the layout view.
        /// </summary>
        public void SetParam(IMainController maincontroller, IProcessChatEvent process, ChatLayOutManage mgr,bool bAnalysis)
        {
            m_BaseMultiChartControl.SetParam(maincontroller,process,bAnalysis);
            m_MultiScreenLayView.SetParam(mgr);
        }

        private void btnSure_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The layout view commits before the window closes; Cancel closes without committing.
            m_MultiScreenLayView.Sure();
            Close();
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
    }
}
