/*
 * Runs a resonance-frequency calibration on two live channels, a standard sensor and the sensor
 * under test, while driving an excitation source. Each data batch first goes to a voltage-adjust
 * stage that rescales the excitation until the standard channel's amplitude is within 10% of the
 * entered target. It then switches the source to a sweep, and every later batch recomputes the
 * raw, FFT and averaged curves, their difference, and a resonance point. The user-control's fields
 * (Status, m_DataCount and the data arrays) carry this state between the data handler, the display
 * methods and SaveSensitiveRes, which writes it into the result for the selected X/Y/Z direction.
 * SetParam must run before any button is used, since loading channels, sensors and text handlers
 * happens only there.
 */
using Algorithm;
using CalibrateSystem;
using Channel;
using Common;
using ObdeVio;
using FenbeVel;
using ParamCommonControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace MilaRix
{
    /// <summary>
    /// ResonanceFreqView.xaml 的交互逻辑
    /// </summary>
    public partial class ResonanceFreqView : UserControl
    {
        #region 常量设置

        /// <summary>
        /// Used as the starting excitation voltage by ReSet, and also as the initial value of
        /// m_CurrentStartFreq in LoadSensor.
        /// </summary>
        private const float DefaultVoltage = 1000;//激励默认电压
        private const float DefaultError = 0.1f;//振幅默认误差

        #endregion

        #region 字段

        //数据个数
        private int m_DataCount = 0;
        //新信号当前状态
        private SensitiveStatus Status;
        //计算标定过程的返回值
        private int m_nRet = 0;
        //当前 最大幅度值
        private float ResMage;
        //当前 幅度值对应的 频率值
        private float ResFreq;
        //共振频率
        private float ResResonanceFreq;
        //sl=-3db时的分贝值
        private float ResDB;
        //共振频率下标
        private int ResIndex;
        //原始数据
        private float[] StandardData = new float[0];
        /// <summary>
        /// ReSet sizes each of these arrays to m_DataCount. FFTAnalysis refills them on every
        /// analysis pass, and ChangeDirection rebuilds them from a saved result; CalibratePlusData
        /// is the element-wise difference of the two averaged arrays.
        /// </summary>
        private float[] CalibrateData = new float[0];
        private float[] StandardMageData = new float[0];
        private float[] CalibrateMageData = new float[0];
        private float[] StandardAveData = new float[0];
        private float[] CalibrateAveData = new float[0];
        private float[] CalibratePlusData = new float[0];
        /// <summary>
        /// Starts empty and is only filled by FFTAnalysis from the standard item, so CalRes can
        /// index it only after an analysis pass.
        /// </summary>
        private float[] XData = new float[0];
        //设定激励信号电压
        private float m_NewVoltage = DefaultVoltage;
        /// <summary>
        /// 是否正在修改激励信号
        /// </summary>
        private bool m_IsModifyBreath = false;
        /// <summary>
        /// 修改信号时间
        /// </summary>
        private DateTime m_ModifyBreathTime = DateTime.Now;
        /// <summary>
        /// 计算和截取数据类
        /// </summary>
        private ProcessData m_ProcessData = new ProcessData();
        //开始按钮
        private MenuButton m_StartBtn;
        //停止按钮
        private MenuButton m_StopBtn;
        //保存按钮
        private MenuButton m_SaveBtn;
        //输出按钮
        private MenuButton m_OutputBtn;

        /// <summary>
        /// 主控制器接口
        /// </summary>
        private IMainController m_MainController;
        /// <summary>
        /// 硬件控制器接口
        /// </summary>
        private IHardWareCtrl m_HardWareCtrl;
        /// <summary>
        /// Calibrate传感器
        /// </summary>
        private CalibrateSystem.Sensor m_CalibrateSensor = null;
        /// <summary>
        /// Standard传感器
        /// </summary>
        private StandardSensor m_StandardSensor = null;
        /// <summary>
        /// Calibrate传感器的检定结果
        /// </summary>
        private CalibrateResult m_CalibrateResult = null;
        /// <summary>
        /// 原始传感器通道
        /// </summary>
        private ResonanceFreqSignalItem m_StandardSignal = null;
        /// <summary>
        /// 已检传感器通道
        /// </summary>
        private ResonanceFreqSignalItem m_CalibrateSignal = null;
        /// <summary>
        /// 激励
        /// </summary>
        private SignalSourceParam m_ExtraSignal = null;
        /// <summary>
        /// 当前的方向
        /// </summary>
        private string m_CurrentDirection = "";
        /// <summary>
        /// 当前的振幅
        /// </summary>
        private float m_CurrentMage = 0;
        /// <summary>
        /// 当前起始频率
        /// </summary>
        private float m_CurrentStartFreq = 0;
        /// <summary>
        /// 当前结束频率
        /// </summary>
        private float m_CurrentEndFreq = 0;
        /// <summary>
        /// 当前计算次数
        /// </summary>
        private int m_CurrentCountNum = 0;
        /// <summary>
        /// 当前检定结果
        /// </summary>
        private ResultData m_CurrentResultData = null;

        #endregion

        #region 构造函数
        public ResonanceFreqView()
        {
            // Must run before CreateMenuButton, because m_ButtonPanel and the image resources come
            // from the XAML that this call loads.
            InitializeComponent();

            CreateMenuButton();
        }

        /// <summary>
        /// 创建菜单按钮
        /// </summary>
        private void CreateMenuButton()
        {
            //开始按钮
            m_StartBtn = new MenuButton();
            m_StartBtn.Content = MultiLanguage.GetText(40002);
            m_StartBtn.ImageSource = this.FindResource("StartImageSource") as BitmapImage;
            m_StartBtn.Style = ResourceMgr.m_DHMenuButtonStyle;
            m_StartBtn.Click += new RoutedEventHandler(StartToolButton_Click);
            m_ButtonPanel.Children.Add(m_StartBtn);
            //停止按钮
            m_StopBtn = new MenuButton();
            m_StopBtn.Content = MultiLanguage.GetText(40023);
            m_StopBtn.ImageSource = this.FindResource("StopImageSource") as BitmapImage;
            m_StopBtn.Style = ResourceMgr.m_DHMenuButtonStyle;
            m_StopBtn.Click += new RoutedEventHandler(StopToolButton_Click);
            // Start and Stop share a slot. The click handlers swap their visibility so that only
            // one is shown, and Stop starts hidden because nothing is running yet.
            m_StopBtn.Visibility = Visibility.Hidden;
            m_ButtonPanel.Children.Add(m_StopBtn);
            //保存按钮
            m_SaveBtn = new MenuButton();
            m_SaveBtn.Content = MultiLanguage.GetText(40003);
            m_SaveBtn.ImageSource = this.FindResource("SaveImageSource") as BitmapImage;
            // The disabled image is the same as the normal one. Save and Output are disabled while
            // a run is in progress and enabled again by the Stop handler.
            m_SaveBtn.UnableImageSource = this.FindResource("SaveImageSource") as BitmapImage;
            m_SaveBtn.Style = ResourceMgr.m_DHMenuButtonStyle;
            m_SaveBtn.Click += new RoutedEventHandler(SaveToolButton_Click);
            m_ButtonPanel.Children.Add(m_SaveBtn);
            //输出按钮
            m_OutputBtn = new MenuButton();
            m_OutputBtn.Content = MultiLanguage.GetText(40004);
            m_OutputBtn.ImageSource = this.FindResource("OutPutImageSource") as BitmapImage;
            m_OutputBtn.UnableImageSource = this.FindResource("OutPutImageSource") as BitmapImage;
            m_OutputBtn.Style = ResourceMgr.m_DHMenuButtonStyle;
            m_OutputBtn.Click += new RoutedEventHandler(OutputToolButton_Click);
            m_ButtonPanel.Children.Add(m_OutputBtn);
        }
        #endregion

        #region 方法
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="_MainController">主控制类接口</param>
        /// <param name="_HardWareCtrl">硬件控制类接口</param>
        public void SetParam(IMainController _MainController, IHardWareCtrl _HardWareCtrl)
        {
            // Every hardware call in this control goes through these two references, so SetParam
            // has to come before Start, Stop or Dispose.
            m_MainController = _MainController;
            m_HardWareCtrl = _HardWareCtrl;
            Init();

        }
        #region 标定过程
        /// <summary>
        /// 标定算法
        /// </summary>
        private void Init()
        {
            // Order matters here: LoadSensor ends by calling ChangeDirection, which reads
            // m_CalibrateSignal and m_StandardSignal from LoadChannel. AddEvent comes last, so the
            // Text and SelectedIndex assignments made while loading do not fire the change
            // handlers.
            LoadChannel();
            LoadSensor();
            AddEvent();
        }
        /// <summary>
        /// 加载初始信号
        /// </summary>
        public void ReSet()
        {
            // Every run begins in the voltage-adjust stage at the default voltage, with a
            // fixed-frequency excitation at the start frequency.
            Status = SensitiveStatus.VirJudge;
            m_NewVoltage = DefaultVoltage;
            SwitchSignalSource(m_NewVoltage, m_CurrentStartFreq);

            // Sample count for one run is sampleFreq / (end − start) × countNum × log2(end /
            // start), truncated to int. For example, 51200 Hz, 1000 to 5000 Hz and a count of 10
            // gives 51200/4000 = 12.8, × 10 = 128, × log2(5) ≈ 2.3219, ≈ 297.2, so 297 samples.
            m_DataCount = (int)(m_CalibrateSignal.SourceSignal.GetSampleFreq() / (m_CurrentEndFreq - m_CurrentStartFreq) * m_CurrentCountNum * Math.Log((m_CurrentEndFreq / m_CurrentStartFreq), 2));
            m_CalibrateSignal.SetCalibrateFreq(m_DataCount, m_CurrentStartFreq);
            m_StandardSignal.SetCalibrateFreq(m_DataCount, m_CurrentStartFreq);
            m_ProcessData.Reset();
            StandardData = new float[m_DataCount];
            CalibrateData = new float[m_DataCount];
            StandardMageData = new float[m_DataCount];
            CalibrateMageData = new float[m_DataCount];
            StandardAveData = new float[m_DataCount];
            CalibrateAveData = new float[m_DataCount];
            CalibratePlusData = new float[m_DataCount];
            // Emptied so that a previous run's axis cannot be reused before the first FFTAnalysis
            // of this run.
            XData = new float[0];
        }
        /// <summary>
        /// 数据产生事件
        /// </summary>
        /// <param name="sender">事件发出者</param>
        /// <param name="e">事件参数</param>
        public void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            ProcessSignalMeasureValue(e.datachangesignal);
        }

        /// <summary>
        /// 切换信号源
        /// </summary>
        private void SwitchSignalSource(float Voltage, float Freq)
        {
            // This overload sets a single fixed frequency. The parameterless overload below sets a
            // start/end range with a sweep rate instead.
            m_ExtraSignal.Breadth = Voltage;
            m_ExtraSignal.Frequency = Freq;
            m_ExtraSignal.ChannelType = MultiLanguage.GetText(1664);

            // Marks the time of the change so that ProcessSignalMeasureValue can ignore about one
            // second of data. The block resets below drop whatever both items buffered under the
            // old excitation.
            m_IsModifyBreath = true;
            m_ModifyBreathTime = DateTime.Now;
            m_CalibrateSignal.ResetBlockData();
            m_StandardSignal.ResetBlockData();
        }
        /// <summary>
        /// 切换信号源
        /// </summary>
        private void SwitchSignalSource()
        {
            // Uses m_NewVoltage as left by the adjust stage, so the sweep starts at the voltage
            // that brought the amplitude within range.
            m_ExtraSignal.Breadth = m_NewVoltage;
            m_ExtraSignal.ChannelType = MultiLanguage.GetText(1663);
            m_ExtraSignal.StartFrequency = m_CurrentStartFreq;
            m_ExtraSignal.EndFrequency = m_CurrentEndFreq;
            m_ExtraSignal.SweptRate = 2;
            m_IsModifyBreath = true;
            m_ModifyBreathTime = DateTime.Now;
            m_CalibrateSignal.ResetBlockData();
            m_StandardSignal.ResetBlockData();
        }
        /// <summary>
        /// 处理分析数据
        /// </summary>
        /// <param name="signal">产生数据的信号</param>
        private void ProcessSignalMeasureValue(Signal signal)
        {
            // The calibrate channel is listed first and the standard second. GetSyncPos works on
            // both together, so the two items are filled from the same positions.
            List<Signal> listSigals = new List<Signal>();
            listSigals.Add(m_CalibrateSignal.SourceSignal);
            listSigals.Add(m_StandardSignal.SourceSignal);

            List<Signal> listSignal = listSigals;

            int nDatasetLengh = 0;
            bool bfull = false;
            List<DATAPOS> dataPosList = m_ProcessData.GetSyncPos(listSignal, out nDatasetLengh, out bfull);
            // No synchronised positions yet means nothing to process for this event.
            if (dataPosList.Count == 0)
            {
                return;
            }

            // The end of the newest block is its total position plus its sample count. It is
            // recorded even when the batch is then skipped for settling.
            long currentTotalIndex = dataPosList[dataPosList.Count - 1].nTotalDataPos + dataPosList[dataPosList.Count - 1].nPerDataCount;
            m_ProcessData.SetPosCount(nDatasetLengh, currentTotalIndex);

            // For at least one whole second after an excitation change, no data is filled or
            // analysed; after that the flag clears and processing resumes.
            if (m_IsModifyBreath)
            {
                TimeSpan value = DateTime.Now - m_ModifyBreathTime;
                if (value.Seconds >= 1)
                {
                    m_IsModifyBreath = false;
                }
                else
                {
                    return;
                }
            }

            int num = 0;
            for (int i = 0; i < dataPosList.Count; i++)
            {
                DATAPOS pos = dataPosList[i];
                // num is overwritten on each position, so the check below sees only the standard
                // item's count from the last position; a value below 1 means there is nothing to
                // analyse yet.
                num = m_CalibrateSignal.FillData(pos, nDatasetLengh);
                num = m_StandardSignal.FillData(pos, nDatasetLengh);
            }

            if (num < 1)
            {
                return;
            }

            // These two values feed ProcessCalibrationFlow. In the adjust stage only the standard
            // value is used.
            float standardVirValue = m_StandardSignal.CalVirValue();
            float calibrateVirValue = m_CalibrateSignal.CalVirValue();

            m_nRet = ProcessCalibrationFlow(standardVirValue, calibrateVirValue);

            switch (m_nRet)
            {
                // The voltage was out of range: restart the fixed-frequency excitation at the
                // corrected voltage (this also starts a new settling second) and show the measured
                // amplitude.
                case 1:
                    //重设激励
                    SwitchSignalSource(m_NewVoltage, m_CurrentStartFreq);
                    //显示幅度
                    ShowMage();
                    break;
                case 2:
                    //切换激励进行扫描
                    if (Status == SensitiveStatus.VirJudge)
                    {
                        // Only the first transition out of the adjust stage starts the sweep.
                        // Later passes are already in FFTAnalysise and leave the running sweep
                        // alone.
                        SwitchSignalSource();
                    }
                    Status = SensitiveStatus.FFTAnalysise;
                    break;
                case 3:
                    //保存计算结果
                    SaveSensitiveRes();
                    // StopCalibrate unhooks both handlers and then runs the Stop click path, which
                    // calls SaveSensitiveRes again.
                    StopCalibrate();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 计算标定过程
        /// </summary>
        /// <param name="standardVirValue">原始传感器灵敏度</param>
        /// <param name="calibrateVirValue">已检传感器灵敏度</param>
        private int ProcessCalibrationFlow(float standardVirValue, float calibrateVirValue)
        {
            // Any status other than the two handled below, such as Stop, leaves the return value
            // at 1.
            int nRet = 1;
            switch (Status)
            {
                case SensitiveStatus.VirJudge:
                    // 调整幅度至一定范围
                    ResMage = standardVirValue / m_StandardSensor.GetSensitivity(m_CurrentStartFreq);
                    float dRatio = ResMage / m_CurrentMage;
                    // Example: target 10 and measured 8 gives a ratio of 0.8, which is outside
                    // [0.9, 1.1], so the voltage becomes 1000 × 10 / 8 = 1250. A measured 10.5
                    // gives 1.05, which is accepted, and the flow moves on to the sweep.
                    if (dRatio > 1.1f || dRatio < 0.9f)  // 在10%误差范围之外
                    {
                        nRet = 1;
                        m_NewVoltage = m_NewVoltage * m_CurrentMage / ResMage;
                    }
                    else
                    {
                        nRet = 2;
                    }
                    break;

                case SensitiveStatus.FFTAnalysise:
                    // Every batch in this stage recomputes all arrays and the resonance point from
                    // the data gathered so far, and refreshes the display.
                    FFTAnalysis(standardVirValue, calibrateVirValue);
                    CalRes();
                    nRet = 2;
                    break;
            }

            return nRet;

        }
        /// <summary>
        /// 进行FFT分析
        /// </summary>
        /// <param name="standardVirValue">原始传感器灵敏度</param>
        /// <param name="calibrateVirValue">已检传感器灵敏度</param>
        private void FFTAnalysis(float standardVirValue, float calibrateVirValue)
        {
            //处理数据
            StandardData = m_StandardSignal.GetData();
            // Raw, FFT and averaged data come from the item wrappers. GetAveData is given the raw
            // array, so it must run after GetData.
            CalibrateData = m_CalibrateSignal.GetData();

            StandardMageData = m_StandardSignal.GetFFTData();
            CalibrateMageData = m_CalibrateSignal.GetFFTData();

            CalibrateAveData = m_CalibrateSignal.GetAveData(CalibrateData);
            StandardAveData = m_StandardSignal.GetAveData(StandardData);

            // Loops over m_DataCount, which assumes both averaged arrays are at least that long;
            // CalibratePlusData itself was allocated at that length by ReSet.
            for (int i = 0; i < m_DataCount; i++)
            {
                CalibratePlusData[i] = CalibrateAveData[i] - StandardAveData[i];
            }

            XData = m_StandardSignal.GetXData();
        }
        /// <summary>
        /// 计算结果
        /// </summary>
        private void CalRes()
        {
            // The peak returned by CalMageValue is looked up in StandardMageData by exact value.
            // IndexOf returns the first match, and its index picks the frequency from XData, so
            // the lookup relies on that value being present in the array.
            ResMage = m_StandardSignal.CalMageValue();
            int index = StandardMageData.ToList().IndexOf(ResMage);
            ResFreq = XData[index];

            CalStatInfo info = new CalStatInfo();
            info.CalMaxMinAve(0, CalibratePlusData.Length - 1, CalibratePlusData);

            // The threshold is two-thirds of the difference curve's maximum. For example, a
            // maximum of 9 gives 6.
            float tempDB = info.m_fltValueMax * 2 / 3;

            for (int i = 0; i < CalibratePlusData.Length - 1; i++)
            {
                // Finds the first upward crossing of the threshold. With data [2, 5, 6, 7, 9] and
                // threshold 6, i = 2 matches (6 ≤ 6 and 7 > 6), so ResIndex is 2 and ResDB is 6.
                // If nothing crosses, the three results keep their previous values.
                if (CalibratePlusData[i] <= tempDB && CalibratePlusData[i + 1] > tempDB)
                {
                    ResIndex = i;
                    ResResonanceFreq = XData[i];
                    ResDB = CalibratePlusData[i];
                    break;
                }
            }

            // Runs on the data-event path, so ShowInfo marshals to the UI thread itself.
            ShowInfo();
            FillChat();
        }
        /// <summary>
        /// 判断是否可以进行检定
        /// </summary>
        /// <returns>非空则无法检定</returns>
        private string IsCanCalibrate()
        {
            // Collects every failed check as a localized line instead of stopping at the first, so
            // an empty string means calibration can start.
            string error = "";
            if (m_CalibrateSensor == null)
            {
                error += MultiLanguage.GetText(40024) + Environment.NewLine;
            }
            if (m_StandardSignal == null || m_CalibrateSignal == null || m_ExtraSignal == null)
            {
                error += MultiLanguage.GetText(40025) + Environment.NewLine;
            }
            // Only sensors whose direction is CommonDefine.SanXiang need a direction chosen.
            if (m_CalibrateSensor != null && m_CalibrateSensor.GetDirection() == CommonDefine.SanXiang && string.IsNullOrEmpty(m_CurrentDirection))
            {
                error += MultiLanguage.GetText(40028) + Environment.NewLine;
            }
            //判断灵敏度
            if (CalibrateMgr.Instance.StandardSensorMgr.GetUsedStandardSensor() == null)
            {
                error += MultiLanguage.GetText(40032) + Environment.NewLine;
            }

            // The text handlers only ever store positive values, so zero here means no valid value
            // has been entered since the field was last set.
            if (m_CurrentStartFreq == 0)
            {
                error += MultiLanguage.GetText(40035) + Environment.NewLine;
            }
            if (m_CurrentEndFreq == 0)
            {
                error += MultiLanguage.GetText(40036) + Environment.NewLine;
            }
            if (m_CurrentCountNum == 0)
            {
                error += MultiLanguage.GetText(40037) + Environment.NewLine;
            }
            if (m_CurrentMage == 0)
            {
                error += MultiLanguage.GetText(40038) + Environment.NewLine;
            }

            // This catches a reversed or empty range, which would also make the log2 term in ReSet
            // zero or negative.
            if (m_CurrentStartFreq >= m_CurrentEndFreq)
            {
                error += MultiLanguage.GetText(40039) + Environment.NewLine;
            }
            if (m_StandardSensor == null)
            {
                error += MultiLanguage.GetText(40034) + Environment.NewLine;
            }
            return error;
        }
        /// <summary>
        /// 开始计算
        /// </summary>
        private void StartCalibrate()
        {
            // Unhooking first prevents a second subscription when Start is pressed again, because
            // removing a handler that is not attached has no effect.
            m_CalibrateSignal.SourceSignal.EventDataChanged -= OnSignalDataChanged;
            m_StandardSignal.SourceSignal.EventDataChanged -= OnSignalDataChanged;

            int isSignalSource = 0, isSignalSourceStart = 0;
            m_MainController.GetHardWareCtrl().IsSignalSourceHandle(out isSignalSource);
            m_MainController.GetHardWareCtrl().IsSignalSourceStart(out isSignalSourceStart);
            // Sampling is stopped before ReSet reallocates the arrays. The handlers are attached
            // only after ReSet, so the first event already sees arrays of the new m_DataCount.
            m_MainController.StopSample(false);
            // The source is started only when a source handle exists (1) and is not already
            // running (0).
            if (isSignalSource == 1 && isSignalSourceStart == 0)
            {
                m_MainController.GetHardWareCtrl().StartSignalSource();
            }
            ReSet();
            m_CalibrateSignal.SourceSignal.EventDataChanged += OnSignalDataChanged;
            m_StandardSignal.SourceSignal.EventDataChanged += OnSignalDataChanged;

            // Called only after the handlers are in place, so no data produced by this call goes
            // unhandled.
            m_MainController.ScopSample();
            m_MainController.ShowTip(MultiLanguage.GetText(39173), false);
        }

        #endregion

        #region 显示信息
        /// <summary>
        /// 显示信息
        /// </summary>
        private void ShowInfo()
        {
            // Dispatcher.Invoke runs each update synchronously on the control's UI thread, because
            // ShowInfo is reached from the data-event path as well as from UI handlers.
            txtResMage.Dispatcher.Invoke(new Action(() =>
            {
                txtResMage.Text = ResMage.ToString();
            }));
            txtResFreq.Dispatcher.Invoke(new Action(() =>
            {
                txtResFreq.Text = ResFreq.ToString();
            }));
            txtResResonanceFreq.Dispatcher.Invoke(new Action(() =>
            {
                txtResResonanceFreq.Text = ResResonanceFreq.ToString();
            }));
            txtResDB.Dispatcher.Invoke(new Action(() =>
            {
                txtResDB.Text = ResDB.ToString();
            }));
        }
        /// <summary>
        /// 显示幅值
        /// </summary>
        private void ShowMage()
        {
            txtResMage.Dispatcher.Invoke(new Action(() =>
            {
                txtResMage.Text = ResMage.ToString();
            }));
        }
        /// <summary>
        /// 清空状态信息
        /// </summary>
        private void ClearShowInfo()
        {
            // Sets the text directly and is called only from the Start click, which is already on
            // the UI thread.
            txtResMage.Text = "";
            txtResFreq.Text = "";
            txtResResonanceFreq.Text = "";
            txtResDB.Text = "";
        }

        #endregion

        #region 波形图

        /// <summary>
        /// 刷新图形
        /// </summary>
        private void FillChat()
        {
            //计权图
            calibrateSensorAverageView.FillData(CalibrateAveData.ToList(), true);
            standardSensorAverageView.FillData(StandardAveData.ToList(), true);
            //差值图
            calibrateSensorPlusView.FillData(CalibratePlusData.ToList(), true);
            //原始数据图
            standardSensorVirView.FillData(StandardData.ToList(), true);
            calibrateSensorVirView.FillData(CalibrateData.ToList(), true);
            //快速傅里叶变换图
            standardSensorMageView.FillData(StandardMageData.ToList(), true);
            calibrateSensorMageView.FillData(CalibrateMageData.ToList(), true);

            //图表光标位于最大值
            if (CalibrateAveData.Length != 0)
            {
                calibrateSensorAverageView.ChangeCursorSelectPos(ResIndex);
            }
            if (StandardAveData.Length != 0)
            {
                standardSensorAverageView.ChangeCursorSelectPos(ResIndex);
            }
            if (CalibratePlusData.Length != 0)
            {
                calibrateSensorPlusView.ChangeCursorSelectPos(ResIndex);
            }
        }
        /// <summary>
        /// 清空图形信息
        /// </summary>
        private void ClearChat()
        {
            calibrateSensorAverageView.ClearChat();
            standardSensorAverageView.ClearChat();
            calibrateSensorPlusView.ClearChat();

            standardSensorVirView.ClearChat();
            calibrateSensorVirView.ClearChat();
            standardSensorMageView.ClearChat();
            calibrateSensorMageView.ClearChat();
        }
        /// <summary>
        /// 初始化图形信息
        /// </summary>
        private void InitChartView(ResonanceFreqResult resultItem = null)
        {
            // With a saved result, the axes use the sample rate, name and unit stored with it.
            // Without one, they use the live signals, and nothing is initialised if either live
            // signal is missing.
            if (resultItem != null)
            {
                CalibrateSystem.SignalInfo signalInfo = resultItem.GetSignalInfo();
                float standardSampleFreq = signalInfo.GetStandardSampleFreq();
                string standardSignalName = signalInfo.GetStandardSignalName();
                string standardSignalUnit = signalInfo.GetStandardSignalUnit();

                float caliSampleFreq = signalInfo.GetCaliSampleFreq();
                string caliSignalName = signalInfo.GetCaliSignalName();
                string caliSignalUnit = signalInfo.GetCaliSignalUnit();

                //初始化衰减图表(零线)
                calibrateSensorAverageView.Init(caliSampleFreq, caliSignalName + "_Res", m_DataCount, caliSignalUnit);
                standardSensorAverageView.Init(standardSampleFreq, standardSignalName + "_Res", m_DataCount, standardSignalUnit);
                //初始化计权信号差值图(平直)
                calibrateSensorPlusView.Init(caliSampleFreq, caliSignalName + "_Plus", m_DataCount, caliSignalUnit);
                //初始化原始数据图
                standardSensorVirView.Init(standardSampleFreq, standardSignalName, m_DataCount, standardSignalUnit);
                calibrateSensorVirView.Init(caliSampleFreq, caliSignalName, m_DataCount, caliSignalUnit);
                //初始化快速傅里叶变换波形图
                standardSensorMageView.Init(standardSampleFreq, standardSignalName + "_FFT", m_DataCount, standardSignalUnit);
                calibrateSensorMageView.Init(caliSampleFreq, caliSignalName + "_FFT", m_DataCount, caliSignalUnit);
                //X轴设置有效区域
                calibrateSensorAverageView.SetXCoorMinMax(m_CurrentStartFreq, m_CurrentEndFreq);
                standardSensorAverageView.SetXCoorMinMax(m_CurrentStartFreq, m_CurrentEndFreq);
                calibrateSensorPlusView.SetXCoorMinMax(m_CurrentStartFreq, m_CurrentEndFreq);
                //改变光标位置改变
                calibrateSensorAverageView.ReSetCursorPosChangedEvent();
                standardSensorAverageView.ReSetCursorPosChangedEvent();
                calibrateSensorPlusView.ReSetCursorPosChangedEvent();
                //波形图
                float max = 4 * m_DataCount / caliSampleFreq;
                standardSensorVirView.SetXCoorMinMax(0, max);
                calibrateSensorVirView.SetXCoorMinMax(0, max);
            }
            else
            {
                if (m_CalibrateSignal != null && m_StandardSignal != null)
                {
                    //初始化衰减图表(零线)
                    calibrateSensorAverageView.Init(m_CalibrateSignal.SourceSignal.GetSampleFreq(), m_CalibrateSignal.SourceSignal.GetName() + "_Res", m_DataCount, m_CalibrateSignal.SourceSignal.GetUnit());
                    standardSensorAverageView.Init(m_StandardSignal.SourceSignal.GetSampleFreq(), m_StandardSignal.SourceSignal.GetName() + "_Res", m_DataCount, m_StandardSignal.SourceSignal.GetUnit());
                    //初始化计权信号差值图(平直)
                    calibrateSensorPlusView.Init(m_CalibrateSignal.SourceSignal.GetSampleFreq(), m_CalibrateSignal.SourceSignal.GetName() + "_Plus", m_DataCount, m_CalibrateSignal.SourceSignal.GetUnit());
                    //初始化原始数据图
                    standardSensorVirView.Init(m_StandardSignal.SourceSignal.GetSampleFreq(), m_StandardSignal.SourceSignal.GetName(), m_DataCount, m_StandardSignal.SourceSignal.GetUnit());
                    calibrateSensorVirView.Init(m_CalibrateSignal.SourceSignal.GetSampleFreq(), m_CalibrateSignal.SourceSignal.GetName(), m_DataCount, m_CalibrateSignal.SourceSignal.GetUnit());
                    //初始化快速傅里叶变换波形图
                    standardSensorMageView.Init(m_StandardSignal.SourceSignal.GetSampleFreq(), m_StandardSignal.SourceSignal.GetName() + "_FFT", m_DataCount, m_StandardSignal.SourceSignal.GetUnit());
                    calibrateSensorMageView.Init(m_CalibrateSignal.SourceSignal.GetSampleFreq(), m_CalibrateSignal.SourceSignal.GetName() + "_FFT", m_DataCount, m_CalibrateSignal.SourceSignal.GetUnit());
                    //X轴设置有效区域
                    calibrateSensorAverageView.SetXCoorMinMax(m_CurrentStartFreq, m_CurrentEndFreq);
                    standardSensorAverageView.SetXCoorMinMax(m_CurrentStartFreq, m_CurrentEndFreq);
                    calibrateSensorPlusView.SetXCoorMinMax(m_CurrentStartFreq, m_CurrentEndFreq);
                    //改变光标位置改变
                    calibrateSensorAverageView.ReSetCursorPosChangedEvent();
                    standardSensorAverageView.ReSetCursorPosChangedEvent();
                    calibrateSensorPlusView.ReSetCursorPosChangedEvent();
                    //波形图
                    float max = 4 * m_DataCount / m_CalibrateSignal.SourceSignal.GetSampleFreq();
                    standardSensorVirView.SetXCoorMinMax(0, max);
                    calibrateSensorVirView.SetXCoorMinMax(0, max);
                }
            }


        }
        #endregion
        /// <summary>
        /// 加载传感器
        /// </summary>
        private void LoadSensor()
        {
            SensorSelectMgr mgr = CalibrateMgr.Instance.SensorSelectMgr;
            // An early return here leaves m_CalibrateSensor null, and IsCanCalibrate then reports
            // it when Start is pressed.
            if (!mgr.IsSetSensor)
            {
                return;
            }
            m_CalibrateSensor = CalibrateMgr.Instance.SensorMgr.GetSensor(mgr.GetFactory(), mgr.GetModel(), mgr.GetSensorId());
            if (m_CalibrateSensor == null)
            {
                return;
            }
            m_CalibrateResult = CalibrateMgr.Instance.CalibrateResultMgr.GetCalibrateResult(m_CalibrateSensor.GetFactory(), m_CalibrateSensor.GetModel(), m_CalibrateSensor.GetSensorId());
            txtFactory.Text = m_CalibrateSensor.GetFactory();
            txtModel.Text = m_CalibrateSensor.GetModel();
            txtSensorId.Text = m_CalibrateSensor.GetSensorId();
            // The direction selector is hidden for sensors marked CommonDefine.DanXiang and shown
            // for all others.
            if (m_CalibrateSensor.GetDirection() == CommonDefine.DanXiang)
            {
                spDirection.Visibility = Visibility.Hidden;
            }
            else
            {
                spDirection.Visibility = Visibility.Visible;
            }
            // SelectedIndex 0 is set before AddEvent runs, so no selection event fires;
            // m_CurrentDirection is set by hand instead.
            cmbDirection.ItemsSource = SensorBase.GetXYZDirection();
            cmbDirection.SelectedIndex = 0;
            m_CurrentDirection = MultiLanguage.GetText(38026);

            m_StandardSensor = CalibrateMgr.Instance.StandardSensorMgr.GetUsedStandardSensor();

            // Text and fields are both assigned because the text handlers are not attached yet.
            // ChangeDirection below replaces them if a saved result exists for the selected
            // direction.
            txtStartFreq.Text = "1000";
            m_CurrentStartFreq = DefaultVoltage;
            txtEndFreq.Text = "5000";
            m_CurrentEndFreq = 5000;

            ChangeDirection();
        }
        /// <summary>
        /// 加载通道
        /// </summary>
        private void LoadChannel()
        {
            Signal standardSignal = null, caliSignal = null;

            // Either signal may come back null. The item wrapper is then left null, and
            // IsCanCalibrate and InitChartView check for that.
            CalibrateMgr.Instance.SensorChannelMgr.GetSignal(m_MainController.GetOnlineQuery(), out standardSignal, out caliSignal);
            if (standardSignal != null)
            {
                m_StandardSignal = new ResonanceFreqSignalItem(standardSignal);
            }
            if (caliSignal != null)
            {
                m_CalibrateSignal = new ResonanceFreqSignalItem(caliSignal);
            }

            Signal signalSourceSignal = null;
            HardChannel signalSourceHard = null;
            ChannelGroup signalSourceChannelGroup = null;
            // m_ExtraSignal is created only when the source lookup succeeds. Otherwise it stays
            // null and IsCanCalibrate blocks the start.
            if (CalibrateMgr.Instance.SensorChannelMgr.GetSignalSourceSignalAndHard(m_MainController, out signalSourceSignal, out signalSourceHard, out signalSourceChannelGroup))
            {
                SignalSourceHelper helper = new SignalSourceHelper();
                helper.SetParam(m_HardWareCtrl, m_MainController);
                m_ExtraSignal = helper.CreateSignalSourceParam(signalSourceSignal, signalSourceHard, signalSourceChannelGroup);
            }
        }
        /// <summary>
        /// 停止计算
        /// </summary>
        public void StopCalibrate()
        {
            // Both null checks let this run even when LoadChannel found no channels, for example
            // from Dispose.
            if (m_CalibrateSignal != null)
            {
                m_CalibrateSignal.SourceSignal.EventDataChanged -= OnSignalDataChanged;
            }
            if (m_StandardSignal != null)
            {
                m_StandardSignal.SourceSignal.EventDataChanged -= OnSignalDataChanged;
            }
            Status = SensitiveStatus.Stop;
            // Reuses the Stop click path with null arguments, so that stopping from code also
            // saves, stops sampling and the source, and restores the buttons.
            StopToolButton_Click(null, null);
        }
        /// <summary>
        /// 获取当前方向的检定数据
        /// </summary>
        /// <returns></returns>
        private ResultData GetCurrentResultData()
        {
            // The combo indexes 0, 1 and 2 map to the X, Y and Z results; any other index yields
            // null.
            if (cmbDirection.SelectedIndex == -1)
            {
                return null;
            }
            if (m_CalibrateResult == null)
            {
                return null;
            }
            ResultData resultData = null;
            if (cmbDirection.SelectedIndex == 0)
            {
                resultData = m_CalibrateResult.GetXResult();
            }
            else if (cmbDirection.SelectedIndex == 1)
            {
                resultData = m_CalibrateResult.GetYResult();
            }
            else if (cmbDirection.SelectedIndex == 2)
            {
                resultData = m_CalibrateResult.GetZResult();
            }
            return resultData;
        }
        /// <summary>
        /// 获取当前方向的频响数据
        /// </summary>
        /// <returns></returns>
        private ResonanceFreqResult GetCurrentDirectionResonanceFreqResult()
        {
            ResultData resultData = GetCurrentResultData();
            if (resultData == null)
            {
                return null;
            }
            return resultData.GetResonanceFreqResult();
        }
        /// <summary>
        /// 当前检定数据是否存在数据
        /// </summary>
        /// <returns></returns>
        private bool IsExistResult()
        {
            // Also caches the selected direction's result in m_CurrentResultData, which
            // SaveSensitiveRes writes into. Saving therefore depends on ChangeDirection having run
            // for the current direction.
            m_CurrentResultData = GetCurrentResultData();
            if (m_CurrentResultData == null)
            {
                return false;
            }
            if (GetCurrentResultData().GetResonanceFreqResult() == null)
            {
                return false;
            }
            // A result with an empty difference list counts as absent, so its charts are cleared
            // instead of redrawn.
            if (GetCurrentResultData().GetResonanceFreqResult().GetCalibratePlusData().Count == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 改变方向
        /// </summary>
        private void ChangeDirection()
        {
            if (!IsExistResult())
            {
                // No saved data: the charts are set up from the live signals, then emptied, and
                // the current result fields are shown.
                InitChartView();
                ShowInfo();
                ClearChat();
                return;
            }
            ResonanceFreqResult result = GetCurrentResultData().GetResonanceFreqResult();

            txtStartFreq.Text = result.GetStartFreq().ToString();
            m_CurrentStartFreq = result.GetStartFreq();
            txtEndFreq.Text = result.GetEndFreq().ToString();
            m_CurrentEndFreq = result.GetEndFreq();
            txtCountNum.Text = result.GetCountNum().ToString();
            m_CurrentCountNum = result.GetCountNum();
            txtMage.Text = result.GetMage().ToString();
            m_CurrentMage = result.GetMage();

            ResMage = result.GetResMage();
            ResFreq = result.GetResFreq();
            ResResonanceFreq = result.GetResResonanceFreq();
            ResDB = result.GetResDB();
            // Each saved list is copied into a new array, so later runs overwrite these arrays
            // without touching the stored lists.
            StandardData = new float[result.GetStandardSourceData().Count];
            Array.Copy(result.GetStandardSourceData().ToArray(), 0, StandardData, 0, result.GetStandardSourceData().Count);

            StandardMageData = new float[result.GetStandardMageData().Count];
            Array.Copy(result.GetStandardMageData().ToArray(), 0, StandardMageData, 0, result.GetStandardMageData().Count);

            StandardAveData = new float[result.GetStandardAveData().Count];
            Array.Copy(result.GetStandardAveData().ToArray(), 0, StandardAveData, 0, result.GetStandardAveData().Count);

            CalibrateData = new float[result.GetCalibrateSourceData().Count];
            Array.Copy(result.GetCalibrateSourceData().ToArray(), 0, CalibrateData, 0, result.GetCalibrateSourceData().Count);

            CalibrateMageData = new float[result.GetCalibrateMageData().Count];
            Array.Copy(result.GetCalibrateMageData().ToArray(), 0, CalibrateMageData, 0, result.GetCalibrateMageData().Count);

            CalibrateAveData = new float[result.GetCalibrateAveData().Count];
            Array.Copy(result.GetCalibrateAveData().ToArray(), 0, CalibrateAveData, 0, result.GetCalibrateAveData().Count);

            CalibratePlusData = new float[result.GetCalibratePlusData().Count];
            Array.Copy(result.GetCalibratePlusData().ToArray(), 0, CalibratePlusData, 0, result.GetCalibratePlusData().Count);

            // m_DataCount must be restored before InitChartView, which sizes every chart with it.
            m_DataCount = result.GetDataCount();

            InitChartView(result);
            ShowInfo();
            FillChat();
        }
        /// <summary>
        /// 保存灵敏度数据
        /// </summary>
        private void SaveSensitiveRes()
        {
            // Writes into the cached direction result. Without one, nothing is saved, and the
            // arrays remain only in memory.
            if (m_CurrentResultData == null)
            {
                return;
            }
            ResonanceFreqResult result = m_CurrentResultData.GetResonanceFreqResult();

            CalibrateSystem.SignalInfo signalInfo = result.GetSignalInfo();

            // The live sample rates, names and units are stored so that InitChartView can rebuild
            // the axes later without live signals.
            signalInfo.SetCaliSampleFreq(m_CalibrateSignal.SourceSignal.GetSampleFreq());
            signalInfo.SetCaliSignalName(m_CalibrateSignal.SourceSignal.GetName());
            signalInfo.SetCaliSignalUnit(m_CalibrateSignal.SourceSignal.GetUnit());

            signalInfo.SetStandardSampleFreq(m_StandardSignal.SourceSignal.GetSampleFreq());
            signalInfo.SetStandardSignalName(m_StandardSignal.SourceSignal.GetName());
            signalInfo.SetStandardSignalUnit(m_StandardSignal.SourceSignal.GetUnit());

            result.SetStartFreq(m_CurrentStartFreq);
            result.SetEndFreq(m_CurrentEndFreq);
            result.SetMage(m_CurrentMage);
            result.SetCountNum(m_CurrentCountNum);

            result.SetResMage(ResMage);
            result.SetResFreq(ResFreq);
            result.SetResResonanceFreq(ResResonanceFreq);
            result.SetResDB(ResDB);

            result.SetDataCount(m_DataCount);

            // ToList gives the result its own lists, separate from the arrays that the next run
            // reallocates.
            result.FillStandardSourceData(StandardData.ToList());
            result.FillStandardMageData(StandardMageData.ToList());
            result.FillStandardAveData(StandardAveData.ToList());
            result.FillCalibrateSourceData(CalibrateData.ToList());
            result.FillCalibrateMageData(CalibrateMageData.ToList());
            result.FillCalibrateAveData(CalibrateAveData.ToList());
            result.FillCalibratePlusData(CalibratePlusData.ToList());
        }

        public void Dispose()
        {
            // Stopping first unhooks the data handlers and halts sampling and the source, so no
            // event reaches the chart views after they are disposed.
            this.StopCalibrate();

            this.standardSensorVirView.Dispose();
            this.calibrateSensorVirView.Dispose();
            this.standardSensorMageView.Dispose();
            this.calibrateSensorMageView.Dispose();
            this.calibrateSensorAverageView.Dispose();
            this.standardSensorAverageView.Dispose();
            this.calibrateSensorPlusView.Dispose();
        }

        #endregion

        #region 事件
        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            // Attached once, from Init, after the initial values have been written, so the
            // handlers react only to later edits.
            cmbDirection.SelectionChanged += cmbDirection_SelectionChanged;
            txtStartFreq.TextChanged += txtStartFreq_TextChanged;
            txtEndFreq.TextChanged += txtEndFreq_TextChanged;
            txtMage.TextChanged += txtMage_TextChanged;
            txtCountNum.TextChanged += txtCountNum_TextChanged;
        }
        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            cmbDirection.SelectionChanged -= cmbDirection_SelectionChanged;
            txtStartFreq.TextChanged -= txtStartFreq_TextChanged;
            txtEndFreq.TextChanged -= txtEndFreq_TextChanged;
            txtMage.TextChanged -= txtMage_TextChanged;
            txtCountNum.TextChanged -= txtCountNum_TextChanged;
        }
        /// <summary>
        /// 方向选择变化
        /// </summary>
        private void cmbDirection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the selected item's text, which IsCanCalibrate checks for tri-axial sensors,
            // then reloads that direction's saved data.
            m_CurrentDirection = cmbDirection.SelectedItem.ToString();
            ChangeDirection();
        }
        private void txtStartFreq_TextChanged(object sender, TextChangedEventArgs e)
        {
            float tempValue = 0;
            // Text that does not parse, or that is zero or negative, is ignored and the field
            // keeps its last value. Valid values are rounded to two decimals, for example 1234.567
            // becomes 1234.57.
            if (float.TryParse(txtStartFreq.Text.ToString(), out tempValue))
            {
                if (tempValue > 0)
                {
                    m_CurrentStartFreq = (float)Math.Round(tempValue, 2);
                }
            }
        }
        private void txtEndFreq_TextChanged(object sender, TextChangedEventArgs e)
        {
            float tempValue = 0;
            if (float.TryParse(txtEndFreq.Text.ToString(), out tempValue))
            {
                if (tempValue > 0)
                {
                    m_CurrentEndFreq = (float)Math.Round(tempValue, 2);
                }
            }
        }
        private void txtCountNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            int tempValue = 0;
            // Same rule as the frequency boxes, but the count is an integer and is not rounded.
            if (int.TryParse(txtCountNum.Text.ToString(), out tempValue))
            {
                if (tempValue > 0)
                {
                    m_CurrentCountNum = tempValue;
                }
            }
        }
        private void txtMage_TextChanged(object sender, TextChangedEventArgs e)
        {
            float tempValue = 0;
            if (float.TryParse(txtMage.Text.ToString(), out tempValue))
            {
                if (tempValue > 0)
                {
                    m_CurrentMage = (float)Math.Round(tempValue, 2);
                }
            }
        }

        /// <summary>
        /// 开始按钮点击
        /// </summary>
        private void StartToolButton_Click(object sender, RoutedEventArgs e)
        {
            // When the selected direction already has a result, the user must confirm overwriting
            // it; declining cancels the start.
            if (GetCurrentDirectionResonanceFreqResult() != null && GetCurrentDirectionResonanceFreqResult().IsExistResult)
            {
                if (!WpfUtil.WinMsgBox(38049, DHMsgBoxIcon.Warning))
                    return;
            }

            string input = IsCanCalibrate();
            if (!string.IsNullOrEmpty(input))
            {
                // Shows every collected problem at once, one per line, and starts nothing.
                DHMsgBox.Show(input, DHMsgBoxIcon.Warning);
                return;
            }

            ClearShowInfo();

            // Save and Output stay disabled until the Stop path re-enables them.
            m_StartBtn.Visibility = Visibility.Hidden;
            m_StopBtn.Visibility = Visibility.Visible;
            m_SaveBtn.IsEnabled = false;
            m_OutputBtn.IsEnabled = false;
            m_MainController.ShowTip(MultiLanguage.GetText(39173), false);
            StartCalibrate();

            // Runs after StartCalibrate so that the charts are sized with the m_DataCount that
            // ReSet just computed.
            InitChartView();
        }
        /// <summary>
        /// 停止按钮点击
        /// </summary>
        private void StopToolButton_Click(object sender, RoutedEventArgs e)
        {
            // Marks the run stopped and saves the current arrays into the cached result, even when
            // the run is stopped early.
            Status = SensitiveStatus.Stop;
            SaveSensitiveRes();

            // Each UI change goes through its Dispatcher because this handler is also reached via
            // StopCalibrate from the data-event path.
            m_StartBtn.Dispatcher.Invoke(new Action(() =>
            {
                m_StartBtn.Visibility = Visibility.Visible;
            }));
            m_StopBtn.Dispatcher.Invoke(new Action(() =>
            {
                m_StopBtn.Visibility = Visibility.Hidden;
            }));
            m_MainController.StopSample(false);
            int isSignalSource = 0, isSignalSourceStart = 0;
            m_MainController.GetHardWareCtrl().IsSignalSourceHandle(out isSignalSource);
            m_MainController.GetHardWareCtrl().IsSignalSourceStart(out isSignalSourceStart);
            // Mirrors the start check: the source is stopped only when a handle exists (1) and it
            // is running (1).
            if (isSignalSource == 1 && isSignalSourceStart == 1)
            {
                m_MainController.GetHardWareCtrl().StopSignalSource();
            }
            m_SaveBtn.Dispatcher.Invoke(new Action(() =>
            {
                m_SaveBtn.IsEnabled = true;
            }));
            m_OutputBtn.Dispatcher.Invoke(new Action(() =>
            {
                m_OutputBtn.IsEnabled = true;
            }));
            m_MainController.HideTip();
        }
        /// <summary>
        /// 保存按钮点击
        /// </summary>
        private void SaveToolButton_Click(object sender, RoutedEventArgs e)
        {
            // The report window is modal with the main window as owner. Nothing opens when the
            // selected direction has no result.
            ResultData resultData = GetCurrentResultData();

            if (resultData == null)
            {
                return;
            }

            ReportWindow f = new ReportWindow();

            f.Init(resultData.GetReportData());
            f.Owner = Application.Current.MainWindow;
            f.ShowDialog();
        }
        /// <summary>
        /// 输出按钮点击
        /// </summary>
        private void OutputToolButton_Click(object sender, RoutedEventArgs e)
        {
            SensorSelectMgr mgr = CalibrateMgr.Instance.SensorSelectMgr;
            ResultData resultData = GetCurrentResultData();
            int direction = cmbDirection.SelectedIndex;
            // Output is skipped silently unless a sensor is selected and loaded, a result exists
            // and a direction is selected.
            if (!mgr.IsSetSensor || resultData == null || m_CalibrateSensor == null || direction == -1)
            {
                return;
            }
            CalibrateReport report = new CalibrateReport();
            report.SaveReport(m_CalibrateSensor, mgr, resultData, direction);
        }
        #endregion
    }
}
