/*
 * Base class for the low-frequency precision test. It collects samples per signal and, once enough
 * are gathered, computes the standard deviation of the newest block. That value goes to the grid
 * row whose channel and frequency match the current input frequency. The first value for each
 * signal is the reference; each later value is shown as 20·log10(current/first) and marked
 * qualified when it lies within the lower and upper targets. Columns 3 to 5 hold value, deviation
 * and verdict. Its own OnSignalDataChanged does nothing, so subclasses drive the sequence and call
 * SaveMeasureValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Algorithm;

namespace DORVAREN.Demarcate.LowerFreqPrecision
{
    /// <summary>
    /// 幅频相应测试-低频精度测试项目
    /// </summary>
    class LowerFreqHandler : AIntVoltageDemarcateEventHandler
    {
        #region p

        //结果精度
        private int _resultPrecision = 2;
        //误差精度
        private int _errorPrecision = 3;

        /// <summary>
        /// Also names the folder in which ReadTestName numbers stored tests.
        /// </summary>
        protected int m_inputVoltage =5000;

        /// <summary>
        /// Inclusive bounds for the dB deviation computed in FillGrid.
        /// </summary>
        protected float m_LowerTarget = -4f;
        private float m_UpperTarget = -2f;
        /// <summary>
        /// Divided by the current input frequency to size the averaging block in SaveMeasureValue.
        /// </summary>
        protected float m_fltSampleFrequence = 100f;
        protected List<float> m_templates;
        protected float m_currentInputFrequence = 1000f;


        /// <summary>
        /// Reference value per signal serial number: the first result recorded after a clear or
        /// reset.
        /// </summary>
        protected Dictionary<string, float> m_firstValue = new Dictionary<string, float>();

        
        /// <summary>
        /// -1 means no run has started; subclasses index m_templates with it.
        /// </summary>
        protected int m_currentFreqIndex = -1;

        protected int m_completedChnCount;
        #endregion
        #region Overrides
        /// <summary>
        /// Blanks value, deviation and verdict on every row and leaves the frequency column alone.
        /// </summary>
        public override void ClearGrid()
        {
            for (int row = 0; row < DataGrid.Rows.Count; row++)
            {
                DataGrid.Rows[row].Cells[3].Value = string.Empty;
                DataGrid.Rows[row].Cells[4].Value = string.Empty;
                DataGrid.Rows[row].Cells[5].Value = string.Empty;
            }
        }
        #endregion
        #region p

        public int ResultPrecision
        {
            get { return _resultPrecision; }
            set { _resultPrecision = value; }
        }
        public int ErrorPrecision
        {
            get { return _errorPrecision; }
            set { _errorPrecision = value; }
        }

        /// <summary>
        /// Same as ClearGrid, but only for rows tagged with this machine and channel.
        /// </summary>
        public virtual void ClearGrid(int machineId, int channelId)
        {
            for (int row = 0; row < DataGrid.Rows.Count; row++)
            {
                Channel.Channel_Key cKey = DataGrid.Rows[row].Tag as Channel.Channel_Key;
                if (cKey != null && cKey.m_nMachineID == machineId && cKey.m_nMacChnID == channelId)
                {
                    DataGrid.Rows[row].Cells[3].Value = string.Empty;
                    DataGrid.Rows[row].Cells[4].Value = string.Empty;
                    DataGrid.Rows[row].Cells[5].Value = string.Empty;
                }
            }
        }

        /// <summary>
        /// Returns a project path numbered one past the count of existing subfolders. Example: with
        /// two subfolders under the 5000 folder it returns ...\5000\3\3.dhproj. The voltage folder
        /// is created if absent, the numbered one is not.
        /// </summary>
        protected override string ReadTestName()
        {
            string folder = DataStorageFolder + m_inputVoltage + @"\";
            if (!System.IO.Directory.Exists(folder))
            {
                System.IO.Directory.CreateDirectory(folder);
            }
            string[] folderinfo = System.IO.Directory.GetDirectories(folder);
            return folder + string.Format(@"{0}\{0}.dhproj", folderinfo.Length + 1);
        }

        /// <summary>
        /// The getters on these are protected, so outside code can only set them.
        /// </summary>
        public List<float> Template
        {
            protected get { return m_templates; }
            set { m_templates = value; }
        }
        public int InputVoltage
        {
            protected get { return m_inputVoltage; }
            set { m_inputVoltage = value; }
        }
        public float LowerTarget
        {
            protected get { return m_LowerTarget; }
            set { m_LowerTarget = value; }
        }
        public float UpperTarget
        {
            protected get { return m_UpperTarget; }
            set { m_UpperTarget = value; }
        }
        public float SampleFrequence
        {
            set { m_fltSampleFrequence = value; }
        }
        #endregion

        #region Help Methods

        /// <summary>
        /// Block size is the truncated ratio of m_fltSampleFrequence to the input frequency, times
        /// AverageBatch. The cast happens before the multiply: 1000 and 30 give 33, and with
        /// AverageBatch 5 that is 165 samples.
        /// </summary>
        protected void SaveMeasureValue(Signal signal)
        {
            PrepairDataBuffer(signal);
            string serialNumber = signal.GetSerialNumber();
            if (!m_DataBuffer.ContainsKey(serialNumber))
            {
                return;
            }
            MeasureValueBuffer measureBuffer = m_DataBuffer[serialNumber];
            int averageBatch = (int)(m_fltSampleFrequence / m_currentInputFrequence) * CurrentDemarcateItem.AverageBatch;
            if (measureBuffer.MeasureCount >= averageBatch)
            {
                //因为并行采集的属性被关闭，有一部分波形不能应用。 取采集数据的后averageBatch个计算
                float[] achievedData = new float[averageBatch];
                // Example: 700 stored values with a block of 500 copy indexes 200 to 699.
                int arrayLength = measureBuffer.MeasureValues.Count - averageBatch;
                Array.Copy(measureBuffer.MeasureValues.ToArray(), arrayLength, achievedData, 0, averageBatch);
                //计算平均值
                float average = 0;
                for (int i = 0; i < averageBatch; i++)
                {
                    average += achievedData[i];
                }
                average /= averageBatch;

                //计算指标值
                float sum = 0f;
                for (int i = 0; i < averageBatch; i++)
                {
                    float difference = achievedData[i] - average;
                    sum += (difference) * (difference);
                }
                sum /= averageBatch;
                sum = (float)Math.Sqrt(sum);
                FillGrid(signal, sum);
                // The signal's buffer entry is dropped after each result, along with the samples
                // stored in it.
                m_DataBuffer.Remove(serialNumber);
            }
        }

        /// <summary>
        /// Resets every cell in the row to a white background.
        /// </summary>
        protected void MarkDecmarcated(int rowIndex)
        {
            for (int cellIndex = 0; cellIndex < DataGrid.Columns.Count; cellIndex++)
            {
                DataGrid.Rows[rowIndex].Cells[cellIndex].Style.BackColor = System.Drawing.Color.White;
            }
        }

        /// <summary>
        /// 标记正在测试的通道
        /// </summary>
        /// <param name="machineId"></param>
        /// <param name="channelId"></param>
        /// <param name="isBatch"></param>
        protected virtual void MarkDecmarcating(int machineId, int channelId, bool isBatch)
        {
            for (int rowIndex = 0; rowIndex < DataGrid.Rows.Count; rowIndex++)
            {
                Channel.Channel_Key cKey = DataGrid.Rows[rowIndex].Tag as Channel.Channel_Key;
                if (cKey == null)
                {
                    MarkDecmarcated(rowIndex);
                    continue;
                }
                // Rows of other channels are cleared unless isBatch is set, in which case they are
                // also highlighted when their frequency matches.
                if (cKey.m_nMachineID != machineId || cKey.m_nMacChnID != channelId)
                {
                    if (!isBatch)
                    {
                        MarkDecmarcated(rowIndex);
                        continue;
                    }
                }

                DataGridViewRow row = DataGrid.Rows[rowIndex];
                string freq = (string)row.Cells[1].Value;
                freq = freq.ToUpper();
                float freqValue = DemarcateEnv.Instance.FromFreqString(freq);
                // Exact float equality decides the highlight, so the cell text must convert to
                // exactly the current input frequency.
                if (freqValue == m_currentInputFrequence)
                {
                    row.Cells[1].Style.BackColor = row.Cells[3].Style.BackColor
                        = row.Cells[5].Style.BackColor = row.Cells[4].Style.BackColor = System.Drawing.Color.Yellow;

                    // Scrolling goes to the grid's thread through Invoke, and only for a
                    // single-channel run whose row is off screen.
                    if (!isBatch && !row.Displayed)
                    {
                        DataGrid.Invoke(new SetRowIndexHandler(SetGridRowIndex), row.Index);
                    }
                }
                else
                {
                    MarkDecmarcated(rowIndex);
                }
            }
        }

        /// <summary>
        /// Writes the result to this signal's row whose frequency equals m_currentInputFrequence.
        /// The first result per serial number becomes the reference and gets no deviation or
        /// verdict.
        /// </summary>
        protected virtual void FillGrid(Signal signal, float measureValue)
        {
            string serialNumber = signal.GetSerialNumber();
            bool isFirst = !m_firstValue.ContainsKey(serialNumber);

            if (!m_firstValue.ContainsKey(serialNumber))
            {
                m_firstValue.Add(serialNumber, measureValue);
            }

            for (int rowIndex = 0; rowIndex < DataGrid.Rows.Count; rowIndex++)
            {
                Channel.Channel_Key cKey = DataGrid.Rows[rowIndex].Tag as Channel.Channel_Key;
                if (cKey == null)
                {
                    continue;
                }
                if (cKey.m_nMachineID != signal.GetMachineID() || cKey.m_nMacChnID != signal.GetMacChnID())
                {
                    continue;
                }
                DataGridViewRow row = DataGrid.Rows[rowIndex];
                string freq = (string)row.Cells[1].Value;
                freq = freq.ToUpper();
                float freqValue = DemarcateEnv.Instance.FromFreqString(freq);
                if (freqValue == m_currentInputFrequence)
                {
                    string reulstFormat = "{0:F" + ResultPrecision + "}";
                    string errorFormat = "{0:F" + ErrorPrecision + "}";
                    row.Cells[3].Value = string.Format(reulstFormat, measureValue);

                    if (!isFirst)
                    {
                        // Both values are rounded to ResultPrecision before the ratio. Example:
                        // first 1.00 and current 0.70 give 20·log10(0.7) ≈ -3.10, inside the
                        // default -4 to -2 band, so the row is marked qualified.
                        double firstValue = Math.Round(m_firstValue[serialNumber], ResultPrecision);
                        double currentValue = Math.Round(measureValue, ResultPrecision);
                        float compute = 20f * (float)Math.Log10(currentValue / firstValue);
                        row.Cells[4].Value = string.Format(errorFormat, compute);

                        bool isQualified = compute <= m_UpperTarget && compute >= m_LowerTarget;
                        if (isQualified)
                        {
                            row.Cells[5].Value = ObdeVio.MultiLanguage.GetText(35311);
                            row.Cells[5].Style.ForeColor = System.Drawing.Color.Black;
                            row.Cells[4].Style.ForeColor = System.Drawing.Color.Black;
                        }
                        else
                        {
                            row.Cells[5].Value = ObdeVio.MultiLanguage.GetText(35312);
                            row.Cells[5].Style.ForeColor = System.Drawing.Color.Red;
                            row.Cells[4].Style.ForeColor = System.Drawing.Color.Red;
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Also forgets the reference values, so the next result for each signal becomes a new
        /// reference.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            m_firstValue.Clear();
            m_completedChnCount = 0;
            m_currentFreqIndex = -1;
        }
        /// <summary>
        /// Empty in this class; the event-driven sequence lives in subclasses.
        /// </summary>
        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
        }

        protected ProcessData processdata = new ProcessData();
    }
}
