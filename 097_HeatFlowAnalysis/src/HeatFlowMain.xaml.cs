/*
 * Hosts the heat-flow analysis main window. A menu switches the single content border between
 * pages for sensor data, calculation, the math tool, presentation, wave speed, force and export,
 * and most pages are created once and kept. Init builds the shared DataCal and
 * HeatFlowParamFileMgr. It also gives DataCal callbacks that read run spreadsheets through the
 * file manager, plus a waiting callback that shows or hides the busy animation. When the user
 * leaves the math page, the filtered signals saved on entry are compared with those present on
 * exit, so DataCal can reconcile that run's math and heat signals.
 */
using Algorithm;
using FenbeVel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Display;
using ObdeVio;
using ViewControl;
using PreviewControl;
using MSOffice;

namespace HeatFlowAnalysis
{
    public partial class HeatFlowMain : Window
    {
        /// <summary>
        /// Menu item of the page currently shown. Menu_Checked reads it before SetSelect replaces
        /// it, so at the top of that handler it still names the page being left.
        /// </summary>
        MenuItem m_LastSelectMenuItem = null;
        SensorInfoData m_sensorDatas;
        DataCal m_dataCal;
        /// <summary>
        /// Set only by CreateMathControl, and only when the plugin returns a control that has a
        /// user control; null otherwise.
        /// </summary>
        AnalysisMainForm m_AnalysisMainForm; //数学计算实现对象

        DataPresent m_DataPresent;
        OutPutView m_OutputView;

        HeatFlowParamFileMgr m_HeatFlowParamFileMgr;
        WaveSpeedTestView m_WaveSpeedTestView;
        MeasureForceView m_MeasureForceView;

        /// <summary>
        /// Analysis object and run serial from the last visit to the math page; they are used on
        /// leaving that page to collect its result signals.
        /// </summary>
        Analysis m_LastMathAnalysis;
        string m_LastMathRunSerial;
        /// <summary>
        /// Filtered math result signals saved on entering the math page; they are compared with
        /// m_lstSignalWhenLeaveMath when the page is left.
        /// </summary>
        List<Signal> m_lstSignalBeforeGoToMath;

        List<Signal> m_lstSignalWhenLeaveMath;

        public HeatFlowMain()
        {
            InitializeComponent();
            // The busy animation is taken out of the grid at start and is only added back while
            // WaitingAction receives 1, so otherwise it takes no part in the layout.
            this.grid.Children.Remove(this.waitingAni);

            CreateDirectory();

            m_LastMathAnalysis = null;
            m_LastMathRunSerial = "";
            m_lstSignalBeforeGoToMath = new List<Signal>();
            m_lstSignalWhenLeaveMath = new List<Signal>();
            // Turned off while this window is open; Main_Closing sets it back to true.
            MiddleData.IsAutoScaleConsiderFullRandValue = false;

            this.Closing += new CancelEventHandler(Main_Closing);
            this.Loaded += new RoutedEventHandler(HeatFlowMain_Loaded);
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        public void Init()
        {
            // Init must run before the window is used: Menu_Checked uses m_sensorDatas, m_dataCal
            // and the file manager, and Main_Closing uses m_HeatFlowParamFileMgr, all without null
            // checks.
            m_sensorDatas = new SensorInfoData();
            m_sensorDatas.DoCalculated = new RoutedEventHandler(WaitingAction);

            m_dataCal = new DataCal();
            // DataCal calls back into this window to read run spreadsheets, and both callbacks
            // forward to m_HeatFlowParamFileMgr.
            m_dataCal.MultiThreadReadExcel = new Action<List<RunInfo>>(MultiThreadReadExcel);
            m_dataCal.SignleThreadReadExcel = new Action<RunInfo>(SignleThreadReadExcel);
            m_dataCal.SetChartStyle(HFGlobal.MainCtrl.GetChartStyle());
            m_dataCal.RegisterExcelDataChangeEvent(m_sensorDatas);
            m_dataCal.DoCalculated = new RoutedEventHandler(WaitingAction);
            m_HeatFlowParamFileMgr = new HeatFlowParamFileMgr();
            m_HeatFlowParamFileMgr.SetParam(HFGlobal.MainCtrl, m_dataCal);
            // DataCal and the file manager hold references to each other: SetParam gives the
            // manager DataCal, and this line gives DataCal the manager, both before DataCal.Init
            // runs.
            m_dataCal.m_HeatFlowParamFileMgr = m_HeatFlowParamFileMgr;
            m_dataCal.Init();

            //数学工具
            m_AnalysisMainForm = null;

            // Subscribed here and removed in Main_Closing; the handler takes no action.
            HFGlobal.DHProject.ActiveRunChanged += new EventHandler<EventActiveRunArgs>(DHProject_ActiveRunChanged);
        }

        void DHProject_ActiveRunChanged(object sender, EventActiveRunArgs e)
        {
            
        }
        
        /// <summary>
        /// Looks up the active run's analysis for the given plugin id and, if the math plugin
        /// supplies a user control, binds it to that analysis, to the run as signal source and to
        /// the project. m_AnalysisMainForm is reset first, so it is null whenever no control was
        /// built. The analysis is returned even when the control fails, while runSerial is only
        /// overwritten on success, so a failed attempt keeps the previous serial.
        /// </summary>
        private Analysis CreateMathControl(ref string runSerial)
        {
            m_AnalysisMainForm = null;
            Analysis analysis = null;
            ILookupSignal signalMgr = null;

            IRun run = HFGlobal.DHProject.GetActiveIRun();
            if (run != null)
            {
                analysis = run.GetAnalysis("ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
                // The run object also serves as the signal lookup handed to the plugin.
                signalMgr = run;
            }
           
            if (analysis != null && signalMgr != null)
            {
                AnalysisMainForm control = null;

                AnalysisPluginManage temp = new AnalysisPluginManage();
                temp.GetPluginInfo("ADA510AF-AF13-4B86-A8AE-F58B40DE9012", ref control, false, "MathSelfDefineModuleAnalysis");

                if (control != null && control.GetUserControl() != null)
                {
                    runSerial = run.GetRunSerialNumber();

                    control.SetInterface(analysis,
                        signalMgr,
                        HFGlobal.DHProject);

                    m_AnalysisMainForm = control;
                }
            }
            return analysis;
        }

        void HeatFlowMain_Loaded(object sender, RoutedEventArgs e)
        {
            // The window starts with the data-calculation menu item checked.
            this.miDataCal.IsChecked = true;
        }

        private void CreateDirectory()
        {
            string directoryPath = HFGlobal.BasePath;
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
        }

        void Main_Closing(object sender, CancelEventArgs e)
        {
            // This check comes before anything is closed, so a cancelled close leaves every view
            // and the file manager intact.
            if (m_HeatFlowParamFileMgr.IsHaveActiveThread())
            {
                WpfUtil.WinMsgBox(18134, DHMsgBoxIcon.Warning);
                e.Cancel = true;
                return;
            }
            if (m_dataCal != null)
            {
                m_dataCal.Close();
            }
            if (m_WaveSpeedTestView != null)
            {
                m_WaveSpeedTestView.Close();
            }
            if (m_MeasureForceView != null)
            {
                m_MeasureForceView.Close();
            }

            m_HeatFlowParamFileMgr.Dispose();

            HFGlobal.DHProject.ActiveRunChanged -= new EventHandler<EventActiveRunArgs>(DHProject_ActiveRunChanged);
            // Restores the global flag that the constructor turned off.
            MiddleData.IsAutoScaleConsiderFullRandValue = true;
        }

        #region 读取热流传感器数据
        /// <summary>
        /// DataCal calls this to read several runs; a null or empty list skips the read. Errors are
        /// shown in a message box and logged, not rethrown, and in every case the data-calculation
        /// item is checked again at the end.
        /// </summary>
        private void MultiThreadReadExcel(List<RunInfo> lstRunInfo)
        {
            if (lstRunInfo != null && lstRunInfo.Count > 0)
            {
                try
                {
                    m_HeatFlowParamFileMgr.Read(lstRunInfo);
                }
                catch (Exception ex)
                {
                    WpfUtil.WinMsgBox(16138/*“导入文件出现错误，请检查日志文件”*/, DHMsgBoxIcon.Error);
                    Utility.WriteLog("LoadDataFromExcel in HeatFlowAnalysisMain\t" + ex.Message + "\r\n" + ex.StackTrace, Utility.LogLevel.Error);
                }
            }

            this.miDataCal.IsChecked = true;
        }
        
        /// <summary>
        /// Single-run counterpart called by DataCal. On failure the message includes the name of
        /// the run that could not be read, and the error is logged. Unlike the multi-run version,
        /// it leaves the menu selection unchanged.
        /// </summary>
        private void SignleThreadReadExcel(RunInfo runInfo)
        {
            try
            {
                m_HeatFlowParamFileMgr.Read(runInfo);
            }
            catch (Exception ex)
            {
                string msg = string.Format(MultiLanguage.GetText(16188), runInfo.Name) + MultiLanguage.GetText(16138);
                WpfUtil.WinMsgBox(msg, DHMsgBoxIcon.Error);
                Utility.WriteLog("LoadDataFromExcel in HeatFlowAnalysisMain\t" + ex.Message + "\r\n" + ex.StackTrace, Utility.LogLevel.Error);
            }
        }
        #endregion

        /// <summary>
        /// Returns, in their original order, only those destination signals of m_LastMathAnalysis
        /// whose signal type is listed in CursorInfoManage.ConsiderAlgorithmSignalId.
        /// m_LastMathAnalysis must be non-null. Menu_Checked checks it on leave, and on entry
        /// m_AnalysisMainForm is only set when an analysis exists.
        /// </summary>
        List<Signal> GetConsiderMathSignal()
        {
            List<Signal> newMthDesArr = m_LastMathAnalysis.GetAllDesSignals();

                List<Signal> newMth = new List<Signal>();
                foreach (Signal resultSignal in newMthDesArr)
                {
                    if (CursorInfoManage.ConsiderAlgorithmSignalId.Contains(resultSignal.GetSignalType()))
                    {
                        newMth.Add(resultSignal);
                    }
                }
               
                return newMth;
            
        }

        /// <summary>
        /// 这里展示的功能
        /// 热流采集
        /// 热通量图
        /// 录像
        /// 数学工具
        /// 数据导出
        /// 信号数据预览
        /// 风格设置
        /// </summary>
        #region 菜单事件
        void Menu_Checked(object sender, RoutedEventArgs e)
        {
            // Runs before the new page is handled. If the page being left is the math page, the
            // signals present now are compared with those saved on entry, so DataCal can reconcile
            // the math signals for that run serial and then re-check its heat signals.
            if (m_LastSelectMenuItem == this.mathItem
                && m_LastMathAnalysis != null && !string.IsNullOrEmpty(m_LastMathRunSerial))
            {
                List<Signal> newMth = GetConsiderMathSignal();
                m_lstSignalWhenLeaveMath.Clear();
                m_lstSignalWhenLeaveMath.AddRange(newMth);
                m_dataCal.CheckMathSignal(m_lstSignalBeforeGoToMath, m_lstSignalWhenLeaveMath, m_LastMathRunSerial);
                m_dataCal.CheckHeatSignal();
            }

            // Uid identifies the chosen item; an unknown Uid does nothing.
            MenuItem selMenu = e.OriginalSource as MenuItem;

            switch (selMenu.Uid)
            {
                case "SensorData":
                    SetSelect(selMenu);
                    RunInfo runInfo = HFGlobal.DHProject.GetActiveRunInfo();

                    List<MeasureTempChanInfo> myHeatFluxChanList;
                    List<MeasureTempChanInfo> mySkinChanList;
                    List<MeasureTempChanInfo> myForceChanList;
                    // The active run's sensor channel lists come from the file manager. SetParam
                    // below takes them in heat-flux, force, skin order, unlike the order of these
                    // outputs.
                    m_HeatFlowParamFileMgr.GetRunSensorData(runInfo.RunSerialNumber,
                        out myHeatFluxChanList, 
                        out mySkinChanList,
                        out myForceChanList);

                    // The folder is the text before the last backslash of the run path; for
                    // example, dir\sub\run.xls gives dir\sub. If the path does not name an
                    // existing file, the folder stays empty.
                    string excelPath = runInfo.RunPath;
                    string excelFolder = "";
                    if (File.Exists(excelPath))
                    {
                        excelFolder = excelPath.Substring(0, excelPath.LastIndexOf( "\\"));
                    }
                    m_sensorDatas.SetParam(myHeatFluxChanList, myForceChanList,mySkinChanList , excelFolder);
                    ShowChild(m_sensorDatas);
                    break;
                case "DataCal":
                    SetSelect(selMenu);
                    m_dataCal.SetDefaultSelectTabItem();
                    ShowChild(m_dataCal);
                    break;
                
                case "MathItem":
                    SetSelect(selMenu);
                    // A new plugin control is built on every visit, and the filtered signals at
                    // entry are saved for comparison when the page is left. If no control was
                    // built, the border is cleared by showing null.
                    m_LastMathAnalysis = CreateMathControl(ref m_LastMathRunSerial);
                    UserControl mathControl1 = null;
                    if (m_AnalysisMainForm != null)
                    {
                        mathControl1 = m_AnalysisMainForm.GetUserControl();
                        List<Signal> newMth = GetConsiderMathSignal();
                        m_lstSignalBeforeGoToMath.Clear();
                        m_lstSignalBeforeGoToMath.AddRange(newMth);
                    }
                    ShowChild(mathControl1);
                    break;
                case "HandCal":
                    // Action items are unchecked at once and skip SetSelect, so the current page
                    // and m_LastSelectMenuItem stay unchanged.
                    selMenu.IsChecked = false;
                    if (m_dataCal != null)
                    {
                        m_dataCal.CalAlgorithm();
                    }
                    break;
                case "DataPresent":
                    SetSelect(selMenu);
                    // Created once and reused, but Init runs on every visit.
                    if (m_DataPresent == null)
                    {
                        m_DataPresent = new DataPresent();
                    }
                    m_DataPresent.Init();
                    ShowChild(m_DataPresent);
                    break;
                case "WaveSpeedTest":
                    SetSelect(selMenu);
                    // Created and initialized once with the shared file manager; later visits
                    // reuse it as it is.
                    if (m_WaveSpeedTestView == null)
                    {
                        m_WaveSpeedTestView = new WaveSpeedTestView();
                        m_WaveSpeedTestView.SetChartStyle(HFGlobal.MainCtrl.GetChartStyle());
                        m_WaveSpeedTestView.Init(m_HeatFlowParamFileMgr);
                    }
                    ShowChild(m_WaveSpeedTestView);
                    break;
                case "MeasureForce":
                    SetSelect(selMenu);
                    if (m_MeasureForceView == null)
                    {
                        m_MeasureForceView = new MeasureForceView();
                        m_MeasureForceView.SetChartStyle(HFGlobal.MainCtrl.GetChartStyle());
                        m_MeasureForceView.Init();
                    }
                    else
                    {
                        // On later visits an existing force view only refreshes its tree.
                        m_MeasureForceView.RefreshTreeControl();
                    }
                    ShowChild(m_MeasureForceView);
                    break;
                case "ChartStyle":
                    selMenu.IsChecked = false;
                    // The modal dialog edits the shared chart style object directly.
                    ParamCommonControl.StyleSetupWindow m_StyleSetupWindow = new ParamCommonControl.StyleSetupWindow();
                    m_StyleSetupWindow.m_ChartStyleSet = HFGlobal.MainCtrl.GetChartStyle();
                    m_StyleSetupWindow.Owner = this;
                    m_StyleSetupWindow.ShowDialog();
                    break;
                case "SaveData":
                    SetSelect(selMenu);
                    // The export view is rebuilt on every visit, so it takes the chart and preview
                    // currently active in DataCal.
                    if (m_OutputView != null)
                    {
                        m_OutputView.Dispose();
                        m_OutputView = null;
                    }
                    if (m_OutputView == null)
                    {
                        m_OutputView = new OutPutView();

                        CommonControl currentChart;
                        DataPreview controlPreview;
                        m_dataCal.GetCurrentChartAndDataPreview(out currentChart, out controlPreview);
                        m_OutputView.SetParam(HFGlobal.MainCtrl, currentChart, controlPreview);
                    }
                    ShowChild(m_OutputView);
                    break;
                case "Exit":
                    Close();
                    break;
            }
        }
        #endregion

        private void ShowChild(FrameworkElement content)
        {
            bdContent.Child = content;
        }

        /// <summary>
        /// 设置菜单选中状态
        /// </summary>
        /// <param name="menuItem"></param>
        private void SetSelect(MenuItem menuItem)
        {
            // Unchecks the previously selected item so that only one page item appears checked,
            // then records the new one.
            if (m_LastSelectMenuItem != null)
            {
                m_LastSelectMenuItem.IsChecked = false;
            }
            m_LastSelectMenuItem = menuItem;
        }

        /// <summary>
        /// DataCal and the sensor view report busy state through the sender as a boxed int: 1 adds
        /// and shows the waiting animation, and 2 removes and hides it. Any other sender is
        /// ignored.
        /// </summary>
        private void WaitingAction(object sender, RoutedEventArgs e)
        {
            if (sender is int)
            {
                switch ((int)sender)
                {
                    case 1:
                        this.grid.Children.Add(this.waitingAni);
                        this.waitingAni.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case 2:
                        this.grid.Children.Remove(this.waitingAni);
                        this.waitingAni.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                }
            }
        }
       
    }
}
