/*
 * Drives sensor sensitivity calibration from incoming signal data. On each data-change event it
 * takes the RMS of every selected signal over whole reference periods. It compares the standard
 * signal's RMS with the expected standard value and rescales the source voltage through the
 * fractions 0.2, 0.8 and 1.0 until the ratio is within Precision percent. Template entries are
 * walked in order, each setting the source frequency and the standard values through a
 * SensorCalibrateStatus. The status, step index, entry index and switch flag carry state between
 * events, and ClearGrid drops the status so the next event restarts at the first entry.
 */
using System;
using System.Collections.Generic;
using Algorithm;

namespace DORVAREN.Demarcate.SensorValue
{
    /// <summary>
    /// 传感器灵敏度事件处理
    /// </summary>
    internal sealed class SensorValueEventHandler : ADemarcateEventHandler
    {
        /// <summary>
        /// 校准步骤控制
        /// </summary>
        private int m_nRet;

        /// <summary>
        /// 传感器灵敏度一级界面参数模板
        /// </summary>
        private List<MeasureRange<int, float>> m_Template;

        /// <summary>
        /// 获取或设置拓展参数
        /// </summary>
        public SensorValueTemplateExtendParameter ExtendParameter
        {
            get { return m_extendParameter; }
            set { m_extendParameter = value; }
        }

        /// <summary>
        /// 获取或设置拓展参数
        /// </summary>
        private SensorValueTemplateExtendParameter m_extendParameter;

        /// <summary>
        /// 获取或设置传感器灵敏度一级界面参数模板
        /// </summary>
        public List<MeasureRange<int, float>> Template
        {
            get { return m_Template; }
            set { m_Template = value; }
        }

        //测量时的标准信号
        /// <summary>
        /// 设置标准信号
        /// </summary>
        public Signal StandardSignal
        {
            // The standard signal must be among the selected signals; its RMS is the one compared
            // with the standard value.
            set { m_standardSignal = value; }
        }

        /// <summary>
        /// 标准信号
        /// </summary>
        private Signal m_standardSignal = null;

        //预估准备过程时的标准信号
        /// <summary>
        /// 设置校准信号
        /// </summary>
        public Signal CalibrateSignal
        {
            // This signal is only checked for presence among the selected signals; if it is
            // missing, every flow step returns -1.
            set { m_calibrateSignal = value; }
        }

        /// <summary>
        /// 校准标准信号
        /// </summary>
        private Signal m_calibrateSignal = null;

        /// <summary>
        /// 传感器固定参数值
        /// </summary>
        private int m_currentFixed = 160; //当前使用的频率值

        /// <summary>
        /// 设置或获取拟合频率值
        /// </summary>
        public int DemarcateFixedValue
        {
            get { return m_currentFixed; }
            set { m_currentFixed = value; }
        }

        //确定传感器灵敏度时使用的标准量
        /// <summary>
        /// 传感器第二级界面模板参数值
        /// </summary>
        private float m_standardValue = 1.0f;

        /// <summary>
        /// 获取或设置传感器第二级界面模板参数值
        /// </summary>
        public float DemarcatingStandardValue
        {
            // Target level for the standard signal's RMS. ProcessCalibrationFlow divides it by the
            // measured RMS to get the correction ratio.
            get { return m_standardValue; }
            set { m_standardValue = value; }
        }

        /// <summary>
        /// 设置信号输出频率
        /// </summary>
        public float SampleFrequency
        {
            set { m_fltSampleFrequency = value; }
        }

        /// <summary>
        /// 当前信道采样频率
        /// </summary>
        private float m_fltSampleFrequency = 100.0f;

        /// <summary>
        /// 设置信号输出电压
        /// </summary>
        private float m_inputVoltage = 100.0f;

        /// <summary>
        /// 添加测试电压
        /// </summary>
        private List<float> m_prepPercent = null;

        /// <summary>
        /// 用于获取准备过程的当前索引值
        /// </summary>
        private int m_prepIndex = -1;

        /// <summary>
        /// 用于获取固定值的当前索引值
        /// </summary>
        private int m_fixedIndex = -1;

        /// <summary>
        /// as-Standard switch flag  
        /// </summary>
        private bool m_switchStandard = false;

        //校准状态
        /// <summary>
        /// 校准状态
        /// </summary>
        private SensorCalibrateStatus m_decmarcateStatus = null;

        /// <inheritdoc />
        /// <summary>
        /// 初始化SensorValueEventHandler类实例
        /// </summary>
        public SensorValueEventHandler()
        {
            //标定时电压值
            m_prepPercent = new List<float>();
            // These fractions are the steps of each pass. ProcessCalibrationFlow scales the new
            // voltage by the fraction at m_prepIndex, and only the last step, 1.0 at index 2, can
            // complete a pass.
            m_prepPercent.Add(0.2f);
            m_prepPercent.Add(0.8f);
            m_prepPercent.Add(1.0f);
        }

        /// <summary>
        /// 传感器结果显示辅助类实例
        /// </summary>
        private SensorValueGridDisplayHelper m_gridHelper = null;

        /// <summary>
        /// 获取或设置传感器结果显示辅助类实例
        /// </summary>
        public SensorValueGridDisplayHelper GridHelper
        {
            get { return m_gridHelper; }
            set { m_gridHelper = value; }
        }

        /// <inheritdoc />
        /// <summary>
        /// 信号值改变时响应
        /// </summary>
        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            // An illegal signal resets the signal data buffer and ends processing for this event.
            if (!IsLegalSignal(e.datachangesignal))
            {
                ResetSignalDataBuffer();

                return;
            }

            //完成测试
            if (m_decmarcateStatus != null && m_decmarcateStatus.Completed && m_nRet == 2
                && ExtendParameter.AutoFinished)
            {
                // Finishing needs a completed status, a last flow result of 2 and AutoFinished.
                // Without AutoFinished, the handler keeps measuring at the final entry.
                SwitchSignalSource(160, 10f);

                OnDemarcated(EventArgs.Empty);

                this.Reset();

                return;
            }

            bool bChanged = false;
            if (m_decmarcateStatus == null)
            {
                // The first event after a reset or after ClearGrid starts at template entry 0.
                m_fixedIndex = 0;

                bChanged = true;
            }
            else if (m_fixedIndex < Template.Count - 1 && m_decmarcateStatus.Completed && m_switchStandard)
            {
                // Moves to the next entry only after the current one has completed and a result of
                // 2 has set m_switchStandard. Setting m_prepIndex to -1 restarts the fraction
                // steps.
                m_fixedIndex++;
                m_prepIndex = -1;
                bChanged = true;
            }

            if (bChanged)
            {
                // Each new entry starts at BaseVoltage, which ProcessCalibrationFlow uses to tell
                // the first step from later ones.
                m_inputVoltage = ExtendParameter.BaseVoltage;
                MeasureRange<int, float> item = Template[m_fixedIndex];
                m_decmarcateStatus = new SensorCalibrateStatus(item);

                DemarcateFixedValue = m_decmarcateStatus.Scope;
                DemarcatingStandardValue = m_decmarcateStatus.ReadStandard();
                m_switchStandard = false;

                SwitchSignalSource(m_currentFixed, ExtendParameter.BaseVoltage);

                ClearDataBuffer();
            }

            if (m_switchStandard && !m_decmarcateStatus.Completed)
            {
                // A pass has finished but the entry is not complete, so the standard value is read
                // again from the same status. The fraction steps then restart from the voltage
                // left by the last step.
                DemarcatingStandardValue = m_decmarcateStatus.ReadStandard();
                m_switchStandard = false;

                m_prepIndex = -1;
            }

            ProcessSignalMeasureValue(e.datachangesignal);
        }

        /// <summary>
        /// 切换信号源
        /// </summary>
        /// <param name="nFrequency"></param>
        /// <param name="fVoltage"> </param>
        private void SwitchSignalSource(int nFrequency, float fVoltage)
        {
            // A voltage above MaxVoltage skips the whole switch, including the buffer reset and
            // the pause.
            if (fVoltage > ExtendParameter.MaxVoltage)
                return;

            //切换信号源
            if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Agilent)
            {
                float outputV;
                // The Agilent call takes the voltage divided by 1000; for example, 100 becomes
                // 0.1.
                SwitchAglient(AgilentWaveType.AC, nFrequency, fVoltage / 1000.0f, out outputV);
            }
            else if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.ChnSignal)
            {
                var param = CurrentDemarcateItem.ChnSignal;
                param.Breadth = fVoltage; //转化单位mV
                param.Frequency = nFrequency;
            }

            foreach (string strSN in m_selectedSignals.Keys)
            {
                m_selectedSignals[strSN].GetDataBuffer().Reset();
            }

            // Blocks the calling thread for one second on every switch, so each step delays the
            // event handler.
            System.Threading.Thread.Sleep(1000);
        }

        /// <summary>
        /// 开始测试计算
        /// </summary>
        private void ProcessSignalMeasureValue(Signal signal)
        {
            //计算均方根值
            var lstSignals = new List<Signal>();
            foreach (Signal temp in m_selectedSignals.Values)
            {
                lstSignals.Add(temp);
            }
            if (!PrepairDataBuffer(lstSignals))
                return;

            //计算均方根值
            string sn = signal.GetSerialNumber();
            if (!m_DataBuffer.ContainsKey(sn))
                return;

            // The window length in samples covers RefPeriodicity periods at the current frequency.
            // For example, 51200 × 10 / 160 = 3200. With the default 100 and 160 it is 6,
            // truncated from 6.25.
            int interceptCount = (int)(m_fltSampleFrequency * ExtendParameter.RefPeriodicity / m_currentFixed);
            MeasureValueBuffer i_DataBuffer = m_DataBuffer[sn];
            // Only the triggering signal's buffer count is checked; the copy below assumes every
            // selected signal holds at least interceptCount values.
            if (interceptCount <= 0 || i_DataBuffer.MeasureCount < interceptCount)
                return;

            var measureValue = new List<float>();
            foreach (Signal temp in lstSignals)
            {
                sn = temp.GetSerialNumber();
                i_DataBuffer = m_DataBuffer[sn];

                float[] dArray = new float[interceptCount];
                int end = i_DataBuffer.MeasureValues.Count - interceptCount;
                Array.Copy(i_DataBuffer.MeasureValues.ToArray(), end, dArray, 0, interceptCount);

                // Computes the RMS about the mean, that is, the population standard deviation, so
                // a constant offset does not count. For example, samples 1 and 3 give mean 2 and
                // result 1.
                float u = 0f;
                for (int i = 0; i < interceptCount; i++)
                {
                    u += dArray[i];
                }
                u /= interceptCount;
                float s = 0f;
                for (int i = 0; i < interceptCount; i++)
                {
                    float d = dArray[i] - u;
                    s += d*d;
                }
                s /= interceptCount;
                s = (float) Math.Sqrt(s);

                // measureValue follows the lstSignals order, and ProcessCalibrationFlow relies on
                // this when it finds the standard signal by index.
                measureValue.Add(s);
            }

            //标定参数
            if (m_prepIndex < 0)
                m_prepIndex = 0;
            // Clamping keeps the step within 0..2, so after the last fraction, further valid
            // results repeat the 1.0 step.
            if (m_prepIndex >= m_prepPercent.Count)
                m_prepIndex = m_prepPercent.Count - 1;

            m_nRet = ProcessCalibrationFlow(lstSignals, ref measureValue, m_prepIndex);

            switch (m_nRet)
            {
                // Results -1 and 0 leave the voltage and the step unchanged, but the grid is still
                // filled and the buffers are cleared.
                case -1: //null

                    break;

                case 0: //divide zero

                    break;

                case 1: //valid

                    // Applies the voltage rescaled by ProcessCalibrationFlow, capped at MaxVoltage,
                    // and moves to the next fraction step.
                    m_inputVoltage = Math.Min(m_inputVoltage, ExtendParameter.MaxVoltage);
                    SwitchSignalSource(m_currentFixed, m_inputVoltage); //切换(按比例调整)
                    m_prepIndex++;

                    break;

                case 2: //completed

                    // Marks the pass as done; the next event reads another standard value or moves
                    // to the next template entry.
                    m_switchStandard = true;

                    break;
            }

            FillGrid(measureValue);
            ClearDataBuffer();
        }

        /// <summary>
        /// 进行一次标定
        /// </summary>
        private int ProcessCalibrationFlow(List<Signal> signals, ref List<float> measureValue, int prepIndex)
        {
            // Returns -1 when the standard or calibrate signal is not selected, 0 when the
            // standard RMS is effectively zero, 2 when the last step is within Precision, and
            // otherwise 1.
            if (!signals.Contains(m_standardSignal) || !signals.Contains(m_calibrateSignal))
                return -1;

            int nRet = 1;

            int index = signals.IndexOf(m_standardSignal);
            float rms = measureValue[index];

            if (Math.Abs(rms) <= 1e-19)
                return 0;

            float dRate;
            // Example: BaseVoltage 100, standard value 1.0 and RMS 0.5 give dRate 2 and a new
            // voltage of 100 × 2 × 0.2 = 40. On the next step, at 40, dRate becomes 1.0 × 0.8 /
            // RMS.
            if (m_inputVoltage == ExtendParameter.BaseVoltage)
            {
                dRate = Math.Abs(m_standardValue/rms);
            }
            else
            {
                dRate = Math.Abs(m_standardValue*m_prepPercent[prepIndex]/rms);
            }

            m_inputVoltage *= dRate;
            m_inputVoltage *= m_prepPercent[prepIndex];

            // Completion needs step index 2 and dRate within Precision percent of 1. With
            // Precision 5, a dRate of 0.97 gives 3 and completes, while 0.94 gives 6 and does not.
            if (Math.Abs(1 - dRate)*100 <= m_extendParameter.Precision && prepIndex == 2)
            {
                nRet = 2;
            }

            return nRet;
        }

        /// <summary>
        /// 清除表格控件数据
        /// </summary>
        public override void ClearGrid()
        {
            if (m_gridHelper != null)
            {
                m_gridHelper.ClearGrid();
            }

            // Dropping the status makes the next data event start again from the first template
            // entry.
            if (m_decmarcateStatus != null)
            {
                m_decmarcateStatus = null;
            }
        }

        /// <summary>
        /// Fill display grid
        /// </summary>
        private void FillGrid(List<float> measureValue)
        {
            if (m_gridHelper == null)
                return;

            m_gridHelper.DemarcatingScope = DemarcateFixedValue;
            m_gridHelper.DemarcatingStandard = DemarcatingStandardValue;

            m_gridHelper.FillGrid(m_standardSignal, measureValue);
        }
    }
}
