/*
 * Runs a magnitude-linearity calibration. A signal source is stepped through standard values, the
 * RMS of the standard and calibrated signals is measured, and the source amplitude is corrected
 * until the standard signal reads within tolerance. OnSignalDataChanged is the entry point: it
 * starts the first template point, moves to the next standard once a point is stable, and finishes
 * when the status reports completion. ProcessSignalMeasureValue waits for enough samples and
 * computes the RMS of each signal. It then asks ProcessCalibrationFlow for a result code that
 * decides whether to drive the source again or mark the point stable. FillGrid writes the results
 * into grid columns 2 to 5 of the row whose Tag matches the current standard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParamCommonControl;
using System.Windows.Forms;
using Algorithm;
using ObdeVio;

namespace DORVAREN.Demarcate.SensorValueLinear
{
    class MagLinearHandler : ADemarcateEventHandler
    {
        /// <summary>
        /// Last code from ProcessCalibrationFlow: -1 means a signal is missing, 0 means the
        /// standard RMS is about zero, 1 means adjust again and 2 means stable.
        /// </summary>
        private int m_nRet;
		/// <summary>
		/// True while the first standard point is being worked. It disables the over-voltage stop
		/// and makes a stable result record m_FirstVoltage.
		/// </summary>
		private bool m_FirstDemarcate = false;
        /// <summary>
        /// Reference pair for the later points: each new voltage is m_FirstVoltage scaled by the
        /// new standard divided by this value.
        /// </summary>
        private float m_FirstStandardValue = 0;
        private float m_FirstVoltage = 0;
        private List<MeasureRange<int, float>> m_Template;
        private MagLinearTemplateExtendParameter m_extendParameter;

        protected int m_currentFreq = 160;
        protected float m_DefaultMag = 1.0f;
        protected float m_standardValue = 1.0f;
        protected float m_fltSampleFrequency = 100.0f;
        protected float m_fltRefSensor = 1.0f;
        protected float m_inputVoltage = 100.0f;
        protected Signal m_standardSignal;
        protected Signal m_calibrateSignal;
        protected float m_baseSensorMag = 0F;
        /// <summary>
        /// Fractions applied to the corrected voltage on successive passes of the first point: 0.2,
        /// then 0.8, then 1. Only the last pass (index 2) can report stable.
        /// </summary>
        protected List<float> m_prepPercent;
        /// <summary>
        /// Set when a point stabilises. The next event uses it to read the next standard value.
        /// </summary>
        private bool m_switchStandard = false;
        protected MagLinearStatus m_decmarcateStatus;

        /// <summary>
        /// -1 means no pass yet for the current standard. It is reset whenever a new point or
        /// standard starts.
        /// </summary>
        protected int m_prepIndex = -1;
        /// <summary>
        /// Counts stabilised points; the finish check compares it with StandardCount.
        /// </summary>
        protected int m_fixedIndex = -1;

        public List<MeasureRange<int, float>> Template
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

        public MagLinearTemplateExtendParameter ExtendParameter
        {
            protected get
            {
                return m_extendParameter;
            }
            set
            {
                m_extendParameter = value;
            }
        }

        public Signal StandardSignal
        {
            set
            {
                m_standardSignal = value;
            }
        }

        public Signal CalibrateSignal
        {
            set
            {
                m_calibrateSignal = value;
            }
        }

        public int DemarcateFreq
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

        public float DefaultMag
        {
            get
            {
                return m_DefaultMag;
            }
            set
            {
                m_DefaultMag = value;
            }
        }

        public float DemarcatingStandardValue
        {
            get
            {
                return m_standardValue;
            }
            set
            {
                m_standardValue = value;
            }
        }

        public float SampleFrequency
        {
            set
            {
                m_fltSampleFrequency = value;
            }
        }

        /// <summary>
        /// Builds the three-step approach of 20%, 80% and 100% used by ProcessSignalMeasureValue.
        /// </summary>
        public MagLinearHandler()
        {
            m_baseSensorMag = 0;
            m_prepPercent = new List<float>();
            m_prepPercent.Add(0.2f);
            m_prepPercent.Add(0.8f);
            m_prepPercent.Add(1);
        }

        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            // Events from signals outside the selection only clear the buffers and go no further.
            if (!IsLegalSignal(e.datachangesignal))
            {
                ResetSignalDataBuffer();
                return;
            }

            // Finishing needs every point counted, the status completed, the last pass stable and
            // AutoFinished set. The source is then parked at 160 with amplitude 10 before
            // reporting.
            if (m_decmarcateStatus != null && m_fixedIndex >= m_decmarcateStatus.StandardCount  
                && m_decmarcateStatus.Completed && m_nRet == 2 && ExtendParameter.AutoFinished)
            {
                SwitchSignalSource(160, 10);
                OnDemarcated(EventArgs.Empty);
                Reset();
                return;
            }
            bool newFixed = false;
            // No status means a fresh run, so it starts at template entry 0 with the base voltage.
            if (m_decmarcateStatus == null)
            {
                m_fixedIndex = 0;
                m_inputVoltage = ExtendParameter.BaseVoltage;
                newFixed = true;
            }
            else if (m_fixedIndex < m_decmarcateStatus.StandardCount && m_nRet == 2 && m_switchStandard)
            {
                // 采集节点第几次达到稳定
                m_fixedIndex++;
                newFixed = false;
            }
            
            // Starts the first point: reads its frequency and standard, remembers the first
            // standard, drives the source at the base voltage and drops old samples.
            if (newFixed)
            {
                MeasureRange<int, float> fixedMeasure = Template[m_fixedIndex];
                m_decmarcateStatus = new MagLinearStatus(fixedMeasure);
                DemarcateFreq = m_decmarcateStatus.Freq;
                DemarcatingStandardValue = m_decmarcateStatus.ReadStandard(true, m_DefaultMag);
                m_switchStandard = false;
                m_prepIndex = -1;
                m_FirstDemarcate = true;
                m_FirstStandardValue = DemarcatingStandardValue;
                SwitchSignalSource(DemarcateFreq, ExtendParameter.BaseVoltage);
                ClearDataBuffer();
            }
			// Moves to the next standard of the same status once the previous one is stable.
			if (m_switchStandard && !m_decmarcateStatus.Completed)
            {
                DemarcatingStandardValue = m_decmarcateStatus.ReadStandard(false, m_DefaultMag);
                m_switchStandard = false;
                m_prepIndex = -1;
                m_FirstDemarcate = false;
                // Scales the voltage in proportion to the standard: if the first standard 1
                // settled at 100, a standard of 5 starts at 500.
                m_inputVoltage = DemarcatingStandardValue * m_FirstVoltage / m_FirstStandardValue;
                SwitchSignalSource(DemarcateFreq, m_inputVoltage);
                ClearDataBuffer();
            }
            // Runs on every legal event, including the ones that just switched the source.
            ProcessSignalMeasureValue(e.datachangesignal);
        }
          
        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
        }

        /// <summary>
        /// 切换标输出
        /// </summary>
        /// <param name="nFrequency"></param>
        /// <param name="fVoltage"></param>
        protected void SwitchSignalSource(int nFrequency, float fVoltage)
        {
            // On later points, a request above MaxVoltage ends the whole calibration instead of
            // driving the source. It parks the source, shows the largest reachable value, reports
            // completion and resets.
            if (fVoltage > ExtendParameter.MaxVoltage && !m_FirstDemarcate)
            {
                SwitchSignalSourceByType(160, 10);
                int rowIndex = FindRowIndex(DemarcatingStandardValue);
                if (rowIndex >= 0 && rowIndex <= DataGrid.Rows.Count - 1)
                {
                    DataGridViewRow row = DataGrid.Rows[rowIndex];
                    float f2 = Convert.ToSingle(row.Cells[1].Value);
                    // Example: MaxVoltage 1000, requested 2000 and column 1 holding 10 give 5 in
                    // the message.
                    float f = ExtendParameter.MaxVoltage / fVoltage * f2;
                    System.Windows.MessageBox.Show(MultiLanguage.GetText(35713) + Math.Round(f, 3) + "g");
                }
                OnDemarcated(EventArgs.Empty);
                Reset();
                return;
            }
            SwitchSignalSourceByType(nFrequency, fVoltage);
            // Clears every selected signal's buffer so that samples taken at the old amplitude are
            // not mixed into the next RMS.
            foreach (string serialNumber in m_selectedSignals.Keys)
            {
                m_selectedSignals[serialNumber].GetDataBuffer().Reset();
            }
        }

        public void SwitchSignalSourceByType(int nFrequency, float fVoltage)
        {
            // Agilent sources receive an AC wave with the voltage divided by 1000. Channel sources
            // get Breadth and Frequency set on the current item's parameters. Any other source
            // type is left untouched.
            SignalSourceType signalSourceType = SignalSourceHelper.GetSignalSourceType();
            if (signalSourceType == SignalSourceType.Agilent)
            {
                float shiftFreq = 0;
                SwitchAglient(AgilentWaveType.AC, nFrequency, fVoltage /1000.0f, out shiftFreq);
            }
            else if (signalSourceType == SignalSourceType.ChnSignal)
            {
                SignalSourceParam signalSourceParam = CurrentDemarcateItem.ChnSignal;
                signalSourceParam.Breadth = fVoltage;
                signalSourceParam.Frequency = nFrequency;
            }
        }

        /// <summary>
        /// 处理当前触发的信号量测值
        /// </summary>
        /// <param name="signal"></param>
        private void ProcessSignalMeasureValue(Signal signal)
        {
            // The RMS list follows the order of m_selectedSignals.Values, and
            // ProcessCalibrationFlow and FillGrid index into it.
            List<Signal> lstSignal = new List<Signal>();
            foreach (Signal sig in m_selectedSignals.Values)
			{
                lstSignal.Add(sig);
            }


			// Stops until the base class reports the buffers ready and the triggering signal has a
			// buffer.
			if (!PrepairDataBuffer(lstSignal))
			{
                return;
            }

            string sern = signal.GetSerialNumber();
            if (!m_DataBuffer.ContainsKey(sern))
            {
                return;
            }

            // The sample window is sized from sample rate, RefPeriodicity and drive frequency: 100
            // * 10 / 160 truncates to 6 samples. A window of zero samples, or fewer buffered
            // samples than that, means waiting for more data.
            int nMeasureCount = (int)(m_fltSampleFrequency * ExtendParameter.RefPeriodicity / m_currentFreq);
            MeasureValueBuffer measureBuffer = m_DataBuffer[(signal.GetSerialNumber())];
            if (nMeasureCount <= 0 || measureBuffer.MeasureCount < nMeasureCount)
            {
                return;
            }
            List<float> lstMagRMS = new List<float>();
            foreach (Signal sig in lstSignal)
            {
                sern = sig.GetSerialNumber();
                measureBuffer = m_DataBuffer[sern];
                //计算RMS
                float[] sValues = new float[nMeasureCount];
                // Uses only the newest nMeasureCount samples of the buffer.
                int index = measureBuffer.MeasureValues.Count - nMeasureCount;
                Array.Copy(measureBuffer.MeasureValues.ToArray(), index, sValues, 0, nMeasureCount);
                float avg = 0;
                for (int i = 0; i < nMeasureCount; ++i)
                {
                    avg += sValues[i];
                }
                avg /= nMeasureCount;

                // The mean is removed first, so the result is the RMS of the AC part (the
                // population standard deviation).
                float sum2 = 0;
                for (int i = 0; i < nMeasureCount; ++i)
                {
                    float v = sValues[i] - avg;
                    sum2 += v * v;
                }
                sum2 /= nMeasureCount;
                sum2 = (float)Math.Sqrt(sum2);
                lstMagRMS.Add(sum2);
            }

            // Holds the pass index within 0 to 2; a pass 2 that is not yet stable increments it to
            // 3, and that is clamped back here.
            if (m_prepIndex < 0)
            {
                m_prepIndex = 0;
            }

            if (m_prepIndex >= m_prepPercent.Count)
            {
                m_prepIndex = m_prepPercent.Count - 1;
            }

            // Points after the first go straight to the full step and need no 20%/80% approach.
            if (m_FirstDemarcate == false)
            {
                m_prepIndex = 2;
            }
            // Also rescales m_inputVoltage as a side effect, even when it reports stable.
            m_nRet = ProcessCalibrationFlow(lstSignal, ref lstMagRMS, m_prepIndex);
 
            switch (m_nRet)
            {
                // Not yet stable: drive the source at the corrected voltage and advance to the
                // next percentage.
                case 1:
                    SwitchSignalSource(DemarcateFreq, m_inputVoltage);
                    m_prepIndex++;
                    break;

                case 2:
                    // The next event will read the next standard. For the first point, the
                    // just-corrected voltage becomes the reference for proportional scaling.
                    m_switchStandard = true;
                    if(m_FirstDemarcate == true)
						m_FirstVoltage = m_inputVoltage;
                    break;

                case 0:
                    break;
            }

            FillGrid(m_standardSignal, lstMagRMS);

            ClearDataBuffer();
        }

        private int ProcessCalibrationFlow(List<Signal> signals, ref List <float> measureValue, int prepIndex)
        {
            // Both the standard and the calibrated signal must be among the selected signals.
            if (!signals.Contains(m_standardSignal) || !signals.Contains(m_calibrateSignal))
            {
                return -1;
            }

            int nRet = 1;
            int nIndex = signals.IndexOf(m_standardSignal);
            float currentValue = measureValue[nIndex];
            // A near-zero standard reading cannot give a ratio, so it returns 0 without touching
            // the voltage.
            if (Math.Abs(currentValue) <= 1e-19)
            {
                return 0;
            }
            // Ratio of target to measured standard RMS. Example: target 1 and reading 0.5 give 2,
            // so a voltage of 100 becomes 200, then 40 at the 20% step.
            float dKzb = Math.Abs(m_standardValue / currentValue);

            m_inputVoltage *= dKzb;
            m_inputVoltage *= m_prepPercent[prepIndex];
			// Stable only on the full step, when the ratio is within Precision percent of 1: a
			// reading of 0.995 gives about 0.5% and passes if Precision is at least 0.5.
			if (Math.Abs(1 - dKzb) * 100 <= m_extendParameter.Precision && prepIndex == 2)
            {
                nRet = 2;
            }
            return nRet;
        }

        public void InitDemarcateParam()
        {
            // The TransFactor of the standard signal scales its RMS in FillGrid. A non-TimeSignal
            // leaves the default 1, and a value that is not numeric makes float.Parse throw.
            TimeSignal tSignal = m_standardSignal as TimeSignal;
            object oRefSensor;
            if (tSignal != null && tSignal.GetParamValue("TransFactor", null, out oRefSensor))
            {
                m_fltRefSensor = float.Parse(oRefSensor.ToString());
            }
        }

        /// <summary>
        /// 清除表格数据
        /// </summary>
        public override void ClearGrid()
        {
            // Blanks result columns 2 to 5 and drops the status, so the next event restarts from
            // the first template point.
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
			m_FirstDemarcate = false;
        }

        /// <summary>
        /// Matches rows by exact string equality between the row Tag and fStandard.ToString(). It
        /// returns -1 when no row matches.
        /// </summary>
        private int FindRowIndex(float fStandard)
        {
            int nRowIndex = -1;
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                // A Tag that is not a string makes this cast throw; a null Tag simply does not
                // match.
                string fStr = (string)DataGrid.Rows[i].Tag;
                if (fStr == fStandard.ToString())
                {
                    nRowIndex = i;
                    break;
                }
            }

            return nRowIndex;
        }

        /// <summary>
        /// 对应信号更新表格显示
        /// </summary>
        /// <param name="measureValue"></param>
        protected virtual void FillGrid(Signal signal, List<float> measureValue)
        {

            // Needs RMS values at index 0 (standard) and index 1 (calibrated).
            if (measureValue.Count < 2)
            {
                return;
            }

            int rowIndex = FindRowIndex(DemarcatingStandardValue);
            if (rowIndex < 0 || rowIndex > DataGrid.Rows.Count - 1)
            {
                return;
            }
            DataGridViewRow row = DataGrid.Rows[rowIndex];
            string freq = row.Cells[1].Value.ToString();
            string sensor = row.Cells[2].Value.ToString();
            // Builds format strings such as "{0:F3}" from the configured decimal places.
            string showFormate = "{0:F" + m_extendParameter.MeasurePrecision + "}";
            string resultFormate = "{0:F" + m_extendParameter.ResultPrecision + "}";

            // Only the displayed standard value is scaled by the reference sensor factor; the
            // ratio below uses the raw RMS.
            float fMagStandard = ((float)(measureValue[0] * m_fltRefSensor));
            row.Cells[2].Value = string.Format(showFormate, fMagStandard);
            float sampleValue = measureValue[1];
            row.Cells[3].Value = string.Format(showFormate, sampleValue);
            float sensorValue = 0;
            if (Math.Abs(fMagStandard) > 1e-9)
            {
                // Sensitivity is calibrated RMS over standard RMS. It stays 0 when the scaled
                // standard is near zero.
                sensorValue = sampleValue / measureValue[0];
            }
            row.Cells[4].Value = string.Format(resultFormate, sensorValue);

            // The point whose standard equals DefaultMag sets the baseline used for the error of
            // all later rows.
            if (DemarcatingStandardValue == m_DefaultMag)
            {
                m_baseSensorMag = sensorValue;
            }
            float error = 0;
            if (Math.Abs(m_baseSensorMag) > 1e-9)
            {
                // Percentage deviation from the baseline: a baseline of 0.50 and a value of 0.51
                // give 2. It stays 0 until a baseline exists.
                error = (sensorValue - m_baseSensorMag)/m_baseSensorMag * 100;
            }
            row.Cells[5].Value = string.Format(resultFormate, error);
        }
    }
}
