/*
 * Hosts a data-preview strip above two chart panels, a recorder waveform view and a table view,
 * and keeps all three in step with one shared list of selected signals. The constructor builds
 * only the preview. SetParam must run next: it stores the main controller, which chart creation,
 * style updates and line building all read, then creates both charts through the chart plugin
 * manager and wires the buttons. Callers change the selection with SetSetSelectSignal or
 * ChangeSelectSignal. Each change clears both charts and the preview, re-adds every selected
 * signal, and gives the preview the signal with the most data. Moving the preview range pushes the
 * time window to both charts, and the export button writes the selected signals over that window.
 */
namespace MilaRix
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;

    using Algorithm;
    using Common;
    using Display;

    using ExportData;
    using ExportDataPlugin;

    using PreviewControl;

    using ViewControl;

    /// <summary>
    /// ChartView.xaml 的交互逻辑
    /// </summary>
    public partial class ChartView : System.Windows.Controls.UserControl
    {
        #region 成员变量

        /// <summary>
        /// Supplies the data preview and receives the shared chart list; it is released last in
        /// Dispose, after everything that uses its preview.
        /// </summary>
        private PreviewControl._PreviewControl m_PreviewControl = new PreviewControl._PreviewControl();

        /// <summary>
        /// The preview obtained from m_PreviewControl; its current time range drives both charts
        /// and sets the export window.
        /// </summary>
        private DataPreview m_DataPreview = null;

        /// <summary>
        /// Created in CrateRecoderAndTableChart during SetParam and null before that, so the
        /// selection, clear and range methods assume SetParam has already run.
        /// </summary>
        private CommonControl m_TableChart = null;

        /// <summary>
        /// Created first in CrateRecoderAndTableChart; if its creation fails, the method returns
        /// before the table chart is built.
        /// </summary>
        private CommonControl m_RecorderChart = null;

        /// <summary>
        /// 主控
        /// </summary>
        private IMainController m_IMainController;

        /// <summary>
        /// 所有图
        /// </summary>
        private List<IOrientation> m_AllCharts = new List<IOrientation>();

        /// <summary>
        /// 界面上选中的曲线
        /// </summary>
        private List<SignalItem> m_lstSelectSignalItem = null;

        /// <summary>
        /// 清楚所有曲线是触发的回调函数
        /// </summary>
        public event Action ClearAllSignals = null;
        #endregion

        #region 构造函数
        /// <summary>
        /// Builds only the preview side; the charts need the main controller and are therefore
        /// created later in SetParam.
        /// </summary>
        public ChartView()
        {
            this.InitializeComponent();
            // The chart list is handed over while still empty; both charts are added to this same
            // list object during SetParam.
            this.m_PreviewControl.SetAllControl(this.m_AllCharts);
            this.m_PreviewControl.SetAnalysis(true);
            this.m_DataPreview = this.m_PreviewControl.GetDataPreview();
            this.m_DataPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_DataPreview.SetChartParam(new ViewControlParam() { SupportSignalType = new int[] { 1, 2, 74, 150 } });
            // Each preview range change calls SetArea, which forwards the range to both charts;
            // Dispose removes this handler.
            this.m_DataPreview._dataupdate += this.SetArea;
            this.m_toppanel.Controls.Add(m_DataPreview);
            // The selection starts empty, so export shows a prompt and clearing only empties the
            // views until something is selected.
            this.m_lstSelectSignalItem = new List<SignalItem>();
        } 
        #endregion

        #region 接口函数

        /// <summary>
        /// 是外面的类去操作ChartView中有关图的部分
        /// </summary>
        /// <param name="mainController"></param>
        public void SetParam(IMainController mainController)
        {
            this.m_IMainController = mainController;
            // The style handler is attached here and detached in Dispose.
            mainController.GetChartStyle().EventChangedStyle += ChartView_EventChangedStyle;
            // Detaching before attaching leaves each button with exactly one handler even when
            // SetParam runs more than once; removing a handler that is not attached has no effect.
            this.RemoveEvent();
            // Chart creation reads m_IMainController for the style and for the plugin manager, so
            // it must come after the assignment above.
            this.CrateRecoderAndTableChart();
            this.AddEvent();
        }

        /// <summary>
        /// 改变图的样式
        /// </summary>
        private void ChartView_EventChangedStyle()
        {
            // Either chart can still be null if creation stopped early; for each chart that
            // exists, the current style is reset and then the controller's current style is
            // applied.
            if(null != m_TableChart)
            {
                m_TableChart.GetChat().ReSetStyleParam();
                m_TableChart.GetChat().SetStyleParam(this.m_IMainController.GetChartStyle().GetStyle());
            }
            if(null != m_RecorderChart)
            {
                m_RecorderChart.GetChat().ReSetStyleParam();
                m_RecorderChart.GetChat().SetStyleParam(this.m_IMainController.GetChartStyle().GetStyle());
            }
        }

        /// <summary>
        /// 取得当前选择的信号列表
        /// </summary>
        /// <returns></returns>
        public List<SignalNameItem> GetCurrentSelectSignal()
        {
            // Builds a new list on each call, pairing each selected item's find parameters with
            // its signal name in selection order; an empty selection gives an empty list.
            List<SignalNameItem> lstInfo = new List<SignalNameItem>();
            SignalNameItem signalinfo = null;
            foreach (SignalItem item in this.m_lstSelectSignalItem)
            {
                signalinfo = new SignalNameItem(item.m_FindParam, item.m_Signal.GetName());
                lstInfo.Add(signalinfo);
            }
            return lstInfo;
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 去除事件
        /// </summary>
        private void RemoveEvent()
        {
            this.btnClearSignals.Click -= this.btnClearSignals_Click;
            this.btnExportData.Click -= this.btnExportData_Click;
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            this.btnClearSignals.Click += this.btnClearSignals_Click;
            this.btnExportData.Click += this.btnExportData_Click;
        }

        /// <summary>
        /// 数据存盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExportData_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, a localized prompt is shown and no export takes place.
            if (this.m_lstSelectSignalItem.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(ObdeVio.MultiLanguage.GetText(38166));
                return;
            }
            // The export window is the preview's current start and end times, plus the yellow line
            // position.
            PreviewInfo previewInfo = this.m_DataPreview.GetTimeArea();
            // Items without a signal are skipped, so the exported list can be shorter than the
            // selection.
            List<Signal> lstSignal = this.m_lstSelectSignalItem.Where(s => s.m_Signal != null).Select(s => s.m_Signal).ToList();
            ExportUserSelTmpParam _ExportUserSelTmpParam = new ExportUserSelTmpParam();
            _ExportUserSelTmpParam.m_SaveSignal = lstSignal;
            _ExportUserSelTmpParam.m_nInstantIndex = 0;
            _ExportUserSelTmpParam.m_dbBeginTime = previewInfo.StartTime;
            _ExportUserSelTmpParam.m_dbEndTime = previewInfo.EndTime;
            _ExportUserSelTmpParam.m_dbYellowLine = previewInfo.YellowLinePos;
            _ExportUserSelTmpParam.m_IsExteriorSetFilter = true;
            _ExportUserSelTmpParam.m_ExteriorSetFileFilter = 38167;

            ExportParam _ExportParam = new ExportParam();
            _ExportParam.OutputType = 0;
            _ExportParam.DigitalCount = 3;
            _ExportParam.IsRelativeTime = false;
            _ExportParam.IsSaveInOneFile = true;

            Export _Export = new Export();
            _Export.OutPut(_ExportParam, _ExportUserSelTmpParam, null, null);
        }

        /// <summary>
        /// 显示提示
        /// </summary>
        /// <param name="fileName">文件名，绝对路径</param>
        /// <param name="isSuccess">是否导出成功</param>
        private static void ShowTip(string fileName, bool isSuccess)
        {
            // An empty or null file name shows nothing. On success the user is asked whether to
            // open the file, and Process.Start opens it with the application associated with its
            // type; on failure only a message box is shown.
            if (!string.IsNullOrEmpty(fileName))
            {
                if (isSuccess)
                {
                    if (System.Windows.Forms.MessageBox.Show(ObdeVio.MultiLanguage.GetText(3711), ObdeVio.MultiLanguage.GetText(1763), MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        System.Diagnostics.Process.Start(fileName);
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(ObdeVio.MultiLanguage.GetText(19411), ObdeVio.MultiLanguage.GetText(1763), MessageBoxButtons.OK);
                }
            }
        }
        /// <summary>
        /// 清除所有曲线事件处理函数.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClearSignals_Click(object sender, RoutedEventArgs e)
        {
            // Runs the same clearing path that Dispose uses.
            this.ClearAllSignalsFunc();
        }

        /// <summary>
        /// 清所有信号
        /// </summary>
        public void ClearAllSignalsFunc()
        {
            // The list is emptied before the charts are cleared, and ClearAllSignals is raised
            // last so that subscribers see the emptied state.
            this.m_lstSelectSignalItem.Clear();
            this.ClearCharts();
            if (this.ClearAllSignals != null)
                this.ClearAllSignals();
        }

        /// <summary>
        /// 选择预览窗与Y-T图表显示区间.
        /// </summary>
        /// <param name="info"></param>
        private void SetArea(PreviewInfo info)
        {
            // Both charts receive the same PreviewInfo, so the recorder and table show the same
            // time range as the preview.
            m_TableChart.SetTimeArea(info);
            m_RecorderChart.SetTimeArea(info);
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 创建记录仪视图和表格视图
        /// </summary>
        private void CrateRecoderAndTableChart()
        {
            //记录仪视图
            IParamControl recorderControl = null;
            // Requests the recorder view from the plugin manager by its serial number at 300 by
            // 300. A null chart or a parameter control that is not a WPF UserControl stops the
            // method here, and the table chart is then never created.
            this.CreateViewPanel(m_DataPreview, "68A2CEEA-53C9-41AF-A4D7-B661A92C8424", null, 300, 300, false, out m_RecorderChart, out recorderControl);
            if ((null == m_RecorderChart) || (null == recorderControl) || !(recorderControl is System.Windows.Controls.UserControl))
            {
                return;
            }
            // Adds the chart to the list passed to the preview control in the constructor.
            this.m_AllCharts.Add(m_RecorderChart);
            Chat recorderChat = m_RecorderChart.GetChat();
            // Max/min changes on the chart are forwarded to the control's SetPreViewMaxMin;
            // Dispose subtracts the same delegate.
            recorderChat.ChatMaxMinChanged = recorderChat.ChatMaxMinChanged + m_RecorderChart.SetPreViewMaxMin;
            this.m_RecorderChart.Dock = System.Windows.Forms.DockStyle.Fill;
            // Clicking a chart clears the preview's selected state through commonPreview_Click.
            this.m_RecorderChart.Click += commonPreview_Click;
            this.recorderContainerLayout.Controls.Add(m_RecorderChart);

            //表格视图
            IParamControl tableControl = null;
            // Same creation path and early return as the recorder, using the table view's serial
            // number.
            this.CreateViewPanel(m_DataPreview, "E2B9E3E3-3CC3-42F9-9EC8-36779A9CAD07", null, 300, 300, false, out m_TableChart, out tableControl);
            if ((null == m_TableChart) || (null == tableControl) || !(tableControl is System.Windows.Controls.UserControl))
            {
                return;
            }
            this.m_AllCharts.Add(m_TableChart);
            // The table chart is configured to show its table-specific signals, hide the legend
            // and set its label point width and height before it is placed in its layout.
            ExtFun.SendCmd(m_TableChart.GetChat(), CMD_TYPE.IsShowTableSpeSig, true);
            ExtFun.SendCmd(m_TableChart.GetChat(), CMD_TYPE.IsShowLegend, false);
            ExtFun.SendCmd(m_TableChart.GetChat(), CMD_TYPE.LabelPointWidth, 10000);
            ExtFun.SendCmd(m_TableChart.GetChat(), CMD_TYPE.LabelPointHeight, 10000);
            Chat tableChat = m_TableChart.GetChat();
            tableChat.ChatMaxMinChanged = tableChat.ChatMaxMinChanged + m_TableChart.SetPreViewMaxMin;
            this.m_TableChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TableChart.Click += commonPreview_Click;
            this.tableContainerLayout.Controls.Add(m_TableChart);
        }

        /// <summary>
        /// 创建视图
        /// </summary>
        /// <param name="preview"></param>
        /// <param name="chatserialnumber"></param>
        /// <param name="lstPrjControl"></param>
        /// <param name="nWidth"></param>
        /// <param name="nHeight"></param>
        /// <param name="isProjectChat"></param>
        /// <param name="baseControl"></param>
        /// <param name="paramcontrol"></param>
        private void CreateViewPanel(IDataPreview preview, string chatserialnumber, List<string> lstPrjControl,
            int nWidth, int nHeight, bool isProjectChat, out CommonControl baseControl, out IParamControl paramcontrol)
        {
            // The outputs start as null. The plugin manager is set to analysis mode and bound to
            // the preview and main controller, and returns the chart by serial number and size.
            // The current style is then applied and the parameter control is linked to the chart.
            baseControl = null;
            paramcontrol = null;
            ChatPluginManage chatplupm = new ChatPluginManage();
            chatplupm.m_DataPreview = preview;
            chatplupm.m_isAnalysisStatus = true;
            chatplupm.m_MainController = m_IMainController;
            chatplupm.GetBaseControl(chatserialnumber, nWidth, nHeight, lstPrjControl, isProjectChat, out baseControl, out paramcontrol);
            baseControl.GetChat().SetStyleParam(m_IMainController.GetChartStyle().GetStyle());
            paramcontrol.SetChat(baseControl.GetChat(), baseControl);
        }

        /// <summary>
        /// 当前选中的预览图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commonPreview_Click(object sender, System.EventArgs e)
        {
            // Either chart's click deselects the preview; the null check covers clicks with no
            // preview present.
            if (null != m_DataPreview)
                m_DataPreview.SetIsSelected(false);
        }

        private void ClearCharts()
        {
            // A null signal empties the preview, and ClearAll empties each chart, so a redraw
            // starts from a blank state.
            this.m_DataPreview.SetSignal(null, false);
            ExtFun.SendCmd(this.m_RecorderChart.GetChat(), CMD_TYPE.ClearAll);
            ExtFun.SendCmd(this.m_TableChart.GetChat(), CMD_TYPE.ClearAll);
        }

        /// <summary>
        /// 设置当前选中的曲线
        /// </summary>
        /// <param name="lstSignalItem"></param>
        public void SetSetSelectSignal(List<SignalItem> lstSignalItem)
        {
            // Copies the caller's items into the existing field list, replacing the old selection;
            // later changes to the caller's list do not reach this one.
            var m_List = this.m_lstSelectSignalItem;
            m_List.Clear();
            foreach (var item in lstSignalItem)
            {
                m_List.Add(item);
            }
            this.SetSelectSignal_Internal(m_List);
        }

        /// <summary>
        /// 设置当前选中的曲线
        /// </summary>
        /// <param name="lstSelectSignalItem"></param>
        private void SetSelectSignal_Internal(List<SignalItem> lstSelectSignalItem)
        {
            // Every call clears first and redraws from the full list, so no line is added twice
            // across repeated calls.
            this.ClearCharts();
            if (lstSelectSignalItem.Count > 0)
            {
                Signal signal; ;
                string strRunSerialNumber; ;
                //设置记录仪波形
                foreach (SignalItem item in lstSelectSignalItem)
                {
                    signal = item.m_Signal;
                    strRunSerialNumber = item.m_FindParam.m_RunSerial;
                    AddLineInfo lineInfo;
                    // A signal whose line info cannot be built is left off the recorder, yet the
                    // table loop below still adds it, so the two views can differ.
                    if (GetAddLineInfo(signal, strRunSerialNumber, signal.GetName(), out lineInfo))
                    {
                        ExtFun.SendCmd(m_RecorderChart.GetChat(), CMD_TYPE.AddLine, lineInfo);
                    }
                }
                // Single cursor, unlocked, with no X calculation; these settings are sent only
                // when at least one signal was selected.
                ExtFun.SendCmd(m_RecorderChart.GetChat(), CMD_TYPE.CursorType, CURSOR_TYPE.CURSOR_TYPE_SINGLE);
                ExtFun.SendCmd(m_RecorderChart.GetChat(), CMD_TYPE.IsLockCursor, false);
                ExtFun.SendCmd(m_RecorderChart.GetChat(), CMD_TYPE.CalXType, CAL_TYPE_X.CAL_TYPE_X_NONE);

                //设置表格视图曲线
                foreach (SignalItem item in lstSelectSignalItem)
                {
                    // The table chart takes the signal and run serial directly, with no
                    // AddLineInfo step.
                    ExtFun.SendCmd(m_TableChart.GetChat(), CMD_TYPE.AddLine, item.m_Signal, item.m_FindParam.m_RunSerial);
                }
            }

            //设置预览窗
            Signal tempSignal = null;
            // The preview shows the selected signal with the largest total data count, and ties
            // keep the earlier one. With counts 500, 800 and 800, the second item wins. An empty
            // list leaves tempSignal null, which keeps the preview empty.
            if (lstSelectSignalItem.Count > 0)
            {
                tempSignal = lstSelectSignalItem[0].m_Signal;
                for (int i = 1; i < lstSelectSignalItem.Count; i++)
                {
                    Signal newSignal = lstSelectSignalItem[i].m_Signal;
                    if (tempSignal.GetTotalDataCount() < newSignal.GetTotalDataCount())
                    {
                        tempSignal = newSignal;
                    }
                }
            }
            this.m_DataPreview.SetSignal(tempSignal, false);
        }

        /// <summary>
        /// 是否包含指定的信号
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        private SignalItem IsContainSignal(Signal signal)
        {
            // Returns the first selected item whose signal compares equal with ==, or null if
            // there is none.
            SignalItem signalItem = null;
            foreach (SignalItem item in this.m_lstSelectSignalItem)
            {
                if (item.m_Signal == signal)
                {
                    signalItem = item;
                    break;
                }
            }
            return signalItem;
        }

        /// <summary>
        /// 改变当前选中的信号
        /// </summary>
        /// <param name="findParam"></param>
        /// <param name="changeChartSignal"></param>
        /// <param name="isAdd"></param>
        public void ChangeSelectSignal(CValrolorFindParam findParam, Signal changeChartSignal, bool isAdd)
        {
            var m_List = this.m_lstSelectSignalItem;
            // An add is ignored when the signal is already selected, and a removal is ignored when
            // it is absent; in every case the charts and preview are redrawn from the list.
            var existSignalItem = this.IsContainSignal(changeChartSignal);
            if (isAdd)
            {
                if (existSignalItem == null)
                {
                    m_List.Add(new SignalItem(findParam, changeChartSignal));
                }
            }
            else
            {
                if (existSignalItem != null)
                {
                    m_List.Remove(existSignalItem);
                }
            }
            this.SetSelectSignal_Internal(m_List);
        }

        /// <summary>
        /// 取得要添加曲线的详细信息.
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="strRunSerialNumber"></param>
        /// <param name="strRunName"></param>
        /// <param name="lineinfo"></param>
        /// <returns></returns>
        private bool GetAddLineInfo(Algorithm.Signal signal, string strRunSerialNumber, string strRunName, out AddLineInfo lineinfo)
        {
            // A null signal yields false with lineinfo null.
            lineinfo = null;
            if (null == signal)
            {
                return false;
            }
            // When the controller has no query, the LineAgent keeps its default read count and
            // freeze state.
            IQuery query = this.m_IMainController.GetQuery();
            LineAgent lineAgent = new LineAgent();
            if (query != null)
            {
                lineAgent.m_nGetSerialDataFromFileCount = query.GetShowSerialReadRealDataMaxCount();
                lineAgent.m_bFreeze = query.IsFreeze();
            }
            // The time-series setup uses the preview, so the new line is built against the
            // preview's data.
            lineAgent.InitTimeSerialInfo(m_DataPreview, signal, true);
            lineAgent.m_strYRunSerialNumber = strRunSerialNumber;
            lineAgent.m_strYRunName = strRunName;
            lineAgent.m_YSignal = signal;

            //设置X、Y数位
            lineAgent.SetXYDigit(Display.Condition.m_sDigitX, Display.Condition.m_sDigitY);

            // The result and lineinfo both come from GetLineCondition; only a true result makes
            // the caller send AddLine.
            if (!lineAgent.GetLineCondition(out lineinfo))
            {
                return false;
            }
            return true;
        }

        #endregion

        #region 释放资源
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Order matters here: handlers are detached first, then signals are cleared while both
            // charts still exist, and only then are the preview, recorder, table and preview
            // control released.
            this.RemoveEvent();
            this.m_IMainController.GetChartStyle().EventChangedStyle -= this.ChartView_EventChangedStyle;
            // ClearAllSignalsFunc sends commands to both charts and raises ClearAllSignals, so it
            // must run before the charts are set to null below.
            this.ClearAllSignalsFunc();
            //释放预览窗口
            if (this.m_DataPreview != null)
            {
                // Unhooks SetArea so the preview no longer forwards ranges to charts that are
                // being released, then detaches the preview from its panel.
                this.m_DataPreview._dataupdate -= this.SetArea;
                this.m_toppanel.Controls.Remove(this.m_DataPreview);
            }
            if (this.m_toppanel != null && !this.m_toppanel.IsDisposed)
            {
                this.m_toppanel.Dispose();
                this.m_toppanel = null;
            }
            if (this.topwfhost != null)
            {
                this.topwfhost.Dispose();
                this.topwfhost = null;
            }

            //释放记录仪窗口
            Chat recorderChat = this.m_RecorderChart.GetChat();
            // Subtracts the max/min handler that was added when the recorder chart was created.
            if (null != recorderChat)
            {
                recorderChat.ChatMaxMinChanged = recorderChat.ChatMaxMinChanged - m_RecorderChart.SetPreViewMaxMin;
                recorderChat = null;
            }
            if (null != this.m_RecorderChart)
            {
                // The chart is closed, its click handler is removed and it is taken out of its
                // layout before that layout is disposed.
                this.m_RecorderChart.CloseChat();
                this.m_RecorderChart.Click -= commonPreview_Click;
                this.recorderContainerLayout.Controls.Remove(m_RecorderChart);
                this.m_RecorderChart = null;
            }
            if (this.recorderContainerLayout != null && !this.recorderContainerLayout.IsDisposed)
            {
                this.recorderContainerLayout.Dispose();
                this.recorderContainerLayout = null;
            }
            if (this.recorderhost != null)
            {
                this.recorderhost.Dispose();
                this.recorderhost = null;
            }

            //释放数据表格窗口
            Chat tableChat = this.m_TableChart.GetChat();
            if (null != tableChat)
            {
                // Mirrors the recorder release for the table chart's max/min handler.
                tableChat.ChatMaxMinChanged = tableChat.ChatMaxMinChanged - m_TableChart.SetPreViewMaxMin;
                tableChat = null;
            }
            if (null != this.m_TableChart)
            {
                this.m_TableChart.CloseChat();
                this.m_TableChart.Click -= commonPreview_Click;
                this.tableContainerLayout.Controls.Remove(m_TableChart);
                this.m_TableChart = null;
            }
            if (this.tableContainerLayout != null && !this.tableContainerLayout.IsDisposed)
            {
                this.tableContainerLayout.Dispose();
                this.tableContainerLayout = null;
            }
            if (this.tablehost != null)
            {
                this.tablehost.Dispose();
                this.tablehost = null;
            }


            //释放预览窗口
            if (null != m_PreviewControl)
            {
                // The preview control is disposed last, after its preview has been removed from
                // the panel.
                this.m_PreviewControl.Dispose();
                this.m_PreviewControl = null;
            }
        } 
        #endregion
    }
}
