/*
 * Runs a zero drift calibration for strain channels as a series of timed readings driven by
 * incoming signal data. Each OnSignalDataChanged call advances a small state machine. It warms up,
 * then balances and zeroes all channels once. After that, for each interval read from a
 * StrainZeroExcursionStatus, it waits until that much time has passed since the balance and
 * collects an averaged reading for each selected channel. SaveMeasureValue hands each finished
 * average to FillGrid, which writes it to the channel's row for that interval and computes drift
 * against the channel's reference value. Time units are minutes or seconds according to
 * DemarcateEnv.ZeroDecmarcateMinute.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Algorithm;
using Channel;
using ObdeVio;
namespace DORVAREN.Demarcate.StrainZero
{
    /// <summary>
    /// 纯粹应变信号都只有应变这一种输出，因此将这类标定统称为应变零点漂移标定。
    /// </summary>
    internal sealed class StrainZeroEventHandler : AStrainDemarcateEventHandler
    {
        /// <summary>
        /// Number of decimals in the F format for every value FillGrid writes; for example, 2 turns
        /// 1.5 into "1.50".
        /// </summary>
        private int _precision;
        /// <summary>
        /// 用户指定的标定精度结果
        /// </summary>
        public int ResultPrecision
        {
            get
            {
                return _precision;
            }
            set
            {
                _precision = value;
            }
        }
        /// <summary>
        /// 指定测量之前的预热时间，并非每个标定项的预加载时间。
        /// 该时间是所有应变信号标定类型共有的。
        /// </summary>
        private int _warmupMinutes;
        /// <summary>
        /// Write-only; read as minutes when DemarcateEnv.ZeroDecmarcateMinute is true and as
        /// seconds otherwise.
        /// </summary>
        public int WarmupMinutes
        {
            set { _warmupMinutes = value; }
        }


        ProcessData processdata = new ProcessData();
        /// <summary>
        /// Hides the warm-up or balancing tip before the base class stops.
        /// </summary>
        public override void Stop()
        {
            DemarcateEnv.Instance.SysMainController.HideTip();
            base.Stop();
        }

        /// <summary>
        /// Created on the first accepted signal after Reset; null means the cycle has not started
        /// yet.
        /// </summary>
        private StrainZeroExcursionStatus m_decmarcateStatus;

        /// <summary>
        /// Current interval length, counted from the balance time, not from the previous interval.
        /// </summary>
        private int m_currentInterval;
        /// <summary>
        /// Set once the one-time balance and zero clear has run for this cycle.
        /// </summary>
        private bool m_isDoBalance;
        /// <summary>
        /// Number of channels whose reading for the current interval has already been written to
        /// the grid.
        /// </summary>
        private int m_completedChnCount;
        private bool m_switchStandard;//标记控制应该奖标定时间调整到哪一（当前标定时间是否已全部完成）
        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            if (!IsLegalSignal(e.datachangesignal))
                return;
            if (m_decmarcateStatus!=null)
            {
                //当前标定时间已结束，并且要进行本轮次数据保存
                if (m_decmarcateStatus.Completed && m_switchStandard && m_completedChnCount >= this.SelectedChannel.Count)
                {
                    // The cycle ends here, on the next signal after the last fill, not inside
                    // FillGrid.
                    OnDemarcated(EventArgs.Empty);
                    Reset();
                    return;
                }
            }
            if (m_decmarcateStatus == null)
            {
                // The first signal of a cycle starts the warm-up clock and requests the first
                // interval.
                m_StartTime = DateTime.Now;
                m_switchStandard = true;
                m_decmarcateStatus = new StrainZeroExcursionStatus(m_ExcursionIntervals);
            }

            base.ResetSignalBuffer(e.datachangesignal);

            if (!m_isDoBalance)
            {
                //数据采集是否已经稳定，如果没有稳定，那么要等待......>>>
                TimeSpan curSpan = DateTime.Now - m_StartTime;
                // During warm-up, each signal shows the remaining time as a tip and returns; for
                // example, warm-up 5 with 3.2 elapsed shows 1.8.
                if (DemarcateEnv.ZeroDecmarcateMinute)
                {
                    if (curSpan.TotalMinutes < _warmupMinutes)
                    {
                        double leftMinutes = _warmupMinutes - curSpan.TotalMinutes;
                        string strPrompt = string.Format(MultiLanguage.GetText(35601) + "{0:F1}" + MultiLanguage.GetText(35602), leftMinutes);
                        DemarcateEnv.Instance.SysMainController.ShowTip(strPrompt, false);
                        return;
                    }
                }
                else
                {
                    //以秒为单位进行计算
                    if (curSpan.TotalSeconds < _warmupMinutes)
                    {
                        double leftSeconds = _warmupMinutes - curSpan.TotalSeconds;
                        string strPrompt = string.Format(MultiLanguage.GetText(35601) + "{0:F1}" + MultiLanguage.GetText(35603), leftSeconds);
                        DemarcateEnv.Instance.SysMainController.ShowTip(strPrompt, false);
                        return;
                    }
                }


                // Sampling is stopped while all channels are balanced and zeroed, then restarted;
                // the clock restarts at 427, so every interval is counted from the balance.
                StopSample();
                DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35321), false);
                DemarcateEnv.Instance.HardWare.AllChnBalance();
                DemarcateEnv.Instance.HardWare.AllChnClearZero(false);
                DemarcateEnv.Instance.SysMainController.HideTip();
                //结束数据采集，必须在一定的时间之间进行一些采集器数据采样才可能得到所需要的结果
                StartSample();
                m_isDoBalance = true;
                m_StartTime = DateTime.Now;
            }
            if (m_switchStandard)
            {
                // Takes the next interval and clears the count and the base data buffer, so
                // readings from the previous interval are not averaged into this one.
                m_currentInterval = m_decmarcateStatus.Read();
                m_switchStandard = false;//重置状态
                m_completedChnCount = 0;//一个标记的所有信号通道全部完成测量的时候，应该被重新设置为true用于下一轮标记
                base.ResetSignalDataBuffer();
            }
            // Signals are ignored until the interval has elapsed since the balance; intervals 0,
            // 30 and 60 give readings right after balancing, then 30 and 60 units later.
            TimeSpan span = DateTime.Now - m_StartTime;
            if (DemarcateEnv.ZeroDecmarcateMinute)
            {
                // 按照当前标定时间间隔 一段时间必须保持>>>>>
                if (span.TotalMinutes < m_currentInterval)
                    return;
            }
            else
            {
                if (span.TotalSeconds < m_currentInterval)
                    return;
            }
            //应该对数据信号进行实时分析，获得实时测量的数据

            SaveMeasureValue(e);
        }
        /// <summary>
        /// 重置内部状态以开始下一轮测量周期.
        /// </summary>
        public override void Reset()
        {
            // Returns to the pre-start state, so the next signal warms up, balances and starts
            // again from the first interval.
            base.Reset();
            m_decmarcateStatus = null;
            m_switchStandard = true;
            m_completedChnCount = 0;
            m_isDoBalance = false;
        }
        /// <summary>
        /// 分析当前通道的数据。
        /// 本方法主要是将当前一轮次采集到的各个通道数据进行分析，如果合条件则保存到对应的
        /// 测量Grid中。
        /// 测量数据保存的时机： 
        /// 1、当前指定的通道数据经过指定次数的累积采样结果（例如，采样50次进行平均）。
        /// 2、符合当前活动的标定轮次切换条件。（时间间隔发生切换）
        /// 经过这两个条件触发之后进行保存，否则不予保存。
        /// </summary>
        private void SaveMeasureValue(DataChangedEventArgs e)
        {
            base.PrepairDataBuffer(e.datachangesignal);

            //应该对数据信号进行实时分析，获得实时测量的数据
            AnalyzeDataBuffer(e.datachangesignal);
            string sn = e.datachangesignal.GetSerialNumber();
            if (!base.m_DataBuffer.ContainsKey(sn))
                return;
            MeasureValueBuffer buff = m_DataBuffer[sn];
            // The average is used only once the channel's buffer holds AverageBatch readings; the
            // entry is then removed so a later interval starts a fresh batch.
            if (buff.MeasureCount >= CurrentDemarcateItem.AverageBatch)
            {
                //排除该量，防止被重用
                base.m_DataBuffer.Remove(sn);
                float v = buff.AverageValue;
                // For Auto and NegativeFull bridge types the average is multiplied by 4, so 12.5
                // becomes 50.
                if (StrainSourceBridgeType == StrainSourceBridgeType.Auto || StrainSourceBridgeType == StrainSourceBridgeType.NegativeFull)
                    v *= 4;
                //将数据填充界面列表中
                FillGrid(e, v);
            }
        }
        /// <summary>
        /// 关联填充当前通道的测量数据结果到Grid中去.
        /// 测量数据是按照信号动态填充的，每接受到一个测量信号就填充一次。
        /// 并且多通道的结果填充在测量的过程中是动态的顺序。
        /// 逻辑：
        /// 判断填充列是哪一个列：根据传入的信号和标定项值确定行数据之后，
        /// 进而确定列值。
        /// </summary>
        /// <param name="e">信号数据变化参数.</param>
        /// <param name="measureValue">测量值</param>
        private void FillGrid(DataChangedEventArgs e, float measureValue)
        {
            // Duplicate values in ExcursionIntervals resolve to the first matching index, so they
            // share one row.
            int index = m_ExcursionIntervals.IndexOf(m_currentInterval);
            if (index < 0)
                return;
            // Rows are grouped per channel, one per interval, and the block is picked by
            // completion order; with 3 intervals, the second channel to finish at index 2 lands in
            // row 1*3+2 = 5.
            int row = m_completedChnCount * m_ExcursionIntervals.Count + index;
            if (row < 0 || row > DataGrid.Rows.Count - 1)
                return;
            DataGridViewRow lineRow = DataGrid.Rows[row];
            // 首先要判断一下当前的信号对象是否和行数据是一致的............
            Channel_Key ck = lineRow.Tag as Channel_Key;
            // A reading whose channel does not match the row's Channel_Key is dropped without
            // advancing m_completedChnCount, and its buffer entry has already been removed.
            if (ck.m_nMachineID != e.datachangesignal.GetMachineID()
                || ck.m_nMacChnID != e.datachangesignal.GetMacChnID())
                return;

            // Column 1 gets the time, 3 the current value, 2 the reference value, 4 the drift and
            // 5 the pass mark.
            lineRow.Cells[1].Value = DateTime.Now.ToString("HH:mm:ss");
            //最终结果必须经过精度调整,避免对显示的影响........
            lineRow.Cells[3].Value = string.Format("{0:F" + ResultPrecision + "}", measureValue);
            Signal signal = e.datachangesignal;
            // The reference is read from the channel's first row; when that cell is still empty,
            // as on the first interval, the current value becomes the reference.
            float? signalMeasure = GetSigalMeasure(signal);
            if (signalMeasure == null)
                lineRow.Cells[2].Value = string.Format("{0:F" + ResultPrecision + "}", measureValue);
            else
            {
                lineRow.Cells[2].Value = string.Format("{0:F" + ResultPrecision + "}", signalMeasure);
            }
            // Drift is computed from the formatted strings, so both sides are already rounded to
            // ResultPrecision; with 2 decimals, 10.00 and 10.35 give 0.35, which passes when
            // Precision is at least 0.35.
            if (index != 0)
            {
                string strLeft = (string)lineRow.Cells[2].Value;
                float fLeft = Convert.ToSingle(strLeft);
                string strRight = (string)lineRow.Cells[3].Value;
                float fRight = Convert.ToSingle(strRight);
                float result = fRight - fLeft;
                lineRow.Cells[4].Value = string.Format("{0:F" + ResultPrecision + "}", result);
                bool isPassed = Math.Abs(result) <= Precision;
                if (isPassed)
                {
                    lineRow.Cells[5].Value = MultiLanguage.GetText(35311);
                    lineRow.Cells[5].Style.ForeColor = System.Drawing.Color.Black;
                }
                else
                {
                    lineRow.Cells[5].Value = MultiLanguage.GetText(35312);
                    lineRow.Cells[5].Style.ForeColor = System.Drawing.Color.Red;
                }
            }
            // After the last selected channel reports, m_switchStandard makes the next signal move
            // to the next interval or finish the cycle.
            m_completedChnCount++;
            if (m_completedChnCount >= base.SelectedChannel.Count)
                m_switchStandard = true;

        }
        /// <summary>
        /// Returns column 2 of the first row whose column 0 equals the signal name, or null when no
        /// row matches or the cell is empty or not a string.
        /// </summary>
        private float? GetSigalMeasure(Signal signal)
        {
            foreach (DataGridViewRow row in this.DataGrid.Rows)
            {
                if (Convert.ToString(row.Cells[0].Value) == signal.GetName())
                {
                    string text = row.Cells[2].Value as string;
                    if (text == null)
                        return null;

                    if (text.Trim().Length < 1)
                        return null;

                    return Convert.ToSingle(text);
                }
            }
            return null;
        }
        /// <summary>
        /// 重置测量结果Grid的数据
        /// </summary>
        public override void ClearGrid()
        {
            //清空测量结果Grid所包含的数据,但是应该保留第一列....
            foreach (DataGridViewRow row in this.DataGrid.Rows)
            {
                // Column 0 keeps the channel names that GetSigalMeasure matches on, and emptying
                // column 2 makes it return null for the next run.
                for (int index = 0; index < this.DataGrid.Columns.Count; index++)
                {
                    if (index != 0)
                        row.Cells[index].Value = string.Empty;
                }
            }
        }
        private DateTime m_StartTime = DateTime.Now;
        private List<int> m_ExcursionIntervals = new List<int>();
        /// <summary>
        /// Replaces the list, whose values use the same unit as the warm-up; a new cycle passes it
        /// to StrainZeroExcursionStatus, and FillGrid uses the positions of its values to pick
        /// rows.
        /// </summary>
        public List<int> ExcursionIntervals
        {
            set { m_ExcursionIntervals = value; }
        }
    }
}
