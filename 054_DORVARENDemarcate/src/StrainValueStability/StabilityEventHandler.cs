/*
 * Runs a strain stability calibration as a state machine stepped by each incoming signal: it
 * applies standard strain values to every selected channel, waits until the current interval's
 * minutes have passed since the run began, averages each channel's readings and writes them into
 * the grid. State shared across calls lives in m_stabilityStatus, m_intervalIndex,
 * m_switchStandard, m_completedChnCount and m_currentStandard; FillGrid sets m_switchStandard once
 * every channel has a value, and the next signal applies the next standard and clears it.
 * StabilityIntervals and MaxScope must be set before the first signal, and Reset makes the next
 * signal start a new run.
 */
using System;
using System.Windows.Forms;
using Algorithm;
using ObdeVio;
using System.Collections.Generic;
using DH;

namespace DORVAREN.Demarcate.StrainValueStability
{
    /// <summary>
    /// 应变量稳定性操作类
    /// </summary>
    sealed class StabilityEventHandler : AStrainDemarcateEventHandler
    {
        /// <summary>
        /// 误差百分比的精度(小数位数)
        /// </summary>
        private int _errorPrecision = 3;

        /// <summary>
        /// Decimal places for measured values written to the grid; 0 until set.
        /// </summary>
        private int _resultPrecision;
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

        private ProcessData processdata = new ProcessData();
        /// <summary>
        /// 实时数据变化
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">实时数变化事件参数</param>
        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            if (!IsLegalSignal(e.datachangesignal))
            {
                return;
            }

            // The run ends only when the last standard of the last interval has been measured on
            // every selected channel; the handler then raises the completion event and resets, and
            // the signal that triggered this is not measured.
            if (m_stabilityStatus!=null&& m_stabilityStatus.Completed && m_switchStandard
                && m_completedChnCount >= this.SelectedChannel.Count 
                && m_intervalIndex>=m_StabilityIntervals.Count-1)
            {
                this.OnDemarcated(EventArgs.Empty);
                this.Reset();
                return;
            }

            this.ResetSignalBuffer(e.datachangesignal);

            // A null status marks the first signal after Reset: the first interval is loaded,
            // every selected channel's source is set to zero, and sampling is stopped while all
            // channels are balanced and zeroed, then restarted.
            if (m_stabilityStatus == null)
            {
                m_switchStandard = true;
                m_stabilityStatus = new StabilityStatus();
                m_intervalIndex = 0;
                m_stabilityStatus.Interval = m_StabilityIntervals[m_intervalIndex];
                m_stabilityStatus.MaxScope = m_maxScope;
                m_stabilityStatus.Reset();
                m_completedChnCount = 0;
                m_StartTime =  DateTime.Now;
                IsNegative = false;
                foreach (var item in this.SelectedChannel)
                {
                    SwitchStrainSourceValue(item.m_nMachineID, item.m_nMacChnID, 0);
                }

                StopSample();
                DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35448),false);
                DemarcateEnv.Instance.HardWare.AllChnBalance();
                DemarcateEnv.Instance.HardWare.AllChnClearZero();
                DemarcateEnv.Instance.SysMainController.HideTip();
                StartSample();
            }

            if (m_switchStandard)//切换标准源
            {
                // Advance to the next interval once the status has no more standards and all
                // channels are done; the finish check above already caught the last interval, so
                // the index stays in range.
                if (m_stabilityStatus.Completed && m_completedChnCount == this.SelectedChannel.Count)
                {
                    m_intervalIndex++;
                    m_stabilityStatus.Interval = m_StabilityIntervals[m_intervalIndex];
                    m_stabilityStatus.Reset();
                }

                int machineid = e.datachangesignal.GetMachineID();
                int macchnid = e.datachangesignal.GetMacChnID();

                // Only the magnitude of the standard is sent to the sources; the signed value is
                // kept for FillGrid's comparison with the maximum scope.
                m_currentStandard = m_stabilityStatus.Read();
                foreach (var item in base.SelectedChannel)
                {
                    SignalSourceHelper.ChangeStrainSource(item.m_nMachineID, item.m_nMacChnID, StrainSourceBridgeType,Math.Abs(m_currentStandard));
                }

                if (this.CurrentDemarcateItem.Delay > 0)
                {
                    // The settling delay blocks the thread that raised the event.
                    System.Threading.Thread.Sleep(this.CurrentDemarcateItem.Delay);
                }
                m_completedChnCount = 0;
                m_switchStandard = false;
                this.ResetSignalDataBuffer();
            }

            TimeSpan sp = DateTime.Now - m_StartTime;
            // The start time is set only when a run begins, so interval values count minutes since
            // then: with intervals 0, 30 and 60, the second interval's readings are saved only
            // after 30 minutes.
            if (sp.TotalMinutes < m_StabilityIntervals[m_intervalIndex])
            {
                return;
            }

            SaveMeasureValue(e.datachangesignal);
        }
       
        /// <summary>
        /// 保存测量值
        /// </summary>
       private void SaveMeasureValue(Signal signal)
        {
            this.PrepairDataBuffer(signal);
            this.AnalyzeDataBuffer(signal);

            string serialNumber = signal.GetSerialNumber();
            if (!m_DataBuffer.ContainsKey(serialNumber))
            {
                return;
            }

            MeasureValueBuffer buffer = m_DataBuffer[serialNumber];
            // A channel's value is used once the averaging batch is full; removing its buffer
            // entry makes the next standard start a fresh average.
            if (buffer.MeasureCount >= this.CurrentDemarcateItem.AverageBatch)
            {
                m_DataBuffer.Remove(serialNumber);
                float m_measureValue = buffer.AverageValue;
                // For the positive and negative full bridge types the average is multiplied by 4,
                // so 250 is recorded as 1000.
                if (StrainSourceBridgeType == StrainSourceBridgeType.PositiveFull || StrainSourceBridgeType == StrainSourceBridgeType.NegativeFull)
                    m_measureValue *= 4;
                this.FillGrid(signal, m_measureValue);
            }
        }

        /// <summary>
        /// 将信号测量值填充到DataGrid中相应位置
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="measureValue"></param>
        private void FillGrid(Signal signal,float measureValue)
        {
            // Rows are grouped by channel, one row per interval, and the channel is picked by how
            // many channels have finished: with 3 intervals, the second channel's third interval
            // is row 1*3+2 = 5, so signals must arrive in the grid's channel order.
            int nIndex = m_completedChnCount*m_StabilityIntervals.Count + m_intervalIndex;

            if (nIndex < 0 || nIndex > DataGrid.Rows.Count - 1)
            {
                return;
            }

            DataGridViewRow row = DataGrid.Rows[nIndex];
            var chnKey = row.Tag as Channel.Channel_Key;
            // A signal for a channel other than the row's is dropped without counting, so the
            // handler keeps waiting for the expected channel.
            if (chnKey == null || 
                chnKey.m_nMachineID != signal.GetMachineID()
                || chnKey.m_nMacChnID != signal.GetMacChnID())
            {
                return;
            }

            // The reading at the maximum scope goes to column 2 with the time in column 1; any
            // other standard goes to column 3 and is compared against it.
            if (m_currentStandard == m_maxScope)
            {
                row.Cells[1].Value = DateTime.Now.ToString("HH:mm:ss");
                // The value is formatted with the configured number of decimal places.
                row.Cells[2].Value = string.Format("{0:F" + ResultPrecision + "}",measureValue);
            }
            else
            {
                row.Cells[3].Value = string.Format("{0:F" + ResultPrecision + "}",measureValue);

                // Both values are read back from the formatted cell text, so the difference uses
                // rounded values; column 2 must already hold this row's maximum-scope reading.
                string str2 = (string)row.Cells[3].Value;
                float measureValue2 = Convert.ToSingle(str2);

                string str1 = (string)row.Cells[2].Value;
                float measureValue1 = Convert.ToSingle(str1);

                float diffValue = measureValue1 - measureValue2;

                // The first interval's difference, read back from the channel's first row, is the
                // baseline that later intervals are measured against.
                if (m_intervalIndex != 0)
                {
                    // Example: a first-interval difference of 1000 and a current one of 1001 give
                    // an error of 0.1 percent; a zero baseline gives an infinite or undefined
                    // error, which fails the check below.
                    DataGridViewRow baseRow = DataGrid.Rows[m_completedChnCount * m_StabilityIntervals.Count];
                    float firstBatchDiff = Convert.ToSingle((string)baseRow.Cells[2].Value) - Convert.ToSingle((string)baseRow.Cells[3].Value);
                    float errorValue = (diffValue - firstBatchDiff) / firstBatchDiff * 100;
                    row.Cells[4].Value = string.Format("{0:F"+ErrorPrecision+"}",errorValue);

                    float dPrecision = 0;
                    // The allowed error is 0.0002, 0.0005 or 0.001, depending on whether Precision
                    // is at most 0.001, at most 0.002, or larger.
                    if (Precision <= 0.001f)
                        dPrecision = 0.0002f;
                    else if (Precision <= 0.002f)
                        dPrecision = 0.0005f;
                    else
                        dPrecision = 0.001f;

                    if (Math.Abs(errorValue) <= dPrecision)
                    {
                        row.Cells[5].Value = MultiLanguage.GetText(35311);
                        row.Cells[5].Style.ForeColor = System.Drawing.Color.Black;
                    }
                    else
                    {
                        row.Cells[5].Value = MultiLanguage.GetText(35312);
                        row.Cells[5].Style.ForeColor = System.Drawing.Color.Red;
                    }
                }
            }

            m_completedChnCount++;

            if (m_completedChnCount == this.SelectedChannel.Count)
            {
                m_switchStandard = true;
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public override void Reset()
        {
            // Index -1 and a null status make the next signal start a fresh run.
            base.Reset();
            m_intervalIndex = -1;
            m_completedChnCount = 0;
            m_switchStandard = true;
            m_stabilityStatus = null;
        }

        /// <summary>
        /// 清空表格
        /// </summary>
        public override void ClearGrid()
        {
            foreach (DataGridViewRow row in DataGrid.Rows)
            {
                for (int nColindex = 0; nColindex < DataGrid.Columns.Count; nColindex++)
                {
                    if (nColindex == 0)
                        continue;
                    row.Cells[nColindex].Value = string.Empty;
                }
            }
        }

        private int m_intervalIndex = -1;
        private bool m_switchStandard = true;

        private DateTime m_StartTime = DateTime.Now;
        /// <summary>
        /// Write-only; it must hold at least one value before the first signal, because the first
        /// interval is read by index.
        /// </summary>
        private List<int> m_StabilityIntervals = new List<int>();
        /// <summary>
        /// 稳定性时间间隔值（分钟）
        /// </summary>
        public List<int> StabilityIntervals
        {
            set
            {
                m_StabilityIntervals = value;
            }
        }
        private int m_maxScope;

        public int MaxScope
        {
            set { m_maxScope = value; }
        }

        /// <summary>
        /// 已完成测量的通道个数
        /// </summary>
        private int m_completedChnCount;
        /// <summary>
        /// 施加的标准应变值
        /// </summary>
        private int m_currentStandard;

        private StabilityStatus m_stabilityStatus;
    }
}
