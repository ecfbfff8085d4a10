/*
 * Provides the WPF dialog for editing automatic fault-stop settings across RS485, CAN and IO
 * channels. SetParam must be called before the window is shown: it stores the shared parameter
 * object and its three per-bus work-set parameters, then InitUI binds their collections to the
 * grids and the CAN user control. The window edits those caller-owned objects in place. RS485 and
 * IO rows open their own modal setup dialogs. The IO signal combo box rebuilds its choices every
 * time it opens, offering output signals on online IO hardware channels that no other row has
 * taken. OK and Cancel both only close the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Algorithm;

using Channel;
using FenbeVel;
namespace ViewControl
{
    /// <summary>
    /// AutoFaultStopWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AutoFaultStopWindow : DHWindow
    {
        /// <summary>
        /// These three fields hold the same collection instances as the work-set parameters,
        /// assigned in InitUI, so adding or removing rows here changes the caller's lists.
        /// </summary>
        private ObservableCollection<WPFMessage> m_ObsWPFCANParam;
        private ObservableCollection<WPFRS485BaseParam> m_ObsWPFRS485BaseParam;
        private ObservableCollection<WPFIOSignalParam> m_ObsWPFIOParam;

        private WPFIOWorkSetParam m_WPFIOWorkSetParam;
        private WPFCANWorkSetParam m_WPFCANWorkSetParam;
        private WPFRS485WorkSetParam m_WPFRS485WorkSetParam;
        private WPFAutoFaultStopParam m_WPFAutoFaultStopParam;

        private Common.IMainController m_MainController;
        private AnalysisTime m_AnalysisTime;

        public AutoFaultStopWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the window is shown, because InitUI reads all three work-set members of
        /// wpfAutoFaultStopParam and binds the grids.
        /// </summary>
        public void SetParam(Common.IMainController maincontroller, AnalysisTime analysisTime,WPFAutoFaultStopParam wpfAutoFaultStopParam)
        {
            m_MainController = maincontroller;
            m_AnalysisTime = analysisTime;
            m_WPFAutoFaultStopParam = wpfAutoFaultStopParam;

            m_WPFIOWorkSetParam = wpfAutoFaultStopParam.m_WPFIOWorkSetParam;
            m_WPFCANWorkSetParam = wpfAutoFaultStopParam.m_WPFCANWorkSetParam;
            m_WPFRS485WorkSetParam = wpfAutoFaultStopParam.m_WPFRS485WorkSetParam;

            InitUI();
        }

        private void InitUI()
        {
            // These are reference assignments, so edits made through the grids go straight into
            // the work-set parameter objects.
            m_ObsWPFRS485BaseParam = m_WPFRS485WorkSetParam.m_ListWPFRS485Param;
            m_ObsWPFCANParam = m_WPFCANWorkSetParam.m_ListWPFMessage;
            m_ObsWPFIOParam = m_WPFIOWorkSetParam.m_ListWPFIOParam;

            dataGridRS485.ItemsSource = m_ObsWPFRS485BaseParam;
            dataIOGrid.ItemsSource = m_ObsWPFIOParam;
            uAddCANUserControl.SetParam(m_MainController, m_AnalysisTime, m_WPFCANWorkSetParam);

            // Bindings in the markup that are not tied to a grid row resolve against the whole
            // fault-stop parameter object.
            this.DataContext = m_WPFAutoFaultStopParam;
        }

        #region RS485 interface
        /// <summary>
        /// 开关量发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbStartOrStop_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box == null || box.DataContext == null)
                return;

            WPFRS485BaseParam rs485Setup = box.DataContext as WPFRS485BaseParam;
            // The combo box's SelectedIndex is stored as the status, so the order of items in the
            // markup defines each value; WPF reports -1 when the selection is cleared.
            rs485Setup.StartAndStopStatus = box.SelectedIndex;
        }

        /// <summary>
        /// 点击设置，弹出对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbRS485Setup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb == null)
                return;

            WPFRS485BaseParam wpfRS485param = tb.DataContext as WPFRS485BaseParam;
            if (wpfRS485param == null)
                return;

            // The modal dialog edits the row's own parameter object, so nothing needs copying back
            // once it closes.
            RS485SetWindow SetWin = new RS485SetWindow();
            SetWin.SetParam(m_MainController, wpfRS485param);
            SetWin.Owner = Application.Current.MainWindow;
            SetWin.ShowDialog();
        }

        #endregion

        #region IO console
        /// <summary>
        /// 增加通道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddChannel_Click(object sender, RoutedEventArgs e)
        {
            // Only the last row is checked, so a new blank row is refused while the previous blank
            // is still unset. For example, with rows [A, unset] a message is shown; with [A, B] or
            // an empty list a row is added.
            if (m_ObsWPFIOParam.Count > 0 && m_ObsWPFIOParam[m_ObsWPFIOParam.Count - 1].SelectSignal == null)
            {
                MessageBox.Show("当前存在未选中信号的项，请重新添加");
                return;
            }

            WPFIOSignalParam ioSingalParam = new WPFIOSignalParam();
            m_ObsWPFIOParam.Add(ioSingalParam);
        }
        
        /// <summary>
        /// 删除通道 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelChannel_Click(object sender, RoutedEventArgs e)
        {
            if (dataIOGrid.SelectedItem == null)
                return;
            // If the grid's selection is not a WPFIOSignalParam, Remove is given null and no row
            // is removed.
            WPFIOSignalParam ioSingalParam = dataIOGrid.SelectedItem as WPFIOSignalParam;
            m_ObsWPFIOParam.Remove(ioSingalParam);
        }

        /// <summary>
        /// 点击设置，弹出对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbIOSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb == null)
                return;

            WPFIOSignalParam ioSignalParam = tb.DataContext as WPFIOSignalParam;
            // The setup dialog opens only after a signal has been chosen for the row.
            if (ioSignalParam == null || ioSignalParam.SelectSignal == null)
                return;

            FaultStopIOSetWindow SetWin = new FaultStopIOSetWindow();
            SetWin.SetParam(ioSignalParam);
            SetWin.Owner = Application.Current.MainWindow;
            SetWin.ShowDialog();
        }

        /// <summary>
        /// 切换到另一个信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comIOSelectedSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            ComboBox box = sender as ComboBox;
            if (box == null || box.DataContext == null)
                return;
            // DataContext is the row being edited, and SelectedItem is one of the candidates built
            // in comIOSelectedSignal_DropDownOpened.
            WPFIOSignalParam ioParam = box.DataContext as WPFIOSignalParam;
            WPFIOSignalParam selectedioParam = box.SelectedItem as WPFIOSignalParam;
            if (ioParam == null || selectedioParam == null)
                return;
            // Fields are copied into the existing row instead of replacing it, so the row object
            // held by m_ObsWPFIOParam and the grid keeps its identity.
            ioParam.SelectSignal = selectedioParam.SelectSignal;
            ioParam.m_HardChannel = selectedioParam.m_HardChannel;
            ioParam.ShowName = selectedioParam.ShowName;
        }

        /// <summary>
        /// 无论选中状态还是悬浮状态下，下拉框动态内容加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comIOSelectedSignal_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box == null || box.DataContext == null)
                return;

            WPFIOSignalParam ioParam = box.DataContext as WPFIOSignalParam;
            Signal selectSignal = ioParam.SelectSignal;
            List<WPFIOSignalParam> statusClass = new List<WPFIOSignalParam>();
            // The row itself goes first when it already has a signal, so its current choice stays
            // selectable even though the filter below excludes it.
            if (selectSignal != null)
                statusClass.Add(ioParam);

            // This list holds the signals of every row, including the current one, plus null for
            // any row that has no signal yet.
            List<Signal> listSelectedSignal = new List<Signal>();
            foreach (WPFIOSignalParam selectedIOSingnalParam in m_ObsWPFIOParam)
            {
                listSelectedSignal.Add(selectedIOSingnalParam.SelectSignal);
            }
            foreach (WPFIOSignalParam param in GetAllIOSignal())
            {
                // Candidates whose signal is used by any row are skipped. For example, if the rows
                // hold S1 and S3 and the channels offer S1, S2 and S3, the list becomes [current
                // row, S2].
                if (param != null && !listSelectedSignal.Contains(param.SelectSignal))
                {
                    statusClass.Add(param);
                }
            }
            // ItemsSource is replaced on every opening, so the choices follow the current rows and
            // the current online channels.
            box.ItemsSource = statusClass;
        }

        /// <summary>
        /// Builds a new wrapper object for each output signal on every IO-style hardware channel of
        /// the online group manager, with ShowName left unset, so the results never share
        /// references with existing rows.
        /// </summary>
        private List<WPFIOSignalParam> GetAllIOSignal()
        {
            List<WPFIOSignalParam> items = new List<WPFIOSignalParam>();

            GroupChannelManage OnLineGroupChannelManage = m_MainController.GetOnLineGroupChannelManage();
            List<HardChannel> listIOHardChannel = OnLineGroupChannelManage.GetChannelBaseChannelStyle(CHANNEL_STYLE.IO_CHANNEL_STYLE);
            foreach (HardChannel hardChannel in listIOHardChannel)
            {
                List<Signal> listValueSignal = m_AnalysisTime.GetSignalsBaseHardChannel(hardChannel);
                foreach (Signal signal in listValueSignal)
                {
                    // Only signals for which IsOutSignal returns true become candidates.
                    if ((signal as IOBaseSignal).IsOutSignal())
                    {
                        WPFIOSignalParam param = new WPFIOSignalParam { SelectSignal = signal, m_HardChannel = hardChannel };
                        items.Add(param);
                    }

                }
            }
            return items;
        }

        #endregion

        

        /// <summary>
        /// 关闭时释放资源防止内存泄露
        /// </summary>
        private void dataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clearing ItemsSource drops the grids' references to collections that the parameter
            // objects still own.
            dataGridRS485.ItemsSource = null;
            dataIOGrid.ItemsSource = null;

        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // No validation or copy step is done here because the bound edits have already been
            // written to the parameter objects.
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Like OK, this only closes the window, so edits made through the bindings remain in
            // the parameter objects.
            this.Close();
        }
    }
}
