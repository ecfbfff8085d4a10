/*
 * Calibrates a sensor against a reference sensor by stepping through a template of frequency and
 * coefficient points, driving a signal source at each point and checking both channels' responses.
 * Each data-change event advances a per-point state machine: build the point's status, highlight
 * its grid row and set the source and hardware, wait a settle delay, then wait for one-period
 * windows whose calibrated peak-to-peak value stops changing. After that it checks a multi-period
 * window for steady amplitude, computes the real coefficient and rescales the voltage until it is
 * within tolerance. Sensitivity and deviation from a base point are then written to the grid.
 * Results stay per point in shared fields that are reset whenever a point is built or retried, and
 * the run ends when the template is exhausted, the voltage exceeds its maximum or the user
 * declines a retry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;
using System.Xml;
using System.Windows.Threading;
using System.Drawing;

using ObdeVio;
using Algorithm;
using CommonInterface;
using Channel;
using ParamCommonControl;

using DataGridViewRow = System.Windows.Forms.DataGridViewRow;

namespace DORVAREN.Demarcate.SensorCalibration
{
    /// <summary>
    /// Driven by OnSignalDataChanged; Template, ExtendParameter, StandardSignal, CalibrateSignal
    /// and Dispatcher must be assigned before data arrives, because they are dereferenced without
    /// checks.
    /// </summary>
    class SensorCalibrationHandler : ADemarcateEventHandler
    {
        /// <summary>
        /// Source voltage for the current point; it starts at BaseVoltage and is multiplied by the
        /// correction ratio in ProcessCalibrationFlow.
        /// </summary>
        protected float m_inputVoltage = 200;
        protected float m_currentFreq = 4;
        protected float m_standardValue = 1;
        /// <summary>
        /// Index into Template of the point in progress; it is -1 before a run and may pass
        /// Template.Count once the last point is accepted, which is how the end of a run is
        /// detected.
        /// </summary>
        protected int m_fixedIndex = -1;
        /// <summary>
        /// The -1 starting values make the first stability comparison after a point is built fail,
        /// so at least two windows are needed before a point counts as stable.
        /// </summary>
        private float m_LastStandardPPValue = -1;
        private float m_LastCalibratePPValue = -1;
        private float m_NowStandardPPValue = -1;
        private float m_NowCalibratePPValue = -1;
        /// <summary>
        /// Outcome of the last evaluation: 0 no reading, 1 voltage corrected, 2 within tolerance, 3
        /// response error out of limits, and -1 if a signal was not selected.
        /// </summary>
        private int m_nRet;
        private bool m_FirstDemarcate = false;

        /// <summary>
        /// Set when a point passes (code 2) and consumed by the next data change, which moves to
        /// the next template entry.
        /// </summary>
        private bool m_switchStandard = false;

        protected float m_baseSensi;
        protected float m_baseRealCoief;

        /// <summary>
        /// False while one-period windows are still compared for amplitude settling; true once
        /// settled, which switches to multi-period windows.
        /// </summary>
        private bool m_bIsStable = false;

        /// <summary>
        /// Stamped by every source change; data that arrives within the delay after it is ignored.
        /// </summary>
        private DateTime m_ChangeVoltageTime;

        private CalStatInfo m_CalStatinfo = new CalStatInfo();

        /// <summary>
        /// Response deviation in percent from the base sensitivity, written by FillGrid and checked
        /// against the linear and response limits.
        /// </summary>
        private float m_CurrentError = 0;
        /// <summary>
        /// Counts out-of-limit responses at the current point; on the third the user is asked
        /// whether to retry.
        /// </summary>
        private int m_SumFreqResponseCount = 0;
        /// <summary>
        /// The phase check between the two channels runs only on the first full window of a run;
        /// this flag is cleared only when a new run starts.
        /// </summary>
        private bool m_bIsCheckDirection = false;
        /// <summary>
        /// Ensures each point opens both channels at their first range option once; it is cleared
        /// when a point is built or retried.
        /// </summary>
        private bool m_bIsSetMaxRange = false;

        /// <summary>
        /// Used to run source, hardware and range changes synchronously on the UI thread.
        /// </summary>
        public Dispatcher Dispatcher;

        private List<MeasureRange<SensorRangeValue, float>> m_Template;
        private SensorCalibrationExtendTemplate m_extendParameter;
        public List<MeasureRange<SensorRangeValue, float>> Template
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

        public SensorCalibrationExtendTemplate ExtendParameter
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

        protected Signal m_standardSignal;

        public Signal StandardSignal
        {
            set
            {
                m_standardSignal = value;
            }
        }

        protected Signal m_calibrateSignal;

        public Signal CalibrateSignal
        {
            set
            {
                m_calibrateSignal = value;
            }
        }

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

        protected CurrentDemarcateItem m_CurrentDemarcateItem;
        protected SensorCalibrationStatus m_decmarcateStatus;

        public SensorCalibrationHandler()
        {
        }

        /// <summary>
        /// Entry point for every data change. Order matters: finish the run if it is done, build a
        /// new point if needed, then wait out the settle delay before measuring.
        /// </summary>
        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            if (!IsLegalSignal(e.datachangesignal))
            {
                ResetSignalDataBuffer();
                return;
            }
            // After the last point passes, m_fixedIndex has moved past the template; the source is
            // returned to the reference frequency and base voltage before completion is raised and
            // state is reset.
            if (m_decmarcateStatus != null
                && m_fixedIndex >= Template.Count)
            {
                if (m_decmarcateStatus != null)
                {
                    if (m_decmarcateStatus.Completed)
                    {
                        this.SwitchSignalSourceByType(ExtendParameter.ReferenceFreq, ExtendParameter.BaseVoltage);
                        OnDemarcated(EventArgs.Empty);
                        Reset();
                        return;
                    }
                }
            }

            bool bIsBuild = false;

            // A null status means a fresh run, either the first event or after ClearGrid; the
            // first point built becomes the base for deviation.
            if (m_decmarcateStatus == null)
            {
                m_fixedIndex = 0;
                m_inputVoltage = ExtendParameter.BaseVoltage;
                bIsBuild = true;
                m_FirstDemarcate = true;
                m_bIsCheckDirection = false;
            }
            else
            {
                if (m_switchStandard == true)
                {
                    m_fixedIndex++;
                    bIsBuild = true;
                    m_FirstDemarcate = false;
                }
            }

            // Building a point resets every per-point field so that stability, retry counts and
            // range setup from the previous point do not carry over.
            if (bIsBuild && m_fixedIndex < Template.Count)
            {
                MeasureRange<SensorRangeValue, float> range = Template[m_fixedIndex];

                m_decmarcateStatus = new SensorCalibrationStatus(range);
                DemarcateFreq = m_decmarcateStatus.Freq;
                DemarcatingStandardValue = m_decmarcateStatus.ReadStandard();

                // Must follow the status and standard value assignments, because the lookup
                // matches on them.
                m_CurrentDemarcateItem = GetCurrentDemarcateItem();
                m_switchStandard = false;
                m_bIsStable = false;
                m_LastStandardPPValue = -1;
                m_LastCalibratePPValue = -1;
                m_nRet = 0;
                m_SumFreqResponseCount = 0;
                m_bIsSetMaxRange = false;
                m_inputVoltage = ExtendParameter.BaseVoltage;
            
                // The row highlight comes before the source switch; ClearDataBuffer then drops
                // samples taken under the old setup.
                MarkDemarcating();
                this.SwitchSignalSource();

                ClearDataBuffer();
            }

            // Settle time in seconds after a source change; points above 40 Hz get 5 s more, so
            // with DelayTime 3 an 80 Hz point waits 8 s.
            int nDelayTime = ExtendParameter.DelayTime;
            if (DemarcateFreq > 40)
            { 
                nDelayTime +=5;
            }
            
            if ((DateTime.Now - m_ChangeVoltageTime).TotalSeconds < nDelayTime)
            {
                return;
            }
             ProcessSignalMeasureValue(e.datachangesignal);
        }

        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
        }

        /// <summary>
        /// Measures once the triggering signal's buffer holds a full window. The first selected
        /// signal is treated as the standard channel and the second as the calibrated one.
        /// </summary>
        private void ProcessSignalMeasureValue(Signal signal)
        {
            List<Signal> signals = new List<Signal>();
            foreach (Signal s in m_selectedSignals.Values)
            {
                signals.Add(s);
            }
            if (!PrepairDataBuffer(signals))
                return;

            string serialNumber = signal.GetSerialNumber();
            if (!m_DataBuffer.ContainsKey(serialNumber))
                return;

            int nSampleCount = 0;

            // Before settling the window is one period, for example 10240 / 80 = 128 samples;
            // after settling it is RefPeriodicity periods, for example 3 × 128 = 384.
            if (!m_bIsStable)
            {
                nSampleCount = (int)(m_CurrentDemarcateItem.SampleFreq / m_CurrentDemarcateItem.Freq);
            }
            else
            {
                nSampleCount = (int)(m_CurrentDemarcateItem.SampleFreq *ExtendParameter.RefPeriodicity / m_CurrentDemarcateItem.Freq);
            }

            MeasureValueBuffer buffer = m_DataBuffer[serialNumber];
            // With fewer samples than the window, nothing happens and later events keep filling
            // the buffer.
            if (buffer.MeasureCount >= nSampleCount)
            {
                Action action = null;
                {
                    List<float> lstResult = new List<float>();

                    float[] dataToDetermineDir = new float[nSampleCount];
                    int standardMaxIndex = 0;
                    int calibrateMaxIndex = 0;
                    for (int i = 0; i < signals.Count; i++)
                    {
                        Signal s = signals[i];

                        serialNumber = s.GetSerialNumber();
                        buffer = m_DataBuffer[serialNumber];

                        float[] data2 = new float[nSampleCount];
                        // Takes the newest nSampleCount samples, so older data in the buffer is
                        // ignored.
                        int index = buffer.MeasureValues.Count - nSampleCount;
                        Array.Copy(buffer.MeasureValues.ToArray(), index, data2, 0, nSampleCount);

                        if (i == 0)
                        {
                            m_NowStandardPPValue = data2.Max() - data2.Min();

                            // Records the index of the first maximum in the window so the two
                            // channels' peaks can be compared.
                            if (!m_bIsCheckDirection)
                            {
                                for (int j = 0; j < data2.Length; j++)
                                {
                                    if (data2[j] == data2.Max())
                                    {
                                        standardMaxIndex = j;
                                        break;
                                    }
                                }
                            }
                            dataToDetermineDir = data2;
                        }
                        else
                        {
                            m_NowCalibratePPValue = data2.Max() - data2.Min();

                            if (!m_bIsCheckDirection)
                            {
                                for (int j = 0; j < data2.Length; j++)
                                {
                                    if (data2[j] == data2.Max())
                                    {
                                        calibrateMaxIndex = j;
                                        break;
                                    }
                                }
                            }
                        }

                        // The check only matters on the second signal, because calibrateMaxIndex
                        // is still 0 on the first. Equal nonzero peak positions abort the whole
                        // run with a message.
                        if (calibrateMaxIndex == standardMaxIndex && standardMaxIndex != 0 && !m_bIsCheckDirection)
                        {
                            MessageBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(50349)));
                            this.SwitchSignalSourceByType(ExtendParameter.ReferenceFreq, ExtendParameter.BaseVoltage);
                            OnDemarcated(EventArgs.Empty);
                            Reset();
                            return;
                        }

                        // Once both channels have been compared, the phase check is turned off for
                        // the rest of the run.
                        if (i > 0)
                        {
                            m_bIsCheckDirection = true;
                        }
                        // The statistic from CalStat over the whole window is collected per
                        // channel in signal order; it feeds range selection, the coefficient and
                        // the sensitivity.
                        m_CalStatinfo.CalStat(0, data2.Length - 1, data2); //检测时域特征
                        lstResult.Add(m_CalStatinfo.m_fltValueVir);
                    }

                    // Settling phase: only the calibrated channel decides stability. With last
                    // 2.00, now 2.04 and StablePrecision 5, the tolerance is 2.02 × 0.05 = 0.101
                    // and the change is 0.04, so the point is stable.
                    if (!m_bIsStable)
                    {
                        //上周期和这个周期幅值的偏差
                        float stab = Math.Abs(m_LastStandardPPValue + m_NowStandardPPValue) / 2 * ExtendParameter.StablePrecision / 100;
                        float NowStandardPPValue = Math.Abs(m_NowStandardPPValue - m_LastStandardPPValue);

                        float stab1 = Math.Abs(m_LastCalibratePPValue + m_NowCalibratePPValue) / 2 * ExtendParameter.StablePrecision / 100;
                        float NowCalibratePPValue = Math.Abs(m_NowCalibratePPValue - m_LastCalibratePPValue);


                        if (stab1 - NowCalibratePPValue >= 0)
                        { //已稳定
                            m_bIsStable = true;
                        }
                        else
                        {//未稳定
                            m_bIsStable = false;
                        }

                        // Saved so the next one-period window is compared against this one.
                        m_LastStandardPPValue = m_NowStandardPPValue;
                        m_LastCalibratePPValue = m_NowCalibratePPValue;

                        // Each unsettled window also readjusts both channels' input ranges to the
                        // values just measured, then returns without a calibration step.
                        action = new Action(() =>
                        {
                            ModifySignalRange(lstResult);
                        }
                        );
                        Dispatcher.Invoke(action);

                        return;
                    }

                    List<float> lstResult1 = new List<float>();

                    // The settled standard window is split into RefPeriodicity single periods.
                    // Each period's peak-to-peak must lie within StablePrecision percent of the
                    // first, for example 2.00 and 2.05 at 5% give 0.101 − 0.05 ≥ 0.
                    int nCount = (int)(m_CurrentDemarcateItem.SampleFreq / m_CurrentDemarcateItem.Freq);
                    for (int i = 0; i < ExtendParameter.RefPeriodicity; i++)
                    {
                        float[] dataDetermineDir = new float[nCount];
                        Array.Copy(dataToDetermineDir, i * nCount, dataDetermineDir, 0, nCount);
                        lstResult1.Add(dataDetermineDir.Max() - dataDetermineDir.Min());
                    }

                    if (lstResult1.Count != ExtendParameter.RefPeriodicity)
                    {
                        return;
                    }

                    bool bIsCompare1 = true;

                    for (int i = 1; i < lstResult1.Count; i++)
                    {
                        float stab2 = Math.Abs(lstResult1[i] + lstResult1[0]) / 2 * ExtendParameter.StablePrecision / 100 - Math.Abs(lstResult1[0] - lstResult1[i]);
                        if (stab2 < 0)
                        {
                            bIsCompare1 = false;
                            break;
                        }
                    }

                    // An unsteady window returns without clearing the buffer, so the next event
                    // retries with newer samples.
                    if (bIsCompare1 != true)
                    {
                        return;
                    }
                 
              
                    // ProcessCalibrationFlow may rescale m_inputVoltage, and FillGrid updates
                    // m_CurrentError, before the limit checks below use them.
                    m_nRet = ProcessCalibrationFlow(signals, ref lstResult);
                    FillGrid(m_standardSignal, lstResult);
                }
                // A point inside the voltage tolerance can still fail: a linear point fails if
                // |error| exceeds LinerMax, and a non-linear point fails if the error is outside
                // the open ResponseLow to ResponseUp band. Both become code 3.
                if (Math.Abs(m_CurrentError) > ExtendParameter.LinerMax && m_CurrentDemarcateItem.IsLiner && m_nRet == 2)
                {
                    m_SumFreqResponseCount++;
                    m_nRet = 3;
                }
                else
                {
                    if (m_CurrentError < ExtendParameter.ResponseUp && m_CurrentError > ExtendParameter.ResponseLow)
                    {

                    }
                    else
                    {
                        if (!m_CurrentDemarcateItem.IsLiner && m_nRet == 2)
                        {
                            m_SumFreqResponseCount++;
                            m_nRet = 3;
                        }
                    }
                }

                // Code 1 reapplies the corrected voltage and code 2 queues the next point. Codes 0
                // and 3 keep the setup, and on code 3 the next window is re-evaluated at the same
                // voltage.
                switch(m_nRet)
                {
                    case 1:
                    {
                            SwitchSignalSource();
                            break;
                    }
                    case 2:
                    {
                        m_switchStandard = true;
                        break;
                    }
                    case 0:
                        break;
                    case 3:
                        break;
                }
                ClearDataBuffer();
                    // On the third out-of-limit response (count 3 > 2) the user either restarts
                    // this point from BaseVoltage or ends the run with the frequency and error
                    // shown.
                    if (m_SumFreqResponseCount > 2 && m_nRet != 2)
                    {

                        MessageBoxResult result = MessageBox.Show(MultiLanguage.GetText(50356), MultiLanguage.GetText(50357), MessageBoxButton.YesNo);

                        if (result == MessageBoxResult.Yes)
                        {
                            m_bIsStable = false;
                            m_LastStandardPPValue = -1;
                            m_LastCalibratePPValue = -1;
                            m_nRet = 0;
                            m_SumFreqResponseCount = 0;
                            m_bIsSetMaxRange = false;
                            m_inputVoltage = ExtendParameter.BaseVoltage;
                            this.SwitchSignalSource();
                            ClearDataBuffer();
                        }
                        else
                        {                            
                            MessageBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(50348), m_CurrentDemarcateItem.Freq, m_CurrentError));
                            this.SwitchSignalSourceByType(ExtendParameter.ReferenceFreq, ExtendParameter.BaseVoltage);
                            OnDemarcated(EventArgs.Empty);
                            Reset();
                        }
                    }
            }

           
        }

        /// <summary>
        /// Computes the real coefficient from the first value and corrects m_inputVoltage by Coief
        /// / realCoief. It returns 2 when the coefficient is within CalibrationPrecision percent of
        /// Coief, and 1 otherwise.
        /// </summary>
        private int ProcessCalibrationFlow(List<Signal> signals, ref List<float> measureValue)
        {
            if (!signals.Contains(m_standardSignal) || !signals.Contains(m_calibrateSignal))
            {
                return -1;
            }

            // After a response failure the voltage is kept as it is, and the point is treated as
            // in tolerance so that the response is measured again.
            if (m_nRet == 3)
            {
                return 2;
            }

            int result = 1;
            int index = signals.IndexOf(m_standardSignal);
            float calibrateValue = measureValue[index];
            // A near-zero reading gives code 0, which avoids dividing by zero when the ratio is
            // computed.
            if (Math.Abs(calibrateValue) <= 1E-19)
            {
                return 0;
            }

            float realCoief = 0;
            bool bIsReferenFreq = false;

            //0为加速度档,绝对
            bIsReferenFreq = ExtendParameter.Gear == 0;
            // For gear 0 the value is scaled by 2πf × 1.414; for other gears it is divided by
            // Sensity only. For example, 500 / 1000 / 100 = 0.005.
            if (bIsReferenFreq)
            {

                realCoief = (float)((measureValue[0] / 1000) / m_CurrentDemarcateItem.Sensity * 2 * Math.PI * m_decmarcateStatus.Freq * 1.414);
            }
            else
            {
                realCoief = (float)((measureValue[0] / 1000) / m_CurrentDemarcateItem.Sensity );
            }
            
            m_CurrentDemarcateItem.RealCoief = realCoief;

             // For gears other than 0 the stored RealCoief is 1000 times larger (5 in the
             // example), but the ratio below still uses the unscaled value.
             if (!bIsReferenFreq)
             { 
                m_CurrentDemarcateItem.RealCoief = m_CurrentDemarcateItem.RealCoief*1000;
             }                       
            //输出档位和计算真实值的比例
            float ratio = m_CurrentDemarcateItem.Coief / realCoief;
            // With Coief 0.01 and realCoief 0.005 the ratio is 2, so a 200 voltage becomes 400 on
            // the next source switch.
            m_inputVoltage = m_inputVoltage * ratio;

            // With CalibrationPrecision 2 and Coief 10, coefficients from 9.8 to 10.2 inclusive
            // give code 2.
            if (realCoief <= m_CurrentDemarcateItem.Coief * (1 + ExtendParameter.CalibrationPrecision / 100)
                && realCoief >= m_CurrentDemarcateItem.Coief * (1 - ExtendParameter.CalibrationPrecision / 100))
            {
                result = 2;
            }

            return result;
        }

        /// <summary>
        /// Empties the result columns and drops the status, so the next data change starts a new
        /// run at template index 0.
        /// </summary>
        public override void ClearGrid()
        {
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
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
        /// Rows whose Tag is not a SensorCalibrationParam are headers and are skipped. Matching
        /// uses exact float equality on frequency and coefficient, and -1 means no row matched.
        /// </summary>
        private int FindRowIndex()
        {
            int iRow = -1;
            for (int i = 0; i < DataGrid.Rows.Count; ++i)
            {
                SensorCalibrationParam param = DataGrid.Rows[i].Tag as SensorCalibrationParam;
                if (param == null)   // Header
                {
                    continue;
                }
                if (param.Freq == m_CurrentDemarcateItem.Freq && param.Coief == m_CurrentDemarcateItem.Coief
                    && param.IsLiner == m_CurrentDemarcateItem.IsLiner)
                {
                    iRow = i;
                    break;
                }
            }

            return iRow;
        }

        /// <summary>
        /// Writes the real coefficient, sensitivity and deviation into the row for the current
        /// point, and sets m_CurrentError for the limit checks in ProcessSignalMeasureValue.
        /// </summary>
        protected virtual void FillGrid(Signal signal, List<float> measureValue)
        {
            if (measureValue.Count < 2)
            {
                return;
            }
            int rowIndex = FindRowIndex();
            if (rowIndex < 0 || rowIndex > DataGrid.Rows.Count - 1)
            {
                return;
            }
            DataGridViewRow dataRow = DataGrid.Rows[rowIndex];

            float sensi = 0;

            //0为加速度档,绝对
                bool bIsReferenFreq = ExtendParameter.Gear == 0;

                if (bIsReferenFreq)
                {
                    // Sensitivity is the calibrated value over the standard value; gear 0 also
                    // divides by 2πf, unlike the coefficient, which has no 1.414 factor here.
                    sensi = (float)(measureValue[1] / ((measureValue[0] / m_CurrentDemarcateItem.Sensity * 2 *Math.PI * m_decmarcateStatus.Freq)));
                }
                else
                {
                    sensi = (float)(measureValue[1] / measureValue[0] * m_CurrentDemarcateItem.Sensity);
                }

            // Rounded before display, so the deviation below is computed from the rounded
            // sensitivity.
            sensi = (float)Math.Round(sensi, m_extendParameter.ResultPrecision);

            string format = "{0:F" + m_extendParameter.ResultPrecision + "}";
            string format2 = "{0:F" + 2 + "}";
            dataRow.Cells[3].Value = string.Format(format, m_CurrentDemarcateItem.RealCoief);
            dataRow.Cells[4].Value = string.Format(format, sensi);
            m_CurrentError = 0;
            //重令启动，读取待用标定数据
            CalibrationResult calibResult = null;
            // With UseLastData, a saved base point overwrites the base sensitivity and coefficient
            // each time a row is filled.
            if (ExtendParameter.UseLastData)
            {
                calibResult = GetBaseCalibrationResult();
                if (calibResult != null)
                {
                    m_baseSensi = calibResult.Sensi;
                    m_baseRealCoief = calibResult.RealCoief; 
                }
            }


            // The first point of a fresh run becomes the base whose deviation is 0, unless
            // UseLastData loads a base from the saved results.
            if (m_FirstDemarcate && (calibResult == null || m_baseSensi == 0))
            {
               dataRow.Cells[5].Value = 0;
               m_baseSensi = sensi;
               m_baseRealCoief=m_CurrentDemarcateItem.RealCoief;
            }
            else
            {
                // The base point measured again at the reference frequency shows the stored base
                // values and a deviation of 0.
                if (m_CurrentDemarcateItem.Freq == m_extendParameter.ReferenceFreq &&!m_CurrentDemarcateItem.IsLiner)
                {
                    dataRow.Cells[3].Value = string.Format(format, m_baseRealCoief);
                    dataRow.Cells[4].Value = string.Format(format, m_baseSensi);
                    dataRow.Cells[5].Value = 0;
                }
                else
                {
                    // Deviation in percent: a base of 10.0 and a sensitivity of 10.3 give 3.00.
                    float response = (sensi / m_baseSensi - 1) * 100;
                    dataRow.Cells[5].Value = string.Format(format2, response);
                    m_CurrentError = response;

                }
            }
        }

        /// <summary>
        /// Uses the last saved non-linear result at the reference frequency and returns null when
        /// the file is missing or nothing matches.
        /// </summary>
        private CalibrationResult GetBaseCalibrationResult()
        {
            CalibrationResult calibResult = null;
            List<CalibrationResult> results = LoadCalbrationResult();
            if (results == null)
            {
                return null;
            }
            foreach (CalibrationResult result in results)
            {
                //使用的是基础标定
                if (!result.IsLiner && result.Freq == m_extendParameter.ReferenceFreq)
                {
                    calibResult = result;
                }
            }
            return calibResult;
        }

        /// <summary>
        /// Returns null if the results file is missing and an empty list if there is no Result
        /// element for the current gear.
        /// </summary>
        private List<CalibrationResult> LoadCalbrationResult()
        {
            string fileName = DemarcateCfgFile.CalibrationResult;
            if (!File.Exists(fileName))
            {
                return null;
            }
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the load from fetching external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(fileName);

            List<CalibrationResult> results = new List<CalibrationResult>();
            // Only the first Result element whose Gear attribute equals the current gear is read.
            string xPath = "descendant::Results/Result[@Gear=" + m_extendParameter.Gear + "]";
            XmlNode resultNode = xmlDoc.SelectSingleNode(xPath);
            if (resultNode == null)
            {
                return results;
            }

            XmlNodeList nodes = resultNode.SelectNodes("CalibrationResult");
            foreach (XmlNode node in nodes)
            {
                CalibrationResult calibResult = new CalibrationResult();
                calibResult.LoadLayOut(node);
                results.Add(calibResult);
            }

            return results;
        }

        /// <summary>
        /// Sampling is stopped while the sample rate, range and upper frequency are changed. The
        /// processing source is then resized to one period at the new rate.
        /// </summary>
        private void ModifySignalParam()
        {
            DemarcateEnv.Instance.SysMainController.StopSample(false);
            DemarcateEnv.Instance.HardWare.ChangeSampleFreq(m_CurrentDemarcateItem.SampleFreq);

            // Ranges are opened wide only once per point, so later source corrections keep the
            // ranges that ModifySignalRange chose.
            if (!m_bIsSetMaxRange)
            {
                ModifySetMaxSignalRange();
            }
            
            DemarcateEnv.Instance.HardWare.ModifyParam(SelectedChannel, 10, m_CurrentDemarcateItem.UpFreq, true, true);
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();
            int nSampleCount = (int)(m_CurrentDemarcateItem.SampleFreq / m_CurrentDemarcateItem.Freq);
            ReSetProcessSource(nSampleCount);
        }

        /// <summary>
        /// Finds the hardware channels carrying the standard and calibrated signals by machine ID
        /// and channel ID. Each channel then gets the first option of parameter 5.
        /// </summary>
        private void ModifySetMaxSignalRange()
        {
            List<Channel.HardChannel> usefullChannels = DemarcateEnv.Instance.UsefullChannels();
            Channel.HardChannel standardHardChannel = new Channel.HardChannel();
            Channel.HardChannel calibrateHardChannel = new Channel.HardChannel();
            foreach (Channel.HardChannel chiHardChannel in usefullChannels)
            {
                List<Signal> signals = (DemarcateEnv.Instance.SysMainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime).GetSignalsBaseHardChannel(chiHardChannel);
                if (signals != null)
                {
                    foreach (Signal signal in signals)
                    {
                        if (signal.GetMachineID() == this.m_standardSignal.GetMachineID() && signal.GetMacChnID() == this.m_standardSignal.GetMacChnID())
                        {
                            standardHardChannel = chiHardChannel;
                        }
                        if (signal.GetMachineID() == this.m_calibrateSignal.GetMachineID() && signal.GetMacChnID() == this.m_calibrateSignal.GetMacChnID())
                        {
                            calibrateHardChannel = chiHardChannel;
                        }
                    }
                }
            }
            List<string> paramSelectValue = DemarcateEnv.Instance.HardWare.GetParamSelectValue(standardHardChannel, 5);
            List<string> signals1 = DemarcateEnv.Instance.HardWare.GetParamSelectValue(calibrateHardChannel, 5);
            DemarcateEnv.Instance.HardWare.ModifyParam(new Channel.Channel_Key(calibrateHardChannel), 5, signals1[0], true, true);
            DemarcateEnv.Instance.HardWare.ModifyParam(new Channel.Channel_Key(standardHardChannel), 5, paramSelectValue[0], true, true);  
            
            m_bIsSetMaxRange = true;
        }

        /// <summary>
        /// For each channel, this picks the option just above the measured value scaled by 10 (gear
        /// 0) or 2. For example, 0.3 × 10 = 3 over options 10, 5, 2, 1 selects 5.
        /// </summary>
        private void ModifySignalRange(List<float> lstResult)
        {
            DemarcateEnv.Instance.SysMainController.StopSample(false);
            List<Channel.HardChannel> usefullChannels = DemarcateEnv.Instance.UsefullChannels();
            Channel.HardChannel standardHardChannel = new Channel.HardChannel();
            Channel.HardChannel calibrateHardChannel = new Channel.HardChannel();
            foreach (Channel.HardChannel chiHardChannel in usefullChannels)
            {
                List<Signal> signals = (DemarcateEnv.Instance.SysMainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime).GetSignalsBaseHardChannel(chiHardChannel);
                if (signals != null)
                {
                    foreach (Signal signal in signals)
                    {
                        if (signal.GetMachineID() == this.m_standardSignal.GetMachineID() && signal.GetMacChnID() == this.m_standardSignal.GetMacChnID())
                        {
                            standardHardChannel = chiHardChannel;
                        }
                        if (signal.GetMachineID() == this.m_calibrateSignal.GetMachineID() && signal.GetMacChnID() == this.m_calibrateSignal.GetMacChnID())
                        {
                            calibrateHardChannel = chiHardChannel;
                        }
                    }
                }
            }
            
            List<string> standNum = DemarcateEnv.Instance.HardWare.GetParamSelectValue(standardHardChannel, 5);
            List<string> calNum = DemarcateEnv.Instance.HardWare.GetParamSelectValue(calibrateHardChannel, 5);
            int nums = ExtendParameter.Gear == 0 ? 10 : 2;

            float standar = lstResult[0] * nums;
            float calibrate = lstResult[1] * nums;
            // A value above the first option, below the last, or equal to an option leaves that
            // channel's range unchanged.
            for (int i = 1; i < standNum.Count; i++)
            {
                if (float.Parse(standNum[i]) < standar && float.Parse(standNum[i - 1]) > standar)
                {
                    DemarcateEnv.Instance.HardWare.ModifyParam(new Channel.Channel_Key(standardHardChannel), 5, standNum[i - 1], true, true);
                    break;
                }
            }
            for (int j = 1; j < calNum.Count; j++)
            {
                if (float.Parse(calNum[j]) < calibrate && float.Parse(calNum[j - 1]) > calibrate)
                {
                    DemarcateEnv.Instance.HardWare.ModifyParam(new Channel.Channel_Key(calibrateHardChannel), 5, calNum[j - 1], true, true);
                    break;
                }
            }

            DemarcateEnv.Instance.SysMainController.ForceScopeSample();
        }

        /// <summary>
        /// A corrected voltage above MaxVoltage ends the run, as completion would, after restoring
        /// the reference source.
        /// </summary>
        protected void SwitchSignalSource()
        {
            if (m_inputVoltage > ExtendParameter.MaxVoltage)
            {
                this.SwitchSignalSourceByType(ExtendParameter.ReferenceFreq, ExtendParameter.BaseVoltage);
                OnDemarcated(EventArgs.Empty);
                Reset();
                return;
            }

            // The source change and hardware reconfiguration run synchronously on the UI thread,
            // before the signal buffers are reset below.
            Action action = () =>
            {
                SwitchSignalSourceByType(m_CurrentDemarcateItem.Freq, m_inputVoltage);
                ModifySignalParam();
            };
            Dispatcher.Invoke(action);

            // Drops samples captured under the previous source setting.
            foreach (string serialNumber in m_selectedSignals.Keys)
            {
                m_selectedSignals[serialNumber].GetDataBuffer().Reset();
            }
        }
        /// <summary>
        /// Sets the active source type's frequency and voltage and restarts the settle-delay clock
        /// used by OnSignalDataChanged.
        /// </summary>
        public void SwitchSignalSourceByType(float nFrequency, float fVoltage)
        {
            if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Agilent)
            {
                float actualVoltage;
                // The voltage is divided by 1000 before it goes to the Agilent source.
                SwitchAglient(AgilentWaveType.AC, nFrequency, fVoltage / 1000, out actualVoltage);
            }
            else if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.ChnSignal)
            {
                SignalSourceParam param = this.CurrentDemarcateItem.ChnSignal;
                param.Breadth = fVoltage;
                param.Frequency = nFrequency;
            }

            m_ChangeVoltageTime = DateTime.Now;
        }

        /// <summary>
        /// Copies the configuration whose frequency, coefficient and linearity match the new
        /// status, using exact float equality. If nothing matches, the item keeps its default
        /// fields.
        /// </summary>
        private CurrentDemarcateItem GetCurrentDemarcateItem()
        {
            CurrentDemarcateItem demarcateItem = new CurrentDemarcateItem();
            foreach (SensorCalibrationParam param in m_extendParameter.m_lstSensorCalibrationParam)
            {
                if (param.Freq == m_decmarcateStatus.Freq
                    && param.Coief == DemarcatingStandardValue && param.IsLiner == m_decmarcateStatus.IsLiner)
                {
                    demarcateItem.IsLiner = m_decmarcateStatus.IsLiner;
                    demarcateItem.Freq = param.Freq;
                    demarcateItem.Coief = param.Coief;
                    demarcateItem.Sensity = param.Sensitive;
                    demarcateItem.SampleFreq = param.SampleFreq;
                    demarcateItem.Range = param.Range;
                    demarcateItem.UpFreq = param.Upfreq;
                    break;
                }
            }
            return demarcateItem;
        }

        /// <summary>
        /// Highlights in yellow the row whose displayed frequency and coefficient match the current
        /// point within 1e-5, scrolling to it if needed. All other rows, headers included, are
        /// reset to white.
        /// </summary>
        protected void MarkDemarcating()
        {
            for (int i = 0; i < DataGrid.Rows.Count; ++i)
            {
                SensorCalibrationParam param = DataGrid.Rows[i].Tag as SensorCalibrationParam;
                if (param == null)   // Header
                {
                    MarkDemarcated(i);
                    continue;
                }
                DataGridViewRow dataRow = DataGrid.Rows[i];
                string oldFreq = (string)dataRow.Cells[1].Value;
                float freq = DemarcateEnv.Instance.FromFreqString(oldFreq);

                // The frequency is parsed from the row's display text rather than taken from the
                // Tag.
                if (Math.Abs(freq - this.DemarcateFreq) <= 1E-5
                    && Math.Abs(this.DemarcatingStandardValue - param.Coief) <= 1E-5)
                {
                    dataRow.Cells[2].Style.BackColor =
                        dataRow.Cells[3].Style.BackColor =
                        dataRow.Cells[4].Style.BackColor =
                        dataRow.Cells[5].Style.BackColor = Color.Yellow;
                    if (!dataRow.Displayed)
                    {
                        DataGrid.Invoke(new SetRowIndexHandler(this.SetGridRowIndex), dataRow.Index);
                    }
                }
                else
                {
                    MarkDemarcated(i);
                }
            }
        }

        /// <summary>
        /// Resets the background of every cell in the row to white.
        /// </summary>
        protected void MarkDemarcated(int rowIndex)
        {
            for (int cellIndex = 0; cellIndex < DataGrid.Columns.Count; ++cellIndex)
            {
                DataGrid.Rows[rowIndex].Cells[cellIndex].Style.BackColor = Color.White;
            }
        }
    }
    /// <summary>
    /// Settings of the point in progress. RealCoief is the only field written after lookup, by
    /// ProcessCalibrationFlow.
    /// </summary>
    class CurrentDemarcateItem
    {
        public bool IsLiner;
        public float Freq;
        public float Coief;
        public float RealCoief;
        public float Sensity;
        public float SampleFreq;
        public float Range;
        public string UpFreq;
    }
}
