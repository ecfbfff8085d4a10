/*
 * Shows the sampled values of the current signals as records in a paged grid: three fixed columns
 * (index, time, condition) come first, then one column per signal, built by InitUI. Records are
 * made from the top table's current or averaged values, either on a button press or by four
 * DispatcherTimers. AddNewRecordToRecords appends each record to the last-page buffer and to
 * StaticGlobal storage. A page change then fills the visible collection from that buffer for the
 * last page and from storage for any other page. m_StaticGlobal is public and must be assigned
 * before InitUI, the handlers or the timers run, because they all read it.
 */
using ObdeVio;
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Algorithm;
using Microsoft.Win32;

namespace ViewControl
{
    /// <summary>
    /// BottomTable.xaml 的交互逻辑
    /// </summary>
    public partial class BottomTable : UserControl
    {
        private const int ColumnMinWidth = 100;                 //列最小宽度
        private const int IntervalWidth = 7;                    //表格右侧调节宽度
        /// <summary>
        /// The first three grid columns. BottomTable_SizeChanged leaves their widths alone and
        /// ClearColumns never removes them.
        /// </summary>
        private const int FixedColumnCount = 3;                 //固定列数

        /// <summary>
        /// Filled once by the static constructor from MultiLanguage.
        /// </summary>
        private static string m_KongZai;                        //控载
        private static string m_JiaZai;                         //加载
        private static string m_XieZai;                         //卸栽

        /// <summary>
        /// The grid's ItemsSource; holds only the rows of the page being shown.
        /// </summary>
        private ObservableCollection<WpfRecord> m_Records;              //当前表示的记录 静电值，绝对时间，工况
        /// <summary>
        /// Records of the last page, at most StaticGlobal.MaxRowCount of them; earlier pages are
        /// read back from storage on demand.
        /// </summary>
        private List<WpfRecord> m_BufferRecord;                         //缓存的记录
        public StaticGlobal m_StaticGlobal;                             //静态数据全局类
        /// <summary>
        /// Set through SetIsStoringData; auto acquisition and the enabled state of both buttons
        /// depend on it.
        /// </summary>
        private bool m_IsStoring;                                       //是否在存储数据

        /// <summary>
        /// One-shot timer: started by a manual average request, it stops itself at its first tick,
        /// one average interval later.
        /// </summary>
        private DispatcherTimer m_HandGetAveValueTimer;                 //手动取平均值定时器
        private HandAveValueTimerTag m_HandAveValueTimerTag;            //手动取平均值定时器参数

        /// <summary>
        /// Repeating timer that ticks once per data-taken interval and adds one point record per
        /// tick.
        /// </summary>
        private DispatcherTimer m_AutoGetValueTimer;                    //自动取值定时器
        private AutoTimerTag m_AutoTimerTag;                            //自动取值定时器参数

        /// <summary>
        /// This gap timer and m_AutoGetAveValueTimer alternate: an average window of
        /// m_AveDataTakenInterval, then a gap of m_DataTakenInterval, then the next window.
        /// </summary>
        private DispatcherTimer m_AutoAveSetIntervalTimer;                //自动取平均值定时器 设置时间间隔
        private AutoAveSetIntervalTimerTag m_AutoAveSetIntervalTimerTag;      //自动取平均值定时器 设置时间间隔参数

        private DispatcherTimer m_AutoGetAveValueTimer;                 //自动取平均值定时器
        private AutoGetAveValueTimerTag m_AutoGetAveValueTimerTag;      //自动取平均值定时器参数

        /// <summary>
        /// Total record count across all pages, including records held only in storage; it drives
        /// the pager's page count.
        /// </summary>
        private int m_AllRecordCount;
        private List<Signal> m_lstSignal;//当前采集信号列表
        /// <summary>
        /// Hooks the handlers only; the timers keep their default interval until ResetTimerInterval
        /// runs from InitUI, and none of them is started here.
        /// </summary>
        public BottomTable() {
            InitializeComponent();
            AddEvent();

            m_AllRecordCount = 0;
            m_BufferRecord = new List<WpfRecord>();
            m_Records = new ObservableCollection<WpfRecord>();
            m_DataGrid.ItemsSource = m_Records;
            m_PageSelectView.SetTotalCount(0, false);

            m_HandAveValueTimerTag = new HandAveValueTimerTag();
            m_HandGetAveValueTimer = new DispatcherTimer();
            m_HandGetAveValueTimer.Tick += m_HandGetAveValueTimert_Tick;

            m_AutoTimerTag = new AutoTimerTag();
            m_AutoGetValueTimer = new DispatcherTimer();
            m_AutoGetValueTimer.Tick += m_AutoGetPointValueTimer_Tick;

            m_AutoAveSetIntervalTimerTag = new AutoAveSetIntervalTimerTag();
            m_AutoAveSetIntervalTimer = new DispatcherTimer();
            m_AutoAveSetIntervalTimer.Tick += m_AutoAveTimeIntervalTimer_Tick;

            m_AutoGetAveValueTimerTag = new AutoGetAveValueTimerTag();
            m_AutoGetAveValueTimer = new DispatcherTimer();
            m_AutoGetAveValueTimer.Tick += m_AutoGetAveValueTimer_Tick;

            SizeChanged += BottomTable_SizeChanged;
            m_PageSelectView.PageIndexChanged += m_PageSelectView_PageIndexChanged;

            m_lstSignal = new List<Signal>();
        }

        /// <summary>
        /// The three localized strings are fetched once for the type, not once per instance.
        /// </summary>
        static BottomTable() {
            m_KongZai = MultiLanguage.GetText(30309);
            m_JiaZai = MultiLanguage.GetText(30310);
            m_XieZai = MultiLanguage.GetText(30311);
        }

        #region 表格右侧间隔缺省问题的解决
        /// <summary>
        /// Spreads the width left over after the fixed columns and the right-hand gap evenly across
        /// the signal columns, as their MinWidth. Example: width 1000 with fixed columns of 60, 150
        /// and 100, minus the gap of 7, leaves 683. With 4 signal columns each gets 170.75. With 8
        /// columns each would get 85.4, which is below 100, so nothing changes. InitUI also calls
        /// it with null arguments.
        /// </summary>
        private void BottomTable_SizeChanged(object sender, SizeChangedEventArgs e) {
            double remainWidth = ActualWidth - indexColumn.Width.Value - timeColumn.Width.Value - gongKuangColumn.Width.Value - IntervalWidth;
            if (remainWidth <= 0)
                return;

            var list = m_DataGrid.Columns;
            if (list == null || list.Count <= FixedColumnCount)
                return;

            double curColumnWidth = remainWidth / (list.Count - FixedColumnCount);
            if (curColumnWidth < ColumnMinWidth)
                return;

            for (int i = FixedColumnCount; i < list.Count; i++) {
                DataGridColumn column = list[i];
                column.MinWidth = curColumnWidth;
            }
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent() {
            btnStartAutoGetValue.Click += btnStartAutoGetValue_Click;
            btnGetValue.Click += btnGetValue_Click;
            btnDeleteAll.Click += btnDeleteAll_Click;
            btnDelete.Click += btnDelete_Click;
            btnSaveAs.Click += btnSaveAs_Click;
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent() {
            btnStartAutoGetValue.Click -= btnStartAutoGetValue_Click;
            btnGetValue.Click -= btnGetValue_Click;
            btnDeleteAll.Click -= btnDeleteAll_Click;
            btnDelete.Click -= btnDelete_Click;
            btnSaveAs.Click -= btnSaveAs_Click;
        }

        /// <summary>
        /// 当前是否正在自动取值
        /// </summary>
        public bool IsAutoGettingValue {
            // Only the point timer and the average-window timer count. During the gap between two
            // averages only m_AutoAveSetIntervalTimer runs, so this returns false then.
            get {
                if (m_AutoGetValueTimer != null && m_AutoGetValueTimer.IsEnabled)
                    return true;
                if (m_AutoGetAveValueTimer != null && m_AutoGetAveValueTimer.IsEnabled)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// 开始自动取值
        /// </summary>
        private void btnStartAutoGetValue_Click(object sender, RoutedEventArgs e) {
            // Toggles the auto flag. The timer ticks also call this handler with nulls to end a
            // run once the set count is reached.
            m_StaticGlobal.m_IsAutoGetValue = !m_StaticGlobal.m_IsAutoGetValue;

            // Every timer is stopped before the flag is checked again, so ticks from the previous
            // mode cannot fire. CheckAutoGetValue then restarts a timer only if the flag is now
            // on.
            StopAllTimer();

            ChangeControlStatus();

            CheckAutoGetValue();
        }

        /// <summary>
        /// 检验是否可以自动取值
        /// </summary>
        private void CheckAutoGetValue() {
            // Auto acquisition needs the flag, data-taken way 1, storage running and at least one
            // signal.
            if (m_StaticGlobal.m_IsAutoGetValue && m_StaticGlobal.m_DataTakenWay == 1
                && m_IsStoring && m_lstSignal.Count > 0) {
                if (m_StaticGlobal.m_ValueType == 0) {
                    // Point mode resets both counters so that timestamps and the count limit start
                    // again from this run.
                    m_AutoTimerTag.TickCount = 0;
                    m_AutoTimerTag.AddCount = 0;
                    StartAutoGetValueTimer();
                }
                else {
                    // Average mode restarts the window index and opens the first average window
                    // now.
                    m_AutoGetAveValueTimerTag.m_Index = 0;
                    StartAutoGetAveValueTimer(DateTime.Now);
                }
            }

            // Called whether or not a timer was started.
            m_StaticGlobal.m_StaticView.SetStackPannelsIsEnabled();
        }

        /// <summary>
        /// 手动取一个点
        /// </summary>
        private void btnGetValue_Click(object sender, RoutedEventArgs e) {
            // A point value is read at once. An average needs a time window: outside analysis,
            // live data must first build up, so the start time and position are captured and the
            // one-shot timer computes the average later; in analysis the data is already there, so
            // it is averaged at once.
            if (m_StaticGlobal.m_ValueType == 0) {
                GetValueFunc(DateTime.Now);
            }
            else {
                if (!m_StaticGlobal.m_IsAnalysis) {
                    // Disabled so a second request cannot start while a window is open; the hand
                    // timer's tick enables it again.
                    btnGetValue.IsEnabled = false;
                    m_HandAveValueTimerTag.m_StartTime = DateTime.Now;
                    m_HandAveValueTimerTag.ListPos = m_StaticGlobal.m_MainPanel.GetTopTable().GetCurrentPos();
                    m_HandGetAveValueTimer.Start();
                }
                else {
                    var listPos = m_StaticGlobal.m_MainPanel.GetTopTable().GetCurrentPos();
                    GetAveValueFunc(DateTime.Now, listPos);
                }
            }
        }

        /// <summary>
        /// Reads the current value and sample position of every signal from the top table; if that
        /// fails, no record is added. The record is stamped with the time passed in, which in auto
        /// mode is the scheduled time, not the moment of reading.
        /// </summary>
        private void GetValueFunc(DateTime dateTime) {
            string[] values;
            long[] pos;
            bool bSuccess = m_StaticGlobal.m_MainPanel.GetTopTable().GetValues(out values, out pos);
            if (!bSuccess)
                return;

            WpfRecord wpfRecord = new WpfRecord();
            wpfRecord.ValueType = ValueType.Point;
            wpfRecord.InitValues(values, pos);
            wpfRecord.SetGetValueTime(dateTime);
            AddNewRecordToRecords(wpfRecord);
        }

        /// <summary>
        /// 滚动到相应条目
        /// </summary>
        /// <param name="wpfRecord"></param>
        private void ScrollIntoView(WpfRecord wpfRecord) {
            m_DataGrid.ScrollIntoView(wpfRecord);
            // The new record is selected as well as scrolled into view.
            m_DataGrid.SelectedItem = wpfRecord;
        }


        /// <summary>
        /// 删除所有记录
        /// </summary>
        private void btnDeleteAll_Click(object sender, RoutedEventArgs e) {
            bool yes = WpfUtil.WinMsgBox(30349, DHMsgBoxIcon.Question);
            if (!yes)
                return;

            // Clears the buffer and the total, then the stored records, then resets the pager to
            // no records.
            ClearRecords();

            m_StaticGlobal.DeleteAllRecords();

            m_PageSelectView.SetTotalCount(0, false);
        }

        /// <summary>
        /// 删除选择行
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e) {
            List<WpfRecord> selectRecordList = GetSelectRecords();
            if (selectRecordList == null || selectRecordList.Count == 0) {
                return;
            }

            bool yes = WpfUtil.WinMsgBox(30350, DHMsgBoxIcon.Question);
            if (!yes) {
                return;
            }

            List<long> lstTimeBinary = new List<long>();

            foreach (var wpfRecord in selectRecordList) {
                // One record per selected row, with the count held at zero or above.
                m_AllRecordCount -= 1;
                if (m_AllRecordCount < 0)
                    m_AllRecordCount = 0;

                // Stored records are identified by their absolute time.
                lstTimeBinary.Add(wpfRecord.AbsoluteTimeBinary);
            }

            m_StaticGlobal.DeleteRecords(lstTimeBinary);

            // The buffer is rebuilt from the last page in storage, because deleted rows may have
            // been in it and the last page's bounds move with the new total.
            m_BufferRecord.Clear();
            int pageIndex = PageSelectView.GetPageCount(m_AllRecordCount) - 1;
            List<string> lstLayout = m_StaticGlobal.ReadRecord(StaticGlobal.CommonTipFormat, pageIndex, true);
            for (int i = 0; i < lstLayout.Count; i++) {
                WpfRecord wpfRecord = new WpfRecord();
                wpfRecord.LoadLayOut(lstLayout[i]);
                
                m_BufferRecord.Add(wpfRecord);
            }

            m_PageSelectView.SetTotalCount(m_AllRecordCount, true);
        }

        /// <summary>
        /// 读取导出记录
        /// </summary>
        /// <returns></returns>
        private List<WpfRecord> ReadExportRecord() {
            // Reads up to 2000 records from storage (3500 stored gives 2000) and numbers them from
            // 1. Only the calibration-library export uses it.
            List<WpfRecord> lstRecord = new List<WpfRecord>();
            int count = m_AllRecordCount;
            if (count > 2000)
                count = 2000;

            List<string> tempRecord = new List<string>();
            tempRecord.AddRange(m_StaticGlobal.ReadRecord(StaticGlobal.CommonTipFormat, 0, count, false));
            for (int i = 0; i < tempRecord.Count; i++) {
                WpfRecord record = new WpfRecord();
                record.LoadLayOut(tempRecord[i]);
                record.Index = i + 1;
                lstRecord.Add(record);
            }

            return lstRecord;
        }

        /// <summary>
        /// 另存为: the records go to a text or Excel file (the dialog's first filter is text), or,
        /// with the calibration-library way on, into the chosen library's template.
        /// </summary>
        private void btnSaveAs_Click(object sender, RoutedEventArgs e) {
            if (m_AllRecordCount == 0) {
                WpfUtil.WinMsgBox(30314, DHMsgBoxIcon.Warning);
                return;
            }

            string fileName = "";
            // fileName stays empty unless the dialog callback runs, so an empty name ends the
            // save. The returned filter index picks the format in FileHelper.
            int filterIndex = WpfUtil.SaveFile(4431, ValteRio.Desktop, (string strFile) => {
                fileName = strFile;
            }, 4030, false);
            if (string.IsNullOrEmpty(fileName))
                return;

            bool isSuccess;
            if (m_StaticGlobal.m_IsUseDemarcateLibWay) {
                // Only the signal values are passed to the calibration-library savers; the chosen
                // library way picks the saver.
                List<List<string>> lstData = GetDemarcateLibData(ReadExportRecord());
                if (m_StaticGlobal.m_DemarcateLibWay == DemarcateLibWay.AccuracyDemarcateLib)
                    isSuccess = new AccuracyDemarcateLibSave().SaveFile(fileName, lstData);
                else
                    isSuccess = new TempZeroDemarcateLibSave().SaveFile(fileName, lstData);
            }
            else {
                // FileHelper gets the total count and the reader delegate to page through storage,
                // plus tip callbacks, the headers, the vertical-layout flag and the channel detail
                // row.
                isSuccess = FileHelper.SaveFile(fileName, filterIndex, m_AllRecordCount, ShowTip,
                    m_StaticGlobal.m_MainController.HideTip, GetExportHeader(), m_StaticGlobal.ReadRecord,
                    m_StaticGlobal.IsVerticalExport, GetExportDetail());
            }

            if (isSuccess) {
                // Only after a save succeeds does the user get asked; if they agree, the file
                // opens through the shell's associated program.
                if (WpfUtil.WinMsgBox(3711, DHMsgBoxIcon.Question))
                    System.Diagnostics.Process.Start(fileName);
            }
            else {
                WpfUtil.WinMsgBox(19411, DHMsgBoxIcon.Error);
            }
        }

        /// <summary>
        /// 导出的列头: the grid's column headers (index, time, condition, then one per signal).
        /// </summary>
        private List<string> GetExportHeader() {
            List<string> lstHeader = new List<string>();
            foreach (DataGridColumn column in m_DataGrid.Columns)
                lstHeader.Add(column.Header == null ? "" : column.Header.ToString());
            return lstHeader;
        }

        /// <summary>
        /// 导出的明细行, lined up with the headers: each signal's channel number (machine-channel).
        /// </summary>
        private List<string> GetExportDetail() {
            List<string> lstDetail = new List<string>();
            // The first three entries match the three fixed columns: a serial-number label under
            // the index column and blanks under time and condition.
            lstDetail.Add(MultiLanguage.GetText((int)LType.LangStaticMainView.SerialNumber));
            lstDetail.Add("");
            lstDetail.Add("");
            foreach (Signal signal in m_lstSignal)
                lstDetail.Add(signal.GetMachineID() + "-" + signal.GetChannelID());
            return lstDetail;
        }

        /// <summary>
        /// Adapts the controller's two-argument ShowTip to the one-argument callback FileHelper
        /// expects.
        /// </summary>
        private void ShowTip(string str) {
            m_StaticGlobal.m_MainController.ShowTip(str, false);
        }

        /// <summary>
        /// Builds one row per record, with that record's signal values as strings in signal order.
        /// Records with no values are skipped, so there can be fewer rows than records. Returns an
        /// empty list when the library way is off.
        /// </summary>
        private List<List<string>> GetDemarcateLibData(List<WpfRecord> lstRecord) {
            var value = new List<List<string>>();

            if (!m_StaticGlobal.m_IsUseDemarcateLibWay)
                return value;
            
            for (int i = 0; i < lstRecord.Count; i++) {
                WpfRecord wpfRecord = lstRecord[i];
                var signalArray = wpfRecord.SignalValues;
                if (signalArray == null || signalArray.Length == 0)
                    continue;

                var lst = new List<string>();
                for (int j = 0; j < signalArray.Length; j++) {
                    SignalValue signalValue = signalArray[j];
                    lst.Add(signalValue.Value.ToString());
                }

                value.Add(lst);
            }

            return value;
        }

        /// <summary>
        /// Copies SelectedItems into a new list so the caller does not enumerate the grid's live
        /// selection.
        /// </summary>
        private List<WpfRecord> GetSelectRecords() {
            List<WpfRecord> lstRecord = new List<WpfRecord>();
            foreach (WpfRecord wpfRecord in m_DataGrid.SelectedItems) {
                lstRecord.Add(wpfRecord);
            }

            return lstRecord;
        }
        #endregion

        #region 公共接口
        /// <summary>
        /// 界面初始化
        /// </summary>
        /// <param name="lstSignal">当前通道</param>
        public void InitUI(List<Signal> lstSignal) {
            // The signals are copied into the control's own list, which later drives
            // ChangeControlStatus, CheckAutoGetValue and the export detail row.
            m_lstSignal.Clear();
            foreach (var s in lstSignal) {
                m_lstSignal.Add(s);
            }

            ClearColumns();
            ClearRecords();
            m_PageSelectView.SetTotalCount(0, false);

            if (lstSignal == null || lstSignal.Count == 0)
                return;

            for (int i = 0; i < lstSignal.Count; i++) {
                // Column i binds to SignalValues[i].Value, for example "SignalValues[2].Value" for
                // the third signal. OneTime binding means a cell is not refreshed if the value
                // changes later.
                DataGridTextColumn column = CreateTextColumn("SignalValues[" + i.ToString() + "].Value",
                    lstSignal[i].GetName(), true, BindingMode.OneTime);
                m_DataGrid.Columns.Add(column);
            }

            // Recomputes the column widths now that the number of signal columns has changed.
            BottomTable_SizeChanged(null, null);

            ResetTimerInterval();
            ChangeControlStatus();
        }

        /// <summary>
        /// Copies both intervals from StaticGlobal to the four timers. It is public so callers can
        /// apply changed settings.
        /// </summary>
        public void ResetTimerInterval()
        {
            ChangeDataTakenInterval(m_StaticGlobal.m_DataTakenInterval);
            ChangeAveDataTakenInterval(m_StaticGlobal.m_AveDataTakenInterval);
        }

        /// <summary>
        /// 清空除去几个固定列的所有数据列
        /// </summary>
        private void ClearColumns() {
            // Columns to remove are gathered first, because removing from the Columns collection
            // while enumerating it would throw.
            List<DataGridColumn> removeList = new List<DataGridColumn>();
            foreach (var column in m_DataGrid.Columns) {
                if (column == indexColumn || column == gongKuangColumn || column == timeColumn)
                    continue;

                removeList.Add(column);
            }

            removeList.ForEach(F => {
                m_DataGrid.Columns.Remove(F);
            });
        }

        /// <summary>
        /// 创建文本类型列
        /// </summary>
        /// <param name="propertyPath"></param>
        /// <param name="header"></param>
        /// <param name="isReadOnly"></param>
        /// <param name="bindingMode"></param>
        /// <returns></returns>
        private DataGridTextColumn CreateTextColumn(string propertyPath, string header,
            bool isReadOnly, BindingMode bindingMode) {
            Binding binding = new Binding(propertyPath);
            binding.Mode = bindingMode;

            DataGridTextColumn column = new DataGridTextColumn();
            column.Header = header;
            column.IsReadOnly = isReadOnly;
            column.Binding = binding;
            column.MinWidth = ColumnMinWidth;

            return column;
        }

        /// <summary>
        /// Turning storage off stops any auto acquisition. Turning it on resumes acquisition if the
        /// auto flag is still set.
        /// </summary>
        public void SetIsStoringData(bool isStoring) {
            m_IsStoring = isStoring;

            StopAllTimer();
            ChangeControlStatus();
            CheckAutoGetValue();
        }

        private void StopAllTimer() {
            m_HandGetAveValueTimer.Stop();

            m_AutoGetValueTimer.Stop();

            m_AutoAveSetIntervalTimer.Stop();

            m_AutoGetAveValueTimer.Stop();
        }

        /// <summary>
        /// Resets only the buffer and the total; the visible page and the stored records are left
        /// alone.
        /// </summary>
        private void ClearRecords() {
            this.m_BufferRecord.Clear();
            m_AllRecordCount = 0;
        }

        private void GongKuangKeyDown(object sender, KeyEventArgs e) {
            // Enter commits the edit the same way that losing focus does.
            if (e.Key != Key.Return)
                return;

            GongKuangLostFocus(sender, e);
        }

        private void GongKuangLostFocus(object sender, RoutedEventArgs e) {
            TextBox textBox = sender as TextBox;
            if (textBox == null || !(textBox.DataContext is WpfRecord))
                return;

            string strGongKuang = textBox.Text;

            // A null text is treated as an empty condition name.
            if (strGongKuang == null)
                strGongKuang = "";

            WpfRecord wpfRecord = textBox.DataContext as WpfRecord;
            // An unchanged name is not written back to storage again.
            if (wpfRecord.GongKuangName == strGongKuang)
                return;

            wpfRecord.GongKuangName = strGongKuang;

            // The new name is stored against the record's absolute time.
            m_StaticGlobal.ChangeGongKuangName(wpfRecord.AbsoluteTimeBinary, strGongKuang);
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose() {

            m_lstSignal.Clear();

            RemoveEvent();

            if (m_AutoGetValueTimer != null) {
                m_AutoGetValueTimer.Stop();
                m_AutoGetValueTimer.Tick -= m_AutoGetPointValueTimer_Tick;
            }

            if (m_HandGetAveValueTimer != null) {
                m_HandGetAveValueTimer.Stop();
                m_HandGetAveValueTimer.Tick -= m_HandGetAveValueTimert_Tick;
            }

            if (m_AutoAveSetIntervalTimer != null) {
                m_AutoAveSetIntervalTimer.Stop();
                m_AutoAveSetIntervalTimer.Tick -= m_AutoAveTimeIntervalTimer_Tick;
            }

            if (m_AutoGetAveValueTimer != null) {
                m_AutoGetAveValueTimer.Stop();
                m_AutoGetAveValueTimer.Tick -= m_AutoGetAveValueTimer_Tick;
            }

            SizeChanged -= BottomTable_SizeChanged;
        }

        /// <summary>
        ///  载入布局
        /// </summary>
        public void LoadLayOut(List<string> lstRecord, List<Signal> lstSignal, int allRecordCount) {

            // InitUI rebuilds the columns and empties the records. The buffer is then filled from
            // the layout strings.
            InitUI(lstSignal);

            if (lstRecord == null || lstRecord.Count == 0)
                return;

            for (int i = 0; i < lstRecord.Count; i++) {
                WpfRecord wpfRecord = new WpfRecord();
                wpfRecord.LoadLayOut(lstRecord[i]);
                m_BufferRecord.Add(wpfRecord);
            }

            // The total can exceed the buffered rows; the other records stay in storage and are
            // read when their pages are shown.
            m_AllRecordCount = allRecordCount;
            m_PageSelectView.SetTotalCount(allRecordCount, false);
        }

        /// <summary>
        /// 改变数据采集方式
        /// </summary>
        /// <param name="dataTakenWay"></param>
        public void ChangeDataTakenWay(int dataTakenWay) {
            // Only refreshes the buttons, which read the current way from StaticGlobal.
            ChangeControlStatus();
        }

        /// <summary>
        /// 改变数据采集时间间隔
        /// </summary>
        /// <param name="dataTakenInterval"></param>
        public void ChangeDataTakenInterval(float dataTakenInterval) {
            // The data-taken interval, in seconds with fractions allowed (0.5 gives 500 ms), sets
            // the point period and the gap between averages.
            m_AutoGetValueTimer.Interval = TimeSpan.FromSeconds(dataTakenInterval);
            m_AutoAveSetIntervalTimer.Interval = TimeSpan.FromSeconds(dataTakenInterval);
        }

        /// <summary>
        /// 改变取平均值间隔
        /// </summary>
        public void ChangeAveDataTakenInterval(float aveDataTakenInterval) {
            // The average window is shared by manual and automatic averaging.
            m_HandGetAveValueTimer.Interval = TimeSpan.FromSeconds(aveDataTakenInterval);
            m_AutoGetAveValueTimer.Interval = TimeSpan.FromSeconds(aveDataTakenInterval);
        }

        private void StartAutoGetValueTimer() {
            m_AutoGetValueTimer.Start();
            // The tag's start time is the base that GetCurrentTime uses for scheduled timestamps.
            m_AutoTimerTag.m_StartTime = DateTime.Now;
            m_AutoTimerTag.m_IntervalSecond = m_StaticGlobal.m_DataTakenInterval;
        }

        private void StartAveTimeIntervalTimer(DateTime currentTime) {
            m_AutoAveSetIntervalTimer.Start();
            m_AutoAveSetIntervalTimerTag.m_StartTime = currentTime;
            // The index restarts at 0; the gap tick raises it to 1 before it calls GetCurrentTime.
            m_AutoAveSetIntervalTimerTag.m_Index = 0;
            m_AutoAveSetIntervalTimerTag.m_IntervalSecond = m_StaticGlobal.m_DataTakenInterval;
        }

        private void StartAutoGetAveValueTimer(DateTime currentTime) {
            m_AutoGetAveValueTimer.Start();
            m_AutoGetAveValueTimerTag.m_StartTime = currentTime;
        }
        #endregion

        #region 定时器
        private void m_HandGetAveValueTimert_Tick(object sender, EventArgs e) {
            // Stopped first, so the timer fires only once per request.
            m_HandGetAveValueTimer.Stop();
            btnGetValue.IsEnabled = true;
            // Uses the start time and position captured at the click, not the values at the end of
            // the window.
            GetAveValueFunc(m_HandAveValueTimerTag.m_StartTime, m_HandAveValueTimerTag.ListPos);
        }

        private void m_AutoGetPointValueTimer_Tick(object sender, EventArgs e) {
            DateTime nowTime;
            DateTime currentTime;
            // Adds one record stamped with the scheduled time and returns both that time and the
            // real time.
            AddPointValue(out nowTime, out currentTime);

            if (m_StaticGlobal.m_IsAutoGetValue) {
                double leftTime = (nowTime - currentTime).TotalSeconds;
                // If real time has run more than one interval ahead of the schedule, for example
                // because the dispatcher was late, extra records are added to catch up. Example:
                // an interval of 1 s and a lag of 3.4 s give count 3.
                if (leftTime > m_AutoTimerTag.m_IntervalSecond) {
                    int count = (int)(leftTime / m_AutoTimerTag.m_IntervalSecond);
                    //补足记录

                    m_AutoTimerTag.m_StartTime = currentTime;
                    // The tag is rebased on the last scheduled time and AddCount is reset before
                    // the catch-up records are added.
                    m_AutoTimerTag.AddCount = 0;
                    for (int i = 0; i < count; i++) {
                        // Checked on every pass, because AddPointValue can end the run once the
                        // set count is reached.
                        if (!m_StaticGlobal.m_IsAutoGetValue)
                            return;

                        DateTime nowTime1;
                        DateTime currentTime1;
                        AddPointValue(out nowTime1, out currentTime1);
                    }
                }
            }
        }

        private void AddPointValue(out DateTime nowTime, out DateTime currentTime) {
            // TickCount counts every record of this run against the limit, including catch-up
            // records. AddCount feeds the tag's time calculation.
            m_AutoTimerTag.TickCount += 1;
            m_AutoTimerTag.AddCount += 1;
            nowTime = DateTime.Now;
            currentTime = m_AutoTimerTag.GetCurrentTime();
            GetValueFunc(currentTime);

            if (m_StaticGlobal.IsSetDataTakenTimes) {
                if (m_AutoTimerTag.TickCount >= m_StaticGlobal.m_DataTakenTimes) {
                    // Reaching the count calls the toggle handler, which clears the flag and stops
                    // all timers.
                    btnStartAutoGetValue_Click(null, null);
                }
            }
        }

        private void m_AutoAveTimeIntervalTimer_Tick(object sender, EventArgs e) {
            // The gap is over: stop this one-shot timer and open the next average window from the
            // computed start time.
            m_AutoAveSetIntervalTimer.Stop();
            m_AutoAveSetIntervalTimerTag.m_Index += 1;
            DateTime currentTime = m_AutoAveSetIntervalTimerTag.GetCurrentTime();
            StartAutoGetAveValueTimer(currentTime);
        }

        private void m_AutoGetAveValueTimer_Tick(object sender, EventArgs e) {
            // The window has ended. The timer is stopped here because the gap timer restarts it
            // later. Example: a 2 s average and a 5 s interval give one record about every 7 s.
            m_AutoGetAveValueTimer.Stop();
            m_AutoGetAveValueTimerTag.m_Index += 1;
            DateTime currentTime = m_AutoGetAveValueTimerTag.m_StartTime.AddSeconds(m_StaticGlobal.m_AveDataTakenInterval);
            currentTime = DateTime.Now;//这里有延迟问题 
            GetAveValueFunc(currentTime, m_StaticGlobal.m_MainPanel.GetTopTable().GetCurrentPos());

            if (m_StaticGlobal.IsSetDataTakenTimes) {
                if (m_AutoGetAveValueTimerTag.m_Index >= m_StaticGlobal.m_DataTakenTimes) {
                    btnStartAutoGetValue_Click(null, null);
                    // The return keeps the gap timer from starting after the run has stopped.
                    return;
                }
            }

            StartAveTimeIntervalTimer(currentTime);
        }

        /// <summary>
        /// The top table averages from the given positions over the average interval; if it fails,
        /// nothing is added. The record keeps the interval it was averaged over.
        /// </summary>
        private void GetAveValueFunc(DateTime dateTime, long[] pos) {
            bool bSuccess;
            string[] values = m_StaticGlobal.m_MainPanel.GetTopTable().GetAveValues(
                pos, m_StaticGlobal.m_AveDataTakenInterval, out bSuccess);

            if (!bSuccess)
                return;

            WpfRecord wpfRecord = new WpfRecord();
            wpfRecord.ValueType = ValueType.Ave;
            wpfRecord.AveDataTakenInterval = m_StaticGlobal.m_AveDataTakenInterval;
            wpfRecord.InitValues(values, pos);
            wpfRecord.SetGetValueTime(dateTime);
            AddNewRecordToRecords(wpfRecord);
        }
        #endregion

        #region 其他方法
        private void ChangeControlStatus() {
            // Way 0 shows the manual button. Way 1 shows the auto button, but only outside
            // analysis.
            bool controlVisivility = m_StaticGlobal.m_DataTakenWay == 0;
            bool controlVisivility1 = (!m_StaticGlobal.m_IsAnalysis && m_StaticGlobal.m_DataTakenWay == 1);
            btnGetValue.Visibility = controlVisivility ? Visibility.Visible : Visibility.Collapsed;
            btnStartAutoGetValue.Visibility = controlVisivility1 ? Visibility.Visible : Visibility.Collapsed;

            bool canEnable=false;
            // The manual button needs at least one signal, and either analysis mode or storage
            // running.
            if (m_lstSignal.Count > 0) {
                if (m_StaticGlobal.m_IsAnalysis)
                    canEnable=true;
                else if (m_IsStoring)
                    canEnable = true;
            }

            btnGetValue.IsEnabled = canEnable;
            btnStartAutoGetValue.IsEnabled = !m_StaticGlobal.m_IsAnalysis && m_IsStoring;

            // The button text depends on whether an auto run is active while storage is on.
            if (m_StaticGlobal.m_IsAutoGetValue && m_IsStoring) {
                btnStartAutoGetValue.Content = MultiLanguage.GetText(30337);
            }
            else {
                btnStartAutoGetValue.Content = MultiLanguage.GetText(30336);
            }
        }

        private void AddNewRecordToRecords(WpfRecord wpfRecord) {
            // Records that hold no values are dropped before storage or counting.
            if (!wpfRecord.IsExistValues)
                return;

            // A full buffer is emptied, so the new record starts a fresh last page. All earlier
            // records are already in storage.
            if (m_BufferRecord.Count >= StaticGlobal.MaxRowCount) {
                m_BufferRecord.Clear();
            }

            m_BufferRecord.Add(wpfRecord);

            // Each record goes into storage as soon as it is made, so earlier pages can be read
            // back.
            m_StaticGlobal.AddRecord(wpfRecord);

            m_AllRecordCount++;
            m_PageSelectView.SetTotalCount(m_AllRecordCount, false);
            ScrollIntoView(wpfRecord);
        }

        /// <summary>
        /// 页索引改变
        /// </summary>
        /// <param name="pageIndex">页索引</param>
        private void m_PageSelectView_PageIndexChanged(int pageIndex) {
            // The last page is taken from the tail of the buffer; every other page is read from
            // storage. Example: with MaxRowCount 100, a total of 250 and page 2, baseIndex is 200
            // and leftCount is 50. leftCount is capped at the buffer size.
            m_Records.Clear();
            int baseIndex = pageIndex * StaticGlobal.MaxRowCount;
            if (m_PageSelectView.IsCurrentLastPage) {
                int leftCount = m_AllRecordCount - baseIndex;
                if (leftCount > m_BufferRecord.Count) {
                    leftCount = m_BufferRecord.Count;
                }
                for (int i = m_BufferRecord.Count - leftCount; i < m_BufferRecord.Count; i++) {
                    m_Records.Add(m_BufferRecord[i]);
                }
            }
            else {
                List<string> lstLayout = m_StaticGlobal.ReadRecord(StaticGlobal.CommonTipFormat, pageIndex, true);
                for (int i = 0; i < lstLayout.Count; i++) {
                    WpfRecord wpfRecord = new WpfRecord();
                    wpfRecord.LoadLayOut(lstLayout[i]);
                    m_Records.Add(wpfRecord);
                }
            }

            //重新排序索引
            for (int i = 0; i < m_Records.Count; i++) {
                // Index numbers continue across pages, so row 0 of page 2 is numbered 201.
                m_Records[i].Index = (baseIndex + i + 1);
            }
        }
        #endregion
    }
}
