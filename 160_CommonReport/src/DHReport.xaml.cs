/*
 * Hosts a list of report templates and shows the view of the selected one. The constructor creates
 * one shared chart and adds template entries only for the groups whose GUID passes
 * AuthQuery.Validate. It then selects a template, and lstTempleate_SelectionChanged disposes the
 * previous IReport, builds the new one through CreateReport and places its user control in root.
 * SetParam stores the project and data preview and forwards them, with the chart, to the current
 * report. FillData later asks that report to fill export data, and Dispose releases the chart and
 * the current report, both owned here.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using System.Windows.Controls;
using ObdeVio;
using PreviewControl;
using ViewControl;
using Display;
using ExtFun = ObdeVio.ExtFun;

namespace CommonReport
{
    /// <summary>
    /// Interaction logic for DHReport.xaml
    /// </summary>
    public partial class DHReport : UserControl, IDisposable
    {
        /// <summary>
        /// Project and data preview stay null until SetParam runs; until then SetReportParam gives
        /// nothing to any report view.
        /// </summary>
        private IProject m_IProject;
        /// <summary>
        /// Created once in the constructor and shared by every report view built here; FillData
        /// also hands it to the export parameters.
        /// </summary>
        private CommonChart m_CommonChart;
        private DataPreview m_DataPreview;

        /// <summary>
        /// Items bound to lstTempleate; the order of the Add calls below is the order of the list
        /// and so of the indexes stored in m_LastSelectIndex.
        /// </summary>
        private List<WpfReport> m_WpfReports;

        /// <summary>
        /// The only live report view; it is disposed and replaced on every selection change and
        /// disposed again in Dispose.
        /// </summary>
        private IReport m_CurrentReport;

        /// <summary>
        /// Static, so one index is shared by all DHReport instances and restores the last choice
        /// when a new control is built; it is a list position, so if a different set of templates
        /// validates, the same index can point to a different template.
        /// </summary>
        private static int m_LastSelectIndex = 0;

        public DHReport()
        {
            InitializeComponent();

            // Created before any report so that CreateReport can already send commands to its
            // chart.
            m_CommonChart = CreateCommonChart();
            //WpfReport
            m_WpfReports = new List<WpfReport>();

            // Each block adds its templates only when AuthQuery.Validate returns true for the
            // block's GUID; a block may add several entries, as the third one adds four.
            if (AuthQuery.Validate(ExtFun.ToGuid("2b351e2b-7153-49d5-98c1-6fef0d8f03f3")))
            {
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(20004),(int)WpfReportType.Pcb));
            }
            if (AuthQuery.Validate(ExtFun.ToGuid("10406c2d-4482-478a-989f-d6f579574462")))
            {
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(26200), (int)WpfReportType.StressComposition));
            }
            if (AuthQuery.Validate(ExtFun.ToGuid("ccf0096b-e26e-4196-bd21-71a6abb91413")))
            {
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(26400), (int)WpfReportType.TSCommonStat));
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(26401), (int)WpfReportType.TSAlarmStat));
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(26402), (int)WpfReportType.FFTStat));
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(26403), (int)WpfReportType.SRSStat));
            }
            if (AuthQuery.Validate(ExtFun.ToGuid("14bd3aa7-0df3-4b60-903c-48aff6ef98ee")))
            {
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(30801), (int)WpfReportType.GalnoNiaSignleRecord));
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(30802), (int)WpfReportType.SydeLiasElecSerialRecord));
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(30803), (int)WpfReportType.GalnoNiaCycleRecord));  
            }
            if (AuthQuery.Validate(ExtFun.ToGuid("8636DABA-01D5-440B-845F-BF68C37B5717")))
            {
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(31201), (int)WpfReportType.SensorCheck));
            }
            if (AuthQuery.Validate(ExtFun.ToGuid("436B7A29-3748-4868-9A65-4419C92AFAC9")))
            {
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(20025), (int)WpfReportType.RainFlow));
            }
            if (AuthQuery.Validate(ExtFun.ToGuid("B98858C6-215D-418C-A336-C9E98DC320EB")))
            {
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(20032), (int)WpfReportType.AllTestView));
            }
            if (AuthQuery.Validate(ExtFun.ToGuid("8B71BA48-1651-4CC1-B7F9-3893E457FB35")))
            {
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(33272), (int)WpfReportType.Lorravio));
            }
            if (AuthQuery.Validate(ExtFun.ToGuid("7742F275-E551-4AC6-AB11-973E35BCAEF0")))
            {
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(38255), (int)WpfReportType.Octave));
            }
            if (AuthQuery.Validate(ExtFun.ToGuid("D9B00497-6D8D-4FC4-A8BF-575CF0862B23")))
            {
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(39101), (int)WpfReportType.DifferentSampleFreq));
            }
            if (AuthQuery.Validate(ExtFun.ToGuid("A89CD262-76AE-4990-B099-B33A3933069B")))
            {
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(20046), (int)WpfReportType.AllTestStatView));
            }
            if (AuthQuery.Validate(ExtFun.ToGuid("CB5231DF-48B7-4DA0-9121-1565F3C9E743")))
            {
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(52784), (int)WpfReportType.Lanlafen));
            }
            if (AuthQuery.Validate(ExtFun.ToGuid("E4E5CC69-E8BC-4E33-B019-03E5579BB3D1")))
            {
                m_WpfReports.Add(new WpfReport(MultiLanguage.GetText(53201), (int)WpfReportType.InjectionAnalysisView));
            }

            
            // Bound after all Add calls so the list shows every validated template.
            lstTempleate.ItemsSource = m_WpfReports;

            // With no validated template nothing is selected and no report view is created.
            SetDefaultSelect();
        }

        /// <summary>
        /// 设置默认选择
        /// </summary>
        private void SetDefaultSelect()
        {
            // Example: with a saved index 5 and only three templates, the bounds check fails and
            // the first template, index 0, is selected instead.
            if (m_WpfReports.Count > 0)
            {
                int nIndex = 0;
                if (m_WpfReports.Count > m_LastSelectIndex)
                {
                    nIndex = m_LastSelectIndex;
                }
                else
                {
                    nIndex = 0;
                
                }
                lstTempleate.SelectedIndex = nIndex;
                // Called directly so the selected template's view exists right away; during
                // construction m_IProject is still null, so that report receives its parameters
                // only when SetParam later calls SetReportParam.
                lstTempleate_SelectionChanged(null, null);
            
            }
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="_IProject"></param>
        /// <param name="dataPreview"></param>
        public void SetParam(IProject _IProject, DataPreview dataPreview)
        {
            // Unsubscribing first keeps repeated SetParam calls from attaching the handler twice;
            // removing a handler that is not attached has no effect.
            RemoveEvent();

            m_IProject = _IProject;
            m_DataPreview = dataPreview;
            // Only the current report is updated here; reports created later get the same values
            // from CreateReport through SetReportParam.
            SetReportParam(m_CurrentReport);

            AddEvent();
        }



        /// <summary>
        /// 创建chart
        /// </summary>
        /// <returns></returns>
        private CommonChart CreateCommonChart()
        {
            CommonChart commonchart = new CommonChart();
            DisplayFacade displayFacade = new DisplayFacade();
            // The native chart draws into the CommonChart window handle, sized to its client
            // rectangle.
            Display.Chat chart = displayFacade.CreateCommonChat(commonchart.Handle, commonchart.ClientRectangle);

            chart.SendCmd(178, false, null);


            // The white style is applied before the chart is handed to commonchart, so every
            // report starts with it.
            Common.ChartStyleParamSet style = new Common.ChartStyleParamSet();
            style.SetStyle(Display.CHART_STYLE.WHITE, true);
            chart.SetStyleParam(style.GetStyle());

            commonchart.SetChat(chart);
            return commonchart;
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            // Also called from Dispose so that selection changes no longer reach a disposed
            // control.
            lstTempleate.SelectionChanged -= lstTempleate_SelectionChanged;

        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            // Paired with RemoveEvent in SetParam, which leaves exactly one subscription after
            // each call.
            lstTempleate.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(lstTempleate_SelectionChanged);


        }

        /// <summary>
        /// 填充报告
        /// </summary>
        /// <param name="exportparam"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool FillData(ExportParam exportparam, ExportDataPlugin.ExportUserSelTmpParam param)
        {
            //获得报告类型
            if (lstTempleate.SelectedItem == null)
            {
                // Without a selection exportparam and param are left untouched.
                return false;
            }
            WpfReport wpfSel = (WpfReport)lstTempleate.SelectedItem;
            // The report type comes from the selected list item, not from m_CurrentReport, and is
            // written even if the report later fails to fill.
            exportparam.ReportType = wpfSel.ReportType;

            // The export parameters receive the same chart instance the report views draw on.
            param.CommonChart = m_CommonChart;

            bool bRet = false;
            // If no report view exists, for example for a type with no case in CreateReport, or
            // its FillData throws, the method returns false.
            if (m_CurrentReport != null)
            {
                try
                {
                    bRet = m_CurrentReport.FillData(param);
                }
                catch 
                {

                }
            }

            return bRet;
        }

        private void lstTempleate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //回收
            DisposeCurrentReport();

            // The old view is removed even when the new selection is null; in that case no report
            // remains and m_LastSelectIndex keeps its earlier value.
            this.root.Children.Clear();
            if (lstTempleate.SelectedItem == null)
            {
                return;
            }
            WpfReport wpfSel = (WpfReport)lstTempleate.SelectedItem;

            //根据选择的变化创建相应报告界面
            m_CurrentReport = CreateReport(wpfSel.ReportType);
            if (m_CurrentReport != null)
            {
                // A report whose GetUserControl returns null stays current and can still fill
                // data, but nothing is shown in root.
                UserControl control = m_CurrentReport.GetUserControl();
                if (control != null)
                {
                    this.root.Children.Add(control);
                }
            }

            // Stored for any non-null selection, even when CreateReport returned null.
            m_LastSelectIndex = lstTempleate.SelectedIndex;
        }

        /// <summary>
        /// 根据类型创建相应的报告界面
        /// </summary>
        /// <param name="reportType"></param>
        /// <returns></returns>
        private IReport CreateReport(int reportType)
        {
            // A type without a matching case leaves report null; the chart command below still
            // runs, and SetReportParam ignores the null.
            IReport report = null;
            switch (reportType)
            {
                //电路板报告
                case (int)WpfReportType.Pcb:

                    report = new CommonReport.Pcb.PcbView();

                    break;

                //应力组分比
                case (int)WpfReportType.StressComposition:
                    report = new CommonReport.StressCompsition.StressCompsitionView();
                    break;

                //曲线图统计，时间柱状图统计，FFT统计，SRS统计借用这个界面
                case (int)WpfReportType.TSCommonStat:
                    report = new CommonReport.Stat.TimeSerialCommonStat();
                    break;
                case (int)WpfReportType.TSAlarmStat:
                    report = new CommonReport.Stat.TimeSerialAlarmStat();
                    break;
                case (int)WpfReportType.FFTStat:
                    report = new CommonReport.Stat.FFTStatView();
                    break;
                case (int)WpfReportType.SRSStat:
                    report = new CommonReport.Stat.SrsStatView();
                    break;

                case (int)WpfReportType.GalnoNiaSignleRecord:
                    report = new CommonReport.GalnoNia.SignleRecord();
                    break;
                case (int)WpfReportType.SydeLiasElecSerialRecord:
                    report = new CommonReport.GalnoNia.SerialRecord();
                    break;
                case (int)WpfReportType.GalnoNiaCycleRecord:
                    report = new CommonReport.GalnoNia.CycleRecord();
                    break;
                case (int)WpfReportType.SensorCheck:
                    report = new CommonReport.SensorCheck.SensorCheckView();
                    break;
                case (int)WpfReportType.RainFlow:
                    report = new CommonReport.RainFlow.RainFlowView();
                    break;
                case (int)WpfReportType.AllTestView:
                    report = new CommonReport.AllTestData.AllTestView();
                    break;
                case (int)WpfReportType.Lorravio:
                    report = new CommonReport.Lorravio.LorravioView();
                    break;
                case (int)WpfReportType.Octave:
                    report = new CommonReport.Octave.OctaveView();
                    break;
                case (int)WpfReportType.DifferentSampleFreq:
                    report = new CommonReport.DifferentSamplefreq.DifferentSamplefreqView();
                    break;
                case (int)WpfReportType.AllTestStatView:
                    report = new CommonReport.AllTestStat.AllTestStatView();
                    break;
                case (int)WpfReportType.Lanlafen:
                    report = new CommonReport.AllTestData.LANLAFENView();
                    break;
                case (int)WpfReportType.InjectionAnalysisView:
                    report = new CommonReport.TorreVia.InjectionAnalysisView();
                    break;
            }

            // Runs on every creation, after the report object exists but before it receives its
            // parameters.
            switch (reportType)
            {
                case (int)WpfReportType.GalnoNiaSignleRecord:
                case (int)WpfReportType.SydeLiasElecSerialRecord:
                case (int)WpfReportType.GalnoNiaCycleRecord:
                    {
                        // Command 184 is on only for the three GalnoNia record templates and
                        // reset to off for every other template, so switching templates never
                        // carries the setting over.
                        m_CommonChart.GetChat().SendCmd(184, true, null);
                        break;
                    }
                default:
                    {
                        m_CommonChart.GetChat().SendCmd(184, false, null);
                        break;
                    }
                
            }

            // The new report receives the project, chart and preview here if SetParam has already
            // supplied them.
            SetReportParam(report);

            return report;
        }

        private void SetReportParam(IReport iReport)
        {
            if (iReport == null)
            {
                return;
            }
            // All three values are required; a report is never handed a partly filled set.
            if (m_IProject == null || m_CommonChart == null || m_DataPreview == null)
            {
                return;
            }
            // The shared m_CommonChart is passed to the report, which is why Dispose releases the
            // report before the chart.
            iReport.SetParam(m_IProject, m_CommonChart, m_DataPreview);
     
        }

        /// <summary>
        /// 资源回收
        /// </summary>
        private void DisposeCurrentReport()
        {
            // Resetting the field to null makes a second call, for example from Dispose after a
            // selection change, do nothing.
            if (m_CurrentReport != null)
            {
                m_CurrentReport.Dispose();
                m_CurrentReport = null;
            }

        }

        public void Dispose()
        {
            // Detached first so no selection change can create a new report while the current one
            // is being torn down.
            RemoveEvent();

            //资源回收
            DisposeCurrentReport();
    
            // The chart is closed before it is disposed, and only after the current report that
            // uses it has been disposed above.
            if (m_CommonChart != null)
            {
                m_CommonChart.CloseChat();
                m_CommonChart.Dispose();
            }

        }
    }
}
