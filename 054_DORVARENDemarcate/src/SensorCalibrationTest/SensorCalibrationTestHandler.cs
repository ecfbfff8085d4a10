/*
 * Runs a sensor calibration sweep over the frequencies of a template, comparing a standard signal
 * with a signal under calibration and writing the results into a grid. Each data update enters
 * OnSignalDataChanged. On first use, or after a frequency is accepted, it loads the next template
 * entry and retunes the signal source and sampling, then waits out a settling delay before handing
 * the samples to ProcessSignalMeasureValue. That method takes windows of recent samples, checks
 * peak positions once, and waits for the peak-to-peak amplitude to settle first across windows and
 * then across periods. It then computes one value per signal for ProcessCalibrationFlow and
 * FillGrid, whose return code decides whether to advance, stop the source or try again. Template,
 * ExtendParameter, both signals and Dispatcher must be set before data arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using ParamCommonControl;
using Channel;

namespace DORVAREN.Demarcate.SensorCalibrationTest
{
     class SensorCalibrationTestHandler : ADemarcateEventHandler 
    {
         /// <summary>
         /// SwitchSignalSource runs source switching and sampling changes through Invoke on this
         /// dispatcher, which blocks until they finish.
         /// </summary>
         public System.Windows.Threading.Dispatcher Dispatcher;
         /// <summary>
         /// Result of the last accepted evaluation: −1, 0 or 2 from ProcessCalibrationFlow, or 3
         /// forced by the 0.17 error limit.
         /// </summary>
         private int m_nRet;
           /// <summary>
           /// True only while the first template entry runs; FillGrid then stores that entry's
           /// sensitivity as the baseline for the dB error.
           /// </summary>
           private bool m_FirstDemarcate; 
        #region 属性字段
        /// <summary>
        /// One entry per calibration frequency, walked in order by m_fixedIndex.
        /// </summary>
        private List<MeasureRange<TestSensorRangeValue, float>> m_Template;
        /// <summary>
        /// 标定信息
        /// </summary>
        public List<MeasureRange<TestSensorRangeValue, float>> Template
        {
            protected get { return m_Template; }
            set { m_Template = value; }
        }

        private SensorCalibrationTestExtendTemplate m_extendParameter;
        public SensorCalibrationTestExtendTemplate ExtendParameter
        {
            protected get { return m_extendParameter; }
            set { m_extendParameter = value; }
        }
      
        /// <summary>
        /// 标准信号通道
        /// </summary>
        protected Algorithm.Signal m_standardSignal;
        public Algorithm.Signal StandardSignal
        {
            set { m_standardSignal = value; }
        }

        /// <summary>
        /// 被标定的信号通道
        /// </summary>
        protected Algorithm.Signal m_calibrateSignal;
        public Algorithm.Signal CalibrateSignal
        {
            set { m_calibrateSignal = value; }
        }
        /// <summary>
        ///当前标定频率
        /// </summary>
        public float DemarcateFreq
        {
            get
            {
                return m_currentFreq;
            }
            set
            {
                m_currentFreq = value;
            }
        }
        #endregion
        //标定信息
        protected CurrentDemarcateItem m_CurrentDemarcateItem;
        /// <summary>
        /// Null means no run has started yet; ClearGrid sets it back to null so the next update
        /// restarts at the first entry.
        /// </summary>
        protected SensorCalibrationTestStatus m_decmarcateStatus;
        /// <summary>
        /// Set when a frequency's result is accepted; the next data update consumes it and advances
        /// to the next template entry.
        /// </summary>
        private bool m_switchStandard;
        /// <summary>
        /// False until the first full window passes the peak-position check. It is reset only when
        /// a run starts, not for each frequency.
        /// </summary>
        private bool m_bIsCheckDirection;
        /// <summary>
        /// Cleared on every template switch and set by ModifySetSignalRange, so channel ranges are
        /// written once per frequency.
        /// </summary>
        private bool m_bIsSetMaxRange;
        private Algorithm.CalStatInfo m_CalStatinfo = new Algorithm.CalStatInfo();
        #region

        public SensorCalibrationTestHandler()
        {

        }

        #region 继承事件的虚方法 

        #region 数据更新
        protected float m_baseSensi;
        /// <summary>
        /// 实测数据更新
        /// </summary>
        public override void OnSignalDataChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
            // Updates from a signal that IsLegalSignal rejects reset the buffer and are otherwise
            // ignored.
            if (!IsLegalSignal(e.datachangesignal))
            {
                ResetSignalDataBuffer();
                return;
            }
            // The run ends only when the index has passed the last template entry and the current
            // status reports completion.
            if (m_decmarcateStatus != null && m_fixedIndex >= Template.Count && m_decmarcateStatus.Completed)//全部标定完成
            {
                SwitchSignalSourceByType(1, 200);   //停止信号源!
                OnDemarcated(EventArgs.Empty);
                Reset();            //算法清除!
                return;
            }
            bool bNeedSwitch = false;
            if (m_decmarcateStatus == null)//首次标定
            {
                m_fixedIndex = 0;
                bNeedSwitch = true;
                m_FirstDemarcate = true;
                m_bIsCheckDirection = false;
            }
            else if (m_switchStandard)//每次切换标定频率
            {
                m_fixedIndex++;
                bNeedSwitch = true;
                m_FirstDemarcate = false;
            }
            // The bound check keeps the index from reading past the template after the last entry.
            if (bNeedSwitch && m_fixedIndex < Template.Count)//增加是否超出标定模板
            {
                MeasureRange<TestSensorRangeValue, float> decmarcateTemplate = Template[m_fixedIndex];
                m_decmarcateStatus = new SensorCalibrationTestStatus(decmarcateTemplate);
                DemarcateFreq = m_decmarcateStatus.Freq;
                m_decmarcateStatus.ReadStandard();//读取标称值
                // GetCurrentDemarcateItem matches on m_decmarcateStatus.Freq, so the status must
                // be assigned first.
                m_CurrentDemarcateItem = GetCurrentDemarcateItem();
                m_switchStandard = false;
                // Restarts the two-phase stability check; the −1 peak-to-peak values act as "no
                // previous window".
                m_bIsStable = false;
                m_LastStandardPPValue = -1;
                m_LastCalibratePPValue = -1;
                m_nRet = 0;
                // SwitchSignalSource compares this voltage against MaxVoltage before driving the
                // source with it.
                m_inputVoltage = m_CurrentDemarcateItem.Voltage;
                m_bIsSetMaxRange = false;
                MarkDemarcating(); //开始标定，改变表格颜色！
                SwitchSignalSource();//切换信号源并更改采样频率
                ClearDataBuffer();//读取正确标定后，清除滤波内存
            }

            // Every SwitchSignalSourceByType call stamps m_ChangeVoltageTime, so each source
            // change restarts a wait of DelayTime seconds before samples are used.
            if ((DateTime.Now - m_ChangeVoltageTime).TotalSeconds < ExtendParameter.DelayTime)//是否已经过稳定时间
            {
                return;
            }
            ProcessSignalMeasureValue(e.datachangesignal);
        }

        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
        }

        protected float m_inputVoltage = 200;
        protected float m_currentFreq = 4;//当前标定频率
        protected int m_fixedIndex = -1;
        private float m_LastStandardPPValue = -1;
        private float m_LastCalibratePPValue = -1;
        private float m_NowStandardPPValue = -1;
        private float m_NowCalibratePPValue = -1;
        /// <summary>
        /// 幅值稳定
        /// </summary>
        private bool m_bIsStable;
        /// <summary>
        /// 切换电压的时间
        /// </summary>
        private DateTime m_ChangeVoltageTime;
        /// <summary>
        /// 根据采样得到数据进行处理和显示        
        /// </summary>
        /// <param name="signal"></param>
        private void ProcessSignalMeasureValue(Algorithm.Signal signal)
        {
            // The list order follows the dictionary's values. Index 0 is treated as the standard
            // for peak-to-peak and for RealCoief, and the remaining signals as calibrated.
            List<Algorithm.Signal> availableSignals = new List<Algorithm.Signal>();//将KeyValuePair转换为List
            foreach (Algorithm.Signal s in m_selectedSignals.Values)
            {
                availableSignals.Add(s);
            }
            if (!PrepairDataBuffer(availableSignals))//判断信号数据是否充足，并准备其数据
            {
                return;
            }
            string serialno = signal.GetSerialNumber();
            // Only the triggering signal's buffer length decides whether a window is ready.
            if (!m_DataBuffer.ContainsKey(serialno))
            {
                return;
            }
            //取数据
            int nLen;
            // Before stability, one period is taken, or 150 periods above 40 Hz. For example, at
            // 10000 Hz sampling and 100 Hz that is 100 × 150 = 15000 samples. Once stable,
            // RefPeriodicity periods are taken, e.g. 1000/10 × 5 = 500.
            if (!m_bIsStable)
            {
                nLen = (int)(m_CurrentDemarcateItem.SampleFreq / m_CurrentDemarcateItem.Freq);//增加缓冲区大小，稳定周期数先为1
                if (m_CurrentDemarcateItem.Freq > 40)
                {
                    nLen *= 150;
                }
            }
            else
            {
                nLen = (int)(m_CurrentDemarcateItem.SampleFreq * ExtendParameter.RefPeriodicity / m_CurrentDemarcateItem.Freq);
            }

            MeasureValueBuffer buffer = m_DataBuffer[serialno];

            if (buffer.MeasureCount >= nLen)
            {
                List<float> m_MeasureValues = new List<float>();
                float[] m_firstResult = new float[nLen];
                int m_nMax = 0;
                int m_nCalMax = 0;
                for (int m = 0; m < availableSignals.Count; m++)
                {
                    Algorithm.Signal currentsignal = availableSignals[m];
                    serialno = currentsignal.GetSerialNumber();
                    buffer = m_DataBuffer[serialno];
                    float[] m_Result = new float[nLen];
                    // Takes the most recent nLen samples from each signal's buffer.
                    int nStartIndex = buffer.MeasureValues.Count - nLen;
                    System.Array.Copy(buffer.MeasureValues.ToArray(), nStartIndex, m_Result, 0, nLen);
                    if (m == 0)
                    {
                        m_NowStandardPPValue = m_Result.Max() - m_Result.Min();
                        // Records the index of the first maximum in the window, used only for the
                        // one-time peak-position check.
                        if (!m_bIsCheckDirection)
                        {
                            for (int j = 0; j < m_Result.Length; j++)
                            {
                                if (m_Result[j] == m_Result.Max())
                                {
                                    m_nMax = j;
                                    break;
                                }
                            }
                        }
                        m_firstResult = m_Result;
                    }
                    else
                    {
                        m_NowCalibratePPValue = m_Result.Max() - m_Result.Min();
                        if (!m_bIsCheckDirection)
                        {
                            for (int j = 0; j < m_Result.Length; j++)
                            {
                                if (m_Result[j] == m_Result.Max())
                                {
                                    m_nCalMax = j;
                                    break;
                                }
                            }
                        }
                    }
                    if (m == availableSignals.Count - 1)
                    {
                        // If the first peaks of the standard and the last calibrated window fall
                        // at the same nonzero index, a message is shown and the run is stopped and
                        // reset. Otherwise the check is marked done and is not repeated.
                        if (m_nCalMax == m_nMax && m_nMax != 0 && !m_bIsCheckDirection)
                        {
                            System.Windows.MessageBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(50349)));
                            SwitchSignalSourceByType(1, 280);   //停止信号源!
                            OnDemarcated(EventArgs.Empty);
                            Reset();            //算法清除!
                            return;
                        }
                        m_bIsCheckDirection = true;
                    }
                    // Appends one value per signal in list order; FillGrid reads entries 0 and 1.
                    m_CalStatinfo.CalStat(0, m_Result.Length - 1, m_Result);
                    m_MeasureValues.Add(m_CalStatinfo.m_fltValueVir);   //均方值
                }
                if (!m_bIsStable)
                {
                    // A window counts as stable when the peak-to-peak change is within
                    // StablePrecision percent of the mean of the last two values. For example,
                    // last 2.00 and now 2.02 at 2% gives 0.0402 − 0.02 ≥ 0. With the −1 start
                    // value and StablePrecision up to 100, the first window always fails. The
                    // calibrated side needs a strictly positive margin.
                    float pDiff = Math.Abs(m_LastStandardPPValue + m_NowStandardPPValue) / 2 * ExtendParameter.StablePrecision / 100 - Math.Abs(m_NowStandardPPValue - m_LastStandardPPValue);
                    float cpDiff = Math.Abs(m_LastCalibratePPValue + m_NowCalibratePPValue) / 2 * ExtendParameter.StablePrecision / 100 - Math.Abs(m_NowCalibratePPValue - m_LastCalibratePPValue);
                    if (pDiff >= 0 && cpDiff > 0)
                    {
                        m_bIsStable = true;
                    }
                    else
                    {
                        m_bIsStable = false;
                    }
                    m_LastStandardPPValue = m_NowStandardPPValue;
                    m_LastCalibratePPValue = m_NowCalibratePPValue;
                    // Returns without clearing the buffer, so the next update measures over a
                    // window that includes newer samples.
                    return;
                }
                // 判断幅值稳定
                List<float> mPPValues = new List<float>();
                // Splits the standard window into RefPeriodicity periods of one period each. This
                // fits because nLen is at least RefPeriodicity × mLen.
                int mLen = (int)(m_CurrentDemarcateItem.SampleFreq / m_CurrentDemarcateItem.Freq);
                for (int i = 0; i < ExtendParameter.RefPeriodicity; i++)
                {

                    float[] mResult = new float[mLen];
                    System.Array.Copy(m_firstResult, i*mLen, mResult, 0, mLen);
                    mPPValues.Add(mResult.Max() - mResult.Min());
                }
                if (mPPValues.Count != ExtendParameter.RefPeriodicity)
                {
                    return;
                }
                bool bStable = true;
                for (int i = 1; i < mPPValues.Count; i++)
                {
                    // Each period's peak-to-peak must be within StablePrecision percent of its
                    // mean with the first period's; one failure leaves this window unaccepted.
                    float dDiff = Math.Abs(mPPValues[i] + mPPValues[0]) / 2 * ExtendParameter.StablePrecision / 100 - Math.Abs(mPPValues[0] - mPPValues[i]);
                    if (dDiff < 0)
                    {
                        bStable = false;
                        break;
                    }
                }
                if (!bStable)
                {
                    return;
                }
                m_nRet = ProcessCalibrationFlow(availableSignals, ref m_MeasureValues);
                FillGrid(m_standardSignal, m_MeasureValues);//计算灵敏度 
                // This is exact float equality, so it matches only a template frequency stored as
                // 0.17f. Beyond 0.8 dB error at that frequency, the run is stopped.
                if (DemarcateFreq == 0.17f)
                {
                    if (Math.Abs(m_CurrentError) > 0.8)
                    {
                        m_nRet = 3;
                    }               
                }       
                // Return 2 makes the next update advance to the next frequency, and 3 stops the
                // source and resets. For −1 or 0 the same frequency is measured again.
                switch (m_nRet)
                {

                    case 1://切换信号源 
                        SwitchSignalSource(); //该频率下误差精度达到要求：切换到下一频率
                        break;
                    case 2://无需调电压判错，且同一幅度下同时观察两个的PP值
                        m_switchStandard = true;
                        break;
                    case 3:
                        SwitchSignalSourceByType(1, 280);   //停止信号源!
                        OnDemarcated(EventArgs.Empty);
                        Reset();            //算法清除!
                        break;
                    default:
                        break;
                }
                // The buffer is cleared after each evaluation so the next window starts from fresh
                // samples.
                ClearDataBuffer();//判断完结果需清除内存
            }

        }
        /// <summary>
        /// 真实实验测试程式
        /// </summary>
        private int ProcessCalibrationFlow(List<Algorithm.Signal> signals, ref List<float> measureValue)
        {
            // Returns −1 when either configured signal is not among the available ones.
            if (!signals.Contains(m_standardSignal) || !signals.Contains(m_calibrateSignal))
            {
                return -1;
            }
            //灵敏度判错
            int standardIndex = signals.IndexOf(m_standardSignal);
            // The standard's own value, found by its index, only guards against zero; RealCoief
            // below is taken from entry 0. For example, 50 / 1000 / sensitivity 10 = 0.005.
            float standardValue = measureValue[standardIndex];
            if (Math.Abs(standardValue) <= 1e-19)//表值为零
            {
                return 0;
            }
            float fltRealCoef = (float)(measureValue[0] / 1000 /*mV*/ / m_CurrentDemarcateItem.Sensity/*Pa*/);// m/s2;
            m_CurrentDemarcateItem.RealCoief = fltRealCoef;
            return 2;
        }
       /// <summary>
       /// 表格数据清空
       /// </summary>
        public override void ClearGrid()
        {
            // Columns 2 to 4 hold the results; the frequency columns stay as they are.
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                DataGrid.Rows[i].Cells[2].Value = string.Empty;
                DataGrid.Rows[i].Cells[3].Value = string.Empty;
                DataGrid.Rows[i].Cells[4].Value = string.Empty;
            }
            if (m_decmarcateStatus != null)
            {
                m_decmarcateStatus = null;
            }
            m_FirstDemarcate = false;
        }
        
        private int FindRowIndex()
        {
            int rowIndex = -1;
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                // The explicit cast requires every row's Tag to hold a SensorCalibrationParam.
                // Frequencies are compared exactly, and −1 is returned when none matches.
                SensorCalibrationParam calParameter = (SensorCalibrationParam)(DataGrid.Rows[i].Tag);//标准表格里内容在解析xml时存储在这里面的
                if (calParameter.Freq == m_CurrentDemarcateItem.Freq)//找到当前标准表格里相应频率
                {
                    rowIndex = i;
                    break;
                }
            }
            return rowIndex;
        }
        private float m_CurrentError;
        /// <summary>
        /// 根据测量值填充grid
        /// </summary>
        /// <param name="signal">信号</param>
        /// <param name="measureValue">测量值</param>
        protected virtual void FillGrid(Algorithm.Signal signal, List<float> measureValue)
        {
            // Needs both the standard value and at least one calibrated value.
            if (measureValue.Count < 2)
            {
                return;
            }
            int rowIndex = FindRowIndex();//在表格里查找相应频率对应的行数！
            if ((rowIndex < 0) || (rowIndex > DataGrid.Rows.Count - 1))
            {
                return;
            }

            DataGridViewRow row = DataGrid.Rows[rowIndex];//相应频率对应的行数
            // Sensitivity = calibrated / standard × nominal sensitivity. For example, 52 / 100 ×
            // 10 = 5.2, then rounded to ResultPrecision digits.
            float refervalue = (float)(measureValue[1] / measureValue[0] * m_CurrentDemarcateItem.Sensity);
            refervalue = (float)Math.Round(refervalue, m_extendParameter.ResultPrecision);
            string formatstring = "{0:F" + m_extendParameter.ResultPrecision + "}";
            string errString = "{0:F" + 2 + "}";
            row.Cells[2].Value = string.Format("{0:F4}", m_CurrentDemarcateItem.RealCoief);//第三列是真实值
            row.Cells[3].Value = string.Format(formatstring, refervalue);//第四列是灵敏度计算结果合理值
            // Reset before the first-frequency branch returns, so the 0.17 check sees zero error
            // there.
            m_CurrentError = 0;
            // The first frequency becomes the baseline, and its error cell is shown as 0.
            if (m_FirstDemarcate)
            {
                row.Cells[4].Value = 0;
                m_baseSensi = refervalue;
                return;
            }
            // Error in dB against the first frequency: 5.2 against 5.0 gives 20·log10(1.04) ≈ 0.34
            // dB.
            double error = 20 * Math.Log10(refervalue / m_baseSensi);
            row.Cells[4].Value = string.Format(errString, error);//第五列是相对首个频率灵敏度的误差(dB)
            m_CurrentError = (float)error;
        }

        /// <summary>
        /// 根据当前标定信息.修改信号参数
        /// </summary>
        private void ModifySignalParam()
        {
            // Order: stop sampling, change the rate, write ranges once per frequency, restart
            // sampling, then pass samples per period (e.g. 1000/10 = 100) to ReSetProcessSource.
            DemarcateEnv.Instance.SysMainController.StopSample(false);
            DemarcateEnv.Instance.HardWare.ChangeSampleFreq(m_CurrentDemarcateItem.SampleFreq);
            //改变采样频率，保证标准信号和被标信号叠覆采样
            if (!m_bIsSetMaxRange)
            {
                ModifySetSignalRange();
            }
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();
            int nSampleIndex = (int)(m_CurrentDemarcateItem.SampleFreq / m_CurrentDemarcateItem.Freq);
            ReSetProcessSource(nSampleIndex);
        }
       
        private void ModifySetSignalRange()
        {
            // Channels are matched by machine id and channel id; the last match wins. When nothing
            // matches, a default HardChannel is passed on.
            List<Channel.HardChannel> normalHardChannels = DemarcateEnv.Instance.UsefullChannels();
            Channel.HardChannel sHardChannel = new Channel.HardChannel();
            Channel.HardChannel cHardChannel = new Channel.HardChannel();
            foreach (Channel.HardChannel hardchannel in normalHardChannels)
            {
                List<Algorithm.Signal> signals = (DemarcateEnv.Instance.SysMainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime).GetSignalsBaseHardChannel(hardchannel);
                
                if (signals == null)
                {
                    continue;
                }
                foreach (Algorithm.Signal s in signals)
                {
                    if (s.GetMachineID() == m_standardSignal.GetMachineID()
                        && s.GetMacChnID() == m_standardSignal.GetMacChnID())
                    {
                        sHardChannel = hardchannel;
                    }
                    if (s.GetMachineID() == m_calibrateSignal.GetMachineID()
                        && s.GetMacChnID() == m_calibrateSignal.GetMacChnID())
                    {
                        cHardChannel = hardchannel;
                    }
                }
            }
            // The calibrated channel gets "100" and the standard channel "1000" for parameter 5.
            DemarcateEnv.Instance.HardWare.ModifyParam(new Channel.Channel_Key(cHardChannel), 5, "100", true, true);
            DemarcateEnv.Instance.HardWare.ModifyParam(new Channel.Channel_Key(sHardChannel), 5, "1000", true, true);
            m_bIsSetMaxRange = true;
        }
        protected void SwitchSignalSource()
        {
            // A voltage above MaxVoltage ends the run instead of driving the source.
            if (m_inputVoltage > ExtendParameter.MaxVoltage)
            {                
                SwitchSignalSourceByType(1, 280);   //停止信号源!
                OnDemarcated(EventArgs.Empty);
                Reset();            //算法清除!
                return;
            }
            Dispatcher.Invoke(new Action(() =>
            {                               
                SwitchSignalSourceByType(m_CurrentDemarcateItem.Freq, m_inputVoltage);                
                ModifySignalParam();                
            }));
            // Buffers are reset after the synchronous retune so that samples from the old setting
            // are not mixed into the next window.
            foreach (string key in m_selectedSignals.Keys)
            {
                m_selectedSignals[key].GetDataBuffer().Reset();
            }            
        }
        /// <summary>
        /// 就信号源类型 是 agilent 还是 调理器
        /// </summary>
        /// <param name="nFrequency"></param>
        /// <param name="fVoltage"></param>
        public void SwitchSignalSourceByType(float nFrequency,float fVoltage)
        {
            // The Agilent source gets the voltage divided by 1000, and the frequency it reports
            // back is discarded.
            if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Agilent)
            {
                float currentFreq = 0;
                SwitchAglient(AgilentWaveType.AC, nFrequency, fVoltage / 1000, out currentFreq);//切换信号源电压和频率；
            }
            else if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.ChnSignal)
            {
                ParamCommonControl.SignalSourceParam currentParam = this.CurrentDemarcateItem.ChnSignal;//SignalSourceParam
                currentParam.Breadth = fVoltage;
                currentParam.Frequency = nFrequency;
            }
            // Stamped in every branch, including the stop calls, which restarts the DelayTime wait
            // in OnSignalDataChanged.
            m_ChangeVoltageTime = DateTime.Now;//保存切换信号源时间
        }
        private CurrentDemarcateItem GetCurrentDemarcateItem()
        {
            // Takes the first parameter entry whose frequency equals the current one exactly; if
            // none matches, every field stays 0.
            CurrentDemarcateItem template = new CurrentDemarcateItem();
            foreach (SensorCalibrationParam testSensorRangeValue in m_extendParameter.m_lstSensorCalibrationParam)
            {
                if (testSensorRangeValue.Freq == m_decmarcateStatus.Freq)
                {
                    template.Freq = testSensorRangeValue.Freq;//单个标定频率
                    template.Sensity = testSensorRangeValue.Sensitive;//灵敏度
                    template.SampleFreq = testSensorRangeValue.SampleFreq;//采样频率
                    template.Voltage = testSensorRangeValue.Voltage;//电乐
                    return template;
                }
            }
            return template;
        }
        /// <summary>
        /// 开始标定会标识表格颜色
        /// </summary>
        protected void MarkDemarcating()
        {
            // Rows without parameters, and rows whose frequency differs by more than 0.00001, turn
            // white. The current frequency's row turns yellow and is scrolled into view through
            // DataGrid.Invoke if hidden.
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                SensorCalibrationParam calParameter = DataGrid.Rows[i].Tag as SensorCalibrationParam;
                if (calParameter == null)
                {
                    MarkDemarcated(i);
                    continue;
                }
                DataGridViewRow row = DataGrid.Rows[i];
                string freqString = (string)row.Cells[1].Value;
                float freqValue = DemarcateEnv.Instance.FromFreqString(freqString);
                if (Math.Abs(freqValue - DemarcateFreq) > 0.00001)
                {
                    MarkDemarcated(i);
                    continue;
                }
                row.Cells[1].Style.BackColor = row.Cells[2].Style.BackColor = row.Cells[3].Style.BackColor = row.Cells[4].Style.BackColor = Color.Yellow;
                if (!row.Displayed)
                {
                    DataGrid.Invoke(new SetRowIndexHandler(SetGridRowIndex), row.Index);
                }

            }
        }
        /// <summary>
        /// 如果该行没有开始标定，进行背景色清零
        /// </summary>
        /// <param name="rowIndex"></param>
        protected void MarkDemarcated(int rowIndex)
        {
            for (int i = 0; i < DataGrid.Columns.Count; i++)
            {
                DataGrid.Rows[rowIndex].Cells[i].Style.BackColor = Color.White;
            }
        }
        #endregion

        #endregion

        #endregion
    }

    /// <summary>
    /// Settings for the frequency in progress, copied from the matching parameter entry. RealCoief
    /// is written by ProcessCalibrationFlow and shown by FillGrid.
    /// </summary>
    class CurrentDemarcateItem
    {
        public float Freq;
        public float RealCoief;
        public float Sensity;
        public float SampleFreq;
        public float Voltage;
        public CurrentDemarcateItem()
        {
        }
    }
}
