/*
 * Measures each selected channel's response to AC input at a series of input frequencies, for
 * every upper-frequency setting in a template, and grades each reading in decibels against the
 * run's first reading. The batch handler drives the run from data-change events. It advances the
 * template index, applies the upper frequency with SwitchUpperFrequency, sets the generator with
 * SwitchSource, and then feeds samples to SaveMeasureValue. SaveMeasureValue turns a window of
 * samples into a standard deviation and passes it to FillGrid, which writes the value and dB error
 * into the matching grid row. FillGrid picks the smooth, close or block tolerance by comparing the
 * input frequency with the upper frequency, and optionally records per-band extremes through
 * DecmarcateStat. When the last step completes, OnDemarcated writes those extremes to the stat
 * rows and Reset clears the shared index, status, count, reference values and stat buffers.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Windows.Forms;
using DORVAREN.Demarcate;

namespace DORVAREN.Demarcate.UpperFreq
{
    /// <summary>
    /// Grid rows carry a Channel_Key in Tag. Column 1 holds the upper-frequency setting (or the
    /// band name on stat rows), column 2 the input frequency string (or MAX/MIN), column 4 the
    /// measured value, column 5 the dB error or stat value and column 6 the pass/fail text.
    /// </summary>
    internal abstract class UpperFrequenceEventHandler : AIntVoltageDemarcateEventHandler
    {
        /// <summary>
        /// Besides the base buffers, drops the template-step state: with m_upperFreqIndex back at
        /// -1 and m_decmarcateStatus null, the next data event in the batch handler starts again at
        /// template step 0 and clears the reference values.
        /// </summary>
        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            m_decmarcateStatus = null;
            m_completedChnCount = 0;
            m_upperFreqIndex = -1;

            m_firstValue.Clear();
            m_smoothBuffer.Clear();
            m_closeBuffer.Clear();
            m_blockBuffer.Clear();
        }

        /// <summary>
        /// A run starts (and ends) with a reset, so the next run begins at template step 0 with
        /// no first values or statistics left from the previous one.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            ClearDataBuffer();
        }

        /// <summary>
        /// Default sampling rate, replaced through SampleFrequence; it sets the samples-per-period
        /// window in SaveMeasureValue and the band edge of a 'pass' scope in DecmarcateStat.
        /// </summary>
        private float m_SampleFreq = 1000;
        /// <summary>
        /// Per-signal min/max dB error keyed by signal serial number, filled only when ShowStat is
        /// on; the next two dictionaries hold the same for the other two bands.
        /// </summary>
        private Dictionary<string, DecmarcateStatPair> m_smoothBuffer = new Dictionary<string, DecmarcateStatPair>();
                                                                           //平滑滤波
        private Dictionary<string, DecmarcateStatPair> m_closeBuffer = new Dictionary<string, DecmarcateStatPair>();
                                                                           //接近截止频率
        private Dictionary<string, DecmarcateStatPair> m_blockBuffer = new Dictionary<string, DecmarcateStatPair>();
                                                                           //截止频率

        /// <summary>
        /// 切换通道函数
        /// </summary>
        protected void SwitchSource(int machineId, int channelId, int standardValue)
        {
            // Unless the source type is SignalSourceType.Agilent, IsInnerVoltage is cleared and
            // the strain source is switched to the template input voltage; the AC waveform call
            // below runs in both cases.
            if (SignalSourceHelper.GetSignalSourceType() != SignalSourceType.Agilent)
            {
                IsInnerVoltage = false;
                SwitchStrainSourceValue(machineId, channelId, m_extendParameter.InputVoltage);
            }

            float temp = 0;
            // The waveform frequency is the current input frequency and the amplitude passed is
            // InputVoltage divided by 1000.
            SwitchAglient(AgilentWaveType.AC, DemarcatingStandardValue, m_extendParameter.InputVoltage / 1000.0f, out temp);

            // Buffers are reset after the source changes so samples captured before the switch do
            // not enter the next window; the sleep then blocks the calling thread for one second.
            foreach (string selectedMachineId in m_selectedSignals.Keys)
            {
                m_selectedSignals[selectedMachineId].GetDataBuffer().Reset();
            }
            System.Threading.Thread.Sleep(1000);
        }

        /// <summary>
        /// 保存通道测量值函数
        /// </summary>
        protected void SaveMeasureValue(Algorithm.Signal signal)
        {
            PrepairDataBuffer(signal);
            string machineId = signal.GetSerialNumber();
            if (!m_DataBuffer.ContainsKey(machineId))
            {
                return;
            }

            // The window covers AverageBatch whole periods of the input: at 1000 Hz sampling and a
            // 50 Hz input, (int)(1000 / 50) = 20 samples per period, and an AverageBatch of 5
            // gives 100. When the input is faster than the sample rate the cast gives 0, and the
            // window falls back to AverageBatch samples.
            int sampleCount = (int)(SampleFrequence / DemarcatingStandardValue) * CurrentDemarcateItem.AverageBatch;
            if (sampleCount < 1)
            {
                sampleCount = CurrentDemarcateItem.AverageBatch;
            }

            MeasureValueBuffer sampleBuffer = m_DataBuffer[machineId];
            // Nothing is written until the buffer holds a full window; once it does, only the
            // newest sampleCount values are used.
            if (sampleBuffer.MeasureCount >= sampleCount)
            {
                float[] sampleValues = new float[sampleCount];
                int startIndex = sampleBuffer.MeasureValues.Count - sampleCount;
                Array.Copy(sampleBuffer.MeasureValues.ToArray(), startIndex, sampleValues, 0, sampleCount);

                float averageValue = 0.0f;
                for (int i = 0; i < sampleCount; i++)
                {
                    averageValue += sampleValues[i];
                }
                averageValue /= sampleCount;

                // Population standard deviation about the mean, which is the AC amplitude with any
                // DC offset removed: samples 1, 3, 1, 3 have mean 2 and result 1.
                float contourValue = 0.0f;
                for (int i = 0; i < sampleCount; i++)
                {
                    float plus = sampleValues[i] - averageValue;
                    contourValue += plus * plus;
                }
                contourValue /= sampleCount;

                contourValue = (float)Math.Sqrt(contourValue);

                FillGrid(signal, contourValue);
                // The entry is dropped once its value is written, so each window yields one
                // reading.
                m_DataBuffer.Remove(machineId);
            }
        }

        /// <summary>
        /// 标定完成标记函数
        /// </summary>
        protected void MarkDemarcated(int rowIndex)
        {
            // Sets a white background on every cell of the row, undoing the yellow set by
            // MarkDemarcating.
            for (int i = 0; i < DataGrid.Columns.Count; i++)
            {
                DataGrid.Rows[rowIndex].Cells[i].Style.BackColor = System.Drawing.Color.White;
            }
        }

        /// <summary>
        /// 标定进行中函数
        /// </summary>
        protected virtual void MarkDemarcating(int machineId, int channelId, bool isBatch)
        {
            // In batch mode, rows of other channels are not skipped, so every channel's row for
            // the current input frequency and upper frequency turns yellow. Otherwise only the
            // given machine and channel qualify, and all other rows are whitened.
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                Channel.Channel_Key signalKey = DataGrid.Rows[i].Tag as Channel.Channel_Key;
                if (signalKey == null)
                {
                    MarkDemarcated(i);
                    continue;
                }

                if (signalKey.m_nMachineID != machineId || signalKey.m_nMacChnID != channelId)
                {
                    if (!isBatch)
                    {
                        MarkDemarcated(i);
                        continue;
                    }
                }
                
                DataGridViewRow row = DataGrid.Rows[i];
                string serialNumber = (string)row.Cells[1].Value;
                string type = (string)row.Cells[2].Value;
                type = type.ToUpper();

                // MAX/MIN stat rows keep whatever colour they have; they are neither highlighted
                // nor whitened.
                if (type.Equals(UpperFrequenceHelper.STAT_TYPE_MAX) || type.Equals(UpperFrequenceHelper.STAT_TYPE_MIN))
                {
                    continue;
                }

                // A row qualifies only if its input frequency equals DemarcatingStandardValue and
                // its column 1 equals the current upper-frequency setting, so m_decmarcateStatus
                // must already be set.
                int freq = (int)DemarcateEnv.Instance.FromFreqString(type);
                if (freq != DemarcatingStandardValue || !serialNumber.Equals(m_decmarcateStatus.UpperFrequence))
                {
                    MarkDemarcated(i);
                    continue;
                }

                row.Cells[2].Style.BackColor = row.Cells[4].Style.BackColor = row.Cells[6].Style.BackColor = row.Cells[5].Style.BackColor = System.Drawing.Color.Yellow;

                // In single-channel mode an off-screen row is scrolled into view through Invoke,
                // which runs SetGridRowIndex on the grid's thread.
                if (!isBatch && !row.Displayed)
                {
                    DataGrid.Invoke(new SetRowIndexHandler(SetGridRowIndex), row.Index);
                }
            }
        }

        /// <summary>
        ///  填充Grid函数
        /// </summary>
        protected virtual void FillGrid(Algorithm.Signal signal, float measureValue)
        {
            // The first value seen for a signal becomes its 0 dB reference. isFirst is taken
            // before the add, so that first call only shows the value and writes no error or
            // verdict.
            string signalId = signal.GetSerialNumber();
            bool isFirst = !m_firstValue.ContainsKey(signalId);
            if (!m_firstValue.ContainsKey(signalId))
            {
                m_firstValue.Add(signalId, measureValue);
            }

            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {//找到对应行
                Channel.Channel_Key signalKey = DataGrid.Rows[i].Tag as Channel.Channel_Key;
                if ((signalKey == null) || (signalKey.m_nMachineID != signal.GetMachineID() || signalKey.m_nMacChnID != signal.GetMacChnID()))
                {
                    continue;
                }

                DataGridViewRow row = DataGrid.Rows[i];
                string serialNumber = (string)row.Cells[1].Value;
                string type = (string)row.Cells[2].Value;
                type = type.ToUpper();

                if (type.Equals(UpperFrequenceHelper.STAT_TYPE_MAX) || type.Equals(UpperFrequenceHelper.STAT_TYPE_MIN))
                {
                    continue;
                }

                // The same row filter as MarkDemarcating: the input frequency must match the
                // current one, and column 1 must match the current upper-frequency setting.
                int freq = (int)DemarcateEnv.Instance.FromFreqString(type);
                if (freq != DemarcatingStandardValue || !serialNumber.Equals(m_decmarcateStatus.UpperFrequence))
                {
                    continue;
                }

                string valueFormat = "{0:F" + ExtendParameter.ResultPrecision + "}";
                row.Cells[4].Value = string.Format(valueFormat, measureValue);

                if (isFirst)
                {
                    continue;
                }

                if (m_firstValue.ContainsKey(signalId))
                {
                    // Both values are rounded to the displayed precision before the ratio, so the
                    // error agrees with the shown numbers. Example: a reference of 1.000 and a
                    // current value of 0.707 give 20·log10(0.707) ≈ -3.01 dB.
                    double firstValue = Math.Round(m_firstValue[signalId], ExtendParameter.ResultPrecision);
                    double currentValue = Math.Round(measureValue, ExtendParameter.ResultPrecision);
                    float err = 20 * (float)Math.Log10(currentValue / firstValue);
                    string errorValueFormat = "{0:F" + ExtendParameter.ErrorPrecision + "}";
                    row.Cells[5].Value = string.Format(errorValueFormat, err);

                    bool check = true;

                    // 统计
                    PrecisionPair checker = null;
                    // A 'pass' row always uses the smooth tolerance. Otherwise an input below the
                    // row's upper frequency is graded by Smooth, an equal one by Close and a
                    // higher one by Block. With an upper frequency of 100 and inputs of 50, 100
                    // and 200, the three readings use Smooth, Close and Block in turn.
                    if (serialNumber.ToLower().Equals("pass"))
                    {
                        checker = m_extendParameter.Smooth;
                    }
                    else
                    {
                        float currentFreq = DemarcateEnv.Instance.FromFreqString(serialNumber);
                        if (freq < currentFreq)
                        {
                            checker = m_extendParameter.Smooth;
                        }
                        else if (freq == currentFreq)
                        {
                            checker = m_extendParameter.Close;
                        }
                        else
                        {
                            checker = m_extendParameter.Block;
                        }
                    }

                    // If the chosen tolerance is null, the reading counts as passed.
                    if (checker != null)
                    {
                        check = checker.Check(err);
                    }

                    if (check)
                    {
                        row.Cells[6].Value = ObdeVio.MultiLanguage.GetText(35311);
                        row.Cells[6].Style.ForeColor = System.Drawing.Color.Black;
                        row.Cells[5].Style.ForeColor = System.Drawing.Color.Black;
                    }
                    else
                    {
                        row.Cells[6].Value = ObdeVio.MultiLanguage.GetText(35312);
                        row.Cells[6].Style.ForeColor = System.Drawing.Color.Red;
                        row.Cells[5].Style.ForeColor = System.Drawing.Color.Red;
                    }
                    // The stat buffers receive the same dB error that was just graded.
                    if (ShowStat)
                    {
                        DecmarcateStat(signal.GetMachineID(), signal.GetMacChnID(), signal.GetSerialNumber(), err);
                    }
                }
            }
        }

        /// <summary>
        /// Runs at the end of a run and writes each band's min or max into the stat rows. Only
        /// signals with readings in all three bands get stat values. Rows are matched by the
        /// machine and channel stored with the smooth entry.
        /// </summary>
        private void FillStatValue()
        {
            foreach (string signalId in m_selectedSignals.Keys)
            {
                if (m_smoothBuffer.ContainsKey(signalId)
                    && m_closeBuffer.ContainsKey(signalId)
                    && m_blockBuffer.ContainsKey(signalId))
                {
                    DecmarcateStatPair smoothValue = m_smoothBuffer[signalId];
                    DecmarcateStatPair closeValue = m_closeBuffer[signalId];
                    DecmarcateStatPair blockValue = m_blockBuffer[signalId];

                    for (int i = 0; i < DataGrid.Rows.Count; i++)
                    {//找到对应行
                        Channel.Channel_Key signalKey = DataGrid.Rows[i].Tag as Channel.Channel_Key;
                        if ((signalKey == null) || (signalKey.m_nMachineID != smoothValue.MachineId || signalKey.m_nMacChnID != smoothValue.ChannelId))
                        {
                            continue;
                        }

                        // Any exception while reading or writing a row is swallowed, and the loop
                        // moves on to the next row.
                        try

                        {
                            DataGridViewRow row = DataGrid.Rows[i];
                            string type = row.Cells[1].Value.ToString();
                            string stat = row.Cells[2].Value.ToString();
                            float result = 0.0f;
                            PrecisionPair checker = null;

                            // Column 1 names the band and column 2 holds MAX or MIN; any value
                            // other than MAX reads the minimum, and rows naming no band are
                            // skipped.
                            if (type == UpperFrequenceHelper.STAT_ITEM_SMOOTH)
                            {
                                if (stat == UpperFrequenceHelper.STAT_TYPE_MAX)
                                {
                                    result = smoothValue.Max;
                                }
                                else
                                {
                                    result = smoothValue.Min;
                                }

                                checker = m_extendParameter.Smooth;
                            }
                            else if (type == UpperFrequenceHelper.STAT_ITEM_CLOSE)
                            {
                                if (stat == UpperFrequenceHelper.STAT_TYPE_MAX)
                                {
                                    result = closeValue.Max;
                                }
                                else
                                {
                                    result = closeValue.Min;
                                }
                                checker = m_extendParameter.Close;
                            }
                            else if (type == UpperFrequenceHelper.STAT_ITEM_BLOCK)
                            {
                                if (stat == UpperFrequenceHelper.STAT_TYPE_MAX)
                                {
                                    result = blockValue.Max;
                                }
                                else
                                {
                                    result = blockValue.Min;
                                }
                                checker = m_extendParameter.Block;
                            }
                            else
                            {
                                continue;
                            }

                            // Stat values are always shown with two decimals, whereas single
                            // readings use ErrorPrecision.
                            DataGrid.Rows[i].Cells[5].Value = string.Format("{0:F2}", result);

                            if (checker.Check(result))
                            {
                                row.Cells[6].Value = ObdeVio.MultiLanguage.GetText(35311);
                                row.Cells[6].Style.ForeColor = System.Drawing.Color.Black;
                                row.Cells[5].Style.ForeColor = System.Drawing.Color.Black;
                            }
                            else
                            {
                                row.Cells[6].Value = ObdeVio.MultiLanguage.GetText(35312);
                                row.Cells[6].Style.ForeColor = System.Drawing.Color.Red;
                                row.Cells[5].Style.ForeColor = System.Drawing.Color.Red;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the band from the current template step's Scope rather than from the grid row, so
        /// m_upperFreqIndex must point at a valid entry. A 'pass' scope is treated as sample rate /
        /// 2.56: 1000 / 2.56 = 390.625, which Convert.ToInt32 rounds to 391.
        /// </summary>
        private void DecmarcateStat(int machineId, int channelId, string signalId, float measureValue)
        {
            string currentFreqString = m_templates[m_upperFreqIndex].Scope;
            int currentFreq = 0;
            if (currentFreqString.ToLower().Equals("pass"))
            {
                currentFreq = System.Convert.ToInt32(m_SampleFreq / 2.56f);
            }
            else
            {
                currentFreq = (int)DemarcateEnv.Instance.FromFreqString(currentFreqString);
            }

            Dictionary<string, DecmarcateStatPair> currentBuffer = null;
            // An input below the band edge goes to the smooth buffer, an equal one to close and a
            // higher one to block, matching the grading in FillGrid.
            if (DemarcatingStandardValue < currentFreq)
            {
                currentBuffer = m_smoothBuffer;
            }
            else if (DemarcatingStandardValue == currentFreq)
            {
                currentBuffer = m_closeBuffer;
            }
            else
            {
                currentBuffer = m_blockBuffer;
            }
            if (currentBuffer == null)
                return;

            if (currentBuffer.ContainsKey(signalId))
            {
                // In absolute mode the extremes are chosen by magnitude but stored with their
                // sign: with Max at -3.2, a new -4.0 replaces it, while 0.5 does not.
                if (DemarcateEnv.UsingAbsoluteValueStat)
                {
                    if (Math.Abs(currentBuffer[signalId].Max) < Math.Abs(measureValue))
                    {
                        currentBuffer[signalId].Max = measureValue;
                    }
                    if (Math.Abs(currentBuffer[signalId].Min) > Math.Abs(measureValue))
                    {
                        currentBuffer[signalId].Min = measureValue;
                    }
                }
                else
                {
                    if (currentBuffer[signalId].Max < measureValue)
                    {
                        currentBuffer[signalId].Max = measureValue;
                    }
                    if (currentBuffer[signalId].Min > measureValue)
                    {
                        currentBuffer[signalId].Min = measureValue;
                    }
                }
            }
            else
            {
                // A signal's first reading in a band sets both Max and Min. It also records the
                // machine and channel that FillStatValue later uses to find the rows.
                DecmarcateStatPair currentValue = new DecmarcateStatPair();
                currentValue.ChannelId = channelId;
                currentValue.MachineId = machineId;
                currentValue.Max = currentValue.Min = measureValue;
                currentBuffer.Add(signalId, currentValue);
            }
        }

        /// <summary>
        /// 标定完成
        /// </summary>
        protected override void OnDemarcated(EventArgs e)
        {
            // Stat rows are filled before base.OnDemarcated runs.
            if (ShowStat)
            {
                FillStatValue();
            }

            base.OnDemarcated(e);
        }

        /// <summary>
        /// 频率切换函数
        /// </summary>
        protected void SwitchUpperFrequency(string upperFrequency)
        {
            int instrumentType = 0;
            int instrumentID = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out instrumentType, out instrumentID);
            List<Channel.ShowParamInfo> showParamList = DemarcateEnv.Instance.GetShowParamList(instrumentType, instrumentID, 2);

            // Sampling is stopped and the position and measurement buffers are cleared before
            // parameter 10 is rewritten. Sampling then restarts, signal buffers are reset, and the
            // thread waits one second.
            StopSample();
            m_DataPos.Clear();
            m_DataBuffer.Clear();

            bool isNeedHardSet = false;
            // The hard-set flag comes from the display entry with ID 10 of the default instrument;
            // if there is none, the parameter is written with the flag false.
            foreach (Channel.ShowParamInfo showParamInfo in showParamList)
            {
                if (showParamInfo.ShowParamID == 10)
                {
                    isNeedHardSet = showParamInfo.IsNeedHardSet;
                    break;
                }
            }

            DemarcateEnv.Instance.HardWare.ModifyParam(SelectedChannel, 10, upperFrequency, isNeedHardSet, true);
            StartSample();

            foreach (string selectedMachineId in m_selectedSignals.Keys)
            {
                m_selectedSignals[selectedMachineId].GetDataBuffer().Reset();
            }
            System.Threading.Thread.Sleep(1000);
        }

        /// <summary>
        /// 返回文件路径函数
        /// </summary>
        protected override string ReadTestName()
        {
            // Each upper-frequency setting gets its own folder under DataStorageFolder, created on
            // demand. The project path is numbered one past the count of existing subfolders, so
            // with three present it returns '<folder>\4\4.dhproj'; that numbered subfolder is not
            // created here.
            string serialNumber = DataStorageFolder + m_decmarcateStatus.UpperFrequence + "\\";

            if (!Directory.Exists(serialNumber))
            {
                Directory.CreateDirectory(serialNumber);
            }

            string[] directories = Directory.GetDirectories(serialNumber);
            return serialNumber + string.Format("{0}\\{0}.dhproj", directories.Length + 1);
        }

        /// <summary>
        /// Index of the template step being measured; -1 means no step has started, and the batch
        /// handler increments it before use.
        /// </summary>
        protected int m_upperFreqIndex = -1;

        private Algorithm.ProcessData processdata = new Algorithm.ProcessData();

        /// <summary>
        /// 清空Grid
        /// </summary>
        public override void ClearGrid()
        {
            // Blanks the value, error and result columns of every row, stat rows included; colours
            // and the run state are left as they are.
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                DataGrid.Rows[i].Cells[4].Value = string.Empty;
                DataGrid.Rows[i].Cells[6].Value = string.Empty;
                DataGrid.Rows[i].Cells[5].Value = string.Empty;
            }
        }    

        /// <summary>
        /// 清空Grid
        /// </summary>
        public  void ClearGrid(int  nMachineID,int  nChanID,  string  upperFreq )
        {
            // Clears only the rows of one machine channel whose column 1 equals the given
            // upper-frequency setting.
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                Channel.Channel_Key signalKey = DataGrid.Rows[i].Tag as Channel.Channel_Key;

                if (signalKey == null)
                    continue;
                if (signalKey.m_nMachineID != nMachineID || signalKey.m_nMacChnID != nChanID)
                    continue;

                string serialNumber = (string)DataGrid.Rows[i].Cells[1].Value;
                if (serialNumber != upperFreq)
                    continue;

                DataGrid.Rows[i].Cells[4].Value = string.Empty;
                DataGrid.Rows[i].Cells[6].Value = string.Empty;
                DataGrid.Rows[i].Cells[5].Value = string.Empty;
            }
        }

        /// <summary>
        /// 附加参数
        /// </summary>
        public UpperFreqTemplateExtendParameter ExtendParameter
        {
            // Holds the Smooth, Close and Block tolerances, the input voltage and the display
            // precisions; FillGrid and SwitchSource dereference it, so it must be set before a
            // run.
            protected get { return m_extendParameter; }
            set { m_extendParameter = value; }
        }

        /// <summary>
        /// 模板
        /// </summary>
        public List<MeasureRange<string, int>> Template
        {
            // Ordered steps of the run; each entry's Scope is an upper-frequency setting, and one
            // UpperFreqStatus is built per entry.
            protected get { return m_templates; }
            set { m_templates = value; }
        }

        private UpperFreqTemplateExtendParameter m_extendParameter;
        private List<MeasureRange<string, int>> m_templates;

        /// <summary>
        /// Reference reading per signal serial number. It is cleared at the start of a run, not at
        /// each template step, so every step compares against the run's first reading.
        /// </summary>
        protected Dictionary<string, float> m_firstValue = new Dictionary<string, float>();
        

        /// <summary>
        /// 采样频率
        /// </summary>
        public float SampleFrequence
        {
            protected get { return m_SampleFreq; }
            set { m_SampleFreq = value; }
        }

        /// <summary>
        /// Number of readings written since the last input-frequency or template switch; it is
        /// counted by the batch handler's FillGrid.
        /// </summary>
        protected int m_completedChnCount;

        /// <summary>
        /// Progress of the current template step; the batch handler treats null as the cue to start
        /// a new run at step 0.
        /// </summary>
        protected UpperFreqStatus m_decmarcateStatus;

    }

    #region 分批处理模式

    /// <summary>
    /// Drives the whole sweep from signal data events, one template step after another, with all
    /// selected channels measured together.
    /// </summary>
    internal class UpperFrequenceEventBatchHandler : UpperFrequenceEventHandler
    {
        #region IDemarcateEventHandler 成员

        public override void OnSignalDataChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
            if (!IsLegalSignal(e.datachangesignal))
            {
                return;
            }
            ResetSignalBuffer(e.datachangesignal);

            int machineId = e.datachangesignal.GetMachineID();
            int channelId = e.datachangesignal.GetMacChnID();
            // Moves to the next step when none is active, or when the current one reports
            // completion and every selected signal has delivered a reading. Past the last entry
            // the run ends instead: with three entries, the end of index 2 triggers OnDemarcated
            // and Reset, and an empty template ends at once because -1 >= -1.
            if (m_decmarcateStatus == null || (m_decmarcateStatus.Completed && m_completedChnCount == m_selectedSignals.Count))
            {
                if (m_upperFreqIndex >= Template.Count - 1)
                {
                    OnDemarcated(EventArgs.Empty);
                    Reset();
                    return;
                }

                // Reference values are cleared only when a run starts.
                if (m_decmarcateStatus == null)
                {
                    m_firstValue.Clear();
                }
                
                m_upperFreqIndex++;

                // The hardware is switched to the new upper frequency first. The step's input
                // frequency is then read into DemarcatingStandardValue, which MarkDemarcating and
                // SwitchSource both rely on.
                m_decmarcateStatus = new UpperFreqStatus(Template[m_upperFreqIndex]);
                m_completedChnCount = 0;
                SwitchUpperFrequency(m_decmarcateStatus.UpperFrequence);
                DemarcatingStandardValue = m_decmarcateStatus.ReadInputFrequence();
                MarkDemarcating(machineId, channelId, true);
                SwitchSource(machineId, channelId, DemarcatingStandardValue);
            }

            if (m_decmarcateStatus == null)
            {
                return;
            }

            // Within a step, once as many readings as selected channels have arrived, the next
            // input frequency is read and applied and the count restarts.
            if (!m_decmarcateStatus.Completed && m_completedChnCount >= SelectedChannel.Count)
            {
                DemarcatingStandardValue = m_decmarcateStatus.ReadInputFrequence();
                MarkDemarcating(machineId, channelId, true);
                SwitchSource(machineId, channelId, DemarcatingStandardValue);
                m_completedChnCount = 0;
            }
            // Every event also feeds the current signal's samples toward its next reading.
            SaveMeasureValue(e.datachangesignal);
        }

        #endregion

        /// <summary>
        /// The count rises after every written reading, even when no grid row matched the signal.
        /// </summary>
        protected override void FillGrid(Algorithm.Signal signal, float measureValue)
        {
            base.FillGrid(signal, measureValue);
            m_completedChnCount++;
        }
    }

    #endregion
}
