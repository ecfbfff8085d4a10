/*
 * Calibrates a device sensor's frequency response against a standard sensor by driving a signal
 * source through the template's frequency points and comparing RMS readings. OnSignalDataChanged
 * drives the run: it finishes or aborts it, moves to the next template range or standard point,
 * and hands the samples to ProcessSignalMeasureValue. That method computes each signal's RMS over
 * a window sized from the sample rate and the current frequency. ProcessCalibrationFlow then
 * rescales the output voltage until the standard sensor's reading is within the configured
 * precision. FillGrid writes every window's readings to the grid, and the ratio settled at
 * DefaultFreq becomes the baseline for the percent error shown at the other frequencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Forms;
using Algorithm;

namespace DORVAREN.Demarcate.SensorFreqResponse
{
    /// <summary>
    /// 设备传感器频响标定项
    /// </summary>
    internal class FreqResponseHandler : ADemarcateEventHandler
    {
        #region 属性项 32内容

        /// <summary>
        /// 应用模板
        /// </summary>
        private List<MeasureRange<float, int>> m_Template;
        /// <summary>
        /// Last result of ProcessCalibrationFlow: -1 means a signal is missing, 0 a zero standard
        /// reading, 1 the voltage was rescaled for another try, and 2 the current point is within
        /// precision; OnSignalDataChanged reads 2 to decide completion and advancing.
        /// </summary>
        private int m_nRet;

        /// <summary>
        /// Template ranges are indexed by m_fixedIndex, and each range builds one
        /// FreqResponseStatus that yields the frequency/amplitude standard points.
        /// </summary>
        public List<MeasureRange<float, int>> Template
        {
            protected get
            {
                return m_Template;
            }
            set
            {
                m_Template = value;
            }
        }
        /// <summary>
        /// 应用模板扩展属性
        /// </summary>
        private FreqResponseTemplateExtendParameter m_extendParameter;
        /// <summary>
        /// Supplies BaseVoltage, MaxVoltage, Precision, RefPeriodicity, AutoFinished and the grid
        /// decimal counts; it is dereferenced on every accepted data event, so it must be set
        /// before sampling starts.
        /// </summary>
        public FreqResponseTemplateExtendParameter ExtendParameter
        {
            protected get { return m_extendParameter; }
            set { m_extendParameter = value; }
        }

        #region {通道}

        /// <summary>
        /// 标准传感器
        /// </summary>
        protected Signal m_standardSignal;
        /// <summary>
        /// The standard sensor must be among the selected signals, or ProcessCalibrationFlow
        /// returns -1 and no point ever settles.
        /// </summary>
        public Signal StandardSignal
        {
            set
            {
                m_standardSignal = value;
            }
        }
        /// <summary>
        /// 设备传感器
        /// </summary>
        protected Signal m_calibrateSignal;
        public Signal CalibrateSignal
        {
            set
            {
                m_calibrateSignal = value;
            }
        }

        #endregion
        #region {标定参数}

        /// <summary>
        /// 频谱分析仪输入电压（系统按比例换算）
        /// </summary>
        protected float m_baseInputVoltage = 0f;
        /// <summary>
        /// 加速度传感器标定值
        /// </summary>
        protected float m_baseSensorMag = 0f;
        /// <summary>
        /// 当前标定的固定值
        /// </summary>
        protected float m_currentFixed = 160;
        /// <summary>
        /// Frequency of the current point; through m_currentFixed it also sets the RMS window
        /// length, and its integer text picks the grid row by Tag.
        /// </summary>
        public float DemarcateFixedValue
        {
            get { return m_currentFixed; }
            set { m_currentFixed = value; }
        }
        /// <summary>
        /// 当前的被标定值 标准传感器
        /// </summary>
        protected float m_standardValue = 1;
        /// <summary>
        /// Amplitude of the current standard point; ProcessCalibrationFlow divides it by the
        /// measured standard RMS to get the voltage correction.
        /// </summary>
        public float DemarcatingStandardValue
        {
            get { return m_standardValue; }
            set { m_standardValue = value; }
        }
        /// <summary>
        /// 频响参数  参考值
        /// </summary>
        protected int m_DefaultFreq = 160;
        /// <summary>
        /// Reference frequency: only here does the output step through the 0.20/0.80/1.0 trial
        /// coefficients, and the voltage and ratio settled here become the base for the other
        /// points.
        /// </summary>
        public int DefaultFreq
        {
            get { return m_DefaultFreq; }
            set { m_DefaultFreq = value; }
        }
        /// <summary>
        /// 试探输出电压系数
        /// </summary>
        protected List<float> m_prepPercent;
        /// <summary>
        /// Together with RefPeriodicity and the current frequency this sets the RMS window; e.g.
        /// 100 × 10 / 160 = 6.25, truncated to 6 samples.
        /// </summary>
        protected float m_fltSampleFrequency = 100;//默认采样频率，以采样控制面板中设置得为准
        public float SampleFrequency
        {
            get { return m_fltSampleFrequency; }
            set { m_fltSampleFrequency = value; }
        }

        #endregion
        #region {></param>
        /// <summary>
        /// 符合要求的前缀采样均值器
        /// </summary>
        protected int m_prepIndex = -1;                      //均值缓存    
        #endregion
        #region {标定过程}

        /// <summary>
        /// 标定传感器灵敏度 y/x
        /// </summary>
        protected float m_fltRefSensor = 1;             //x
        /// <summary>
        /// Output voltage currently requested, in mV; ProcessCalibrationFlow multiplies it by the
        /// correction, and SwitchSignalSource lowers it to MaxVoltage when clamping.
        /// </summary>
        protected float m_inputVoltage = 100;           //y      

        /// <summary>
        /// 档位指针
        /// </summary>
        protected int m_fixedIndex = -1;                     //档位
        /// <summary>
        /// 是否切换标准值
        /// </summary>
        private bool m_switchStandard;
        /// <summary>
        /// 输出电压超限次数
        /// </summary>
        protected int m_nSwitchBreak;
        /// <summary>
        /// 频响标定状态机
        /// </summary>
        protected FreqResponseStatus m_decmarcateStatus;
        #endregion
        #endregion
        /// <summary>
        /// 设备传感器频率响应标定项 构造函数
        /// </summary>
        public FreqResponseHandler()
            : base()
        {           
            // Trial coefficients indexed by m_prepIndex: 0.20 and 0.80 are intermediate steps, and
            // 1.0 at index 2 is the only stage at which a point can be accepted.
            m_baseInputVoltage = 0f;
            m_baseSensorMag = 0f;
            m_prepPercent = new List<float>();
            m_prepPercent.Add(0.20f);
            m_prepPercent.Add(0.80f);
            m_prepPercent.Add(1.0f);
        }

        #region 方法接口实现
        /// <summary>
        /// 停止后丢失设置输出信息
        /// </summary>
        public override void Stop()
        {
            // After the base stop, the source is driven at 10 mV, first at the current frequency
            // and then at DefaultFreq, which leaves it at the reference frequency.
            base.Stop();
            SwitchSignalSource((int)DemarcateFixedValue, 10);
            SwitchSignalSource(m_DefaultFreq, 10);
        }
        /// <summary>
        /// 信号量数据变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {

            #region {通道过滤} v1.2.18 20161130 重构

            //过滤不是当前选择的应变桥类型的信号量
            if (!IsLegalSignal(e.datachangesignal))
            {
                // A signal of another bridge type clears the data buffers, so stale samples never
                // mix into the next window.
                ResetSignalDataBuffer();
                return;
            }
            #endregion
            #region {标定完成}

            // Finished only when m_fixedIndex has reached the status's StandardCount, the status
            // reports Completed, the last point settled (m_nRet 2) and AutoFinished is set; the
            // source is then parked at 10 mV, completion is raised and state is reset.
            if (m_decmarcateStatus != null && m_fixedIndex >= m_decmarcateStatus.StandardCount &&
                        m_decmarcateStatus.Completed && m_nRet == 2 && ExtendParameter.AutoFinished)
            {
                //完成标定 还原发生设置
                SwitchSignalSource((int)DemarcateFixedValue, 10);
                SwitchSignalSource(m_DefaultFreq, 10);
                OnDemarcated(EventArgs.Empty);
                this.Reset();
                return;
            }
            #endregion
            #region {异常中断}

            // More than three consecutive over-limit voltage requests abort the run, but only once
            // the reference voltage is known; m_baseInputVoltage stays 0 until the DefaultFreq
            // point settles, so clamping during the reference search never aborts.
            if (m_nSwitchBreak > 3 && m_baseInputVoltage > 0)
            {
                //完成标定 还原发生设置
                int nRow = FindRowIndex((int)DemarcateFixedValue);
                // The message and the parking at the current frequency happen only when that
                // frequency has a grid row.
                if (nRow >= 0 && nRow <= DataGrid.Rows.Count - 1)
                {
                    DataGridViewRow fr = DataGrid.Rows[nRow];
                    float fReRef = Convert.ToSingle(fr.Cells[2].Value);
                    System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(35737));
                    SwitchSignalSource((int)DemarcateFixedValue, 10);
                }
                SwitchSignalSource(m_DefaultFreq, 10);
                OnDemarcated(EventArgs.Empty);
                this.Reset();
                return;
            }
            #endregion
            #region {切换档位}
            // The first event after a reset (status null) starts at template range 0 with
            // BaseVoltage and builds that range's status below.
            bool bSwitchStandard = false;

            //切换测量值量程
            if (m_decmarcateStatus == null)
            {
                m_fixedIndex = 0;
                m_inputVoltage = ExtendParameter.BaseVoltage;
                bSwitchStandard = true;
            }
            else if (m_fixedIndex < m_decmarcateStatus.StandardCount && m_nRet == 2 && m_switchStandard == true)
            {
                // Advancing the index here leaves bSwitchStandard false, so no new status is
                // built; the index only feeds the completion test above.
                m_fixedIndex++;
                bSwitchStandard = false;
            }
            /////////////////////////////////
            if (bSwitchStandard)
            {
                MeasureRange<float, int> range = Template[m_fixedIndex];
                m_decmarcateStatus = new FreqResponseStatus(range);
                // ReadStandard(true, ...) fetches the range's first point, which becomes the
                // current point before the source is switched, so SwitchSignalSource sizes its
                // window with the new frequency.
                CalibParam param = m_decmarcateStatus.ReadStandard(true, m_DefaultFreq);;
                this.DemarcateFixedValue = param.Freq;
                this.DemarcatingStandardValue = param.Amp;

                // Clearing the flag and the trial index restarts the 0.20 → 0.80 → 1.0 sequence
                // for the new point.
                m_switchStandard = false;
                m_prepIndex = -1;
                SwitchSignalSource((int)DemarcateFixedValue, ExtendParameter.BaseVoltage);
                ClearDataBuffer();
            }
            #endregion
            #region {切换标准值}

            // After a point settles, the next standard point is read and the output restarts from
            // the reference voltage: full above DefaultFreq, half at or below it; e.g. a base of
            // 200 mV gives 100 mV for a lower frequency.
            if (m_switchStandard && !m_decmarcateStatus.Completed)
            {
                CalibParam param = m_decmarcateStatus.ReadStandard(false, m_DefaultFreq);
                this.DemarcateFixedValue = param.Freq;
                this.DemarcatingStandardValue = param.Amp;
                m_switchStandard = false;
                m_prepIndex = -1;
                // Resetting m_nRet stops the completion test from firing on the previous point's
                // result.
                m_nRet = 0;
                if ((int)DemarcateFixedValue > m_DefaultFreq)
                {
                    m_inputVoltage = m_baseInputVoltage;
                }
                else
                {
                    m_inputVoltage = m_baseInputVoltage / 2;
                }
                SwitchSignalSource((int)DemarcateFixedValue, m_inputVoltage);
                ClearDataBuffer();
            }
            #endregion
            #region {计算测量均值}数据转换实现

            // Runs on every accepted event, including the one that just switched points; the
            // buffers were cleared, so it only accumulates until a full window exists.
            ProcessSignalMeasureValue(e.datachangesignal);

            #endregion
        }

        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
        }

        #endregion
        #region {辅助方法}
        /// <summary>
        /// 切换信号源
        /// </summary>
        /// <param name="nFrequency"></param>
        /// <param name="fVoltage"></param>
        protected void SwitchSignalSource(int nFrequency, float fVoltage)
        {
            // fVoltage is in mV. A request above MaxVoltage is clamped, the clamped value is fed
            // back into m_inputVoltage, and consecutive clamps are counted in m_nSwitchBreak,
            // which any in-range request resets to 0.
            float fOutVoltage = fVoltage;//mv值
            //相量衰减控制
            if (fVoltage > ExtendParameter.MaxVoltage)
            {
                fOutVoltage = ExtendParameter.MaxVoltage;
                m_inputVoltage = fOutVoltage;
                m_nSwitchBreak++;
            }
            else
            {
                m_nSwitchBreak = 0;
            }
            //输出信号
            if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Agilent)
            {
                float fOutAmp = 0f;
                // The Agilent generator takes volts, hence the division by 1000 (e.g. 250 mV →
                // 0.25).
                SwitchAglient(AgilentWaveType.AC, nFrequency, fOutVoltage / 1000, out fOutAmp);
            }
            else if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.ChnSignal)
            {
                // For the channel signal source, the amplitude in mV and the frequency are
                // assigned to the parameter object taken from the current demarcate item.
                ParamCommonControl.SignalSourceParam param = CurrentDemarcateItem.ChnSignal;
                param.Breadth = fOutVoltage;
                param.Frequency = nFrequency;
            }
            //设置采样频率
            int nBatch = (int)(m_fltSampleFrequency * ExtendParameter.RefPeriodicity / m_currentFixed) / 2;
            // The processing source is given half the RMS window (e.g. a 6-sample window gives 3),
            // so m_currentFixed must already hold the new frequency.
            ReSetProcessSource(nBatch);
            // Every selected signal's raw buffer is reset, so samples taken at the previous output
            // level are discarded.
            foreach (string sKey in m_selectedSignals.Keys)
            {
                m_selectedSignals[sKey].GetDataBuffer().Reset();
            }
        }
        /// <summary>
        /// 计算测量均值项
        /// </summary>
        /// <param name="signal"></param>
        private void ProcessSignalMeasureValue(Signal signal)
        {
            // Nothing is computed until every selected signal's buffer is prepared and the
            // triggering signal has an entry in m_DataBuffer.
            List<Signal> signals = new List<Signal>();
            foreach (Signal s in m_selectedSignals.Values)
                signals.Add(s);
            if (!PrepairDataBufferEx(signals))
                return;

            //每次计算一个周期内的RMS,工频振动值需要计算FFT                      
            string serNum = signal.GetSerialNumber();
            //暂不考虑切换测量值时，测量均值未处理完成
            if (!m_DataBuffer.ContainsKey(serNum))
                return;

            //暂不考虑测量实时性
            //采样周期
            int batch = (int)(m_fltSampleFrequency * ExtendParameter.RefPeriodicity / m_currentFixed);
            MeasureValueBuffer buffer = m_DataBuffer[serNum];
            // Window = sample rate × RefPeriodicity / frequency, truncated; a window of 0 (high
            // frequency, low rate) means no point is ever measured.
            if (batch > 0 && buffer.MeasureCount >= batch)
            {
                List<float> lstRMS = new List<float>();
                foreach (Signal s in signals)
                {
                    serNum = s.GetSerialNumber();
                    buffer = m_DataBuffer[serNum];

                    //以整周期截取数据 
                    //测点采样周期数的倍数 作为计算的开始
                    float[] fValues = new float[batch];
                    // Only the triggering signal's count was checked above, so every selected
                    // signal's buffer is expected to hold at least batch values; the last batch
                    // values are used.
                    int iStartPos = buffer.MeasureValues.Count - batch;
                    Array.Copy(buffer.MeasureValues.ToArray(), iStartPos, fValues, 0, batch);
                    //RMS计算
                    float fAvg = 0f;
                    // RMS is taken about the mean, so DC is removed: e.g. [1, 3] has mean 2,
                    // deviations ±1, mean square 1 and RMS 1.
                    for (int i = 0; i < batch; i++)
                    {
                        fAvg += fValues[i];
                    }
                    fAvg /= batch;
                    float SumRms = 0f;
                    for (int i = 0; i < batch; i++)
                    {
                        float fV = fValues[i] - fAvg;
                        SumRms += fV * fV;
                    }
                    SumRms /= batch;

                    SumRms = (float)Math.Sqrt(SumRms);
                    lstRMS.Add(SumRms);
                }

                //针对不同的频率采用不同的采样电压输出
                if (m_prepIndex < 0)
                    m_prepIndex = 0;
                // m_prepIndex is clamped to 0..2, and points other than DefaultFreq jump straight
                // to 1.0, so only the reference frequency goes through the trial stages.
                if (m_prepIndex >= m_prepPercent.Count)
                    m_prepIndex = m_prepPercent.Count - 1;
                //频响参考值为常值数据
                if ((int)DemarcateFixedValue != m_DefaultFreq)
                    m_prepIndex = m_prepPercent.Count - 1;


                // lstRMS is in the same order as signals, which follows m_selectedSignals.Values.
                m_nRet = ProcessCalibrationFlow(signals, ref lstRMS, m_prepIndex);
                switch (m_nRet)
                {
                    case -1:
                        break;
                    case 0:
                        break;
                    case 1:
                        #region {改变试探幅值}
                        //需要更改输出幅值
                        SwitchSignalSource((int)DemarcateFixedValue, m_inputVoltage);
                        // Moves to the next trial coefficient; SwitchSignalSource has already
                        // applied the rescaled m_inputVoltage.
                        m_prepIndex++;
                        #endregion
                        break;
                    case 2:
                        #region {标定该次} 切换到下一档位

                        if ((int)DemarcateFixedValue == m_DefaultFreq)
                        {
                            // The settled reference voltage becomes the base that later points
                            // start from, and it enables the abort check.
                            m_baseInputVoltage = m_inputVoltage;
                        }
                        // Tells OnSignalDataChanged to read the next standard point on the next
                        // event.
                        m_switchStandard = true;
                        #endregion
                        break;
                    default:
                        break;
                }
                // The grid is refreshed on every window, not only when a point settles, so it
                // shows the readings while they converge.
                FillGrid(m_standardSignal, lstRMS);

                // Clearing the buffers makes the next window consist only of samples taken after
                // this decision.
                this.ClearDataBuffer();
            }
        }
        /// <summary>
        /// 流程模型
        /// </summary>
        /// <param name="signals">信号量</param>
        /// <param name="measureValue">测量值列表</param>
        /// <param name="prepIndex">采样周期序号 默认为0</param>
        /// <returns></returns>
        private int ProcessCalibrationFlow(List<Signal> signals, ref List<float> measureValue, int prepIndex)
        {
            // Both the standard signal and the calibrate signal must be selected; otherwise the
            // result is -1 and nothing changes.
            if (!signals.Contains(m_standardSignal) || !signals.Contains(m_calibrateSignal))
                return -1;
            //1-表示重新计算 2-表示完成
            int nResult = 1;
            //任意位置缓存
            int standrdSerialIndex = signals.IndexOf(m_standardSignal);
            // The standard sensor's RMS drives the correction; a reading of effectively zero
            // returns 0 rather than dividing by it.
            float measure = measureValue[standrdSerialIndex];
            if (Math.Abs(measure) <= 1.0E-19)
                return 0;

            /* 设备按照频谱定义的电压输出
                * <0,0.2,0.8,1.0 四个系数区分
                * 根据公式计算标定值
                */
            float cos;
            // At the base voltage the correction is the plain standard/measured ratio; otherwise
            // the target is scaled by the trial coefficient. Either way the voltage is then also
            // multiplied by the coefficient: e.g. standard 1, measured 0.5 and coefficient 0.20
            // give cos 0.4, so 200 mV → 80 → 16 mV.
            if (m_inputVoltage == ExtendParameter.BaseVoltage)
            {
                cos = Math.Abs(m_standardValue / measure);
            }
            else
            {
                cos = Math.Abs(m_standardValue * m_prepPercent[prepIndex] / measure);
            }
            m_inputVoltage *= cos;
            m_inputVoltage *= m_prepPercent[prepIndex];

            // A point is accepted only at coefficient 1.0 with the correction within Precision
            // percent: e.g. standard 1 and measured 0.99 give cos ≈ 1.0101, about 1.01 %, which is
            // accepted when Precision is 2.
            if (Math.Abs(1 - cos) * 100 <= m_extendParameter.Precision && prepIndex == 2)
                nResult = 2;
            return nResult;
        }
        /// <summary>
        /// 读取频率响应的配置
        /// </summary>
        public void InitDemarcateParam()
        {
            // Reads the standard sensor's TransFactor into m_fltRefSensor, which FillGrid uses to
            // convert the first RMS; a standard that is not a TimeSignal keeps the value 1.
            TimeSignal timeSignal = m_standardSignal as TimeSignal;
            object objVal;
            if (timeSignal != null && timeSignal.GetParamValue("TransFactor", null, out objVal))
                m_fltRefSensor = float.Parse(objVal.ToString());
        }
        /// <summary>
        /// 清除测点的标定结果
        /// </summary>
        public override void ClearGrid()
        {
            // Columns 2–5 hold the computed results; the status is dropped so that the next data
            // event restarts from template range 0.
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                DataGrid.Rows[i].Cells[2].Value = string.Empty;
                DataGrid.Rows[i].Cells[3].Value = string.Empty;
                DataGrid.Rows[i].Cells[4].Value = string.Empty;
                DataGrid.Rows[i].Cells[5].Value = string.Empty;
            }
            if (m_decmarcateStatus != null)
            {
                m_decmarcateStatus = null;
            }
        }
        /// <summary>
        /// 查找行
        /// </summary>
        /// <param name="nFreq"></param>
        /// <returns></returns>
        private int FindRowIndex(int nFreq)
        {
            // Rows are matched by comparing their Tag text with the integer frequency, so every
            // row needs a non-null Tag; -1 means no row matched.
            int nRow = -1;
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                string sFreq = DataGrid.Rows[i].Tag.ToString();
                if (sFreq == nFreq.ToString())
                {
                    nRow = i;
                    break;
                }
            }
            return nRow;
        }
        /// <summary>
        /// 刷新网格
        /// </summary>
        /// <param name="signal">标准信号量</param>
        /// <param name="measureValue">测量均值</param>
        protected virtual void FillGrid(Signal signal, List<float> measureValue)
        {
            // measureValue[0] and [1] follow the order of the selected signals, not the signal
            // argument; with fewer than two values the grid is left unchanged.
            if (measureValue.Count < 2)
                return;
            int row = FindRowIndex((int)DemarcateFixedValue);
            if (row < 0 || row > DataGrid.Rows.Count - 1)
                return;
            DataGridViewRow r = DataGrid.Rows[row];
            // Builds format strings such as "{0:F3}" from the configured decimal counts.
            string sFormat = "{0:F" + m_extendParameter.MeasurePrecision + "}";
            string sFormatFlt = "{0:F" + m_extendParameter.ResultPrecision + "}";

            // Column 2 holds the first RMS times TransFactor, column 3 the second RMS, and column
            // 4 their ratio (second / first).
            float fSensor = (float)(measureValue[0] * m_fltRefSensor);//传感器灵敏度转换
            r.Cells[2].Value = string.Format(sFormat, fSensor);  //保存灵敏度
            float fShower = measureValue[1];
            r.Cells[3].Value = string.Format(sFormat, fShower);

            float fReSensor = 0;//传感器灵敏度响应有效
            // The ratio stays 0 when the converted first value is near zero, so no division by
            // zero occurs.
            if (Math.Abs(fSensor) > 1.0E-9)
                fReSensor = (float)(fShower / measureValue[0]);
            r.Cells[4].Value = string.Format(sFormatFlt, fReSensor);

            // At the reference frequency the ratio becomes the baseline, and column 5 shows the
            // percent deviation from it: e.g. a ratio of 1.02 against 1.00 gives 2.0. While no
            // baseline exists, the error stays 0.
            if ((int)DemarcateFixedValue == m_DefaultFreq)
            {
                m_baseSensorMag = fReSensor;
            }
            float fReError = 0;//频响误差
            if (Math.Abs(this.m_baseSensorMag) > 1.0E-9)
                fReError = (fReSensor - m_baseSensorMag) / m_baseSensorMag * 100;
            r.Cells[5].Value = string.Format(sFormatFlt, fReError);
        }
        #endregion
    }
}
