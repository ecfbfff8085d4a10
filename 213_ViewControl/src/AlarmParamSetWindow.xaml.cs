/*
 * Lets the user edit a list of alarm rows in a DataGrid. SetParam hands in a shared alarm set, and
 * the grid and its combo boxes write straight into that set's row collection, so each change is
 * applied as it is made. The signal list is reloaded from the online query every time a signal
 * drop-down opens. The alarm type is taken from the text of the picked item. A row's detailed
 * settings open in a modal SetAlarmParam dialog. Closing the window with either button drops every
 * row that has no chosen signal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Common;
using Algorithm;

namespace ViewControl
{
    public partial class AlarmParamSetWindow : FenbeVel.DHWindow
    {
        // 报警所有通道信息
        private ObservableCollection<WPFAlarmParam> m_ObsWPFAlarmParam;
        // 所有报警数据
        private WPFAlarmSetParam m_WPFAlarmSetParam;
        /// <summary>
        /// Only GetAllSignal uses this, so SetParam must have run before any signal drop-down
        /// opens.
        /// </summary>
        protected IMainController m_MainController;
        private AnalysisTime m_AnalysisTime;

        // 报警参数设置窗体的初始化
        public AlarmParamSetWindow()
        {
            this.InitializeComponent();
        }

        // 保存参数
        public void SetParam(IMainController maincontroller, AnalysisTime _analysisTime, WPFAlarmSetParam _wpfAlarmSetParam)
        {
            m_MainController = maincontroller;
            m_AnalysisTime = _analysisTime;
            m_WPFAlarmSetParam = _wpfAlarmSetParam;
            // The grid edits this same collection object rather than a copy, so added and removed
            // rows appear in the caller's WPFAlarmSetParam.
            m_ObsWPFAlarmParam = _wpfAlarmSetParam.m_ObsWPFAlarmParam;
            InitUI();
        }

        // 初始化窗口参数
        private void InitUI()
        {
            dataGrid.ItemsSource = m_ObsWPFAlarmParam;
            // ItemsSource gives each grid row its WPFAlarmParam as DataContext, which the combo
            // and text-block handlers below rely on.
            this.DataContext = m_WPFAlarmSetParam;
        }

        // 下拉框展开时，更新信号集合下拉框的值
        private void comSelectedSignal_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox comBox = sender as ComboBox;
            if (comBox == null || comBox.DataContext == null)
            {
                return;
            }

            // The list is reassigned on every opening, so it shows the signals the online query
            // returns at that moment.
            comBox.ItemsSource = GetAllSignal();
        }

        // 选择指标 下拉框的值更改显示
        private void comSelectedSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comBox = sender as ComboBox;
            if (comBox == null || comBox.DataContext == null)
            {
                return;
            }

            // 选中的量
            WPFAlarmParam alarmParam = comBox.DataContext as WPFAlarmParam;
            // RemoveSignalNull later keeps only the rows whose SelectSignal has been set here.
            alarmParam.SelectSignal = comBox.SelectedItem as Signal;
        }

        // 获取所有压力信号，气路1、气路2和蒸发器气路
        private List<Signal> GetAllSignal()
        {
            List<Signal> listSignals = new List<Signal>();

            List<int> listSigID = new List<int>() { 32, 174, 1 };

            ILookupSignal query = m_MainController.GetOnlineQuery();
            query.FindSignal(listSigID, ref listSignals, true, false);

            return listSignals;
        }

        // 保存并关闭
        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // 删除空行
            RemoveSignalNull();
            // Both buttons only prune rows and close, and edits already sit in the shared
            // collection, so Cancel does not restore earlier values.
            this.Close();
        }
        // 取消
        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // 删除空行
            RemoveSignalNull();
            this.Close();
        }

        // 保存和关闭按钮，将空行和数据都删除
        private void RemoveSignalNull()
        {
            // Walks backward so a removal doesn't shift rows still to be checked: for rows [A,
            // unset, B], i=2 keeps B, i=1 removes the unset row and i=0 keeps A.
            for (int i = m_ObsWPFAlarmParam.Count - 1; i >= 0; i--)
            {
                if (m_ObsWPFAlarmParam[i].SelectSignal == null)
                {
                    m_ObsWPFAlarmParam.Remove(m_ObsWPFAlarmParam[i]);
                }
            }
        }

        // 新增一个控制项
        private void btnAddChannel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A new row starts with no signal and is pruned on close unless one is chosen.
            WPFAlarmParam wpfAlarmParam = new WPFAlarmParam();
            this.m_ObsWPFAlarmParam.Add(wpfAlarmParam);
        }

        // 删除选择的通道
        private void btnDelChannel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (dataGrid.SelectedItem == null)
            {
                return;
            }

            WPFAlarmParam wpfAlarmParam = dataGrid.SelectedItem as WPFAlarmParam;
            m_ObsWPFAlarmParam.Remove(wpfAlarmParam);
        }

        // DataGrid 控件卸载时，将数据置空
        private void dataGrid_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Detaches the grid from the collection when the grid unloads, so it no longer follows
            // the collection's changes.
            dataGrid.ItemsSource = null;
        }

        // 选择报警种类
        private void comAlarmType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comBox = sender as ComboBox;
            // A SelectionChanged that leaves no item selected is ignored so an existing
            // AlarmTypeName is not cleared.
            if (comBox == null || comBox.DataContext == null || comBox.SelectedItem == null)
            {
                return;
            }

            // 参数信息
            WPFAlarmParam selectAtuoParam = comBox.DataContext as WPFAlarmParam;
            // The stored value is the picked item's text (Text still holds the previous pick while
            // SelectionChanged runs), so it must match the STR_PARAM_DEFINE constants exactly.
            selectAtuoParam.AlarmTypeName = (comBox.SelectedItem as ComboBoxItem).Content.ToString();
        }

        /// <summary>
        /// Clicking a row's setup text opens SetAlarmParam for that row, and ShowDialog blocks here
        /// until the dialog closes.
        /// </summary>
        private void tbSetup_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TextBlock setupTextBlock = sender as TextBlock;
            if (setupTextBlock == null)
            {
                return;
            }

            WPFAlarmParam wpfAlarmParam = setupTextBlock.DataContext as WPFAlarmParam;
            if (wpfAlarmParam == null)
            {
                return;
            }

            SetAlarmParam setAlarmParam = new SetAlarmParam();
            setAlarmParam.SetParam(wpfAlarmParam);
            setAlarmParam.Owner = System.Windows.Application.Current.MainWindow;
            setAlarmParam.ShowDialog(); 
        }
    }
}
