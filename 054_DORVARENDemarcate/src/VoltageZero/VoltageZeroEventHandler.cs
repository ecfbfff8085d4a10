/*
 * Drives a voltage zero-drift measurement. Incoming signals first wait out a warm-up. All channels
 * are then balanced and zeroed, and the clock restarts. After that, an averaged reading is taken
 * from each selected channel at every interval offset in _mExcursionIntervals, counted from that
 * restart. VoltageZeroExcursionStatus hands out the intervals in turn. Each averaged reading goes
 * into the row for its channel and interval, and its drift from the channel's first reading is
 * judged against Precision. Times are in minutes when DemarcateEnv.ZeroDecmarcateMinute is set,
 * otherwise in seconds. Once the status reports completion and all channels are filled, the next
 * signal raises Demarcated and resets for a new run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using ObdeVio;
using System.Windows.Forms;
using System.Drawing;

namespace DORVAREN.Demarcate.VoltageZero
{
    sealed class VoltageZeroEventHandler : ASingleVoltageDemarcateEventHandler
    {
        /// <summary>
        /// Number of decimals for every value written to the grid; 0 gives whole numbers.
        /// </summary>
        private int _precision;

        /// <summary>
        /// Warm-up length, read as minutes or as seconds depending on
        /// DemarcateEnv.ZeroDecmarcateMinute.
        /// </summary>
        private int _warmupMinutes;

        #region Private Fields

        /// <summary>
        /// Set on the first signal and again after balancing; interval offsets are measured from
        /// the latter, not from the previous reading.
        /// </summary>
        DateTime _mStartTime = DateTime.Now;

        /// <summary>
        /// Interval offsets for one run; its count also fixes how many grid rows each channel
        /// occupies.
        /// </summary>
        List<int> _mExcursionIntervals = new List<int>();
        /// <summary>
        /// Null until the first signal of a run; supplies the next interval and reports completion.
        /// </summary>
        VoltageZeroExcursionStatus _mDecmarcateStatus;
        /// <summary>
        /// Offset currently being waited for.
        /// </summary>
        int _mCurrentInterval;
         
        /// <summary>
        /// Set once warm-up and balancing are done, so they happen once per run.
        /// </summary>
        bool _mIsDoBalance;
        /// <summary>
        /// Channels filled for the current interval; also serves as the channel's block index when
        /// locating its grid row.
        /// </summary>
        int _mCompletedChnCount;
        /// <summary>
        /// True when the next interval must be read from the status.
        /// </summary>
        bool _mSwitchStandard;

        #endregion

        #region Properties

        public int ResultPrecision
        {
            get { return _precision; }
            set { _precision = value; }
        }

        /// <summary>
        /// Write-only; set from the template before a run.
        /// </summary>
        public int WarmupMinutes
        {
            set { _warmupMinutes = value; }
        }

        #endregion

        #region Member Methods

        /// <summary>
        /// Hides any warm-up or balancing tip still on screen before the base handler stops.
        /// </summary>
        public override void Stop()
        {
            DemarcateEnv.Instance.SysMainController.HideTip();
            base.Stop();
        }

        public override void OnSignalDataChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
            // A signal the base does not accept clears the data buffer before returning.
            if (!IsLegalSignal(e.datachangesignal))
            {
                ResetSignalDataBuffer();
                return;
            }
            // Completion is detected on the signal after the last reading: the status must be
            // exhausted, a switch pending and every selected channel filled.
            if ((_mDecmarcateStatus != null && _mDecmarcateStatus.Completed && _mSwitchStandard) && _mCompletedChnCount >= SelectedChannel.Count)
            {
                OnDemarcated(EventArgs.Empty);
                Reset();
                return;
            }
            //第一次或还未切换标准
            if (_mDecmarcateStatus == null)
            {
                _mStartTime = DateTime.Now;
                _mSwitchStandard = true;
                _mDecmarcateStatus = new VoltageZeroExcursionStatus(_mExcursionIntervals);
            }
            ResetSignalBuffer(e.datachangesignal);
            if (!_mIsDoBalance)
            {
                // Example: with a 10-minute warm-up and 3.5 minutes elapsed, the tip shows 6.5
                // remaining and nothing is measured.
                TimeSpan ts = DateTime.Now - _mStartTime;

                if (DemarcateEnv.ZeroDecmarcateMinute)
                {
                    if (ts.TotalMinutes < _warmupMinutes)
                    {
                        double leftMinutes = _warmupMinutes - ts.TotalMinutes;
                        string tips = string.Format("正在预热，还需要{0:F1}分钟", leftMinutes);
                        DemarcateEnv.Instance.SysMainController.ShowTip(tips, false);
                        return;
                    }
                }
                else
                {
                    if (ts.TotalSeconds < _warmupMinutes)
                    {
                        double leftMinutes = _warmupMinutes - ts.TotalSeconds;
                        string tips = string.Format("正在预热，还需要{0:F1}秒", leftMinutes);
                        DemarcateEnv.Instance.SysMainController.ShowTip(tips, false);
                        return;
                    }
                }
                //暂停采集
                StopSample();
                // Sampling is paused while all channels are balanced and zeroed, then resumed.
                DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35321), false);
                DemarcateEnv.Instance.HardWare.AllChnBalance();
                DemarcateEnv.Instance.HardWare.AllChnClearZero(false);           
                DemarcateEnv.Instance.SysMainController.HideTip();
                StartSample();
                _mIsDoBalance = true;
                // Restarting the clock makes every interval an offset from the balance; intervals
                // 0, 15, 30 give readings at 0, 15 and 30 units after it.
                _mStartTime = DateTime.Now;
            }
            if (_mSwitchStandard)
            {
                //切换标准
                _mCurrentInterval = _mDecmarcateStatus.Read();
                _mSwitchStandard = false;
                // The channel counter and averaging buffers restart for each new interval.
                _mCompletedChnCount = 0;
                ResetSignalDataBuffer();
            }
            TimeSpan spanSpan = (DateTime.Now - _mStartTime);
            // Elapsed time is compared with the current offset in the same unit as the warm-up.
            if(DemarcateEnv.ZeroDecmarcateMinute)
            {
                // 未到测量时间
                if (spanSpan.TotalMinutes < _mCurrentInterval)
                {
                    return;
                }
            }
            else
            {
                // 未到测量时间
                if (spanSpan.TotalSeconds < _mCurrentInterval)
                {
                    return;
                }
            }
            // Readings keep accumulating on each later signal until the averaging batch is full.
            SaveMeasureValue(e);
        }

        public override void Reset()
        {
            // Clearing the status and the balance flag makes the next signal start a full new run,
            // including warm-up and balancing.
            base.Reset();
            _mDecmarcateStatus = null;
            _mSwitchStandard = true;
            _mCompletedChnCount = 0;
            _mIsDoBalance = false;
        }

        void SaveMeasureValue(Algorithm.DataChangedEventArgs e)
        {
            PrepairDataBuffer(e.datachangesignal);
            AnalyzeDataBuffer(e.datachangesignal);
            string sigID = e.datachangesignal.GetSerialNumber();
            if (m_DataBuffer.ContainsKey(sigID))
            {
                MeasureValueBuffer buffer = m_DataBuffer[sigID];
                // Buffers are keyed by the signal's serial number. Once AverageBatch readings are
                // collected, the entry is removed so the next interval averages fresh data, and
                // the mean goes to the grid.
                if (buffer.MeasureCount >= CurrentDemarcateItem.AverageBatch)
                {
                    m_DataBuffer.Remove(sigID);
                    float measureValue = buffer.AverageValue;

                    FillGrid(e, measureValue);
                }
            }          
        }

        void FillGrid(Algorithm.DataChangedEventArgs e,float measureValue)
        {
            // The offset's position in the list gives the row within the channel's block; an
            // offset not in the list is ignored.
            int curCell = _mExcursionIntervals.IndexOf(_mCurrentInterval);
            if (curCell < 0)
            {
                return; // 不相等跳过
            }
            // Rows are laid out channel by channel, one per interval. With 7 intervals, the second
            // channel (count 1) at the third interval (index 2) lands in row 9.
            int rowIndex = _mCompletedChnCount * _mExcursionIntervals.Count + curCell;
            if (rowIndex < 0 || rowIndex > DataGrid.Rows.Count - 1)
            {
                //错误的信号，跳过
                return;
            }
            DataGridViewRow row = DataGrid.Rows[rowIndex];
            Channel.Channel_Key key = row.Tag as Channel.Channel_Key;
            // A signal arriving out of the selected-channel order is rejected here because the
            // row's channel key does not match it.
            if (key.m_nMachineID != e.datachangesignal.GetMachineID() || key.m_nMacChnID != e.datachangesignal.GetMacChnID())
            {
                //错误的信号，跳过
                return;
            }
            row.Cells[1].Value = DateTime.Now.ToString("HH:mm:ss");
            row.Cells[3].Value = string.Format("{0:F" + ResultPrecision + "}", measureValue);
            Signal sig = e.datachangesignal;
            // The baseline is column 2 of the channel's first row. At the first interval that cell
            // is still empty, so the reading itself becomes the baseline.
            float? measureScope = GetSigalMeasure(sig);
            if (!measureScope.HasValue)
            {
                row.Cells[2].Value = string.Format("{0:F" + ResultPrecision + "}", measureValue);
            }
            else
            {
                row.Cells[2].Value = string.Format("{0:F" + ResultPrecision + "}", (float)measureScope);
            }
           
            if (curCell != 0) //第一次不计算误差
            {
                // Drift is computed from the formatted strings, so both values are already rounded
                // to ResultPrecision. Baseline 0.12 and reading 0.15 give 0.03, whose absolute
                // value is compared with Precision.
                string last = (string)row.Cells[2].Value;
                float lastValue = Convert.ToSingle(last);
                string current = (string)row.Cells[3].Value;
                float currentValue = Convert.ToSingle(current);
                float delta = currentValue - lastValue;
                row.Cells[4].Value = string.Format("{0:F" + ResultPrecision + "}", delta); // 计算变化量
                if (Math.Abs(delta) <= Precision)
                {
                    row.Cells[5].Value = MultiLanguage.GetText(35311);
                    row.Cells[5].Style.ForeColor = Color.Black;
                }
                else
                {
                    row.Cells[5].Value = MultiLanguage.GetText(35312);
                    row.Cells[5].Style.ForeColor = Color.Red;
                }
            }

            // Each filled channel advances the block index; after the last selected channel, a
            // switch to the next interval is requested.
            _mCompletedChnCount++;
            if (_mCompletedChnCount >= SelectedChannel.Count)
            {
                //所有通道都已完成测量,切换到下一个值
                _mSwitchStandard = true;
            }

        }

        float? GetSigalMeasure(Signal signal)
        {
            // Returns the measure cell of the first row whose name equals the signal's name, which
            // is the channel's first-interval row. Returns null when that cell is empty or no row
            // matches.
            foreach (DataGridViewRow row in DataGrid.Rows)
            {
                if (Convert.ToString(row.Cells[VoltageZeroHelper.COL_NAME].Value) != signal.GetName())
                {
                    continue;
                }
                string value = row.Cells[VoltageZeroHelper.COL_MEASURE].Value as string;
                if (value == null)
                {
                    return null;
                }
                if (value.Trim().Length < 1)
                {
                    return null;
                }
                return Convert.ToSingle(value);
            }
            return null;
        }

        public override void ClearGrid()
        {
            // Every cell except the channel-name column is emptied, which also clears the
            // baselines that GetSigalMeasure reads.
            foreach (DataGridViewRow row in DataGrid.Rows)
            {
                for (int i = 0; i < DataGrid.Columns.Count; i++)
                {
                    if (i == 0)
                    {
                        continue;
                    }
                    row.Cells[i].Value = string.Empty;
                }
            }
        }

        #endregion
        //测量零漂的时间间隔,整个列表放在一个模板里和记录的数据一起
        public List<int> ExcursionIntervals
        {
            // The list is passed to VoltageZeroExcursionStatus on the first signal of a run, so it
            // must be set before then.
            set { this._mExcursionIntervals = value; }
        }
    }
}
