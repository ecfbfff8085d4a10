/*
 * Collects the online analog signals, loads and saves export settings as XML, and starts or stops
 * the helper's export thread as sampling starts and stops. The settings are the save folder, the
 * alternation and statistic times, and the shake and pendulum types and signals. Init, a sample
 * start or stop event, and a link change all run InitSignalAndLoadParam, which goes InitSignal,
 * LoadDemarcateParam, SetHeadInfo, then InitUI. Every edit writes straight into m_ExportParam,
 * which is the same instance the helper received, and then calls SaveParam, so the XML file always
 * mirrors the last edit.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.IO;

using Channel;
using Algorithm;
using Common;
using ExportData;
using FenbeVel;
using ObdeVio;
using OfficeReport;

namespace MilaRix
{
    /// <summary>
    /// DemarcateExportExtra.xaml 的交互逻辑
    /// </summary>
    public partial class DemarcateExportExtra : DHWindow
    {
        /// <summary>
        /// Source of the analysis time, channel lists, hardware control and the sample start and
        /// stop events this window reacts to.
        /// </summary>
        private IMainController m_mainController = null;
        private AnalysisTime m_AnalysisTime = null;
        /// <summary>
        /// Candidate pool of online analog signals with measure type 2, rebuilt by InitSignal;
        /// GetMatchSignal filters it and LoadLayOut resolves saved signals against it.
        /// </summary>
        private List<Signal> m_lstYBSignal = new List<Signal>();
        /// <summary>
        /// Shared with m_ExportHelper through its constructor, so any change made here is seen by
        /// the helper without copying.
        /// </summary>
        private DemarcateExtraParam m_ExportParam = null;
        private DemarcateExportExtraHelper m_ExportHelper = null;

        public DemarcateExportExtra(IMainController controller)
        {
            this.InitializeComponent();
            // The parameter object must exist before the helper is built from it, and Init runs
            // last because it fills controls from both.
            m_ExportParam = new DemarcateExtraParam();
            this.m_mainController = controller;
            m_ExportHelper = new DemarcateExportExtraHelper(m_ExportParam, controller);
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // The `as` cast yields null for any other type, and InitSignal dereferences this field
            // without a check.
            this.m_AnalysisTime = this.m_mainController.GetOnlineAnalysisTime() as AnalysisTime;
            // Both branches reload signals, parameters and UI through SampleStatusChange; the flag
            // only decides control enabling and whether the export thread is created or stopped.
            if (this.m_mainController.IsSampling())
            {
                SampleStatusChange(true);
            }  
            else
            {
                SampleStatusChange(false);
            }         
        }

        /// <summary>
        /// 初始化对准实验中所有信号和加载参数
        /// </summary>
        private void InitSignalAndLoadParam()
        {
            // Runs before LoadDemarcateParam because LoadLayOut resolves stored signals against
            // m_lstYBSignal, which this step refills.
            InitSignal();
            //先载入模板文件
            LoadDemarcateParam();
            //设置头信息
            m_ExportParam.SetHeadInfo(m_mainController.GetHardWareCtrl().GetTE1012HeadInfo());

            // Runs after loading so the controls show the loaded values, not the defaults.
            InitUI();
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitUI()
        {
            // Handlers are detached while controls are filled, so setting ItemsSource or
            // SelectedIndex does not fire the selection handlers, overwrite parameters and rewrite
            // the file; AddEvent reattaches them at the end, which also prevents double
            // subscription on repeated calls.
            DelEvent();

            this.txtSaveWordPath.Text = m_ExportParam.m_strSavePath;
            this.txtAlternationTime.Text = this.m_ExportParam.m_fltAlternationTime.ToString();
            this.txtStatTime.Text = this.m_ExportParam.m_nStatTime.ToString();
            // The stored index drives the filter: type 0 calls GetMatchSignal(true), any other
            // index calls it with false.
            this.cmbShakeType.SelectedIndex = this.m_ExportParam.m_nShakeChnType;
            this.cmbPendulumType.SelectedIndex = this.m_ExportParam.m_nPendulumType;

            //振动信号下拉框绑定
            List<Signal> lstSignal = GetMatchSignal(m_ExportParam.m_nShakeChnType == 0);
            this.cmbShakeYBSignal.ItemsSource = lstSignal;
            // A stored signal is kept only if it is still in the filtered list; otherwise it is
            // cleared, so a signal that is no longer online or no longer matches the type does not
            // survive a reload.
            if (m_ExportParam.ShakeYBSignal != null && lstSignal.Contains(m_ExportParam.ShakeYBSignal))
            {
                this.cmbShakeYBSignal.SelectedItem = m_ExportParam.ShakeYBSignal;
            }
            else
            {
                m_ExportParam.ShakeYBSignal = null;
            }
            //摆式信号下拉框绑定
            lstSignal = GetMatchSignal(m_ExportParam.m_nPendulumType == 0);
            this.cmbPendulumYBSignal.ItemsSource = lstSignal;
            if (m_ExportParam.PendulumYBSignal != null && lstSignal.Contains(m_ExportParam.PendulumYBSignal))
            {
                this.cmbPendulumYBSignal.SelectedItem = m_ExportParam.PendulumYBSignal;
            }
            else
            {
                m_ExportParam.PendulumYBSignal = null;
            }
            AddEvent();
        }

        /// <summary>
        /// 对准使用的信号
        /// </summary>
        private void InitSignal()
        {
            // Cleared first because this runs on every sampling change and link change, and stale
            // signals would otherwise accumulate.
            m_lstYBSignal.Clear();
            //数据量测通道
            List<HardChannel> lstHardchn = this.m_mainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            Signal signal = null;
            foreach (HardChannel hardchn in lstHardchn)
            {
                // The channel list is requested by analog style, but each channel is still checked
                // individually before use.
                if (!hardchn.IsAnalogChn())
                {
                    continue;
                }
                signal = this.m_AnalysisTime.GetSignalBaseHardChannel(hardchn);
                if (signal == null)
                {
                    continue;
                }
                // Only signals that are ON and have measure type 2 enter the candidate pool.
                if (signal.IsSignalStatusON() && signal.GetMeasureType() == 2)//在线状态
                {
                    m_lstYBSignal.Add(signal);
                }
            }

            //带动态传感器 对准位移信号
            List<HardChannel> lstHardchnDynamic = this.m_mainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            Signal displacementSignal = null;
            // Second pass over the same analog channels, without the IsAnalogChn or measure type
            // filter: each online signal with channel ID 0, 1 or 2 fills the eccentricity, shake
            // displacement or pendulum displacement slot, and other IDs are ignored. If two
            // signals share an ID, the later one wins, and a slot with no match keeps its previous
            // value.
            foreach (HardChannel hardchn in lstHardchnDynamic)
            {
                displacementSignal = this.m_AnalysisTime.GetSignalBaseHardChannel(hardchn);
                if (displacementSignal == null)
                {
                    continue;
                }
                if (displacementSignal.IsSignalStatusON())//在线状态
                {
                    switch (displacementSignal.GetChannelID())
                    {
                        case 0:
                            m_ExportParam.EccentricitySignal = displacementSignal;
                            break;
                        case 1:
                            m_ExportParam.ShakeDisplacementSignal = displacementSignal;
                            break;
                        case 2:
                            m_ExportParam.PendulumDisplacementSignal = displacementSignal;
                            break;
                    }
                }
            }
        }

        private void AddEvent()
        {
            // Mirrors DelEvent; controller and hardware events are subscribed here as well, so
            // they keep reaching this window until DelEvent runs.
            this.Closed += new EventHandler(DemarcateExport_Closed);
            this.txtAlternationTime.KeyDown += new System.Windows.Input.KeyEventHandler(txtAlternationTime_KeyDown);
            this.txtAlternationTime.LostFocus += new RoutedEventHandler(txtAlternationTime_LostFocus);
            this.txtStatTime.KeyDown += new System.Windows.Input.KeyEventHandler(txtStatTime_KeyDown);
            this.txtStatTime.LostFocus += new RoutedEventHandler(txtStatTime_LostFocus);
            this.cmbShakeType.SelectionChanged += new SelectionChangedEventHandler(cmbShakeType_SelectionChanged);
            this.cmbPendulumType.SelectionChanged += new SelectionChangedEventHandler(cmbPendulumType_SelectionChanged);
            this.cmbShakeYBSignal.SelectionChanged += new SelectionChangedEventHandler(cmbShakeYBSignal_SelectionChanged);
            this.cmbPendulumYBSignal.SelectionChanged += new SelectionChangedEventHandler(cmbPendulumYBSignal_SelectionChanged);
            this.m_mainController.EventSampleStart += this.m_MainController_EventSampleStart;
            this.m_mainController.EventSampleStop += this.m_MainController_EventSampleStop;
            this.m_mainController.GetHardWareCtrl().MacLinkChanged += MainWindow_MacLinkChanged;

            this.btnSure.Click += new RoutedEventHandler(btnSure_Click);
            this.btnPrintReport.Click += new RoutedEventHandler(btnPrintReport_Click);
     
        }

        private void cmbPendulumYBSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection, which occurs when ItemsSource is replaced, leaves the stored
            // pendulum signal unchanged, but the file is still saved.
            ComboBox combox = sender as ComboBox;
            Signal signal = combox.SelectedItem as Signal;
            if (signal != null)
            {
                m_ExportParam.PendulumYBSignal = signal;
            }
            SaveParam();
        }

        /// <summary>
        /// 获取匹配报警的信号集合
        /// </summary>
        private List<Signal> GetMatchSignal(bool bArmForce)
        {
            //具体参见测量类型
            int metegerType;
            // Callers pass `type == 0`, so type index 0 filters on meterage type 38 and any other
            // index filters on 6.
            if (bArmForce)
            {
                metegerType = 38;
            }
            else
            {
                metegerType = 6;
            }
            // FindAll returns a new list, which is empty when nothing matches; callers rely on
            // Count to decide whether to clear the stored signal.
            List<Signal> lstAlarmSignal = m_lstYBSignal.FindAll(F => F.GetMeterageType() == metegerType);
            return lstAlarmSignal;
        }

        private void cmbShakeYBSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combox = sender as ComboBox;
            Signal signal = combox.SelectedItem as Signal;
            if (signal != null)
            {
                m_ExportParam.ShakeYBSignal = signal;
            }
            SaveParam();
        }
        private void cmbPendulumType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the type rebuilds the signal list; selecting index 0 fires
            // cmbPendulumYBSignal_SelectionChanged, which stores the first signal and saves, so a
            // non-empty list is saved twice. An empty list clears the stored signal instead.
            m_ExportParam.m_nPendulumType = (sender as ComboBox).SelectedIndex;
            List<Signal> lstSignal = GetMatchSignal(m_ExportParam.m_nPendulumType == 0);
            this.cmbPendulumYBSignal.ItemsSource = lstSignal;
            if (lstSignal.Count > 0)
            {
                this.cmbPendulumYBSignal.SelectedIndex = 0;
            }
            else
            {
                m_ExportParam.PendulumYBSignal = null;
            }
            SaveParam();
        }

        private void cmbShakeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same flow as the pendulum type: for example, index 0 lists meterage type 38 signals
            // and auto-selects the first, which the signal handler stores.
            m_ExportParam.m_nShakeChnType = (sender as ComboBox).SelectedIndex;
            List<Signal> lstSignal = GetMatchSignal(m_ExportParam.m_nShakeChnType == 0);
            this.cmbShakeYBSignal.ItemsSource = lstSignal;
            if (lstSignal.Count > 0)
            {
                this.cmbShakeYBSignal.SelectedIndex = 0;
            }
            else
            {
                m_ExportParam.ShakeYBSignal = null;
            }
            SaveParam();
        }
        private void MainWindow_MacLinkChanged(object sender, EventArgs e)
        {
            // CheckAccess is false when the event is raised off the UI thread; BeginInvoke queues
            // the reload asynchronously on the dispatcher instead of touching controls from that
            // thread.
            if (!this.CheckAccess())//跨线程访问要实例化
            {
                this.Dispatcher.BeginInvoke(new Action(() => { InitSignalAndLoadParam(); }));
            }
            else//如果没有跨线程（没有使用其他线程去修改此界面的内容）
            {
                InitSignalAndLoadParam();
            }
        }

        /// <summary>
        /// 采样状态发生改变
        /// </summary>
        private void SampleStatusChange(bool isSampling)
        {
            // Reload happens on both transitions, so the signal lists reflect the channels that
            // are online at that moment.
            InitSignalAndLoadParam();
            if (isSampling)
            {
                // While sampling, the parameter controls are locked and the helper's export thread
                // is created; on stop, the controls are unlocked and the thread is stopped.
                SetControlStatus(false);
                m_ExportHelper.CreateExportThread();
            }
            else
            {
                SetControlStatus(true);
                this.m_ExportHelper.StopThread();
            }
        }

        /// <summary>
        /// 开始采样
        /// </summary>
        private void m_MainController_EventSampleStart(object sender, EventArgs e)
        {
            SampleStatusChange(true);
        }
        /// <summary>
        /// 停止采样
        /// </summary>
        private void m_MainController_EventSampleStop(object sender, EventArgs e)
        {
            SampleStatusChange(false);
        }

        /// <summary>
        /// 设置控件可用状态
        /// </summary>
        private void SetControlStatus(bool isEnabled)
        {
            // Chained assignment sets both rows to the same enabled state.
            this.spFirstRow.IsEnabled = this.spSecondRow.IsEnabled = isEnabled;
            this.gridParam.IsEnabled = isEnabled;
        }

        private void DemarcateExport_Closed(object sender, EventArgs e)
        {
            DelEvent();
        }

        private void DelEvent()
        {
            this.txtAlternationTime.KeyDown -= new System.Windows.Input.KeyEventHandler(txtAlternationTime_KeyDown);
            this.txtAlternationTime.LostFocus -= new RoutedEventHandler(txtAlternationTime_LostFocus);
            this.txtStatTime.KeyDown -= new System.Windows.Input.KeyEventHandler(txtStatTime_KeyDown);
            this.txtStatTime.LostFocus -= new RoutedEventHandler(txtStatTime_LostFocus);
            this.cmbShakeType.SelectionChanged -= new SelectionChangedEventHandler(cmbShakeType_SelectionChanged);
            this.cmbPendulumType.SelectionChanged -= new SelectionChangedEventHandler(cmbPendulumType_SelectionChanged);
            this.cmbShakeYBSignal.SelectionChanged -= new SelectionChangedEventHandler(cmbShakeYBSignal_SelectionChanged);
            this.cmbPendulumYBSignal.SelectionChanged -= new SelectionChangedEventHandler(cmbPendulumYBSignal_SelectionChanged);
            this.m_mainController.EventSampleStart -= this.m_MainController_EventSampleStart;
            this.m_mainController.EventSampleStop -= this.m_MainController_EventSampleStop;
            this.m_mainController.GetHardWareCtrl().MacLinkChanged -= MainWindow_MacLinkChanged;
            this.btnPrintReport.Click -= new RoutedEventHandler(btnPrintReport_Click);
            this.btnSure.Click -= new RoutedEventHandler(btnSure_Click);
        }

        #region 按钮事件
        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            SaveParam();
        }
        /// <summary>
        /// 立即打印报告按钮
        /// </summary>
        private void btnPrintReport_Click(object sender, RoutedEventArgs e)
        {
            // The request is ignored unless a save path exists and both times are positive; it
            // only raises the helper's flag and does not export anything here.
            if (string.IsNullOrEmpty(m_ExportParam.m_strSavePath) || m_ExportParam.m_fltAlternationTime <= 0
                || m_ExportParam.m_nStatTime <= 0)
            {
                return;
            }
            m_ExportHelper.m_bPrintNow = true;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 选择保存路径
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // This is the WinForms folder dialog; cancelling leaves the path and the file
            // untouched.
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //路径
                string path = dlg.SelectedPath;
                // The chained assignment updates the parameter and the text box with the same path
                // before saving.
                this.txtSaveWordPath.Text = m_ExportParam.m_strSavePath = path;
                SaveParam();
            }
        }
        #endregion

        #region 参数输入
        /// <summary>
        /// 报告时间
        /// </summary>
        private void txtAlternationTime_LostFocus(object sender, RoutedEventArgs e)
        {
            string tempValue = this.txtAlternationTime.Text;
            float time = 0;
            // Accepted only if the text parses and time*60 >= 0.01, so the value must be at least
            // about 0.000167; anything else restores the previous text.
            if (!string.IsNullOrEmpty(tempValue)
                && float.TryParse(tempValue, out time)
                && ((time * 60) >= 0.01))
            {
                // The value scaled by 3600 may not fall below the statistic time. For example, 0.5
                // scales to 1800, so with m_nStatTime 2000 it is rejected and the old text
                // returns, while 0.6 (2160) is accepted.
                if ((time * 3600) < m_ExportParam.m_nStatTime)
                {
                    this.txtAlternationTime.Text = m_ExportParam.m_fltAlternationTime.ToString();
                }
                else
                {
                    m_ExportParam.m_fltAlternationTime = time;
                }

            }
            else
            {
                this.txtAlternationTime.Text = m_ExportParam.m_fltAlternationTime.ToString();
            }
            // Saves even when the input was rejected; the file then just rewrites the unchanged
            // values.
            SaveParam();
        }
        private void txtAlternationTime_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Enter reuses the lost-focus validation, so both paths apply identical rules.
                txtAlternationTime_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// 统计时间
        /// </summary>
        private void txtStatTime_LostFocus(object sender, RoutedEventArgs e)
        {
            string tempValue = this.txtStatTime.Text;
            int time = 0;
            if (!string.IsNullOrEmpty(tempValue)
                && int.TryParse(tempValue, out time))
            {
                // The inverse of the alternation check: with alternation 0.5 (1800), entering 2000
                // is rejected and 1800 is accepted. Zero and negative values pass this check;
                // btnPrintReport_Click guards against them.
                if (time > (m_ExportParam.m_fltAlternationTime * 3600))
                {
                    this.txtStatTime.Text = m_ExportParam.m_nStatTime.ToString();
                }
                else
                {
                    m_ExportParam.m_nStatTime = time;
                }

            }
            else
            {
                this.txtStatTime.Text = m_ExportParam.m_nStatTime.ToString();
            }
            SaveParam();
        }
        private void txtStatTime_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                txtStatTime_LostFocus(sender, e);
            }
        }

        #endregion

        /// <summary>
        /// 关闭
        /// </summary>
        public void Dispose()
        {
            // Saves first, then stops the export thread, then detaches handlers, so the last
            // settings are persisted before shutdown.
            SaveParam();
            m_ExportHelper.StopThread();
            DelEvent();
        }

        #region 保存、加载参数

        /// <summary>
        /// 保存参数
        /// </summary>
        public void SaveParam()
        {
            // Any existing file is deleted, and the whole layout is then rebuilt from
            // m_ExportParam and written fresh.
            string path = GetLayOutFilePath();
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            XmlElement root = null;
            XmlDocument doc = Utility.NewXmlDoc("Root", out root);
            if (doc == null || root == null)
            {
                return;
            }
            m_ExportParam.SaveLayOut(root);
            doc.Save(path);
        }

        /// <summary>
        /// 保存参数路径
        /// </summary>
        public static string GetLayOutFilePath()
        {
            // Static so the same fixed file name under the configuration directory can be located
            // without an instance.
            return Path.Combine(Utility.CfgDir, "DemarcateExtraParameter.xml");
        }

        /// <summary>
        /// 加载对准实验配置参数
        /// </summary>
        private void LoadDemarcateParam()
        {
            string path = GetLayOutFilePath();
            // A missing file, or a file with no Root node, leaves m_ExportParam at its current
            // values.
            if (!File.Exists(path))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlNode root = doc.SelectSingleNode("Root");
            if (root == null)
            {
                return;
            }
            // The current candidate list is passed so that saved signal references can be matched
            // to live signals.
            m_ExportParam.LoadLayOut(root, m_lstYBSignal);
        }
        #endregion

    }
}
