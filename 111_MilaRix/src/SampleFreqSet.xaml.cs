/*
 * Builds a sampling-frequency settings panel: it takes the analog setup panel from
 * AnalogSetupHelper, shows or hides the multi-frequency and export sections from hardware ini
 * flags, and, while grouping is on, lists one radio button per non-empty team. SetParam must be
 * called after construction and before Refresh or any handler, because they all use the
 * controller, hardware and project it stores. The chosen team's display name is kept in
 * MultiMachineModel.Instane.TeamName, so it is re-selected whenever the buttons are rebuilt. The
 * control also applies one convergence coefficient to every machine and exports the active run's
 * vibration and electric voltage signals.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Channel;
using ObdeVio;
using DisplayCommon;
using ParamCommonControl;
using Algorithm;
using System.Windows.Input;
namespace MilaRix
{
    /// <summary>
    /// 采样频率设置
    /// </summary>
    public partial class SampleFreqSet : UserControl, IDisposable
    {
        /// <summary>
        /// Every team radio button gets this same GroupName, so WPF lets only one of them be
        /// checked at a time.
        /// </summary>
        private const string GroupName = "aa"; // 测点分组名称随便取
        /// <summary>
        /// Only shown in the text box at start; nothing reaches the hardware until an edit is
        /// committed by Enter or losing focus.
        /// </summary>
        private const float fltConvergentCoeff = 0.00001f;  //收敛系数默认值
        IMainController m_IMainController;
        IHardWareCtrl m_IHardWareCtrl;
        AnalogSetupHelper m_AnalogSetupHelper;
        /// <summary>
        /// 保存通道按钮在前台的样式
        /// </summary>
        Style CmmCheckBtnStyle;
        IProject m_DHProject;
        #region 初始化

        public SampleFreqSet()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            // If the resource is not a Style, this is null and CreateRadioButton leaves the
            // buttons with their default style.
            this.CmmCheckBtnStyle = Application.Current.FindResource("CmmCheckBtnStyle") as Style;
            this.cbMultiFreq.Content = MultiLanguage.GetText("ObdeVio.CmmMultiFreq");//多频段
            CommonIniFile inifile = new CommonIniFile(ValteRio.HardWareCfgPath);
            // A missing key reads as 0, so the multi-frequency grid is shown only when the ini
            // holds exactly 1.
            int nMultiFreq =  inifile.ReadInt(DHIniSectionName.SystemParameter, "MultiFreq", 0);
            this.grid2.Visibility = nMultiFreq == 1 ? Visibility.Visible : Visibility.Collapsed;

            //read ini is power battery
            int nIsPowerBattery = inifile.ReadInt(DHIniSectionName.SystemParameter, "IsPowerBattery", 0);
            // Same rule as above: the export part appears only when IsPowerBattery is 1.
            this.exportPart.Visibility = nIsPowerBattery == 1 ? Visibility.Visible : Visibility.Collapsed;
            inifile = null;
            this.textBoxCoeff.Text = fltConvergentCoeff.ToString();//默认收敛系数

        }


        /// <summary>
        /// 设置参数
        /// </summary>
        public void SetParam(IMainController maincontroller)
        {
            this.m_IMainController = maincontroller;
            this.m_IHardWareCtrl = this.m_IMainController.GetHardWareCtrl();
            this.m_DHProject = this.m_IMainController.GetIProject();
            // Detaching before AddEvent lets SetParam run more than once without attaching the
            // handlers twice.
            this.RemoveEvent();
            this.m_AnalogSetupHelper = new AnalogSetupHelper();
            // GetTeamId is passed as a callback, so the helper can read the currently checked
            // team.
            m_AnalogSetupHelper.SetParam(maincontroller, this.GetTeamId);
            bool isExistConvergentCoeff = maincontroller.IsExistDefInstrumentType(ParamCommonControl.DHInstrumentType.ConvergentCoefficient);
            // The coefficient row is shown only when the controller defines the
            // ConvergentCoefficient instrument type.
            convergentCoeff.Visibility = isExistConvergentCoeff == true ? Visibility.Visible : Visibility.Collapsed;

            // The panel is added and the UI refreshed before AddEvent, so the initial fill does
            // not fire the save or coefficient handlers.
            this.AddPanel();
            this.Refresh();
            this.AddEvent();

        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        public void Refresh(bool isSampleStartStop = false)
        {
            bool isVisible = this.IsVisible;
            // When called because sampling started or stopped, a hidden control skips the work;
            // all other callers always refresh.
            if (isSampleStartStop && (!isVisible))
            {
                return;
            }

            bool isAbleShow = false;   //是否可用
            // Editing is allowed when not sampling, or while sampling in scope mode; during any
            // other sampling the whole root is disabled.
            if (!this.m_IMainController.IsSampling() || (this.m_IMainController.IsSampling() && this.m_IMainController.IsScopeSample()))
            {
                isAbleShow = true;
            }
            this.root.IsEnabled = isAbleShow;
            // The frequency panel needs both the controller's permission and the current user's
            // right to modify parameters.
            this.freqSetPannel.IsEnabled = this.m_IMainController.IsCSCanModifyParam() && DHUserMgr.Instance.IsCanModifyParam;

            this.m_AnalogSetupHelper.InitUI();
            // Checking a restored team button here raises btn_Checked, which calls InitUI again
            // after the call above.
            this.GroupMachines();
        }
        #endregion

        /// <summary>
        /// 添加面板
        /// </summary>
        private void AddPanel()
        {
            // Clearing first keeps repeated SetParam calls from stacking several panels in grid1.
            this.grid1.Children.Clear();
            StackPanel panel = this.m_AnalogSetupHelper.GetPanel(false);
            this.grid1.Children.Add(panel);
        }

        /// <summary>
        /// 多机分组
        /// </summary>
        private void GroupMachines()
        {
            // Buttons are always removed first, so with grouping off the list stays empty and the
            // checkbox just mirrors the hardware state.
            this.CleatMachines();
            bool isOpenGroup = this.m_IHardWareCtrl.IsUseGrouping();
            this.cbMultiFreq.IsChecked = isOpenGroup;
            if (!isOpenGroup)
            {
                return;
            }
            this.AddMachines();
        }

        /// <summary>
        /// 开启多频段事件
        /// </summary>
        private void cbMultiFreq_Click(object sender, RoutedEventArgs e)
        {
            bool isOpenGroup = this.cbMultiFreq.IsChecked.Value;
            // Sampling is stopped before the grouping flag changes and scope sampling restarts
            // only afterwards, so the new setting applies to a fresh run.
            m_IMainController.StopSample(false);
            this.m_IHardWareCtrl.SetUseGrouping(isOpenGroup);
            m_IMainController.ScopSample();

            this.GroupMachines();
            m_AnalogSetupHelper.InitUI();
        }

        #region 多机分组

        private void RemoveGroupEvent()
        {
            // Only RadioButton children are unhooked; they are the only kind AddMachines puts into
            // this grid.
            foreach(object obj in this.instrumentsGrid.Children)
            {
                RadioButton radioBtn = obj as RadioButton;
                if (radioBtn != null)
                {
                    radioBtn.Checked -= btn_Checked;
                }
            }
        }

        /// <summary>
        /// 清机器
        /// </summary>
        private void CleatMachines()
        {
            this.RemoveGroupEvent();
            this.instrumentsGrid.Children.Clear();
        }

        /// <summary>
        /// 添加机器
        /// </summary>
        private void AddMachines()
        {
            // Team ID maps to its channel groups; a null or empty map leaves no buttons, so
            // GetTeamId then returns false.
            Dictionary<int, List<ChannelGroup>> dic = this.m_IMainController.GetOnLineGroupChannelManage().GetTeamInfo();
            if (dic == null || dic.Count == 0)
            {
                return;
            }
            // A null map list is treated as empty, so every team falls back to the default
            // numbered name.
            List<MapTeam> lstMaps = this.m_IHardWareCtrl.GetMapTeamID();
            if (lstMaps == null)
            {
                lstMaps = new List<MapTeam>();
            }

            String localgocalStr = MultiLanguage.GetText("ObdeVio.CmmTeam");
            foreach (int nID in dic.Keys)
            {
                // Teams without any channel group get no button.
                if (dic[nID].Count == 0)
                {
                    continue;
                }
                String content = "";
                // The first MapTeam whose ID matches supplies the name; an empty name still falls
                // back below.
                foreach (MapTeam g in lstMaps)
                {
                    if (nID == g.m_TeamID)
                    {
                        content = g.m_TeamName;
                        break;
                    }
                }
                if (String.IsNullOrEmpty(content))
                {
                    // Display numbers are one-based: team ID 0 shows as the team prefix plus "1",
                    // ID 2 as the prefix plus "3".
                    content = localgocalStr + (nID + 1).ToString();
                }
                RadioButton radioBtn = this.CreateRadioButton(content, nID);
                this.instrumentsGrid.Children.Add(radioBtn);
            }
            if (this.instrumentsGrid.Children != null && this.instrumentsGrid.Children.Count > 0)
            {
                RadioButton checkBtn = null;
                // The previously selected team is found again by comparing button text with the
                // stored name; without a match the first button is used.
                string storeTeamName = MultiMachineModel.Instane.TeamName;
                if (!string.IsNullOrEmpty(storeTeamName))
                {
                    foreach (RadioButton rdBtn in this.instrumentsGrid.Children)
                    {
                        if (rdBtn.Content.ToString() == storeTeamName)
                        {
                            checkBtn = rdBtn;
                            break;
                        }
                    }
                }
              
                if (null == checkBtn)
                {
                    checkBtn = this.instrumentsGrid.Children[0] as RadioButton;
                }
                // Setting IsChecked raises Checked, so btn_Checked stores the name and refreshes
                // the helper UI.
                checkBtn.IsChecked = true;
            }

        }
        /// <summary>
        /// 创建多机分组的RadioButton
        /// </summary>
        /// <param name="strContent"></param>
        /// <param name="tagObj"></param>
        /// <returns></returns>
        private RadioButton CreateRadioButton(String strContent, Object tagObj)
        {
            RadioButton radioButton = new RadioButton();
            radioButton.Checked += new RoutedEventHandler(btn_Checked);
            radioButton.GroupName = GroupName;
            radioButton.Content = strContent;
            if (null != CmmCheckBtnStyle)
            {
                radioButton.Style = CmmCheckBtnStyle;
            }
            // The team ID is stored as a boxed int; GetTeamId unboxes it with an int cast.
            radioButton.Tag = tagObj;
            return radioButton;
        }

        /// <summary>
        /// 机器选择事件
        /// </summary>
        private void btn_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton button = sender as RadioButton;
            if (button != null)
            {
                // Saved in the shared model, so the same team is re-selected when the buttons are
                // rebuilt.
                MultiMachineModel.Instane.TeamName = button.Content.ToString();
            }
            this.m_AnalogSetupHelper.InitUI();
        }

        /// <summary>
        /// Returns false with TeamId 0 when grouping is off or no button is checked; otherwise the
        /// Tag of the first checked button, e.g. buttons for teams 0 and 2 with the second checked
        /// give TeamId 2 and true.
        /// </summary>
        private bool GetTeamId(out int TeamId)
        {
            TeamId = 0;
            if (!this.m_IHardWareCtrl.IsUseGrouping())
            {
                return false;
            }
            bool isCheck = false;
            UIElementCollection children = this.instrumentsGrid.Children;
            if (children != null && children.Count > 0)
            {
                foreach(object obj in children)
                {
                    RadioButton btn = obj as RadioButton;
                    if (null != btn)
                    {
                        if (btn.IsChecked.Value)
                        {
                            isCheck = true;
                            TeamId = (int)btn.Tag;
                            break;
                        }
                    }
                }
            }
            return isCheck;
        }


        #endregion

        /// <summary>
        /// 保存规则
        /// </summary>
        private void btnStoreRule_Click(object sender, RoutedEventArgs e)
        {
            StoreRuleWindow window = new StoreRuleWindow();
            // Owned by the main window and shown modally, so this handler waits until the dialog
            // closes.
            window.Owner = Application.Current.MainWindow;
            window.SetParam(this.m_IMainController);
            window.ShowDialog();
        }

        private void m_DHProject_RebackDataEnd(object sender, EventPrj e)
        {
            // The event can arrive off the UI thread; Invoke runs Refresh on the dispatcher
            // synchronously, holding the raising thread until it finishes.
            if(!this.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(()=> 
                {
                    Refresh();
                }));
                return;
            }
            Refresh();
        }
        #region 事件处理/资源释放

        private void AddEvent()
        {
            this.btnStoreRule.Click += new RoutedEventHandler(this.btnStoreRule_Click);
            this.textBoxCoeff.KeyDown += new KeyEventHandler(textBoxCoeff_KeyDown);
            this.textBoxCoeff.LostFocus += new RoutedEventHandler(textBoxCoeff_LostFocus);
            if (null != this.m_DHProject)
            {
                this.m_DHProject.RebackDataEnd += m_DHProject_RebackDataEnd;
            }
        }

        private void RemoveEvent()
        {
            this.btnStoreRule.Click -= new RoutedEventHandler(this.btnStoreRule_Click);
            this.textBoxCoeff.KeyDown -= new KeyEventHandler(textBoxCoeff_KeyDown);
            this.textBoxCoeff.LostFocus -= new RoutedEventHandler(textBoxCoeff_LostFocus);
            if (null != this.m_DHProject)
            {
                this.m_DHProject.RebackDataEnd -= m_DHProject_RebackDataEnd;
            }
        }
        public void Dispose()
        {
            // Detaches the team button handlers and the control handlers; the children and the
            // helper panel stay in place.
            this.RemoveGroupEvent();
            this.RemoveEvent();
        }
        #endregion

        /// <summary>
        /// 回车确认收敛系数
        /// </summary>
        void textBoxCoeff_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the coefficient the same way as leaving the text box.
            if (e.Key == Key.Return)
            {
                this.textBoxCoeff_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// 收敛系数设置
        /// </summary>
        void textBoxCoeff_LostFocus(object sender, RoutedEventArgs e)
        {
            string sncoeff = this.textBoxCoeff.Text;
            float tmpCoeff;
            // Text that does not parse as a float under the current culture is ignored: nothing is
            // sent and the text box keeps what was typed.
            if (float.TryParse(sncoeff, out tmpCoeff))
            {

                List<Channel_Key_Value> lst = new List<Channel_Key_Value>();
                // Every machine returned by the online group manager receives its own entry, all
                // holding the same coefficient.
                foreach (Channel_Key machineinfo in this.m_IMainController.GetOnLineGroupChannelManage().GetAllMachineInfo())
                {
                    Channel_Key_Value kv = new Channel_Key_Value(null);
                    kv.Init(machineinfo);
                    kv.m_fltValue = tmpCoeff;
                    lst.Add(kv);
                }
                
                // Sent on every commit, even when the value has not changed.
                this.m_IHardWareCtrl.ChangeConvergentCoeff(lst);
            }
        }
        /// <summary>
        /// 数据导出事件 - 保存数据到excel 将正频率的信号导出为excel文件【采暖】
        /// </summary>
        private void textExport_Click(object sender, RoutedEventArgs e)
        {
            ExportSelectWindow selWindow = new ExportSelectWindow();
            selWindow.ShowDialog();
            if (!selWindow.IsNeedReport)//用户是否要导出
                return;

            // Any export choice other than DataExport is sent as TextExport.
            int exportType = -1;
            bool timeType = false;
            double dbStartTime = 0.0;
            // The range stays 0 to 0 unless the continuous-sampling case below reads the real
            // bounds.
            double dbEndTime = 000;
            if (selWindow.ExportType == ExportType.DataExport)
                exportType = (int)ExportType.DataExport;
            else
                exportType = (int)ExportType.TextExport;

            // True selects relative time and false absolute time, matching the timeParam meaning
            // of the export method.
            if (selWindow.TimeType == TimeType.Relatively)
                timeType = true;
            IRunEx tmpRun = m_DHProject.GetActiveIRun() as IRunEx;

            //连续采样结束后，点击画面即时采集，获取数据时间范围
            if (tmpRun != null && !tmpRun.GetChannelGroupManage().IsExistNeedRebackData() && tmpRun.GetChannelGroupManage().IsContinueSample())
            {
                tmpRun.GetSampleDataCollect().GetExistDataMaxMin(out dbStartTime, out dbEndTime);
            }

            // BeginInvoke queues the export on the dispatcher, so this handler returns before the
            // export starts on the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() => { ExportActiveRunDataToExcel(tmpRun, dbStartTime, dbEndTime, exportType, timeType); }));

        }

        /// <summary>
        /// To export the data of the active Run to Excel.
        /// </summary>
        /// <param name="run">Current Run instance.</param>
        /// <param name="dbStartTime">Start Time.</param>
        /// <param name="dbEndTime">End Time.</param>
        /// <param name="exportParam">Export file type.</param>
        /// <param name="timeParam">Time type: true-Relatively, false-Absolute</param>
        private void ExportActiveRunDataToExcel(IRunEx run, double dbStartTime, double dbEndTime, int exportParam, bool timeParam)
        {
            // With no active run nothing is exported and no tip is shown.
            if (run == null)
            {
                return;
            }
            ExportParam expParam = new ExportParam();
            ExportDataPlugin.ExportUserSelTmpParam usesel = new ExportDataPlugin.ExportUserSelTmpParam();
            expParam.OutputType = exportParam;
            expParam.IsSaveChannelNumber = true;
            expParam.DigitalCount = 3;
            expParam.IsRelativeTime = timeParam;
            expParam.IsSaveTime = true;
            expParam.IsSaveSampleDate = true;
            expParam.IsSaveInOneFile = true;

            usesel.m_IsAutoExport = true;
            usesel.m_nInstantIndex = 0;
            usesel.m_dbBeginTime = dbStartTime;
            usesel.m_dbEndTime = dbEndTime;
            usesel.m_IsExteriorSetFileName = false;

            List<Signal> lstSignals = new List<Signal>();
            // Only VibrationCoilV and ElecV channels are collected for export.
            List<int> lstChannelType = new List<int>() { (int)channelType.VibrationCoilV, (int)channelType.ElecV };
            run.FindSignal(lstChannelType, ref lstSignals, true, false);
            lstSignals.ForEach(delegate(Signal F)
            {
                usesel.m_SaveSignal.Add(F);
            });
            try
            {
                // The wait tip is shown before the export; the finally block hides it whether the
                // export ends normally or throws.
                m_IMainController.ShowTip(MultiLanguage.GetText("PublicLookup.CmmSaveAsWait"), false);
                MeasureExport MsExport = new MeasureExport();
                MsExport.OutPut(expParam, usesel, null, m_IMainController.GetIProject());
            }
            catch
            { }
            finally
            {
                m_IMainController.HideTip();
            }
        }
    }
}
