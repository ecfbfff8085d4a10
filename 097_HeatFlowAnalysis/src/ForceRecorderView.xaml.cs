/*
 * Hosts a plugin-created recorder chart and its data-preview strip inside Windows Forms hosts, and
 * connects them to a MeasureForceModel. SetParam stores the model and calls Init. Init builds the
 * chart and preview, previews the first signal of the run returned by GetMaxTimeRunInfo, and then
 * wires the events. SetChartStyle has to come before Init, because its style is applied while the
 * chart is being built. Each cursor move is pushed into the model. Get Data needs selected runs
 * and signals, a built table and exactly four cursors, and passes the cursors' x positions to the
 * model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace HeatFlowAnalysis
{
    public partial class ForceRecorderView : UserControl
    {
        /// <summary>
        /// Created in AddRecorderChart; stays null when the plugin manager returns no chart, and
        /// Init then stops before wiring events.
        /// </summary>
        private ViewControl.CommonControl m_RecorderChart;
        private PreviewControl._PreviewControl previewControl;
        private PreviewControl.DataPreview RecorderDataPreview;
        /// <summary>
        /// Filled by SetChartStyle and applied to the chart in AddRecorderChart.
        /// </summary>
        private Display.StyleParamter styleParamter;
        private MeasureForceModel m_MeasureForceModel;
        /// <summary>
        /// Set after the Build Table button succeeds; Get Data refuses to run until it is true.
        /// </summary>
        private bool m_bCreateTable;

        public ForceRecorderView()
        {
            InitializeComponent();
        }

        public void SetParam(MeasureForceModel WaveSpeedTestModel)
        {
            m_MeasureForceModel = WaveSpeedTestModel;
            Init();
        }

        /// <summary>
        /// Without clearing, each signal in lstInfo is passed to ChangeSelectLine one at a time.
        /// With clearing, the chart receives command 170, the whole list replaces the selection,
        /// command 109 is sent again, and the model's GetCursor result, when not null, goes back to
        /// the chart.
        /// </summary>
        public void EventSelectedLineChanged(List<Algorithm.SignalInfo> lstInfo, bool bNeedClear)
        {
            if (!bNeedClear)
            {
                foreach (Algorithm.SignalInfo info in lstInfo)
                {
                    m_RecorderChart.ChangeSelectLine(info);
                }
                m_RecorderChart.GetSelectSignal();
                return;
            }
            ViewControl.ExtFun.SendCmd(m_RecorderChart.GetChat(), 170, null, null);
            m_RecorderChart.GetSelectSignal();
            m_RecorderChart.ChangeSelectLine(lstInfo, true);
            ViewControl.ExtFun.SendCmd(m_RecorderChart.GetChat(), 109, (Display.CURSOR_TYPE)4, null);
            Display.CURSOR cursor = m_MeasureForceModel.GetCursor();
            if (cursor != null)
            {
                ViewControl.ExtFun.SendCmd(m_RecorderChart.GetChat(), 171, cursor, null);
            }
        }

        /// <summary>
        /// Does nothing when no project is open, when the run has no signals or when the first
        /// signal cannot be found. Otherwise it previews only that first signal.
        /// </summary>
        private void ResetDataPreview()
        {
            if (!HFGlobal.DHProject.IsOpen())
            {
                return;
            }
            Algorithm.RunInfo runInfo = m_MeasureForceModel.GetMaxTimeRunInfo();
            List<Algorithm.SignalInfo> signalInfos = m_MeasureForceModel.GetRunSignalInfo(runInfo.RunSerialNumber);
            if (signalInfos == null || signalInfos.Count == 0)
            {
                return;
            }
            Algorithm.Signal signal = HFGlobal.m_IFindSignal.FindSignal(signalInfos[0].RunSerialNumber, signalInfos[0].SignalType, signalInfos[0].SerialNumber);
            if (signal == null)
            {
                return;
            }
            RecorderDataPreview.SetSignal(signal, false);
            ViewControl.ExtFun.SendCmd(m_RecorderChart.GetChat(), 109, (Display.CURSOR_TYPE)4, null);
        }

        /// <summary>
        /// Each call builds new preview and chart controls, so RemoveEvent runs first to detach
        /// handlers from the previous ones. When no chart is created, events stay detached.
        /// </summary>
        public void Init()
        {
            RemoveEvent();
            AddRecorderChart();
            if (m_RecorderChart == null)
            {
                return;
            }
            ResetDataPreview();
            AddEvent();
        }

        /// <summary>
        /// Assumes previewControl and m_RecorderChart exist, which Init checks for before calling
        /// it.
        /// </summary>
        private void AddEvent()
        {
            previewControl.EventAreaChange += AreaChange;
            m_RecorderChart.Click += m_RecorderChart_Click;
            Display.Chat chat = m_RecorderChart.GetChat();
            chat.ChatMaxMinChanged += SetPreViewMaxMin;
            m_RecorderChart.GetChat().EventCursorPosChanged += ForceRecorderView_EventCursorPosChanged;
            btnBuildTable.Click += btnBuildTable_Click;
            btnGetData.Click += btnGetData_Click;
            btnResetTable.Click += btnResetTable_Click;
            btnOutput.Click += btnOutput_Click;
            m_MeasureForceModel.EventSelectLineChanged += EventSelectedLineChanged;
        }

        /// <summary>
        /// The null checks cover the first Init call, made before any preview or chart has been
        /// created; the buttons and the model are always detached.
        /// </summary>
        private void RemoveEvent()
        {
            if (previewControl != null)
            {
                previewControl.EventAreaChange -= AreaChange;
            }
            if (m_RecorderChart != null)
            {
                m_RecorderChart.Click -= m_RecorderChart_Click;
                Display.Chat chat = m_RecorderChart.GetChat();
                chat.ChatMaxMinChanged -= SetPreViewMaxMin;
                m_RecorderChart.GetChat().EventCursorPosChanged -= ForceRecorderView_EventCursorPosChanged;
            }
            btnBuildTable.Click -= btnBuildTable_Click;
            btnGetData.Click -= btnGetData_Click;
            btnResetTable.Click -= btnResetTable_Click;
            btnOutput.Click -= btnOutput_Click;
            m_MeasureForceModel.EventSelectLineChanged -= EventSelectedLineChanged;
        }

        /// <summary>
        /// The preview is hosted even if chart creation fails. The chart only gets the model link,
        /// style, parameter panel and setup commands when both the chart and a UserControl
        /// parameter panel were created.
        /// </summary>
        private void AddRecorderChart()
        {
            previewControl = new PreviewControl._PreviewControl();
            RecorderDataPreview = previewControl.GetDataPreview();
            previewControl.SetAnalysis(true);
            recorderDataPreviewHost1.Child = RecorderDataPreview;
            ViewControl.IParamControl paramControl;
            CreateViewPanel(RecorderDataPreview, "68A2CEEA-53C9-41AF-A4D7-B661A92C8424", null, 300, 300, false, out m_RecorderChart, out paramControl);
            if (m_RecorderChart == null || paramControl == null || !(paramControl is UserControl))
            {
                return;
            }
            m_MeasureForceModel.RecorderDataPreview = RecorderDataPreview;
            // Runs after CreateViewPanel has applied the global chart style, so a style given
            // through SetChartStyle overrides it.
            m_RecorderChart.GetChat().SetStyleParam(styleParamter);
            previewControl.SetAllControl(new List<Algorithm.IOrientation> { m_RecorderChart });
            recorderWindowFormHost.Child = m_RecorderChart;
            paramControl.SetChat(m_RecorderChart.GetChat(), m_RecorderChart);
            UserControl paramView = paramControl as UserControl;
            m_ParamControlScrollViewer.Content = paramView;
            ViewControl.ViewControlParam chartParam = default(ViewControl.ViewControlParam);
            // Limits the chart to signal type 1.
            chartParam.SupportSignalType = new int[] { 1 };
            m_RecorderChart.SetChartParam(chartParam);
            ViewControl.ExtFun.SendCmd(m_RecorderChart.GetChat(), 109, (Display.CURSOR_TYPE)4, null);
            ViewControl.ExtFun.SendCmd(m_RecorderChart.GetChat(), 562, true, null);
        }

        /// <summary>
        /// Can be raised off the UI thread; in that case the area update is marshalled
        /// synchronously through the Dispatcher.
        /// </summary>
        private void AreaChange(Algorithm.PreviewInfo info)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(new Action(() => previewControl.UpdataArea()));
                return;
            }
            previewControl.UpdataArea();
        }

        /// <summary>
        /// Keeps the preview's time window in step with the chart's range and returns whether a
        /// preview existed to update.
        /// </summary>
        public bool SetPreViewMaxMin(object sender, Display.ChatMaxMinEventArgs e)
        {
            if (RecorderDataPreview != null)
            {
                RecorderDataPreview.SetTimeArea(e.m_PreviewInfo);
                previewControl.UpdataArea();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clicking the chart clears the preview's selected state.
        /// </summary>
        private void m_RecorderChart_Click(object sender, EventArgs e)
        {
            if (RecorderDataPreview == null)
            {
                return;
            }
            RecorderDataPreview.SetIsSelected(false);
        }

        /// <summary>
        /// The outputs are set to null first, so a failed plugin lookup leaves both null. The
        /// global chart style is applied only when a chart with a Chat exists.
        /// </summary>
        private void CreateViewPanel(Algorithm.IDataPreview preview, string chatserialnumber, List<string> lstPrjControl, int nWidth, int nHeight, bool isProjectChat, out ViewControl.CommonControl baseControl, out ViewControl.IParamControl paramcontrol)
        {
            baseControl = null;
            paramcontrol = null;
            ViewControl.ChatPluginManage pluginManage = new ViewControl.ChatPluginManage
            {
                m_DataPreview = preview,
                m_isAnalysisStatus = true,
                m_MainController = HFGlobal.MainCtrl
            };
            pluginManage.GetBaseControl(chatserialnumber, nWidth, nHeight, lstPrjControl, isProjectChat, out baseControl, out paramcontrol);
            if (baseControl != null && baseControl.GetChat() != null)
            {
                baseControl.GetChat().SetStyleParam(HFGlobal.ChartStyle.GetStyle());
            }
        }

        /// <summary>
        /// Handlers are detached before the hosts and chart are disposed, so events cannot reach
        /// disposed controls.
        /// </summary>
        public void Dispose()
        {
            RemoveEvent();
            recorderDataPreviewHost1.Dispose();
            recorderWindowFormHost.Dispose();
            if (m_RecorderChart != null)
            {
                m_RecorderChart.Click -= m_RecorderChart_Click;
                m_RecorderChart.CloseChat();
                m_RecorderChart.Dispose();
            }
            if (previewControl != null)
            {
                previewControl.Dispose();
            }
        }

        public void SetChartStyle(Common.ChartStyleParamSet style)
        {
            styleParamter = style.GetStyle();
        }

        /// <summary>
        /// Requires at least one selected run and signal. The table flag is set only after
        /// BuildTable has been called.
        /// </summary>
        private void btnBuildTable_Click(object sender, RoutedEventArgs e)
        {
            if (m_MeasureForceModel.m_lstSelRun.Count == 0)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(52414));
                return;
            }
            if (m_MeasureForceModel.m_lstSelSignal.Count == 0)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(52415));
                return;
            }
            m_MeasureForceModel.BuildTable();
            m_bCreateTable = true;
        }

        /// <summary>
        /// Does nothing when the model holds no data. The chosen path is adjusted by CheckFilePath
        /// using the selected filter, and after a successful save the user may open the file.
        /// </summary>
        private void btnOutput_Click(object sender, RoutedEventArgs e)
        {
            if (m_MeasureForceModel.m_WpfDataInfos.Count == 0)
            {
                return;
            }
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Title = ObdeVio.MultiLanguage.GetText(4066);
            dialog.Filter = ObdeVio.MultiLanguage.GetText(4050);
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filePath = ObdeVio.Utility.CheckFilePath(dialog.FilterIndex, dialog.Filter, dialog.FileName);
                HFGlobal.MainCtrl.ShowTip(ObdeVio.MultiLanguage.GetText(3712), false);
                bool saved = m_MeasureForceModel.SaveResult(filePath);
                HFGlobal.MainCtrl.HideTip();
                if (saved)
                {
                    if (MessageBox.Show(ObdeVio.MultiLanguage.GetText(18192), ObdeVio.MultiLanguage.GetText(18193), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        System.Diagnostics.Process.Start(filePath);
                    }
                }
                else
                {
                    MessageBox.Show(ObdeVio.MultiLanguage.GetText(18191));
                }
            }
        }

        private void btnResetTable_Click(object sender, RoutedEventArgs e)
        {
            m_MeasureForceModel.ResetTable();
        }

        /// <summary>
        /// Applies the same run and signal checks as Build Table and additionally requires a built
        /// table. Query 19 returns the cursor, and any count other than four ends silently. The
        /// data type defaults to 3 unless query 21 succeeds, and the x values of cursors 0 to 3 are
        /// passed in index order.
        /// </summary>
        private void btnGetData_Click(object sender, RoutedEventArgs e)
        {
            if (m_MeasureForceModel.m_lstSelRun.Count == 0)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(52414));
                return;
            }
            if (m_MeasureForceModel.m_lstSelSignal.Count == 0)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(52415));
                return;
            }
            if (!m_bCreateTable)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(52418));
                return;
            }
            Display.QueryCommand query = new Display.QueryCommand(19);
            m_RecorderChart.GetChat().Query(query);
            Display.CURSOR cursor = (Display.CURSOR)query.m_wParam;
            if (cursor == null)
            {
                return;
            }
            int cursorCount = cursor.GetCursorCount();
            if (cursorCount != 4)
            {
                return;
            }
            int dataType = 3;
            if (ViewControl.ExtFun.QueryCmd(m_RecorderChart.GetChat(), query, 21, null, null))
            {
                dataType = (int)query.m_wParam;
            }
            Algorithm.DPOS pos1 = cursor.GetCoordValue(0);
            Algorithm.DPOS pos2 = cursor.GetCoordValue(1);
            Algorithm.DPOS pos3 = cursor.GetCoordValue(2);
            Algorithm.DPOS pos4 = cursor.GetCoordValue(3);
            m_MeasureForceModel.GetData(pos1.x, pos2.x, pos3.x, pos4.x, dataType);
        }

        /// <summary>
        /// Each cursor move stores the chart's current cursor in the model, even when the query
        /// returned null; EventSelectedLineChanged later reads it back through GetCursor.
        /// </summary>
        private void ForceRecorderView_EventCursorPosChanged(object sender, Display.CursorPosChangedArgs e)
        {
            Display.QueryCommand query = new Display.QueryCommand(19);
            m_RecorderChart.GetChat().Query(query);
            Display.CURSOR cursor = (Display.CURSOR)query.m_wParam;
            m_MeasureForceModel.SetCursor(cursor);
        }
    }
}
