/*
 * Shows the stored calibration result of one sensor, one axis at a time, as text fields and four
 * charts, and saves the shown axis as a report. Init looks up the result and the sensor, or takes
 * them directly, keeps them in two fields, checks the X button and draws. Each later click on the
 * X, Y or Z button draws again. Drawing and saving both go through GetCurrentDirectionResultData,
 * which turns the checked button into that axis's result data, axis info and axis number, or into
 * nulls and -1. Init must run before any drawing, because drawing reads the controller that Init
 * stores.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using ObdeVio;
using Algorithm;
namespace CalibrateSystem
{
    /// <summary>
    /// 校准结果界面
    /// </summary>
    public partial class CalibrateResultView : UserControl
    {
        #region 成员变量

        //主控制器
        private Common.IMainController m_MainController;

        //全部校准结果
        private CalibrateResult m_Result;

        //当前传感器
        private Sensor m_Sensor;

        #endregion

        #region 构造

        /// <summary>
        /// 构造
        /// </summary>
        public CalibrateResultView()
        {
            // The three axis buttons share one handler, which ignores the sender, reads whichever
            // button is now checked and redraws everything.
            InitializeComponent();
            rbXDirectionResult.Click += new RoutedEventHandler(CalibrateResult_Click);
            rbYDirectionResult.Click += new RoutedEventHandler(CalibrateResult_Click);
            rbZDirectionResult.Click += new RoutedEventHandler(CalibrateResult_Click);
        }

        #endregion

        #region 成员方法

        /// <summary>
        /// 保存结果， 只针对当前方向的结果
        /// </summary>
        public void Save()
        {
            // Only the axis whose button is checked is saved; the report gets the sensor, the
            // selection manager, that axis's data and its DirectionEnum value as an int.
            SensorSelectMgr sensorSelectMgr = CalibrateMgr.Instance.SensorSelectMgr;

            ResultData resultData = null;
            DirectionInfo directionInfo = null;

            int direction = -1;
            GetCurrentDirectionResultData(out resultData, out directionInfo, out direction);

            // Any missing piece ends the save silently, with no report written: no sensor chosen
            // in the selection manager, no data for the checked axis, no checked axis (-1), or no
            // sensor from Init.
            if (!sensorSelectMgr.IsSetSensor || resultData == null || direction == -1 || m_Sensor == null)
            {
                return;
            }

            CalibrateReport calibrateReport = new CalibrateReport();

            // 保存结果
            calibrateReport.SaveReport(m_Sensor, sensorSelectMgr, resultData, direction);
        }

        #region UI事件处理

        /// <summary>   
        /// 刷新校准结果
        /// </summary>
        private void CalibrateResult_Click(object sender, RoutedEventArgs e)
        {
            //获取当前的校准结果
            InitCalibrateResult();
        }

        #endregion UI事件处理

        #region 私有方法

        /// <summary>  
        /// 获取当前传感器
        /// </summary>
        private Sensor GetCurrentSensor(string selectFactory, string selectModel,string selectSensorId)
        {
            // An empty or null key gives null without a lookup; a null sensor later leaves the
            // axis panel visible and makes InitCalibrateResult show the empty state.
            if(string.IsNullOrEmpty(selectFactory) || string.IsNullOrEmpty(selectModel) || string.IsNullOrEmpty(selectSensorId))
            {
                return null;
            }
            SensorMgr sensorMgr = CalibrateMgr.Instance.SensorMgr;
           
            Sensor sensor = sensorMgr.GetSensor(selectFactory, selectModel, selectSensorId);

            return sensor;
        }

        /// <summary>   
        /// 获取校准结果
        /// </summary>
        private CalibrateResult GetCalibrateResult(string selectFactory, string selectModel,string selectSensorId)
        {
            // Same empty-key guard as GetCurrentSensor; a null result also leads to the empty
            // display.
            if (string.IsNullOrEmpty(selectFactory) || string.IsNullOrEmpty(selectModel) || string.IsNullOrEmpty(selectSensorId))
            {
                return null;
            }

            CalibrateResultMgr resultMgr = CalibrateMgr.Instance.CalibrateResultMgr;
           
            CalibrateResult result = resultMgr.GetCalibrateResult(selectFactory, selectModel, selectSensorId);

            return result;
        }

        /// <summary>   
        /// 获取当前方向的结果
        /// </summary>
        private void GetCurrentDirectionResultData(out ResultData resultData, out DirectionInfo directionInfo, out int direction)
        {
            // Outputs start as null and -1, so an early exit or an unchecked set of buttons reads
            // as "nothing to show" to both Save and InitCalibrateResult.
            resultData = null;
            directionInfo = null;
            direction = -1;

            if (m_Result == null || m_Sensor == null)
            {
                return ;
            }

            // x方向
            if (rbXDirectionResult.IsChecked.Value)
            {
                // Buttons are tested in X, Y, Z order and the first checked one wins; the axis
                // number is the DirectionEnum value cast to int, which Save passes to the report.
                resultData = m_Result.GetXResult();
                directionInfo = m_Sensor.GetDirectionXInfo();
                direction = (int)DirectionEnum.X;
            }

            // y方向
            else if (rbYDirectionResult.IsChecked.Value)
            {
                resultData = m_Result.GetYResult();
                directionInfo = m_Sensor.GetDirectionYInfo();
                direction = (int)DirectionEnum.Y;
            }

            // z方向
            else if (rbZDirectionResult.IsChecked.Value)
            {
                resultData = m_Result.GetZResult();
                directionInfo = m_Sensor.GetDirectionZInfo();
                direction = (int)DirectionEnum.Z;
            }
        }

        #endregion

        #region 数据初始化
        /// <summary>   
        /// 初始化
        /// </summary>
        public void Init(Common.IMainController iMainController,string selectFactory, string selectModel, string selectSensorId)
        {
            CalibrateResult result = GetCalibrateResult(selectFactory, selectModel, selectSensorId);

            Sensor currentSelectSensor = GetCurrentSensor(selectFactory, selectModel, selectSensorId);

            Init(iMainController,result, currentSelectSensor);
        }

        /// <summary>   
        /// 初始化
        /// </summary>
        public void Init(Common.IMainController iMainController, CalibrateResult result, Sensor currentSelectSensor)
        {
            // The controller is kept for InitCalibrateResult, which asks it for the online query
            // on every redraw.
            m_MainController = iMainController;

            m_Result = result;
            m_Sensor = currentSelectSensor;

            // With no sensor the view treats it as not single-direction, so the axis selection
            // panel stays visible.
            bool isDanXiang = false;
            if (currentSelectSensor != null)
            {
                isDanXiang = currentSelectSensor.IsDanXiang;
            }

            //如果是单向传感器校准结果只有X方向，不需要选择方向
            m_ResultSelectPanel.Visibility = isDanXiang ? Visibility.Collapsed : Visibility.Visible;

            //刷新校准结果
            rbXDirectionResult.IsChecked = true;
            // Setting IsChecked from code raises Checked but not Click in WPF, so the redraw is
            // called directly here; X is always the starting axis, and the only one a
            // single-direction sensor can show.
            InitCalibrateResult();
        }

        /// <summary>   
        /// 进行校准结果的初始化，不含校准结果图列表的，要单独初始化
        /// </summary>
        private void InitCalibrateResult()
        {
            //获取当前方向的结果
            ResultData resultData = null;
            // A null result or sensor from Init makes this lookup return null data, which sends
            // the method into the empty branch below.
            DirectionInfo directionInfo = null;
            int direction = -1;
            GetCurrentDirectionResultData(out resultData, out directionInfo, out direction);

            //获取信号
            Signal chartIOSignal;
            Signal caliSignal;
            // The signal lookup needs the controller's online query, so m_MainController must
            // already be set by Init; only the calibration signal is used, for its sample rate.
            CalibrateMgr.Instance.SensorChannelMgr.GetSignal(m_MainController.GetOnlineQuery(), out chartIOSignal, out caliSignal);

            //获取采样率
            float sampleFreq = 1000f;

            // Without a calibration signal the resonance chart is still set up with 1000 as its
            // sample rate, in both branches.
            if (caliSignal != null)
            {
                sampleFreq = caliSignal.GetSampleFreq();
            }

            //获取到该结果
            //初始化幅频列表
            if (resultData == null || directionInfo == null)
            {
                ////频响值 
                txtFreqRange.Text = "";

                //灵敏度，
                txtSensitivity.Text = "";

                //线性度
                txtLineRate.Text = "";

                //携振频率
                txtXieZhenFreq.Text = "";

                //校准工时
                txtCalibrateTime.Text = "";

                //复校工时
                txtReCalibrateTime.Text = "";

                //相频特性
                m_PhaseDifferChart.GetChart().Init(0, 10, MultiLanguage.GetText(MultiTextIndex.XiangPinXingZhi), "°", new List<XuLineItem>(), new List<FreqPointItem>());

                //幅频特性 幅频图
                m_RespondResultChart.GetChart().Init(0, 10, MultiLanguage.GetText(MultiTextIndex.FuPinXingZhi), "dB", new List<XuLineItem>(), new List<FreqPointItem>());

                //线性度图
                m_LineChart.GetChart().Init(new List<XYPointItem>());

                //谐振频率分析图
                m_ResonanceFreqChart.Init(sampleFreq, "", 0, "mv");
                m_ResonanceFreqChart.FillData(null, true);

                // Returning here keeps the code below from reading null data; past this point
                // m_Sensor is non-null too, because GetCurrentDirectionResultData yields data only
                // when both fields are set.
                return;
            }

           
            //频响值 
            txtFreqRange.Text = resultData.GetFreqRange();

            //灵敏度，
            txtSensitivity.Text = resultData.GetSensitivity().ToString();

            //线性度
            txtLineRate.Text = resultData.GetLineRate().ToString();

            //携振频率
            txtXieZhenFreq.Text = resultData.GetXieZhenFreq().ToString();

            //校准工时
            txtCalibrateTime.Text = m_Sensor.GetCalibrateTime().ToString();

            //复校工时
            txtReCalibrateTime.Text = m_Sensor.GetReCalibrateTime().ToString();

            //频响开始频率，结束频率
            float freqStart = resultData.GetFreqRespondResult().GetStartFreq();
            // Both frequency charts span the result's start and end frequency, instead of the
            // fixed 0 to 10 used for the empty state.
            float freqEnd = resultData.GetFreqRespondResult().GetEndFreq();


            //显示内容
            List<XuLineItem> lstPhaseDiffer = ChartHelper.GetPhaseDifferXuLineItem(directionInfo.GetFreqInfo());
            // Each frequency chart gets two lists: reference lines built from the sensor's
            // frequency info for this axis, and measured points built from the per-frequency
            // calibration results.
            List<XuLineItem> lstRespondResult = ChartHelper.GetRespondResultXuLineItem(directionInfo.GetFreqInfo());
            List<FreqPointItem> lstPhaseDiffer_Point = ChartHelper.GetPhaseDifferPointItem(resultData.GetFreqRespondResult().GetCalibrateFreqResult());
            List<FreqPointItem> lstRespondResult_Point = ChartHelper.GetRespondResultPointItem(resultData.GetFreqRespondResult().GetCalibrateFreqResult());

            //相频特性
            m_PhaseDifferChart.GetChart().Init(freqStart, freqEnd, MultiLanguage.GetText(MultiTextIndex.XiangPinXingZhi), "°", lstPhaseDiffer, lstPhaseDiffer_Point);

            //幅频特性 幅频图
            m_RespondResultChart.GetChart().Init(freqStart, freqEnd, MultiLanguage.GetText(MultiTextIndex.FuPinXingZhi), "dB", lstRespondResult, lstRespondResult_Point);

            //线性度图
            m_LineChart.GetChart().Init(ChartHelper.GetInputOutput_XYPointItem(resultData.GetLineResult().GetItems()));

            //谐振频率分析图
            m_ResonanceFreqChart.Init(sampleFreq, resultData.GetResonanceFreqResult().GetSignalInfo().GetCaliSignalName(), resultData.GetResonanceFreqResult().GetDataCount(), resultData.GetResonanceFreqResult().GetSignalInfo().GetCaliSignalUnit());
            // The resonance chart is first set up with the sample rate, the calibration signal's
            // name and unit and the stored data count, then filled with this axis's resonance
            // data.
            m_ResonanceFreqChart.FillData(resultData.GetXieZhenData(), true);
        }

        /// <summary>   
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Releases only the four charts; the stored result, sensor and controller references
            // are left in place.
            m_PhaseDifferChart.Dispose();
            m_RespondResultChart.Dispose();
            m_LineChart.Dispose();
            m_ResonanceFreqChart.Dispose();
        }
        #endregion

        #endregion

    }
}
