/*
 * Runs a sensitivity calibration screen that compares a sensor under calibration against a
 * standard sensor while a signal source drives both at one chosen frequency. The start button
 * validates the setup, sets the source to a starting voltage and subscribes to data events from
 * both channels. Each synchronized block of samples goes through a state machine that keeps
 * adjusting the source voltage until the standard channel's amplitude is within 10% of the
 * requested amplitude. It then runs one spectral analysis, stores amplitude, sensitivity and phase
 * in the result for the selected direction, and stops. Stored results are reloaded into the charts
 * whenever direction or frequency changes.
 */
namespace MilaRix
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Media.Animation;
    using FenbeVel;
    using ObdeVio;
    using Common;
    using Channel;
    using Algorithm;
    using AnalysisInterface;
    using System.Windows.Threading;
    using CalibrateSystem;
    using ParamCommonControl;

    public partial class SensitiveView : UserControl
    {
        /// <summary>
        /// Time-domain, spectral-magnitude and spectral-phase arrays for both channels. They are
        /// filled either by FFTAnalysis during a run or by copying a stored result in
        /// ChangeDirection, and SaveSensitiveRes writes them back into the result.
        /// </summary>
        private float[] StandardData = new float[] { };
        private float[] CalibrateData = new float[] { };
        private float[] StandardMageData = new float[] { };
        private float[] CalibrateMageData = new float[] { };
        private float[] StandardPhaseData = new float[] { };
        private float[] CalibratePhaseData = new float[] { };
        private List<float> m_lstResult = new List<float>();

        /// <summary>
        /// Moment of the last source change; ProcessSignalMeasureValue drops incoming data until a
        /// second has passed since then.
        /// </summary>
        private DateTime m_ModifyBreathTime = DateTime.Now;

        /// <summary>
        /// Keeps the read position across data events so each call to GetSyncPos returns only
        /// blocks not yet consumed; ReSet clears it at the start of each run.
        /// </summary>
        private ProcessData m_ProcessData = new ProcessData();

        /// <summary>
        /// Starting source amplitude for every run, set by ReSet before the first adjustment.
        /// </summary>
        private const float DefaultVoltage = 1000;
        /// <summary>
        /// Relative tolerance of the amplitude check: the measured/requested ratio must lie within
        /// 0.9 to 1.1.
        /// </summary>
        private const float DefaultError = 0.1f;
        /// <summary>
        /// Sample count shown in the charts, normally four periods of the calibration frequency
        /// (see ReSet), or the count stored with a reloaded result.
        /// </summary>
        private int m_DataCount;
        private SensitiveStatus Status;//灵敏度标定状态；
        private int m_nRet;//单次处理结果；
        private float m_NewVoltage;//计算所得的新的电压值；
        private float ResMage;//幅值；
        private float ResSensitive;//灵敏度；
        private float ResPhase;//相位；
        private float[] XData;//X轴数组，转换成对应的频率；
        /// <summary>
        /// Set by SwitchSignalSource and cleared once the settling second has passed; while it is
        /// set, incoming blocks are ignored.
        /// </summary>
        private bool m_IsModifyBreath;//信号源是否等待修改了电压；
        /// <summary>
        /// Start and Stop take turns being visible; Save and Output are disabled while a run is
        /// active.
        /// </summary>
        MenuButton m_StartBtn, m_StopBtn, m_SaveBtn, m_OutputBtn;
        #region init
        /// <summary>
        /// Only builds the toolbar here; hardware and sensor data are loaded later through
        /// SetParam.
        /// </summary>
        public SensitiveView()
        {
            InitializeComponent();

            CreateMenuButton();
        }
        /// <summary>
        /// Adds the four toolbar buttons in display order. Stop starts collapsed because no run is
        /// active yet.
        /// </summary>
        private void CreateMenuButton()
        {
            m_StartBtn = new MenuButton();
            m_StartBtn.Content = MultiLanguage.GetText(39152);//开始标定"开始标定";
            m_StartBtn.ImageSource = this.FindResource("StartImageSource") as BitmapImage;
            m_StartBtn.Style = ResourceMgr.m_DHMenuButtonStyle;
            m_StartBtn.Click += new RoutedEventHandler(StartToolButton_Click);
            m_ButtonPanel.Children.Add(m_StartBtn);

            //增加停止快捷按钮
            m_StopBtn = new MenuButton();
            m_StopBtn.Content = MultiLanguage.GetText(39170);//停止标定"停止标定";
            m_StopBtn.ImageSource = this.FindResource("StopImageSource") as BitmapImage;
            m_StopBtn.Style = ResourceMgr.m_DHMenuButtonStyle;
            m_StopBtn.Click += new RoutedEventHandler(StopToolButton_Click);
            m_StopBtn.Visibility = Visibility.Collapsed;
            m_ButtonPanel.Children.Add(m_StopBtn);

            m_SaveBtn = new MenuButton();
            m_SaveBtn.Content = MultiLanguage.GetText(39153);//保存结果"保存结果";
            m_SaveBtn.ImageSource = this.FindResource("SaveImageSource") as BitmapImage;
            m_SaveBtn.UnableImageSource = this.FindResource("SaveImageSource") as BitmapImage;
            m_SaveBtn.Style = ResourceMgr.m_DHMenuButtonStyle;
            m_SaveBtn.Click += new RoutedEventHandler(SaveToolButton_Click);
            m_ButtonPanel.Children.Add(m_SaveBtn);

            m_OutputBtn = new MenuButton();
            m_OutputBtn.Content = MultiLanguage.GetText(39154);//文档导出"文档导出";
            m_OutputBtn.ImageSource = this.FindResource("OutPutImageSource") as BitmapImage;
            m_OutputBtn.UnableImageSource = this.FindResource("OutPutImageSource") as BitmapImage;
            m_OutputBtn.Style = ResourceMgr.m_DHMenuButtonStyle;
            m_OutputBtn.Click += new RoutedEventHandler(OutputToolButton_Click);
            m_ButtonPanel.Children.Add(m_OutputBtn);
        }
        #endregion

        #region  传感器
        private IMainController m_MainController;
        private IHardWareCtrl m_HardWareCtrl;
        private CalibrateSystem.Sensor m_CalibrateSensor;//待标定传感器；
        private StandardSensor m_StandardSensor;//标准传感器；
        private SignalItem m_StandardSignal;//标准信号；
        private SignalItem m_CalibrateSignal;//标定信号；
        private SignalSourceParam m_ExtraSignal;// 信号源在数采中的输入的通道信号（没采集信号时，传感器标定信号通道会出现）；
        private CalibrateResult m_CalibrateResult;
        private string m_CurrentDirection;//当前方向
        private float m_CurrentMage;//当前幅值
        private float m_CurrentFreq;//当前频率
        private string m_CurrentUnit;//当前单位
        private ResultData m_CurrentResultData;//当前方向对应的结果集
        /// <summary>
        /// Must be called before the user can start a run: LoadChannel dereferences the main
        /// controller, and the start/stop handlers use both controllers.
        /// </summary>
        public void SetParam(IMainController _MainController, IHardWareCtrl _HardWareCtrl)
        {
            m_MainController = _MainController;
            m_HardWareCtrl = _HardWareCtrl;
            Init();
        }
        #endregion

        #region 通用处理方法
        /// <summary>
        /// Channels load before the sensor because LoadSensor ends in ChangeDirection, which sets
        /// up the charts from the channel signals. Handlers are attached last, so the combo and
        /// text values set during loading do not fire them.
        /// </summary>
        private void Init()
        {
            LoadChannel();//加载通道；
            LoadSensor();//加载传感器；
            AddEvent();
        }
        private void AddEvent()
        {
            cmbDirection.SelectionChanged += cmbDirection_SelectionChanged;
            cmbFreq.SelectionChanged += cmbFreq_SelectionChanged;
            txtMage.TextChanged += txtMage_TextChanged;
            cmbMageUnit.SelectionChanged += cmbMageUnit_SelectionChanged;
        }
        private void RemoveEvent()
        {
            cmbDirection.SelectionChanged -= cmbDirection_SelectionChanged;
            cmbFreq.SelectionChanged -= cmbFreq_SelectionChanged;
            txtMage.TextChanged -= txtMage_TextChanged;
            cmbMageUnit.SelectionChanged -= cmbMageUnit_SelectionChanged;
        }
        /// <summary>
        /// Reading SelectedItem assumes the selection is not cleared; each direction has its own
        /// stored result, which SetExistResByFreq looks up again.
        /// </summary>
        private void cmbDirection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_CurrentDirection = cmbDirection.SelectedItem.ToString();
            SetExistResByFreq();
        }
        private void cmbFreq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The frequency combo's items are the float frequency points set in LoadSensor, so the
            // unboxing cast matches them.
            m_CurrentFreq = (float)cmbFreq.SelectedItem;
            ChangeDirection();
        }
        /// <summary>
        /// Only a positive parsable number updates the target amplitude, rounded to two decimals
        /// (for example "3.456" becomes 3.46). Empty, invalid or non-positive text leaves the
        /// previous value, so IsCanCalibrate still sees whatever was last accepted.
        /// </summary>
        private void txtMage_TextChanged(object sender, TextChangedEventArgs e)
        {
            float mage = 0.0f;
            if (float.TryParse(txtMage.Text.ToString(), out mage) && mage > 0)
                m_CurrentMage = (float)Math.Round(mage, 2);
        }
        private void cmbMageUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_CurrentUnit = cmbMageUnit.SelectedItem.ToString();
            txtResMageUnit.Text = m_CurrentUnit;
        }

        /// <summary>
        /// Sets the axes and titles of the four charts. With a stored result it uses the sample
        /// rates, names and units saved with that result. Without one it uses the live channel
        /// signals and does nothing if either channel is missing. The "_FFT" suffix labels the two
        /// spectrum charts.
        /// </summary>
        private void InitChartView(SensitiveResult resultItem = null)
        {
            if (resultItem != null)//传入值不为空时
            {
                CalibrateSystem.SignalInfo signalInfo = resultItem.GetSignalInfo();
                this.standardSensorVirView.Init(signalInfo.GetStandardSampleFreq(), signalInfo.GetStandardSignalName(), m_DataCount, signalInfo.GetStandardSignalUnit());
                this.calibrateSensorVirView.Init(signalInfo.GetCaliSampleFreq(), signalInfo.GetCaliSignalName(), m_DataCount, signalInfo.GetCaliSignalUnit());
                this.standardSensorMageView.Init(signalInfo.GetStandardSampleFreq(), signalInfo.GetStandardSignalName() + "_FFT", m_DataCount, signalInfo.GetStandardSignalUnit());
                this.calibrateSensorMageView.Init(signalInfo.GetCaliSampleFreq(), signalInfo.GetCaliSignalName() + "_FFT", m_DataCount, signalInfo.GetCaliSignalUnit());
            }
            else
            {
                if (m_CalibrateSignal != null && m_StandardSignal != null)
                {
                    this.standardSensorVirView.Init(m_StandardSignal.SourceSignal.GetSampleFreq(), m_StandardSignal.SourceSignal.GetName(), m_DataCount, m_StandardSignal.SourceSignal.GetUnit());
                    this.calibrateSensorVirView.Init(m_CalibrateSignal.SourceSignal.GetSampleFreq(), m_CalibrateSignal.SourceSignal.GetName(), m_DataCount, m_CalibrateSignal.SourceSignal.GetUnit());
                    this.standardSensorMageView.Init(m_StandardSignal.SourceSignal.GetSampleFreq(), m_StandardSignal.SourceSignal.GetName() + "_FFT", m_DataCount, m_StandardSignal.SourceSignal.GetUnit());
                    this.calibrateSensorMageView.Init(m_CalibrateSignal.SourceSignal.GetSampleFreq(), m_CalibrateSignal.SourceSignal.GetName() + "_FFT", m_DataCount, m_CalibrateSignal.SourceSignal.GetUnit());
                }
            }
        }

        //加载传感器;
        private void LoadSensor()
        {
            // When no sensor is selected, or the selection does not resolve to a sensor, the
            // method returns early and the sensor fields stay null. IsCanCalibrate then reports
            // the missing sensor.
            SensorSelectMgr CalibrateSelect = CalibrateMgr.Instance.SensorSelectMgr;
            if (!CalibrateSelect.IsSetSensor)
                return;
            m_CalibrateSensor = CalibrateMgr.Instance.SensorMgr.GetSensor(CalibrateSelect.GetFactory(), CalibrateSelect.GetModel(), CalibrateSelect.GetSensorId());
            if (m_CalibrateSensor == null)
                return;
            m_CalibrateResult = CalibrateMgr.Instance.CalibrateResultMgr.GetCalibrateResult(m_CalibrateSensor.GetFactory(), m_CalibrateSensor.GetModel(), m_CalibrateSensor.GetSensorId());

            txtFactory.Text = m_CalibrateSensor.GetFactory();
            txtModel.Text = m_CalibrateSensor.GetModel();
            txtSensorId.Text = m_CalibrateSensor.GetSensorId();
            txtResSensitiveUnit.Text = m_CalibrateSensor.GetSensitiveUnit();
            // The direction selector is hidden only for a sensor whose direction equals
            // CommonDefine.DanXiang; every other direction value shows it.
            if (m_CalibrateSensor.GetDirection() == CommonDefine.DanXiang)
            {
                spDirection.Visibility = Visibility.Collapsed;
            }
            else
            {
                spDirection.Visibility = Visibility.Visible;
            }
            cmbDirection.ItemsSource = SensorBase.GetXYZDirection();
            // Index 0 maps to the X result in GetCurrentResultData, so a new selection starts on
            // that direction's stored result.
            cmbDirection.SelectedIndex = 0;
            m_CurrentDirection = MultiLanguage.GetText(38026);
            //频率应该只是已使用的频率标定点 
            List<CalibrateFreqItem> calibrateFreqItem = m_CalibrateSensor.GetCalibrateFreq().GetUsedCalibrateFreqItems();
            // Collects the frequencies of the used calibration points; the user can only calibrate
            // at these values.
            List<float> freqs = new List<float>();
            foreach (CalibrateFreqItem item in calibrateFreqItem)
            {
                freqs.Add(item.GetFreq());
            }
            cmbFreq.ItemsSource = freqs;

            cmbMageUnit.Items.Clear();
            cmbMageUnit.Items.Add(MultiLanguage.GetText(32275));//g
            cmbMageUnit.Items.Add(MultiLanguage.GetText(32276));//m/s²
            // Index 1 is the m/s² entry added just above, so that is the default target unit.
            cmbMageUnit.SelectedIndex = 1;
            m_CurrentUnit = MultiLanguage.GetText(32276);
            txtResMageUnit.Text = m_CurrentUnit;
            // Cached once at load time; IsCanCalibrate checks this cached value separately from a
            // fresh lookup of the used standard sensor.
            m_StandardSensor = CalibrateMgr.Instance.StandardSensorMgr.GetUsedStandardSensor();

            SetExistResByFreq();
        }
        /// <summary>
        /// Looks up the stored result for the current direction. If it has a result, the combo
        /// moves to the frequency at which it was measured, so that ChangeDirection's frequency
        /// match in IsExistResult succeeds and the stored curves are shown.
        /// </summary>
        private void SetExistResByFreq()
        {
            m_CurrentResultData = GetCurrentResultData();
            if (m_CurrentResultData != null && m_CurrentResultData.GetSensitiveResult().IsExistResult)
            {
                float freq = m_CurrentResultData.GetSensitiveResult().GetFreq();
                this.cmbFreq.SelectedItem = freq;
                m_CurrentFreq = freq;
            }
            ChangeDirection();
        }
        //当前方向及频率是否已有标定结果
        private bool IsExistResult()
        {
            // A stored result counts only when all of these hold: it exists, it is flagged as
            // present, a frequency is selected, and the stored frequency equals the selected one
            // exactly. Any other case shows an empty screen.
            if (m_CurrentResultData == null)
                return false;
            if (m_CurrentResultData.GetSensitiveResult() == null)
                return false;
            if (!m_CurrentResultData.GetSensitiveResult().IsExistResult)
                return false;
            if (m_CurrentFreq == 0 || m_CurrentResultData.GetSensitiveResult().GetFreq() != m_CurrentFreq)
                return false;
            return true;
        }
        //切换方向
        private void ChangeDirection()
        {
            // With no matching result, the charts are set up from the live channels and the
            // readouts are reset to zero.
            if (!IsExistResult())
            {
                InitChartView();
                ShowInfo(0, 0, 0);
                ClearChat();
                return;
            }

            //reload inteface params
            SensitiveResult result = m_CurrentResultData.GetSensitiveResult();
            // Setting the combo and text box also fires their handlers, which set the same fields;
            // the explicit assignments keep the fields correct even if those handlers are
            // detached.
            this.cmbMageUnit.SelectedItem = result.GetUnit();
            m_CurrentUnit = result.GetUnit();
            this.txtMage.Text = result.GetMage().ToString();
            m_CurrentMage = result.GetMage();
            // Each stored list is copied into a fresh array, so later runs that reassign these
            // fields leave the stored lists untouched.
            StandardData = new float[result.GetStandardSourceData().Count];
            Array.Copy(result.GetStandardSourceData().ToArray(), 0, StandardData, 0, result.GetStandardSourceData().Count);
            StandardMageData = new float[result.GetStandardMageData().Count];
            Array.Copy(result.GetStandardMageData().ToArray(), 0, StandardMageData, 0, result.GetStandardMageData().Count);
            StandardPhaseData = new float[result.GetStandardPhaseData().Count];
            Array.Copy(result.GetStandardPhaseData().ToArray(), 0, StandardPhaseData, 0, result.GetStandardPhaseData().Count);

            CalibrateData = new float[result.GetCalibrateSourceData().Count];
            Array.Copy(result.GetCalibrateSourceData().ToArray(), 0, CalibrateData, 0, result.GetCalibrateSourceData().Count);
            CalibrateMageData = new float[result.GetCalibrateMageData().Count];
            Array.Copy(result.GetCalibrateMageData().ToArray(), 0, CalibrateMageData, 0, result.GetCalibrateMageData().Count);
            CalibratePhaseData = new float[result.GetCalibratePhaseData().Count];
            Array.Copy(result.GetCalibratePhaseData().ToArray(), 0, CalibratePhaseData, 0, result.GetCalibratePhaseData().Count);
            // The count must be set before InitChartView, which passes it to each chart's Init.
            m_DataCount = result.GetDataCount();
            InitChartView(result);
            ShowInfo(result.GetResMage(), result.GetSensitive(), result.GetPhase());
            FillChat();
        }
        private void LoadChannel()
        {
            Signal standardSignal, calibrateSignal;
            // Either signal can come back null; in that case the matching SignalItem stays null
            // and IsCanCalibrate reports unset channels.
            CalibrateMgr.Instance.SensorChannelMgr.GetSignal(m_MainController.GetOnlineQuery(), out standardSignal, out calibrateSignal);
            if (standardSignal != null)
            {
                m_StandardSignal = new SignalItem(standardSignal);
            }
            if (calibrateSignal != null)
            {
                m_CalibrateSignal = new SignalItem(calibrateSignal);
            }

            Signal DASignal = null;
            HardChannel hardChannel = null;
            ChannelGroup chGroup = null;
            // The signal source parameters are created only when the source's acquisition signal,
            // hardware channel and group are all found. Otherwise m_ExtraSignal stays null, and
            // SwitchSignalSource would fail on it, so IsCanCalibrate blocks the start.
            if (CalibrateMgr.Instance.SensorChannelMgr.GetSignalSourceSignalAndHard(m_MainController, out DASignal, out hardChannel, out chGroup))
            {
                SignalSourceHelper helper = new SignalSourceHelper();
                helper.SetParam(m_HardWareCtrl, m_MainController);
                m_ExtraSignal = helper.CreateSignalSourceParam(DASignal, hardChannel, chGroup);
            }
        }
        //是否能开始标定
        private string IsCanCalibrate()
        {
            // Collects every failed check into one newline-separated message instead of stopping
            // at the first. An empty string means calibration can start. The frequency check also
            // rules out a zero divisor in ReSet.
            string strMsg = "";

            if (m_CalibrateSensor == null)
            {
                strMsg += MultiLanguage.GetText(39171) + System.Environment.NewLine;//未选择待标定传感器
            }
            if (m_StandardSignal == null || m_CalibrateSignal == null || m_ExtraSignal == null)
            {
                strMsg += MultiLanguage.GetText(39172) + System.Environment.NewLine;//未设置信号通道
            }
            if (m_CalibrateSensor != null && m_CalibrateSensor.GetDirection() == CommonDefine.SanXiang && string.IsNullOrEmpty(m_CurrentDirection))
            {
                strMsg += MultiLanguage.GetText(39175) + System.Environment.NewLine;//未设置方向
            }
            if (CalibrateMgr.Instance.StandardSensorMgr.GetUsedStandardSensor() == null)
            {
                strMsg += MultiLanguage.GetText(39179) + System.Environment.NewLine;//未选择使用的标准传感器
            }
            if (m_CurrentFreq == 0 || cmbFreq.SelectedItem == null)
            {
                strMsg += MultiLanguage.GetText(39176) + System.Environment.NewLine;//未选择频率
            }
            if (m_CurrentMage == 0)
            {
                strMsg += MultiLanguage.GetText(39177) + System.Environment.NewLine;//未设置幅值
            }
            if (string.IsNullOrEmpty(m_CurrentUnit))
            {
                strMsg += MultiLanguage.GetText(39178) + System.Environment.NewLine;//未设置单位
            }
            if (m_StandardSensor == null)
            {
                strMsg += MultiLanguage.GetText(39181) + System.Environment.NewLine;//获取标准传感器灵敏度失败;
            }
            return strMsg;
        }
        private void StartCalibrate()
        {
            // Unsubscribes first so the later subscription cannot register the handler twice if a
            // previous run left it attached.
            m_CalibrateSignal.SourceSignal.EventDataChanged -= this.OnSignalDataChanged;
            m_StandardSignal.SourceSignal.EventDataChanged -= this.OnSignalDataChanged;
            int nHandle = 0;
            int nStart = 0;
            m_MainController.GetHardWareCtrl().IsSignalSourceHandle(out nHandle);
            m_MainController.GetHardWareCtrl().IsSignalSourceStart(out nStart);
            // Sampling is stopped before ReSet changes the source and clears the buffers, then
            // restarted through ScopSample only after the handlers are attached.
            m_MainController.StopSample(false);
            // Starts the source only when a source handle exists and it is not running yet.
            if (nHandle == 1 && nStart == 0)
            {
                m_MainController.GetHardWareCtrl().StartSignalSource();
            }
            ReSet();
            m_CalibrateSignal.SourceSignal.EventDataChanged += this.OnSignalDataChanged;
            m_StandardSignal.SourceSignal.EventDataChanged += this.OnSignalDataChanged;
            m_MainController.ScopSample();
            m_MainController.ShowTip(MultiLanguage.GetText(39173), false);//灵敏度标定中…
        }
        //重置标定依赖数据；
        public void ReSet()
        {
            // Returns the state machine to the voltage-matching phase and drives the source at the
            // default voltage. SwitchSignalSource also begins the one-second settling wait.
            Status = SensitiveStatus.VirJudge;
            m_NewVoltage = DefaultVoltage;
            SwitchSignalSource(m_NewVoltage, m_CurrentFreq);
            // Four periods of the calibration frequency, for example a sample rate of 10240 at 160
            // Hz gives 4 × 10240 / 160 = 256 samples.
            m_DataCount = (int)(4 * m_CalibrateSignal.SourceSignal.GetSampleFreq() / m_CurrentFreq);
            m_CalibrateSignal.SetCalibrateFreq(m_CurrentFreq);
            m_StandardSignal.SetCalibrateFreq(m_CurrentFreq);
            //重置响应数据；
            m_ProcessData.Reset();
            StandardData = new float[] { };
            CalibrateData = new float[] { };
            StandardMageData = new float[] { };
            CalibrateMageData = new float[] { };
            StandardPhaseData = new float[] { };
            CalibratePhaseData = new float[] { };
            // An empty frequency axis stops CalRes from computing phase until FFTAnalysis has
            // produced spectra for this run.
            XData = new float[] { };
        }
        private void ShowInfo(float mage, float sensitity, float phase)
        {
            // Goes through each control's Dispatcher because this is also called from the
            // data-event path in CalRes, not only from the UI thread.
            this.txtResMage.Dispatcher.Invoke(() =>
           {
               this.txtResMage.Text = mage.ToString();
           });
            this.txtResPhase.Dispatcher.Invoke(() =>
          {
              this.txtResPhase.Text = phase.ToString();
          });
            this.txtResSensitive.Dispatcher.Invoke(() =>
           {
               this.txtResSensitive.Text = sensitity.ToString();
           });
        }
        /// <summary>
        /// Called only from the start handler on the UI thread, so it writes the text boxes
        /// directly.
        /// </summary>
        private void ClearShowInfo()
        {
            this.txtResMage.Text = "0";
            this.txtResPhase.Text = "0";
            this.txtResSensitive.Text = "0";
        }
        private void FillChat()
        {
            // The second argument is passed as true for all four charts.
            this.standardSensorVirView.FillData(StandardData.ToList<float>(), true);
            this.calibrateSensorVirView.FillData(CalibrateData.ToList<float>(), true);
            this.standardSensorMageView.FillData(StandardMageData.ToList<float>(), true);
            this.calibrateSensorMageView.FillData(CalibrateMageData.ToList<float>(), true);
        }
        private void ClearChat()
        {
            this.standardSensorVirView.ClearChat();
            this.calibrateSensorVirView.ClearChat();
            this.standardSensorMageView.ClearChat();
            this.calibrateSensorMageView.ClearChat();
        }
        #endregion

        #region 通道信号事件处理
        //把过来的数据转成自定义的数据结构
        public void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            // Forwards every change event from either subscribed channel. Processing syncs both
            // channels itself, so which channel raised the event does not matter.
            ProcessSignalMeasureValue(e.datachangesignal);
        }
        //更新信号源属性；
        private void SwitchSignalSource(float Voltage, float Freq)
        {
            // Sets the source output amplitude and frequency. The time is recorded and both
            // channels' block data are cleared, so samples taken under the old setting are not
            // mixed into the next estimate.
            m_ExtraSignal.Breadth = Voltage;
            m_ExtraSignal.Frequency = Freq;
            m_IsModifyBreath = true;
            m_ModifyBreathTime = DateTime.Now;
            m_CalibrateSignal.ResetBlockData();
            m_StandardSignal.ResetBlockData();
        }
        #endregion

        #region 数据处理及结果显示
        //录入数据，处理数据，并返回测量结果;
        private void ProcessSignalMeasureValue(Signal signal)
        {
            // The calibrated channel comes first in this list, and both FillData calls below use
            // the index returned for this synchronized pair.
            List<Signal> signalList = new List<Signal>() { m_CalibrateSignal.SourceSignal, m_StandardSignal.SourceSignal };
            bool IsHeadSignal = false;
            int nSignalPosition = 0;
            List<DATAPOS> DataPosList = m_ProcessData.GetSyncPos(signalList, out nSignalPosition, out IsHeadSignal);

            //DataPosList为第一个通道的数据，因为当DataPosList为0的时候return;
            if (DataPosList.Count == 0)
            {
                return;
            }
            // Records where the last returned block ends, so the next event continues after it.
            // For example, a last block at total position 2048 with 512 samples gives 2560. This
            // happens before the settling check, so blocks dropped while settling are consumed and
            // not replayed.
            long lastEnd = DataPosList[DataPosList.Count - 1].nTotalDataPos + DataPosList[DataPosList.Count - 1].nPerDataCount;
            m_ProcessData.SetPosCount(nSignalPosition, lastEnd);


            if (m_IsModifyBreath)
            {
                // Data arriving within the first second after a source change is discarded, giving
                // the output and sensors time to settle.
                TimeSpan ts = DateTime.Now - m_ModifyBreathTime;
                if (ts.Seconds >= 1)
                {
                    m_IsModifyBreath = false;
                }
                else
                {
                    return;
                }
            }

            int nStart = 0;
            for (int i = 0; i < DataPosList.Count; i++)
            {
                DATAPOS DataPos = DataPosList[i];
                nStart = this.m_CalibrateSignal.FillData(DataPos, nSignalPosition);
                nStart = this.m_StandardSignal.FillData(DataPos, nSignalPosition);
            }
            // A value below 1 from the last FillData means there is not yet enough buffered data
            // for an estimate, so nothing is computed for this event.
            if (nStart < 1)
            {
                return;
            }

            //计算虚拟值；
            float standardVir = m_StandardSignal.CalVirValue();
            float calibrateVir = m_CalibrateSignal.CalVirValue();
            //处理数据；
            m_nRet = ProcessCalibrationFlow(standardVir, calibrateVir);
            //实时计算出幅值，灵敏度。相位角；
            CalRes(standardVir, calibrateVir);

            // 1 means the voltage was changed (a new settling wait starts and the buffers are
            // cleared). 2 means the amplitude is within tolerance and the next block goes to
            // spectral analysis. 3 means the analysis is done, so the result is stored and the run
            // stops.
            switch (m_nRet)
            {
                case 1:
                    SwitchSignalSource(m_NewVoltage, m_CurrentFreq);
                    break;
                case 2:
                    Status = SensitiveStatus.FFTAnalysise;//精确虚拟值满足条件；
                    break;
                case 3:
                    SaveSensitiveRes();// 保存执行记录；
                    StopCalibrate();
                    break;
                default:
                    break;
            }
        }

        //根据虚拟值与期望值的差异，调整信号源输出电压；
        private int ProcessCalibrationFlow(float standardVirValue, float calibrateVirValue)
        {
            //正在进行中；
            int nReturnResult = 1;
            // Returns 1 for any state not listed, including Stop.
            switch (Status)
            {
                case SensitiveStatus.VirJudge:
                    // Converts the standard channel's value to physical amplitude with the
                    // standard sensor's sensitivity at the current frequency.
                    float standardAmpValue = SensorBase.GetMage(standardVirValue, m_StandardSensor.GetSensitivity(m_CurrentFreq));
                    float caliAmpValue = m_CurrentMage;
                    if (m_CurrentUnit == MultiLanguage.GetText(32275))//g
                    {
                        // With g selected, the requested amplitude is converted to m/s² before
                        // comparison, so 1 g is compared as 9.8.
                        caliAmpValue = m_CurrentMage * 9.8f;
                    }
                    // Example: a target of 10 m/s² with a measured 12 gives 1.2, which is above
                    // 1.1, so a new voltage is computed from the target, the measurement and the
                    // current voltage. A measured 10.5 gives 1.05, which is accepted.
                    float guessMage = standardAmpValue / caliAmpValue;
                    if (guessMage > 1 + DefaultError || guessMage < 1 - DefaultError)//虚拟值超出偏差范围，重新计算电压；
                    {
                        nReturnResult = 1;
                        m_NewVoltage = SensorBase.GetNewMage(caliAmpValue, standardAmpValue, m_NewVoltage);
                    }
                    else
                    {
                        nReturnResult = 2;
                    }
                    break;
                // This state is reached only after a block passed the amplitude check, so the
                // analysed data come from a source setting within tolerance.
                case SensitiveStatus.FFTAnalysise:
                    //measure mage;
                    FFTAnalysis();
                    nReturnResult = 3;
                    break;
            }
            return nReturnResult;
        }
        private void FFTAnalysis()
        {
            // 时域数据 x ; 傅里叶变换后的幅值、相位，与此对应的频率轴
            StandardData = m_StandardSignal.GetData();
            CalibrateData = m_CalibrateSignal.GetData();
            StandardMageData = m_StandardSignal.CalAmp();
            StandardPhaseData = m_StandardSignal.CalPhase();
            CalibrateMageData = m_CalibrateSignal.CalAmp();
            CalibratePhaseData = m_CalibrateSignal.CalPhase();
            XData = m_StandardSignal.GetXData();
        }
        private void CalRes(float standardVir, float calibrateVir)
        {
            // Runs on every processed block, so the readouts update live while the voltage is
            // being adjusted.
            float standardSen = m_StandardSensor.GetSensitivity(m_CurrentFreq);
            float standardPhase = m_StandardSensor.GetPhase(m_CurrentFreq); ;
            string calibrateSenUnit = m_CalibrateSensor.GetSensitiveUnit();
            //幅值计算；
            ResMage = standardVir / standardSen;
            //灵敏度计算；
            ResSensitive = m_StandardSensor.CalSensitive(calibrateVir, standardVir, calibrateSenUnit, m_CurrentFreq);
            //相位计算；
            if (XData.Length > 0)//有频率轴数据时才计算相位；
            {
                // Finds the axis bin closest to the calibration frequency. Because of <=, ties go
                // to the later bin: with axis {0, 10, 20, 30} and 15 Hz, both 10 and 20 are 5 away
                // and 20 is chosen.
                float temp = Math.Abs(XData[0] - m_CurrentFreq);
                float maxFreq = XData[0];
                for (int i = 1; i < XData.Length; i++)
                {
                    float t = Math.Abs(XData[i] - m_CurrentFreq);
                    if (t <= temp)
                    {
                        temp = t;
                        maxFreq = XData[i];
                    }
                }
                var index = XData.ToList().IndexOf(maxFreq);
                if (index != -1 && (CalibratePhaseData.Length != 0 && StandardPhaseData.Length != 0))
                {
                    // Phase difference between the channels at that bin, plus the standard
                    // sensor's own phase at the frequency. If either phase array is empty,
                    // ResPhase keeps its previous value.
                    float phase = CalibratePhaseData[index] - StandardPhaseData[index];
                    ResPhase = phase + standardPhase;
                }
            }
            ShowInfo(ResMage, ResSensitive, ResPhase);
            FillChat();
        }
        #endregion

        #region 结果处理
        //终止标定；
        public void StopCalibrate()
        {
            // Null checks allow calling this from Dispose when channels were never loaded.
            if (m_CalibrateSignal != null)
            {
                m_CalibrateSignal.SourceSignal.EventDataChanged -= this.OnSignalDataChanged;
            }
            if (m_StandardSignal != null)
            {
                m_StandardSignal.SourceSignal.EventDataChanged -= this.OnSignalDataChanged;
            }

            this.Status = SensitiveStatus.Stop;
            // Reuses the stop handler with null arguments to restore the toolbar, stop sampling
            // and the source, and hide the tip. That handler marshals its UI changes because this
            // call can arrive from the data path.
            StopToolButton_Click(null, null);
        }
        private void SaveSensitiveRes()
        {
            // The values go into the stored result object for the current direction. With no
            // result data for the direction, the run ends without storing anything.
            if (m_CurrentResultData == null)
            {
                return;
            }
            SensitiveResult result = m_CurrentResultData.GetSensitiveResult();
            CalibrateSystem.SignalInfo signalInfo = result.GetSignalInfo();
            //save signal info;
            signalInfo.SetCaliSampleFreq(m_CalibrateSignal.SourceSignal.GetSampleFreq());
            signalInfo.SetCaliSignalName(m_CalibrateSignal.SourceSignal.GetName());
            signalInfo.SetCaliSignalUnit(m_CalibrateSignal.SourceSignal.GetUnit());
            signalInfo.SetStandardSampleFreq(m_StandardSignal.SourceSignal.GetSampleFreq());
            signalInfo.SetStandardSignalName(m_StandardSignal.SourceSignal.GetName());
            signalInfo.SetStandardSignalUnit(m_StandardSignal.SourceSignal.GetUnit());

            //save other info;
            result.SetFreq(m_CurrentFreq);
            result.SetMage(m_CurrentMage);
            result.SetUnit(m_CurrentUnit);
            result.SetResMage(ResMage);
            result.SetPhase(ResPhase);
            result.SetSensitive(ResSensitive);
            result.SetDataCount(m_DataCount);
            result.FillStandardSourceData(StandardData.ToList());
            result.FillStandardMageData(StandardMageData.ToList());
            result.FillStandardPhaseData(StandardPhaseData.ToList());

            result.FillCalibrateSourceData(CalibrateData.ToList());
            result.FillCalibrateMageData(CalibrateMageData.ToList());
            result.FillCalibratePhaseData(CalibratePhaseData.ToList());
        }
        #endregion

        #region 工具栏按钮上响应消息
        private void StartToolButton_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation only when the current direction already has a resonance
            // frequency result.
            CalibrateSystem.ResonanceFreqResult resFreq = GetCurrentDirectionResonanceFreqResult();
            if (resFreq != null && resFreq.IsExistResult)
            {
                if (!WpfUtil.WinMsgBox(38049, DHMsgBoxIcon.Question))//是否重新标定;
                {
                    return;
                }
            }
            string strMsg = IsCanCalibrate();
            if (!string.IsNullOrEmpty(strMsg))
            {
                DHMsgBox.Show(strMsg, DHMsgBoxIcon.Error, null, false, 9);//未满足标定条件
                return;
            }
            // Toolbar changes happen before StartCalibrate; Save and Output stay disabled until
            // the stop handler enables them again.
            ClearShowInfo();
            m_StartBtn.Visibility = System.Windows.Visibility.Collapsed;
            m_StopBtn.Visibility = System.Windows.Visibility.Visible;
            m_SaveBtn.IsEnabled = false;
            m_OutputBtn.IsEnabled = false;
            m_MainController.ShowTip(MultiLanguage.GetText(39173), false);//灵敏度标定中…
            //开始标定
            StartCalibrate();
            //设置显示的范围
            InitChartView();

        }
        private ResultData GetCurrentResultData()
        {
            // Maps direction index 0, 1, 2 to the X, Y, Z results. No selection, no result set, or
            // any other index gives null.
            if (cmbDirection.SelectedIndex == -1)
            {
                return null;
            }
            if (m_CalibrateResult == null)
                return null;
            ResultData resultItem = null;
            if (cmbDirection.SelectedIndex == 0)
            {
                resultItem = m_CalibrateResult.GetXResult();
            }
            else if (cmbDirection.SelectedIndex == 1)
            {
                resultItem = m_CalibrateResult.GetYResult();
            }
            else if (cmbDirection.SelectedIndex == 2)
            {
                resultItem = m_CalibrateResult.GetZResult();
            }
            return resultItem;
        }

        private CalibrateSystem.ResonanceFreqResult GetCurrentDirectionResonanceFreqResult()
        {
            CalibrateSystem.ResultData resultItem = GetCurrentResultData();
            if (resultItem == null)
            {
                return null;
            }
            return resultItem.GetResonanceFreqResult();
        }

        private void StopToolButton_Click(object sender, RoutedEventArgs e)
        {
            // Each UI change goes through the control's Dispatcher because StopCalibrate can call
            // this handler from the data-event path.
            this.m_StartBtn.Dispatcher.Invoke(() =>
            {
                this.m_StartBtn.Visibility = System.Windows.Visibility.Visible;
            });

            this.m_StopBtn.Dispatcher.Invoke(() =>
            {
                this.m_StopBtn.Visibility = System.Windows.Visibility.Collapsed;
            });

            // Stops acquisition before stopping the source.
            m_MainController.StopSample(false);
            m_MainController.GetHardWareCtrl().StopSignalSource();

            this.m_SaveBtn.Dispatcher.Invoke(() =>
            {
                this.m_SaveBtn.IsEnabled = true;
            });

            this.m_OutputBtn.Dispatcher.Invoke(() =>
            {
                this.m_OutputBtn.IsEnabled = true;
            });

            m_MainController.HideTip();
        }

        private void SaveToolButton_Click(object sender, RoutedEventArgs e)
        {
            CalibrateSystem.ResultData resultItem = GetCurrentResultData();
            if (resultItem == null)
            {
                return;
            }
            // Opens the report for the current direction as a modal dialog owned by the main
            // window; it does nothing when there is no result data for that direction.
            ReportWindow rw = new ReportWindow();
            rw.Init(resultItem.GetReportData());
            rw.Owner = System.Windows.Application.Current.MainWindow;
            rw.ShowDialog();
        }

        private void OutputToolButton_Click(object sender, RoutedEventArgs e)
        {
            CalibrateSystem.SensorSelectMgr selectItem = CalibrateSystem.CalibrateMgr.Instance.SensorSelectMgr;
            CalibrateSystem.ResultData res = GetCurrentResultData();
            int index = cmbDirection.SelectedIndex;
            // Exports only when a sensor is selected and loaded, a direction is chosen and that
            // direction has result data. The direction index is passed so the report uses the
            // matching result.
            if (!selectItem.IsSetSensor || res == null || m_CalibrateSensor == null || index == -1)
            {
                return;
            }

            CalibrateSystem.CalibrateReport report = new CalibrateSystem.CalibrateReport();
            report.SaveReport(m_CalibrateSensor, selectItem, res, index);
        }

        #endregion
        public void Dispose()
        {
            // Stops any active run first, which also stops sampling and the signal source through
            // the stop handler. UI handlers are then detached and the chart views released.
            this.StopCalibrate();
            RemoveEvent();
            standardSensorVirView.Dispose();
            calibrateSensorVirView.Dispose();
            standardSensorMageView.Dispose();
            calibrateSensorMageView.Dispose();
        }
    }
}
