/*
 * Drives a strain-value calibration one channel at a time. For each template range (m_scopeIndex)
 * and each selected channel (m_currentChnIndex), a StrainValueDecmarcateStatus steps through the
 * range's standard values. OnSignalDataChanged acts as the state machine on every data event: it
 * advances range and channel, switches the strain source to the next standard, and on zero rows
 * balances and zeroes the channel. SaveMeasureValue then averages samples until AverageBatch is
 * reached, fills the grid, and sets m_switchStandard so the next event moves to the next standard.
 * When all ranges are done, the whole pass repeats until LoopCount passes complete.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Drawing;
using CommonInterface;
using Algorithm;
using Channel;
using ObdeVio;

namespace DORVAREN.Demarcate.StrainValue
{
    internal class StrainValueEventSingleHandler : AStrainValueEventHandler
    {
        /// <summary>
        /// Set after each stored average; in manual mode the next matching event pauses the run and
        /// clears it.
        /// </summary>
        private Boolean m_NeedPause = false;
        /// <summary>
        /// Counts finished passes over all ranges and is compared with ExtendTemplate.LoopCount.
        /// </summary>
        private Int32 _completedBatch;

        protected override void Resume()
        {

        }

        /// <summary>
        /// 启动采集
        /// </summary>
        public override void Continus()
        {
            if (CurrentDemarcateItem.Mode != DemarcateMode.Manual)
            {
                MeasureRange<StrainRangeValue, Int32> measure = this.Template[m_scopeIndex];//得到当前量程信息
                m_decmarcateStatus = new StrainValueDecmarcateStatus(measure, this.ExtendTemplate.AllowReverse);
                m_switchStandard = true;
                //清除显示
                Channel_Key key = SelectedChannel[m_currentChnIndex];
                Int32 nMachineId = key.m_nMachineID;
                Int32 nChannelId = key.m_nMacChnID;
                ClearGrid(nMachineId, nChannelId, measure.Scope.ScopeVal);
            }
            base.Continus();
        }

        /// <summary>
        /// 当预处理信号发生变化时进行的操作
        /// </summary>
        /// <param name="sender">事件触发器</param>
        /// <param name="e">事件参数</param>
        public override void OnSignalDataChanged(Object sender, DataChangedEventArgs e)
        {
            //首先检查数据是否定标所需要的
            if (!IsLegalSignal(e.datachangesignal))
            {
                // Events from signals this calibration does not use only reset the buffer.
                this.ResetSignalDataBuffer();
                return;
            }
            base.ResetSignalBuffer(e.datachangesignal);
            //检查是否定标完成
            if (m_scopeIndex >= Template.Count)
            {
                if (m_decmarcateStatus != null)
                {
                    if (m_decmarcateStatus.Completed)
                    {
                        // For example, with LoopCount 3 the first pass makes the count 1. The code
                        // waits 2 s, backs up results as batch 1, clears the grid and nulls the
                        // status, so the code below restarts at range 0, channel 0. After the
                        // third pass Demarcated is raised, the handler is reset and the count
                        // returns to 0.
                        _completedBatch++;
                        if (_completedBatch < this.ExtendTemplate.LoopCount)
                        {//如果定标遍数没有完成
                            Thread.Sleep(2000);
                            this.BackupDecmarcateResult(_completedBatch);
                            ClearGrid();
                            m_currentChnIndex = 0;
                            m_decmarcateStatus = null;
                        }
                        else
                        {//定标遍数完成
                            OnDemarcated(EventArgs.Empty);
                            this.Reset();
                            _completedBatch = 0;
                            return;
                        }
                    }
                }
            }
            //进行数据处理
            Boolean isChannelChanged = false;
            // A null status means a fresh start, so both indices go to 0 and the range setup below
            // runs.
            if (m_decmarcateStatus == null)
            {//意味着是初次开始定标
                m_currentChnIndex = 0;
                m_scopeIndex = 0;
                isChannelChanged = true;
                m_NeedPause = false;
            }
            else if ((m_currentChnIndex >= SelectedChannel.Count - 1) && m_decmarcateStatus.Completed && m_switchStandard)
            {//同一组里面所有的通道都已经定标完毕，切换到下一组，同时进行状态清零
                isChannelChanged = true;
                m_scopeIndex++;
                m_currentChnIndex = 0;
            }
            if (m_scopeIndex >= Template.Count || m_scopeIndex < 0)
            {
                return;
            }
            // Only events from the channel currently being calibrated continue past this point.
            if (SelectedChannel[m_currentChnIndex].m_nMachineID != e.datachangesignal.GetMachineID()
                || SelectedChannel[m_currentChnIndex].m_nMacChnID != e.datachangesignal.GetMacChnID())
            {
                return;
            }
            // Starting a range builds its status and sets the channel measure range. For full
            // bridges the scope is divided by 4; for example, 2000 becomes 500.
            if (isChannelChanged && m_switchStandard)
            {//切换到下一组
                MeasureRange<StrainRangeValue, Int32> measure = this.Template[m_scopeIndex];
                m_decmarcateStatus = new StrainValueDecmarcateStatus(measure, this.ExtendTemplate.AllowReverse);
                m_currentChnIndex = 0;
                Int32 scope = m_decmarcateStatus.Scope;

                if ((StrainSourceBridgeType == StrainSourceBridgeType.NegativeFull) ||
                    (StrainSourceBridgeType == StrainSourceBridgeType.PositiveFull))
                {
                    scope = m_decmarcateStatus.Scope / 4;
                }

                SwitchChannelMeasureScope(scope);
            }
            if (m_decmarcateStatus == null)
            {
                return;
            }
            // The current channel finished this range, so the code moves to the next channel with
            // a new status for the same range. The last-channel case was already turned into a
            // range change above.
            if (m_decmarcateStatus.Completed && m_switchStandard)
            {//组内通道已经全部手定完成,切换到下一个通道
                m_currentChnIndex++;//切换到当前组下一个通道
                MeasureRange<StrainRangeValue, Int32> measure = this.Template[m_scopeIndex];//得到当前量程信息
                m_decmarcateStatus = new StrainValueDecmarcateStatus(measure, this.ExtendTemplate.AllowReverse);
                m_switchStandard = true;
                Trace.WriteLine("切换到下一个量程，需要切换标准值1");
            }
            // Rechecked because the channel index may just have advanced.
            if (SelectedChannel[m_currentChnIndex].m_nMachineID != e.datachangesignal.GetMachineID()
                || SelectedChannel[m_currentChnIndex].m_nMacChnID != e.datachangesignal.GetMacChnID())
            {
                return;
            }
            // In manual mode the run pauses after every stored reading and waits to be resumed.
            if (m_NeedPause && this.CurrentDemarcateItem.Mode == DemarcateMode.Manual)
            {
                this.Pause();
                OnDemarcatePaused();
                m_NeedPause = false;
                return;
            }
            //调整标准值
            if (m_switchStandard)
            {
                DemarcatingStandardValue = m_decmarcateStatus.ReadStandard();
                Int32 machineId = e.datachangesignal.GetMachineID();
                Int32 channelId = e.datachangesignal.GetMacChnID();

                IsNegative = m_decmarcateStatus.IsNegative;

                MarkDecmarcating(machineId, channelId);
                SwitchStrainSourceValue(machineId, channelId, Math.Abs(DemarcatingStandardValue));

                // When reverse is not allowed, a zero standard triggers balancing only if
                // CurrentStandardIndex is 0; later zeros skip it.
                bool isZeroRow = (DemarcatingStandardValue == 0);
                if (!ExtendTemplate.AllowReverse)
                {
                    if (isZeroRow)
                    {
                        isZeroRow = m_decmarcateStatus.CurrentStandardIndex == 0;
                    }
                }

                if (isZeroRow && (m_currentChnIndex < SelectedChannel.Count && m_currentChnIndex >= 0))
                {//如果当前是零，进行单通道平衡操作
                    // Sampling stops around the balance. A tip is shown while single-channel
                    // balance runs, followed by a 500 ms wait and then zero clearing, before
                    // sampling restarts.
                    StopSample();
                    //必须有足够的时间让前置放大器改变输出。一般来讲，9通道前置放大器需要300ms-500ms的时间，而12通道，则需要700-1000ms的时间
                    Thread.Sleep(1000);
                    if (m_currentChnIndex < 0)
                    {
                        return;
                    }
                    Channel_Key balanceKey = SelectedChannel[m_currentChnIndex];

                    DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35321), false);//正在清零
                    DateTime dt1 = DateTime.Now;
                    DemarcateEnv.Instance.HardWare.SingleBalanceOperate(balanceKey);
                    TimeSpan tt = DateTime.Now - dt1;
                    Trace.WriteLine("单通道平衡时间(ms)：" + tt.TotalMilliseconds.ToString());
                    Thread.Sleep(500);
                    DemarcateEnv.Instance.HardWare.SingleClearZero(balanceKey);
                    DemarcateEnv.Instance.SysMainController.HideTip();

                    StartSample();
                }
                // Samples buffered before the switch are discarded, so the average uses only data
                // taken at the new standard.
                e.datachangesignal.GetDataBuffer().Reset();
                m_switchStandard = false;
                Debug.WriteLine(">>标准值切换" + DemarcatingStandardValue.ToString());
            }

            SaveMeasureValue(e);
        }

        /// <summary>
        /// Accumulates samples for the current channel per signal serial number. Once AverageBatch
        /// samples are collected, the buffer is removed and the average is taken. Full-bridge
        /// averages are multiplied by 4 unless the default machine ID is 70. The result is written
        /// to the grid, and both the pause flag and the standard switch flag are set.
        /// </summary>
        private void SaveMeasureValue(DataChangedEventArgs e)
        {
            if (m_currentChnIndex < 0 || m_currentChnIndex >= SelectedChannel.Count)
            {
                return;
            }
            Channel_Key key = SelectedChannel[m_currentChnIndex];
            if (key.m_nMachineID != e.datachangesignal.GetMachineID() ||
                key.m_nMacChnID != e.datachangesignal.GetMacChnID())
            {
                return;
            }
            PrepairDataBuffer(e.datachangesignal);
            AnalyzeDataBuffer(e.datachangesignal);
            String serialNumber = e.datachangesignal.GetSerialNumber();
            if (!m_DataBuffer.ContainsKey(serialNumber))
            {
                return;
            }
            MeasureValueBuffer mvb = m_DataBuffer[serialNumber];
            if (mvb.MeasureCount >= CurrentDemarcateItem.AverageBatch)
            {//读取完指定个数数据
                m_DataBuffer.Remove(serialNumber);
                Int32 nMachineId, nTargetId;
                DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nMachineId, out nTargetId);
                Single avgValue = mvb.AverageValue;
                if ((StrainSourceBridgeType == StrainSourceBridgeType.PositiveFull) ||
                    (StrainSourceBridgeType == StrainSourceBridgeType.NegativeFull))
                {
                    if (nMachineId != 70)
                    {
                        avgValue *= 4;
                    }
                }
                m_NeedPause = true;
                Double avgVir = CalVir(mvb);
                FillGrid(e, avgValue, avgVir);
                Trace.WriteLine("读取到符合要求的数据，需要切换标准值，当前标准值：" + DemarcatingStandardValue.ToString());
                m_switchStandard = true;//需要切换标准值
            }
        }

        /// <summary>
        /// Highlights the current standard's row and marks every other row, or any row without a
        /// channel key, as done. Nothing is marked for a zero standard when zero standards are
        /// hidden.
        /// </summary>
        protected override void MarkDecmarcating(Int32 machineId, Int32 channelId)
        {
            if (!CurrentDemarcateItem.ShowZeroStandard && DemarcatingStandardValue == 0)
            {//设置不显示零信号，且标准值为0
                return;
            }
            Int32 rowIndx = ReadCurrentStandardRowIndex(machineId, channelId);
            for (Int32 rowIndex = 0; rowIndex < DataGrid.Rows.Count; rowIndex++)
            {
                Channel_Key key = DataGrid.Rows[rowIndex].Tag as Channel_Key;
                if (key == null)
                {
                    MarkDecmarcated(rowIndex);
                    continue;
                }
                if (rowIndex != rowIndx)
                {
                    MarkDecmarcated(rowIndex);
                    continue;
                }
                // Five cells are coloured, starting at column 2 for positive standards or column 7
                // for negative ones; for example, a negative standard colours columns 7 to 11, cut
                // off at the column count. A row that is off-screen is scrolled into view through
                // the grid's Invoke.
                Int32 firstColumnIndex = m_decmarcateStatus.IsNegative ? 7 : 2;//零点列的列号
                Boolean walkAround = m_decmarcateStatus.IsNegative;//单元格是否需要翻转着色
                Int32 to = firstColumnIndex + 5;
                for (Int32 columnIndex = firstColumnIndex; columnIndex < to; columnIndex++)
                {
                    if (columnIndex >= DataGrid.Columns.Count)
                    {
                        break;
                    }
                    DataGrid.Rows[rowIndex].Cells[columnIndex].Style.BackColor = Color.Yellow;//设置手标行颜色

                    if (!DataGrid.Rows[rowIndex].Displayed)
                    {
                        Object[] args = { DataGrid.Rows[rowIndex].Index };
                        DataGrid.Invoke(new SetRowIndexHandler(this.SetGridRowIndex), args);
                    }
                }
            }
        }

        /// <summary>
        /// The indices start at -1, meaning not started, and the switch flag starts true so the
        /// first matching event loads a standard.
        /// </summary>
        private Boolean m_switchStandard = true;
        private Int32 m_scopeIndex = -1;
        private Int32 m_currentChnIndex = -1;

        /// <summary>
        /// Returns the state machine to its not-started values, so the next data event begins again
        /// at range 0, channel 0.
        /// </summary>
        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            m_decmarcateStatus = null;
            m_scopeIndex = -1;
            m_currentChnIndex = -1;
            m_switchStandard = true;

            Trace.WriteLine("清空数据缓存，需要切换标准值");
        }
    }
}
