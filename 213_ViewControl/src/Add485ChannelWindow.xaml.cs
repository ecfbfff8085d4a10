/*
 * Shows the RS485 rows of one work-set parameter in a grid and lets the user edit them. SetParam
 * must be called before the window is shown: it stores the controller, points the grid at the
 * work-set's own row list and makes the work-set the window's DataContext. Clicking a row's setup
 * text opens a modal RS485SetWindow for that row. The start/stop combo writes its selected index
 * straight into the row.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Algorithm;
using Common;
using ObdeVio;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// Add485ChannelWindow.xaml 的交互逻辑
    /// </summary>
    public partial class Add485ChannelWindow : DHWindow
    {
        /// <summary>
        /// RS485内存列表
        /// </summary>
        private ObservableCollection<WPFRS485BaseParam> m_ObsWPFRS485BaseParam = null;
        /// <summary>
        /// 当前设备信号关联体
        /// </summary>
        protected IMainController m_MainController = null;
        /// <summary>
        /// 分析时间关联体
        /// </summary>
        private AnalysisTime m_AnalysisTime = null;


        /// <summary>
        /// 当前工作RSWorkSet参数
        /// </summary>
        private WPFRS485WorkSetParam m_WPFRS485WorkSetParam = null;
        /// <summary>
        /// 当前硬件通道管理类
        /// </summary>
        private IHardWareCtrl m_HardWareCtrl = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Add485ChannelWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 按钮触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a TextBlock whose DataContext is a grid row object can open the settings
            // dialog; any other sender or context is ignored.
            if ((sender as TextBlock) == null)
            {
                return;
            }
            if (((sender as TextBlock).DataContext as WPFRS485BaseParam) == null)
            {
                return;
            }
            // The row object itself is passed, so changes made in the dialog land directly in the
            // work-set's list.
            var selectFaultSignalWindow = new RS485SetWindow();
            selectFaultSignalWindow.SetParam(m_MainController, ((sender as TextBlock).DataContext as WPFRS485BaseParam));
            // Owned by the application main window so the modal dialog stays in front of it;
            // ShowDialog blocks until the dialog closes.
            selectFaultSignalWindow.Owner = Application.Current.MainWindow;
            selectFaultSignalWindow.ShowDialog();
        }
        /// <summary>
        /// 控件初始化
        /// </summary>
        /// <param name="mainController"></param>
        /// <param name="analysisTime"></param>
        public void SetParam(IMainController mainController, AnalysisTime analysisTime, WPFRS485WorkSetParam wpfRS485WorkSetParam)
        {
            m_MainController = mainController;
            m_AnalysisTime = analysisTime;
            m_HardWareCtrl = m_MainController.GetHardWareCtrl();
            m_WPFRS485WorkSetParam = wpfRS485WorkSetParam;
            // The grid is bound to the same collection instance the work-set holds, so additions,
            // removals and edits made in the grid are seen through that parameter.
            m_ObsWPFRS485BaseParam = m_WPFRS485WorkSetParam.m_ListWPFRS485Param;
            dataGrid.ItemsSource = m_ObsWPFRS485BaseParam;//内容绑定
            InitUI();//初始化内容绑定
        }
        /// <summary>
        /// 初始化UI
        /// </summary>
        private void InitUI()
        {
            // Window-level bindings resolve against the work-set, while each grid row resolves
            // against its own row object.
            DataContext = m_WPFRS485WorkSetParam;
        }
        /// <summary>
        /// 确认添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Both buttons only close the window; nothing needs copying back because edits were
            // applied to the bound objects as they were made.
            Close();
        }
        /// <summary>
        /// 取消添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 启停状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbStartOrStop_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Returns early if the sender is not a ComboBox or the combo has no row attached yet.
            if (((sender as ComboBox) == null) || ((sender as ComboBox).DataContext == null))
            {
                return;
            }
            var wpfRS485BaseParam = ((sender as ComboBox).DataContext) as WPFRS485BaseParam;
            // The combo's item position is stored as the status code, so reordering the combo
            // items changes the codes that get saved.
            wpfRS485BaseParam.StartAndStopStatus = (sender as ComboBox).SelectedIndex;
        }

        /// <summary>
        /// 界面卸载后销毁行控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches the grid from the shared collection when it unloads, so the grid no longer
            // tracks changes to that list.
            dataGrid.ItemsSource = null;
        }
    }
}
