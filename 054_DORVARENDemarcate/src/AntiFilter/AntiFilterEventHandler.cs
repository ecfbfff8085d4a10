/*
 * Runs anti-aliasing filter calibration on a data grid, one input frequency at a time.
 * SaveMeasureValue collects samples per signal serial number until one window is full. It reduces
 * the window to a root-mean-square deviation and hands that to FillGrid. The first reading for
 * each signal becomes a dB reference in m_firstValue. Later readings at other frequencies are
 * shown relative to that reference, judged against the Template limits at m_currentFreqIndex, and
 * marked pass or fail in columns 6 and 7. ClearDataBuffer resets the reference, the
 * completed-channel count and the frequency index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using AnalysisInterface;

namespace DORVAREN.Demarcate.AntiFilter
{
    internal abstract class AntiFilterEventHandler : AIntVoltageDemarcateEventHandler
    {
        protected int m_completedChnCount = 0;

        /// <summary>
        /// Numbers test projects per input voltage. It counts the existing subfolders under
        /// DataStorageFolder\InputVoltage and returns folder n+1; with two folders present the
        /// result ends in "3\3.dhproj". The directory is created first so GetDirectories cannot
        /// fail on a new voltage.
        /// </summary>
        protected override string ReadTestName()
        {
            string sPath = DataStorageFolder + InputVoltage + "\\";
            if (!Directory.Exists(sPath))
            {
                Directory.CreateDirectory(sPath);
            }
            string[] folders = Directory.GetDirectories(sPath);

            return sPath + string.Format("{0}\\{0}.dhproj", folders.Length + 1);
        }
        /// <summary>
        /// Blanks only the result columns 5 to 7 of every row and leaves the other columns in
        /// place.
        /// </summary>
        public override void ClearGrid()
        {
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                DataGrid.Rows[i].Cells[5].Value = string.Empty;
                DataGrid.Rows[i].Cells[6].Value = string.Empty;
                DataGrid.Rows[i].Cells[7].Value = string.Empty;
            }
        }
        /// <summary>
        /// Rows whose Tag is not a Channel_Key are skipped, so only rows for this machine and
        /// channel pair lose their results.
        /// </summary>
        public void ClearGrid(int machineId,int channelId)
        {
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                Channel.Channel_Key ck = DataGrid.Rows[i].Tag as Channel.Channel_Key;
                if (ck != null && ck.m_nMachineID == machineId && ck.m_nMacChnID == channelId)
                {
                    DataGrid.Rows[i].Cells[5].Value = string.Empty;
                    DataGrid.Rows[i].Cells[6].Value = string.Empty;
                    DataGrid.Rows[i].Cells[7].Value = string.Empty;
                }
            }
        }
        #region 参数设置
        private int _mInputVoltage = 6500;

        public List<AntiFilterRangeValue> Template { protected get; set; }
        public int InputVoltage
        {
            protected get { return _mInputVoltage; }
            set { _mInputVoltage = value; }
        }

        protected float MultimeterValue { get; set; }

        private int _errorPrecision = 3;
        public int ErrorPrecision
        {
            get { return _errorPrecision; }
            set { _errorPrecision = value; }
        }
        private int _resultPrecision = 2;
        public int ResultPrecision
        {
            get { return _resultPrecision; }
            set { _resultPrecision = value; }
        }
        private float _mSampleFrequency = 10000;
        public float SampleFrequency
        {
            protected get { return _mSampleFrequency; }
            set { _mSampleFrequency = value; }
        }
       private float _currentInputFrequency = 1000;
        protected float CurrentInputFrequency
        {
            get { return _currentInputFrequency; }
            set { _currentInputFrequency = value; }
        }
        #endregion 

        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            m_firstValue.Clear();
            m_completedChnCount = 0;
            m_currentFreqIndex = -1;
        }
        /// <summary>
        /// Reference dB value per signal serial number, taken from the first completed window after
        /// ClearDataBuffer.
        /// </summary>
        protected Dictionary<string, float> m_firstValue = new Dictionary<string, float>();
        /// <summary>
        /// Index into Template for the frequency being measured. It is -1 after ClearDataBuffer, so
        /// it must be set before a second reading for any signal reaches FillGrid.
        /// </summary>
        protected int m_currentFreqIndex = -1;
        protected void SaveMeasureValue(Algorithm.Signal signal)
        {
            PrepairDataBuffer(signal);
            string serialNumber = signal.GetSerialNumber();
            if(!m_DataBuffer.ContainsKey(serialNumber))
            {
                return;
            }
            MeasureValueBuffer valueBuffer = m_DataBuffer[serialNumber];
            // The window spans AverageBatch periods of the input signal. At 10000 Hz sampling, a
            // 1000 Hz input and AverageBatch 5, it holds 10000/1000*5 = 50 samples.
            int validaSize =(int)(_mSampleFrequency / CurrentInputFrequency * CurrentDemarcateItem.AverageBatch);

            Trace.WriteLine(string.Format("抗混，已有数据量{0}，所需数据量{1}", valueBuffer.MeasureCount, validaSize));

            if (valueBuffer.MeasureCount >= validaSize)
            {
                float[] measureValues = new float[validaSize];
                // Takes the newest validaSize values from the end of MeasureValues.
                int offset = valueBuffer.MeasureValues.Count - validaSize;
                Array.Copy(valueBuffer.MeasureValues.ToArray(), offset, measureValues, 0, validaSize);
                float average = 0;
                for (int j = 0; j < validaSize; j++)
                {
                    average += measureValues[j];
                }
                average /= validaSize;

                float varianve = 0;
                for (int k = 0; k < validaSize; k++)
                {
                    float residualError = measureValues[k] - average;
                    varianve += residualError * residualError;
                }
                varianve /= validaSize;
                // The square root of the mean squared deviation is the RMS of the signal about its
                // mean, which is the AC amplitude fed to FillGrid.
                varianve = (float)Math.Sqrt(varianve);
                FillGrid(signal, varianve);
                // Removing the entry makes the next window start from an empty buffer instead of
                // overlapping this one.
                m_DataBuffer.Remove(serialNumber);
            }
        }

        protected void MarkDemarcated(int rowIndex)
        {
            for (int i = 0; i < DataGrid.Columns.Count; i++)
            {
                DataGrid.Rows[rowIndex].Cells[i].Style.BackColor = Color.White;
            }
        }
        /// <summary>
        /// Highlights in yellow the rows being calibrated: rows for the given channel, or every
        /// keyed row in batch mode, whose frequency cell matches CurrentInputFrequency within 1e-5.
        /// All other rows turn white.
        /// </summary>
        protected virtual void MarkDemarcating(int machineId, int channelId, bool isBatch)
        {
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                Channel.Channel_Key ck = DataGrid.Rows[i].Tag as Channel.Channel_Key;

                if (ck == null)
                {
                    MarkDemarcated(i);
                    continue;
                }

                if (isBatch == false && (ck.m_nMachineID != machineId || ck.m_nMacChnID != channelId))
                {
                    MarkDemarcated(i);
                    continue;
                }
                DataGridViewRow row = DataGrid.Rows[i];
                string freqString = (string)row.Cells[2].Value;
                freqString = freqString.ToUpper();
                float frequency = DemarcateEnv.Instance.FromFreqString(freqString);
                if (Math.Abs(frequency-CurrentInputFrequency)<=0.00001)
                {
                    row.Cells[2].Style.BackColor = row.Cells[5].Style.BackColor = row.Cells[4].Style.BackColor =
                        row.Cells[7].Style.BackColor = row.Cells[6].Style.BackColor = Color.Yellow;
                    if (!isBatch && !row.Displayed)
                    {
                        // Scrolling goes through Invoke so the grid is changed on its own thread.
                        // It happens only for a single-channel run whose row is off-screen.
                        DataGrid.Invoke(new SetRowIndexHandler(SetGridRowIndex), new object[] { row.Index });
                    }
                }
                else
                {
                    MarkDemarcated(i);
                }
            }
        }
   
        protected virtual void FillGrid(Algorithm.Signal signal, float measureValue)
        {
            string serialNumber = signal.GetSerialNumber();
            bool first = !m_firstValue.ContainsKey(serialNumber);
            if (!m_firstValue.ContainsKey(serialNumber))
            {
                // Reference = -20*log10(measured/multimeter), with both rounded to
                // ResultPrecision. For example, 0.50 measured against 1.00 gives about 6.02 dB.
                double mvVir = -20.0 * Math.Log10(Math.Round((double)measureValue, ResultPrecision) / Math.Round((double)MultimeterValue, ResultPrecision));
                m_firstValue.Add(serialNumber, (float)mvVir);
            }
            // On a first reading only columns 4 and 5 are written, and every matching row is
            // updated. Later readings also write columns 6 and 7 and return at the first matching
            // row.
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                Channel.Channel_Key ck = DataGrid.Rows[i].Tag as Channel.Channel_Key;
                if (ck != null && ck.m_nMachineID == signal.GetMachineID() && ck.m_nMacChnID == signal.GetMacChnID())
                {
                    DataGridViewRow row = DataGrid.Rows[i];
                    string freqString = (string)row.Cells[2].Value;
                    freqString = freqString.ToUpper();
                    float frequency = DemarcateEnv.Instance.FromFreqString(freqString);

                    if (Math.Abs(frequency - CurrentInputFrequency) <= 0.00001)
                    {
                        string formatString = "{0:F" + ResultPrecision + "}";
                        row.Cells[5].Value = string.Format(formatString, measureValue);

                        row.Cells[4].Value = string.Format(formatString, MultimeterValue);
                        if (!first && m_firstValue.ContainsKey(serialNumber))
                        {
                            float vir = m_firstValue[serialNumber];
                            double mvir = Math.Log10(Math.Round((double)measureValue, ResultPrecision) / Math.Round((double)MultimeterValue, ResultPrecision));

                            // The result is relative to the reference. Continuing the example,
                            // 0.25 against 1.00 gives 12.04 - 6.02 = 6.02 dB, from which the
                            // template coefficient is then subtracted.
                            float dbValueRelateive = -20f * (float)mvir - vir;

                            dbValueRelateive -= Template[m_currentFreqIndex].Coefficient;
                            string errorFormat = "{0:F" + ErrorPrecision + "}";
                            row.Cells[6].Value = string.Format(errorFormat, dbValueRelateive);

                            float low = Template[m_currentFreqIndex].LowerPrecision;
                            float high = Template[m_currentFreqIndex].UpperPrecision;
                            float value = (float)Math.Round(dbValueRelateive, ErrorPrecision);
                            bool demarcateValue;
                            // A lower limit equal to float.MinValue means there is no lower bound,
                            // and an upper limit equal to float.MaxValue means there is no upper
                            // bound. Otherwise the rounded value must lie within both limits
                            // inclusively.
                            if (Math.Abs(low - float.MinValue) <= 0.00001)
                            {
                                demarcateValue = value <= high;
                            }
                            else if (Math.Abs(high - float.MaxValue) <= 0.00001)
                            {
                                demarcateValue = value >= low;
                            }
                            else
                            {
                                demarcateValue = value <= high && value >= low;
                            }

                            if (demarcateValue)
                            {
                                row.Cells[7].Value = ObdeVio.MultiLanguage.GetText(35311);
                                row.Cells[7].Style.ForeColor = Color.Black;
                                row.Cells[6].Style.ForeColor = Color.Black;

                            }
                            else
                            {
                                row.Cells[7].Value = ObdeVio.MultiLanguage.GetText(35312);
                                row.Cells[7].Style.ForeColor = Color.Red;
                                row.Cells[6].Style.ForeColor = Color.Red;
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing on data-change events at this level.
        /// </summary>
        public override void OnSignalDataChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
        }
    }
}
