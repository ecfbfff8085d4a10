/*
 * Shows pressure and heat-flow sensor parameters in two grids, lets the user edit them, and writes
 * the edits back through HeatFlowParamHelper. SetParam must run first: it stores the shared sensor
 * lists and folder, then InitList binds copies of the lists to the grids. Editing runs as edit →
 * row edits recorded in bkSIs → save (recalculate through DoRecal, then write files on a worker
 * thread) or reset (put the recorded rows back). The same grids can be copied to the clipboard or
 * saved as a table file, using either the selected rows or all rows of the visible tab.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenbeVel;
using ExportData;
using MSOffice;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// 压力热流传感器信息数据
    /// </summary>
    public partial class SensorInfoData : UserControl
    {
        /// <summary>
        /// 修改重新计算
        /// </summary>
        public Action<List<MeasureTempChanInfo>> DoRecal;
        /// <summary>
        /// 确认计算
        /// </summary>
        public RoutedEventHandler DoCalculated;

        /// <summary>
        /// Channel/sensor list checked for duplicate channel names and matched against edited rows
        /// on save.
        /// </summary>
        private List<MeasureTempChanInfo> SensorData;
        /// <summary>
        /// Source lists for the two grids; reset replaces entries in these lists directly.
        /// </summary>
        private List<MeasureTempChanInfo> PressSensorData;
        private List<MeasureTempChanInfo> TemperatureSensorData;
        /// <summary>
        /// Folder holding the parameter files; an empty or missing folder stops save, open and
        /// table export.
        /// </summary>
        private string ExcelFolder;
        /// <summary>
        /// Columns switched between read-only and editable together with the two grids by
        /// SetIsCanEdit.
        /// </summary>
        private List<DataGridTextColumn> lstColumns = new List<DataGridTextColumn>();

        /// <summary>
        /// 编辑过的测点值
        /// </summary>
        private List<MeasureTempChanInfo> bkSIs = new List<MeasureTempChanInfo>();
        /// <summary>
        /// Registers the editable columns, then swaps each grid's Escape shortcut for one that only
        /// clears that grid's selection.
        /// </summary>
        public SensorInfoData()
        {
            InitializeComponent();
            lstColumns.AddRange(new List<DataGridTextColumn>()
            {
                dgcPressCoordinateX, dgcPressCoordinateY, dgcPressCoordinateZ, 
                dgcPressSensorSensitivity, dgcPressSensorInter,
                dgcTemCoordinateX, dgcTemCoordinateY, dgcTemCoordinateZ, 
                dgcTemInitPressure, dgcTemInitResis, dgcTemLeadResis, dgcTemCoief, dgcTemSensorPCK
            });
            dgPressDatas.RemoveShortKey(ModifierKeys.None, Key.Escape);
            dgPressDatas.AddShortcutKey(ModifierKeys.None, Key.Escape, PressEscapeClick);
            dgTemperatureDatas.RemoveShortKey(ModifierKeys.None, Key.Escape);
            dgTemperatureDatas.AddShortcutKey(ModifierKeys.None, Key.Escape, TemperatureEscapeClick);
        }



        private void TemperatureEscapeClick(object sender, EventArgs e)
        {
            dgTemperatureDatas.SelectedItems.Clear();
        }
        private void PressEscapeClick(object sender, EventArgs e)
        {
            dgPressDatas.SelectedItems.Clear();
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="_SensorData">通道传感器关系数据</param>
        /// <param name="_PressSensorData">压力传感器数据</param>
        /// <param name="_TemperatureSensorData">热流传感器数据</param>
        public void SetParam(List<MeasureTempChanInfo> _SensorData, List<MeasureTempChanInfo> _PressSensorData, List<MeasureTempChanInfo> _TemperatureSensorData,string _ExcelFolder)
        {
            // Only references are kept, so later changes made through these lists are seen by the
            // caller as well.
            SensorData = _SensorData;
            PressSensorData = _PressSensorData;
            TemperatureSensorData = _TemperatureSensorData;
            ExcelFolder = _ExcelFolder;
            InitList();
        }

        /// <summary>
        /// 隐藏编辑按钮
        /// </summary>
        public void HideEditButton()
        {
            btnEdit.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 设置模块当前显示内容类型
        /// </summary>
        /// <param name="selectedIndex">
        /// 0：压力
        /// 1：热流
        /// </param>
        public void SetSelectIndex(int selectedIndex)
        {
            // Any other index is ignored and the current tab stays selected.
            if (selectedIndex == 0 || selectedIndex == 1)
            {
                tabControl1.SelectedIndex = selectedIndex;
            }
        }

        //加载列表
        private void InitList()
        {
            // Each grid gets its own copy of the list, so when reset replaces entries in the
            // source lists the grids only show it after this rebinds them.
            dgPressDatas.ItemsSource = new List<MeasureTempChanInfo>(PressSensorData);
            dgTemperatureDatas.ItemsSource = new List<MeasureTempChanInfo>(TemperatureSensorData);
        }

        //获取选择的传感器信息
        private List<MeasureTempChanInfo> GetOutput(DataGrid dataGrid)
        {
            // With no selection, the whole bound list is returned; that is the copy made by
            // InitList, not the source list.
            if (dataGrid.SelectedItems == null || dataGrid.SelectedItems.Count == 0)
            {
                if (dataGrid.ItemsSource == null)
                {
                    return new List<MeasureTempChanInfo>();
                }
                else
                {
                    return dataGrid.ItemsSource as List<MeasureTempChanInfo>;
                }
            }
            List<MeasureTempChanInfo> TempDataSource = new List<MeasureTempChanInfo>();
            foreach (MeasureTempChanInfo si in dataGrid.SelectedItems)
            {
                TempDataSource.Add(si);
            }
            return TempDataSource;
        }

        //保存
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //比较通道名称是否重复
            int CompareTempName = (from s in SensorData
                                   group s by s.ChannelName into t
                                   where t.Count() > 1
                                   select t.Key).Count();
            // Any channel name used by more than one entry aborts the save and undoes all pending
            // edits.
            if (CompareTempName > 0)
            {
                DHMsgBox.Show(1918, DHMsgBoxIcon.Warning);
                btnReset_Click(null, null);
                return;
            }

            string pathStr = ExcelFolder;
            // A missing folder also undoes the edits, with no message shown.
            if (string.IsNullOrEmpty(pathStr) || !Directory.Exists(pathStr))
            {
                btnReset_Click(null, null);
                return;
            }

            // Picks the SensorData entries whose IsPress and Id both match a recorded edit; for
            // example an edited pressure row with Id 3 selects the pressure entry with Id 3 and
            // not a heat-flow entry with Id 3.
            List<MeasureTempChanInfo> pressSensors = (from t in SensorData
                                                      join r in bkSIs
                                                      on t.IsPress equals r.IsPress
                                                      where t.Id == r.Id
                                                      select t).ToList();

            // With nothing matched the method returns without resetting, so the Save and Reset
            // buttons stay visible and the grids stay editable.
            if (pressSensors == null || pressSensors.Count == 0)
            {
                return;
            }

            // Declining the confirmation undoes the edits in the same way as Reset.
            if (!DHMsgBox.Show(16147, DHMsgBoxIcon.Question))
            {
                btnReset_Click(null, null);
                return;
            }

            //确认计算
            if (DoRecal != null)
            {
                // The recalculation gets the matched SensorData entries, not the backup copies
                // kept in bkSIs.
                DoRecal(pressSensors);
            }
            if (DoCalculated != null)
            {
                // The handler is called with 1 before the background work and with 2 after it,
                // both on the UI thread; the file writing only happens when a handler is attached.
                DoCalculated(1, null);
                ThreadPool.QueueUserWorkItem(o =>
                {
                    string[] paths;
                    // Writing is done only when the helper reports that all parameter files exist
                    // in the folder; it also returns their paths through paths.
                    bool exist = HeatFlowParamHelper.IsAllExist(pathStr, out paths);
                    if (exist)
                    {
                        bool isSuccess = HeatFlowParamHelper.SaveParamInfo(PressSensorData, TemperatureSensorData, paths);
                        // Control updates are sent back to the UI thread; both branches end the
                        // edit mode and clear the recorded edits before showing their message.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            DoCalculated(2, null);
                            btnSave.Visibility = Visibility.Collapsed;
                            btnReset.Visibility = Visibility.Collapsed;
                            SetIsCanEdit(true);
                            bkSIs.Clear();
                            string message = ObdeVio.MultiLanguage.GetText(16082) + (isSuccess ? ObdeVio.MultiLanguage.GetText(272) : ObdeVio.MultiLanguage.GetText(273));
                            DHMsgBox.Show(message);
                        }));
                    }
                    else
                    {
                        string missInfo =  string.Format(ObdeVio.MultiLanguage.GetText(18194), pathStr);
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            DoCalculated(2, null);
                            btnSave.Visibility = Visibility.Collapsed;
                            btnReset.Visibility = Visibility.Collapsed;
                            SetIsCanEdit(true);
                            bkSIs.Clear();
                            DHMsgBox.Show(missInfo, DHMsgBoxIcon.Error);
                        }));
                    }
                });

                // Runs right after queueing, so the grids are rebound before the background write
                // has finished.
                InitList();
            }

        }
        /// <summary>
        /// 编辑结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgDatas_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            // A clone of the row is kept the first time that row's edit ends; later edits of the
            // same IsPress and Id pair are not recorded again, so reset restores this first clone.
            MeasureTempChanInfo si = (e.Row.Item as MeasureTempChanInfo).Clone();
            if (bkSIs.Count(F => F.IsPress == si.IsPress && F.Id == si.Id) == 0)
            {
                bkSIs.Add(si);
            }
        }
        /// <summary>
        /// 关闭弹窗确认提示
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // When the control unloads with pending edits, the user chooses between saving and
            // discarding them; the list is cleared here in both cases.
            if (bkSIs.Count > 0)
            {
                if (DHMsgBox.Show(16150, DHMsgBoxIcon.Question))
                {
                    btnSave_Click(null, null);
                }
                else
                {
                    btnReset_Click(null, null);
                }
                bkSIs.Clear();
            }

        }
        //取消修改
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Each recorded clone replaces the entry with the same Id in the pressure or heat-flow
            // source list, chosen by IsPress, and then the grids are rebound to show it.
            if (bkSIs.Count > 0)
            {
                List<MeasureTempChanInfo> lstSI;
                foreach (MeasureTempChanInfo si in bkSIs)
                {
                    if (si.IsPress)
                    {
                        lstSI = PressSensorData;
                    }
                    else
                    {
                        lstSI = TemperatureSensorData;
                    }
                    MeasureTempChanInfo tempSi = lstSI.Find(F => F.Id == si.Id);
                    int index = lstSI.IndexOf(tempSi);
                    lstSI[index] = si;
                }
                InitList();
                bkSIs.Clear();
            }
            // Runs even with nothing recorded, so Reset always leaves the grids read-only.
            btnSave.Visibility = Visibility.Collapsed;
            btnReset.Visibility = Visibility.Collapsed;
            SetIsCanEdit(true);
        }

        //修改
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // False here makes the grids and listed columns editable; the parameter is the
            // read-only flag.
            SetIsCanEdit(false);
            btnSave.Visibility = Visibility.Visible;
            btnReset.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// True locks both grids and every listed column, false unlocks them.
        /// </summary>
        private void SetIsCanEdit(bool isReadOnly)
        {
            dgPressDatas.IsReadOnly = isReadOnly;
            dgTemperatureDatas.IsReadOnly = isReadOnly;
            lstColumns.ForEach(F =>
            {
                F.IsReadOnly = isReadOnly;
            });
        }

        private void btnFolder_Click(object sender, RoutedEventArgs e)
        {
            string folder = ExcelFolder;
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }
            // The folder is opened through the shell; the method only checks that the value is not
            // empty.
            Process.Start(folder);
        }

        /// <summary>
        /// 保存表格数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaveTableData_Click(object sender, RoutedEventArgs e)
        {
            ExportType exportType;

            // A false result cancels the export.
            if (!HFGlobal.GetExportType(out exportType))
            {
                return;
            }

            if (exportType == ExportType.CopyPaste)
            {
                PasteTableData();
            }
            else
            {
                SaveTableData();
            }
        }

        //复制到剪切板筛选数据结果
        private void PasteTableData()
        {
            //将结果复制到剪切板
            int rowCounts, columnCounts;
            object[,] resultInfos;

            // Tab 0 exports the pressure grid, any other tab the heat-flow grid; GetOutput gives
            // the selected rows or, with none selected, all rows.
            if (tabControl1.SelectedIndex == 0)
            {
                resultInfos = HeatFlowParamHelper.GetPressString(GetOutput(dgPressDatas), out rowCounts, out columnCounts);
            }
            else
            {
                resultInfos = HeatFlowParamHelper.GetHeatString(GetOutput(dgTemperatureDatas), out rowCounts, out columnCounts);
            }

            // The bool from the clipboard write decides which tip ShowPasteTip shows.
            bool excelInstalled = DataCal.WriteToClipBoard(rowCounts, columnCounts, resultInfos);

            DataCal.ShowPasteTip(excelInstalled);
        }

        //保存筛选数据结果
        private void SaveTableData()
        {
            string filePath = ExcelFolder;
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            string pathRecord;
            // Unlike the clipboard path, this writes both full source lists regardless of tab or
            // selection. A true result means the file at pathRecord was written and the user may
            // open it, false shows a message, and null shows nothing.
            bool? openFileFlag = HeatFlowParamHelper.SaveTableData(PressSensorData, TemperatureSensorData, filePath, out pathRecord);

            if (openFileFlag.HasValue)
            {
                if (openFileFlag.Value)
                {
                    //提示是否打开保存的文件
                    MessageBoxResult openFileResult = MessageBox.Show(ObdeVio.MultiLanguage.GetText(18192), ObdeVio.MultiLanguage.GetText(18193), MessageBoxButton.YesNo);
                    if (openFileResult == MessageBoxResult.Yes)
                    {
                        //使用Process类启动新进程
                        Process.Start(pathRecord);
                    }
                }
                else
                {
                    MessageBox.Show(ObdeVio.MultiLanguage.GetText(18191));
                }
            }
        }
    }
}
