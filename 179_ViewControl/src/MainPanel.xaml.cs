/*
 * Hosts the recorder chart and the per-signal speed and mileage settings of one chart. SetParam
 * stores the mode, parameter list, controller and project, then calls InitUI. InitUI rebuilds
 * m_lstRennelia from active online rotate channels, refills the parameter list from the matching
 * analysis and binds it to cbChn. Picking an entry in cbChn loads tblicheng and cbStatType from
 * the algorithm, and loads tbFazhi and cbUseFazbi from the hardware or the signal. tblicheng and
 * cbStatType are saved only through btnSet, while tbFazhi and cbUseFazbi go straight to the
 * hardware controller; signal and hardware events reload the fields, and Dispose detaches
 * everything.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Channel;
using Common;
using ObdeVio;
using System.Windows.Threading;
using Display;
using Algorithm;
using ViewControl.RenneliaHardParam;

namespace ViewControl
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// 单份数据目录速度里程统计视图
        /// </summary>
        private SpeedMileControl m_SpeedMileControl;
        /// <summary>
        /// 图
        /// </summary>
        private BaseControl m_RecordControl;

        /// <summary>
        /// 转速通道
        /// </summary>
        private Dictionary<Signal, HardChannel> m_lstRennelia = new Dictionary<Signal, HardChannel>();
        /// <summary>
        /// 回放/分析状态
        /// </summary>
        private bool m_IsAnalysis;
        /// <summary>
        /// 转速里程参数类
        /// </summary>
        private SpeedMileParam m_SpeedMileParam;

        /// <summary>
        /// Gives access to the online channel manager, the online analysis and hardware parameters;
        /// SetParam must set it before InitUI runs.
        /// </summary>
        private IMainController m_MainController;
        /// <summary>
        /// Read only in analysis mode, to reach the active run.
        /// </summary>
        private IProject m_Project;
        /// <summary>
        /// One-shot timer created by the first InitRecorderControl call.
        /// </summary>
        private DispatcherTimer m_Timer;
        /// <summary>
        /// Set when the timer starts and cleared on its first tick, so the resize in timer_Tick
        /// happens only once.
        /// </summary>
        private bool needRefresh;


        public MainPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Docks the chart to fill m_Panel and schedules one resize half a second later. The null
        /// check stops repeated calls from creating more timers, so only the first call gets the
        /// delayed resize.
        /// </summary>
        public void InitRecorderControl(BaseControl fftControl, SpeedMileControl mileControl)
        {
            m_RecordControl = fftControl;
            m_RecordControl.Dock = System.Windows.Forms.DockStyle.Fill;
            m_Panel.Controls.Add(fftControl);
            m_SpeedMileControl = mileControl;
            if (m_Timer == null)
            {
                m_Timer = new DispatcherTimer();
                m_Timer.Tick += new EventHandler(timer_Tick);
                m_Timer.Interval = TimeSpan.FromSeconds(0.5);
                m_Timer.Start(); // 启动DispatcherTimer
                needRefresh = true;
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (needRefresh)
            {
                // Width comes from the owning control and height from its chart rectangle minus
                // 53. Later size changes are applied by the owner's SizeChanged handler, which
                // resizes the same chart object.
                m_RecordControl.Size = m_SpeedMileControl.GetRecorderSize();
                needRefresh = false;
                m_Timer.Stop();
            }
        }

        /// <summary>
        /// 设置必要的参数
        /// </summary>
        /// <param name="param"></param>
        public void SetParam(bool isAnalysis, SpeedMileParam param, PreviewInfo previewInfo, IMainController mainController, IProject project)
        {
            // All four fields must be set before InitUI, which uses the parameter list, the
            // controller and, in analysis mode, the project.
            m_SpeedMileParam = param;
            m_IsAnalysis = isAnalysis;
            m_MainController = mainController;
            m_Project = project;
            InitUI();
        }

        /// <summary>
        /// 使能 prepare状态
        /// </summary>
        public void PrepareSample()
        {
            // tbFazhi stays locked until EndSample.
            tbFazhi.IsEnabled = false;
        }
        /// <summary>
        /// 使能其他状态
        /// </summary>
        public void EndSample()
        {
            // After sampling, only online mode re-enables tbFazhi; analysis mode keeps it locked
            // as InitUI left it.
            if (m_IsAnalysis)
            {
                tbFazhi.IsEnabled = false;
                return;
            }
            tbFazhi.IsEnabled = true;
        }

        public void InitUI()
        {
            // Handlers are detached first and reattached last, so replacing the list and changing
            // enabled states does not run cbChn_SelectionChanged or the edit handlers. Calling
            // RemoveEvent before AddEvent also keeps each handler attached once, however often
            // InitUI runs.
            RemoveEvent();
            InitRenneliaChn();
            // SetAnalysis clears and refills the collection. In analysis mode with no active run
            // it returns early, and the previous entries remain.
            SetAnalysis();
            // The same collection object is bound each time, so its later Clear and Add calls show
            // in cbChn directly.
            cbChn.ItemsSource = m_SpeedMileParam.GetAllAnalysis();

            // In analysis mode tblicheng, cbStatType and tbFazhi are disabled and cbUseFazbi is
            // hidden.
            if (m_IsAnalysis)
            {
                tblicheng.IsEnabled = false;
                cbStatType.IsEnabled = false;
                tbFazhi.IsEnabled = false;
                cbUseFazbi.Visibility = Visibility.Collapsed;
                cbUseFazbi.IsEnabled = false;
            }
            AddEvent();
        }
        /// <summary>
        /// 在线状态下 添加关联的转速通道
        /// </summary>
        private void InitRenneliaChn()
        {
            // Handlers on previously tracked signals are detached and the map is cleared before
            // refilling, so a rebuild does not stack subscriptions.
            RemoveRennelia();
            // Candidates come from the online channel manager even in analysis mode. Non-rotate
            // channels and channels without an ON signal in the online analysis are skipped.
            List<HardChannel> lsttacho = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE);
            AnalysisTime mainCurTime = m_MainController.GetOnlineAnalysisTime() as AnalysisTime;
            foreach (HardChannel chn in lsttacho)
            {
                if (!chn.IsRotateChn())
                {
                    continue;
                }
                Signal signal = mainCurTime.GetSignalBaseHardChannel(chn);
                if (signal == null || !signal.IsSignalStatusON())
                {
                    continue;
                }
                // If a tracked signal closes or changes status, the channel list is rebuilt
                // through RefreshChnItemSource.
                signal.EventSignalClosed += new EventHandler<SignalEventArgs>(renneliaSignal_EventSignalClosed);
                signal.EventStatusChanged += new EventHandler<SignalEventArgs>(renneliaSignal_EventStatusChanged);
                // Dictionary.Add throws if the same signal is met twice.
                m_lstRennelia.Add(signal, chn);
            }
        }

        /// <summary>
        /// InitUI normally replaces the entry objects, so the old selection is matched again by its
        /// Signal, and only if that signal is still ON. InitUI has already reattached
        /// cbChn_SelectionChanged at that point, so setting SelectedItem reloads the fields. If the
        /// signal is gone or OFF, the old entry is not reselected.
        /// </summary>
        void RefreshChnItemSource()
        {
            SpeedMileAnalysis analysis = cbChn.SelectedItem as SpeedMileAnalysis;
            InitUI();
            if (analysis != null)
            {
                Signal signal = analysis.Signal;
                {
                    if (signal != null && signal.IsSignalStatusON())
                    {
                        cbChn.SelectedItem = m_SpeedMileParam.GetSelectAnalysis(signal);
                    }
                }
            }
        }

        void renneliaSignal_EventStatusChanged(object sender, SignalEventArgs e)
        {
            RefreshChnItemSource();
        }

        void renneliaSignal_EventSignalClosed(object sender, SignalEventArgs e)
        {
            RefreshChnItemSource();
        }

        private void RemoveRennelia()
        {
            foreach (Signal signal in m_lstRennelia.Keys)
            {
                signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(renneliaSignal_EventSignalClosed);
                signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(renneliaSignal_EventStatusChanged);
            }
            m_lstRennelia.Clear();
        }

        private void AddEvent()
        {
            cbChn.SelectionChanged += new SelectionChangedEventHandler(cbChn_SelectionChanged);
            tblicheng.KeyDown += new KeyEventHandler(tblicheng_KeyDown);
            tblicheng.LostFocus += new RoutedEventHandler(tblicheng_LostFocus);
            tbFazhi.KeyDown += new KeyEventHandler(tbFazhi_KeyDown);
            tbFazhi.LostFocus += new RoutedEventHandler(tbFazhi_LostFocus);
            cbStatType.SelectionChanged += new SelectionChangedEventHandler(cbStatType_SelectionChanged);
            cbUseFazbi.Click += new RoutedEventHandler(cbUseFazbi_Click);
        }

        /// <summary>
        /// Removing with a new delegate works because delegates with the same target and method
        /// compare equal; removing one that was never added does nothing.
        /// </summary>
        private void RemoveEvent()
        {
            cbChn.SelectionChanged -= new SelectionChangedEventHandler(cbChn_SelectionChanged);
            tblicheng.KeyDown -= new KeyEventHandler(tblicheng_KeyDown);
            tblicheng.LostFocus -= new RoutedEventHandler(tblicheng_LostFocus);
            tbFazhi.KeyDown -= new KeyEventHandler(tbFazhi_KeyDown);
            tbFazhi.LostFocus -= new RoutedEventHandler(tbFazhi_LostFocus);
            cbStatType.SelectionChanged -= new SelectionChangedEventHandler(cbStatType_SelectionChanged);
            cbUseFazbi.Click -= new RoutedEventHandler(cbUseFazbi_Click);
        }

        /// <summary>
        /// Edit handlers are detached while stored values are loaded into the fields, so filling
        /// them does not mark anything as changed. btnSet is then disabled because the fields now
        /// match what is stored.
        /// </summary>
        private void cbChn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RemoveEvent();
            GetAnalysisParamValue();
            GetRenneliaParam();
            AddEvent();
            btnSet.IsEnabled = false;
        }

        /// <summary>
        /// Fills tbFazhi and cbUseFazbi for the selected entry: online from the hardware
        /// controller, in analysis mode from the signal's stored value. Nothing changes if no entry
        /// is selected or m_lstRennelia is empty.
        /// </summary>
        private void GetRenneliaParam()
        {
            SpeedMileAnalysis analysis = cbChn.SelectedItem as SpeedMileAnalysis;
            if (analysis == null)
            {
                return;
            }

            if (!m_IsAnalysis)
            {
                //ON-LINE下
                if (analysis != null && m_lstRennelia.Count != 0)
                {
                    // The entry exists only for active online rennelia channels; otherwise chn
                    // stays null.
                    HardChannel chn;
                    m_lstRennelia.TryGetValue(analysis.Signal, out chn);
                    if (chn != null)
                    {
                        // The threshold text is shown exactly as the hardware controller returns
                        // it.
                        string fazistr = m_MainController.GetHardWareCtrl().GetParamValue(chn, (int)Rennelia_Param.T_FaZhi);
                        tbFazhi.Text = fazistr;
                        string fazibistr = m_MainController.GetHardWareCtrl().GetParamValue(chn, (int)Rennelia_Param.T_FaZhi_Bi);
                        // Only the exact text ON checks the box; any other value, including null,
                        // unchecks it.
                        cbUseFazbi.IsChecked = fazibistr == "ON";
                    }
                }
            }
            else
            {
                //分析状态下
                if (analysis != null && m_lstRennelia.Count != 0)
                {
                    object value;
                    // In analysis mode the threshold comes from the source signal's
                    // RotateTrigValue parameter and cbUseFazbi is left unchanged; the channel map
                    // is not looked up here.
                    analysis.Signal.GetParamValue("RotateTrigValue", null, out value);
                    tbFazhi.Text = value.ToString();
                }
            }
        }

        /// <summary>
        /// Reads the selected entry's setting from its algorithm, keyed by the signal's serial
        /// number. The value must split on ';' into exactly two parts: "100;1" puts 100 in
        /// tblicheng and selects index 1 in cbStatType. A false result or any other part count
        /// leaves both fields unchanged, and a second part that is not an integer makes int.Parse
        /// throw.
        /// </summary>
        private void GetAnalysisParamValue()
        {
            SpeedMileAnalysis analysis = cbChn.SelectedItem as SpeedMileAnalysis;
            if (analysis == null)
            {
                return;
            }
            object value;
            if (analysis.SpeedAndMileageAlgorithm.GetParamValue("SpeedAndMileageSignalNum", analysis.Signal.GetSerialNumber(), out value))
            {
                string str = value.ToString();
                string[] strs = str.Split(';');
                if (strs.Length != 2)
                {
                    return;
                }
                tblicheng.Text = strs[0].ToString();
                cbStatType.SelectedIndex = int.Parse(strs[1]);
            }
        }

        /// <summary>
        /// Joins serial number, tblicheng text and cbStatType index with ';'. For example, serial
        /// S1 with text 100 and index 1 gives "S1;100;1". The text goes in as typed.
        /// </summary>
        private void SetParamValue()
        {
            SpeedMileAnalysis analysis = cbChn.SelectedItem as SpeedMileAnalysis;
            if (analysis == null)
            {
                return;
            }
            string str = analysis.Signal.GetSerialNumber() + ";" + tblicheng.Text + ";" + cbStatType.SelectedIndex;
            analysis.SpeedAndMileageAlgorithm.SetParamValue("SpeedAndMileageSignalNum", str);
        }

        private void cbStatType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the statistic type only enables btnSet; nothing is stored until
            // ButtonSet_Click.
            btnSet.IsEnabled = true;
        }

        private void tblicheng_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter acts like leaving the box; the handler does not read its event args, so
                // passing null is fine.
                tblicheng_LostFocus(sender, null);
            }
        }

        private void tblicheng_LostFocus(object sender, RoutedEventArgs e)
        {
            // With no selected entry there is nothing to save, so btnSet stays as it is.
            if (cbChn.SelectedItem == null)
            {
                return;
            }
            btnSet.IsEnabled = true;
        }

        private void tbFazhi_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                tbFazhi_LostFocus(sender, null);
            }
        }

        private void tbFazhi_LostFocus(object sender, RoutedEventArgs e)
        {
            SpeedMileAnalysis analysis = cbChn.SelectedItem as SpeedMileAnalysis;
            // Changes are sent only for online rennelia channels, and only the threshold text as
            // typed.
            if (analysis == null || m_lstRennelia.Count == 0)
            {
                return;
            }

            HardChannel chn;
            m_lstRennelia.TryGetValue(analysis.Signal, out chn);
            if (chn == null)
            {
                return;
            }

            // The text is sent on each Enter and each loss of focus, whether or not it changed.
            m_MainController.GetHardWareCtrl().ModifyParam(chn, (int)Rennelia_Param.T_FaZhi, tbFazhi.Text, false, true);
        }

        private void cbUseFazbi_Click(object sender, RoutedEventArgs e)
        {
            SpeedMileAnalysis analysis = cbChn.SelectedItem as SpeedMileAnalysis;
            if (analysis == null || m_lstRennelia.Count == 0)
            {
                return;
            }

            HardChannel chn;
            m_lstRennelia.TryGetValue(analysis.Signal, out chn);
            if (chn == null)
            {
                return;
            }

            // The check box state is sent as ON or OFF, the same strings GetRenneliaParam reads
            // back.
            m_MainController.GetHardWareCtrl().ModifyParam(chn, (int)Rennelia_Param.T_FaZhi_Bi, cbUseFazbi.IsChecked.Value ? "ON" : "OFF", false, true);
        }

        private void cbChn_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box == null)
            {
                return;
            }
            box.SelectionChanged -= new SelectionChangedEventHandler(cbChn_SelectionChanged);
            // Rebuilds the list each time the drop-down opens, so it reflects signals that were
            // switched on or off.
            RefreshChnItemSource();
            box.SelectionChanged += new SelectionChangedEventHandler(cbChn_SelectionChanged);

        }

        #region 速度里程参数关联

        /// <summary>
        /// Refills the parameter list from the speed and mileage analysis, found by a fixed
        /// identifier in the active run (analysis mode) or the online analysis manager. Only groups
        /// named SpeedAndMileage count, and an algorithm is taken only when its first source signal
        /// is ON; AddAnalysis then adds one entry per source signal. Returns true when the analysis
        /// is found; returns false when it or the active run is missing, leaving the list as it
        /// was.
        /// </summary>
        private bool SetAnalysis()
        {
            bool flag = false;
            Analysis analysis;
            if (m_IsAnalysis)
            {
                if (m_Project.GetActiveIRun() == null)
                {
                    return flag;
                }
                analysis = m_Project.GetActiveIRun().GetAnalysis("ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
            }
            else
            {
                analysis = m_MainController.GetOnlineAnalysisTime().m_AnalysisManage.FindAnalysis("ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
            }
            if (analysis != null)
            {
                // Handlers must come off the old entries before RemoveAll, because
                // RemoveSignalEvent finds them through the list.
                RemoveSignalEvent();
                m_SpeedMileParam.RemoveAll();
                foreach (Group group in analysis.GetAllGroup())
                {
                    if (group.GroupName != "SpeedAndMileage")
                    {
                        continue;
                    }
                    foreach (DHAlgorithm algorithm in group.Algorithms)
                    {
                        if (algorithm.SourceSignals.Count > 0 && algorithm.SourceSignals[0].IsSignalStatusON())
                        {
                            m_SpeedMileParam.AddAnalysis(algorithm);
                        }
                    }
                }
                flag = true;
                // New entries are subscribed only after the list is complete.
                AddSignalEvent();
            }
            return flag;
        }

        /// <summary>
        /// Mirrors AddSignalEvent: detaches from each entry's first output signal and from the
        /// hardware controller's parameter event.
        /// </summary>
        private void RemoveSignalEvent()
        {
            foreach (SpeedMileAnalysis speedandmilelege in m_SpeedMileParam.GetAllAnalysis())
            {
                if (speedandmilelege.SpeedAndMileageAlgorithm.DesSignals.Count > 0)
                {
                    speedandmilelege.SpeedAndMileageAlgorithm.DesSignals[0].EventBaseChanged -= this.MainPanel_EventBaseChanged;
                }
            }
            m_MainController.GetHardWareCtrl().EventParamChanged -= new EventHandler<EventArgs>(ViewForm_EventParamChanged);
        }

        private void AddSignalEvent()
        {
            foreach (SpeedMileAnalysis speedandmilelege in m_SpeedMileParam.GetAllAnalysis())
            {
                if (speedandmilelege.SpeedAndMileageAlgorithm.DesSignals.Count > 0)
                {
                    // Entries from one algorithm share its output signal, so the handler is
                    // attached once per entry, and RemoveSignalEvent removes it the same number of
                    // times.
                    speedandmilelege.SpeedAndMileageAlgorithm.DesSignals[0].EventBaseChanged += this.MainPanel_EventBaseChanged;
                }
            }
            m_MainController.GetHardWareCtrl().EventParamChanged += new EventHandler<EventArgs>(ViewForm_EventParamChanged);
        }

        private void MainPanel_EventBaseChanged(object sender, SignalEventArgs e)
        {
            // A change on an output signal reloads tblicheng and cbStatType from the algorithm.
            GetAnalysisParamValue();
        }

        private void ViewForm_EventParamChanged(object sender, EventArgs e)
        {
            // Any hardware parameter change reloads tbFazhi and cbUseFazbi for the current entry,
            // not only changes on its channel.
            GetRenneliaParam();
        }


        /// <summary>
        /// Stops the timer, detaches all signal, hardware and control handlers, empties the list,
        /// then releases the hosted Windows Forms content and closes the chart. RemoveSignalEvent
        /// runs before RemoveAll because it walks the list to find the output signals.
        /// </summary>
        public void Dispose()
        {
            if (m_Timer != null)
            {
                m_Timer.Stop();
            }
            RemoveRennelia();
            RemoveSignalEvent();
            RemoveEvent();
            m_SpeedMileParam.RemoveAll();
            m_Host.Child = null;
            m_Host.Dispose();
            m_Panel.Controls.Clear();
            if (m_RecordControl != null)
            {
                m_RecordControl.CloseChat();
            }
        }

        #endregion
    
        private void ButtonSet_Click(object sender, RoutedEventArgs e)
        {
            // Only tblicheng and cbStatType are saved here; threshold edits were already sent when
            // they were made.
            SetParamValue();
            btnSet.IsEnabled = false;
        }

    }
}
