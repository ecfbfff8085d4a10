/*
 * Drives the amplitude calibration one channel at a time. For each template range it builds a
 * VoltageValueStatus, switches the measure range and then walks SelectedChannel in order, using
 * m_completedChnCount as the index of the channel being measured. Events from other channels are
 * ignored by SwitchStandard and SaveMeasureValue. SwitchStandard sets the source only when the
 * standard or the channel changes. It balances and zeroes a channel once per zero standard, and
 * once per range in AC mode. After the last channel fills its grid value, the count goes back to 0
 * for the next standard, and a finished range moves to the next one. Passes repeat
 * ExtendTemplate.BatchCount times as in the batch handler, and manual mode pauses between
 * standards and ranges.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using DH;

namespace DORVAREN.Demarcate.VoltageValueError
{
    /// <summary>
    /// 幅值校准自动确定标定值数据改变处理
    /// </summary>
    internal sealed class VoltageValueEventSingleHandler : AVoltageValueEventHandler
    {
        /// <summary>
        /// True once the current channel has been balanced and zeroed for a zero standard; cleared
        /// when a non-zero standard is applied or the channel finishes.
        /// </summary>
        private bool m_isBalanceDone = false;

        /// <summary>
        /// Index of the current template range; -1 before the first range.
        /// </summary>
        private int m_scopeIndex = -1;
        /// <summary>
        /// Index into SelectedChannel of the channel being measured, and also the number of
        /// channels finished for the current standard.
        /// </summary>
        private int m_completedChnCount;
        /// <summary>
        /// Last standard, machine and channel applied by SwitchStandard. float.MinValue makes the
        /// first call always count as a change.
        /// </summary>
        private float _prevDemarcatingValue = float.MinValue;
        private int _prevMachineId = -1;
        private int _prevChannelId = -1;
        /// <summary>
        /// Channels already balanced in AC mode for the current range; cleared whenever a new range
        /// begins.
        /// </summary>
        private List<SwitchDemarcateValue> m_lstSwitchValue = new List<SwitchDemarcateValue>();

        public override void Reset()
        {
            // After a finished pass with a user-chosen grid cell, the handler clears buffers and
            // stops directly instead of calling base.Reset.
            if (CompletedBatchCount > 0 && GridHelper.IsUserSelected)
            {
                RemoveAllSignal();
                ClearDataPosition();
                ClearDataBuffer();

                m_status = DemarcateStatusEnum.Stopped;
            }
            else
            {
                base.Reset();
            }
        }

        Algorithm.ProcessData processdata = new Algorithm.ProcessData();

        public override void OnSignalDataChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
            if (Status == DemarcateStatusEnum.Stopped) return;
            if (IsLegalSignal(e.datachangesignal) == false)
            {
                ResetSignalDataBuffer();
                return;
            }
            ResetSignalBuffer(e.datachangesignal);

            int machineId = e.datachangesignal.GetMachineID();
            int channelId = e.datachangesignal.GetMacChnID();

            bool isBalanceWithSignal = CurrentDemarcateItem.UseAC &&
                (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Inside || SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Agilent);
            // A new range starts when no status exists yet, or when the status is completed and
            // every selected signal has reported.
            if (m_decmarcateStatus == null || m_decmarcateStatus.Completed && m_completedChnCount == m_selectedSignals.Count)
            {
                m_lstSwitchValue.Clear();
                // Reaching the last template entry ends a pass. Below BatchCount, the grid is
                // backed up and cleared and the run restarts from the first range; otherwise
                // OnDemarcated is raised and the handler resets.
                if (m_scopeIndex >= Template.Count - 1)
                {
                    CompletedBatchCount++;
                    if (CompletedBatchCount < ExtendTemplate.BatchCount)
                    {
                        System.Threading.Thread.Sleep(2000);
                        m_decmarcateStatus = new VoltageValueStatus(Template[0], ExtendTemplate.ReversedDemarcateEnabled, isBalanceWithSignal);
                        m_scopeIndex = -1;
                        GridHelper.IsUserSelected = false;
                        m_completedChnCount = 0;
                       
                        GridHelper.BackupDecmarcateResult(CompletedBatchCount);
                        GridHelper.ClearGrid();
                    }
                    else
                    {
                        OnDemarcated(EventArgs.Empty);
                        Reset();
                        return;
                    }
                }

                // Manual mode pauses before every range after the first. The range is still set
                // up, but the return below stops before the standard is applied.
                if (CurrentDemarcateItem.Mode == DemarcateMode.Manual && m_scopeIndex >= 0)
                {
                    Pause();
                    OnDemarcatePaused();
                }

                // When resuming after a finished pass, the last template entry matching the user's
                // selected scope becomes the next range, because the increment below adds one.
                if (m_scopeIndex < 0 && CompletedBatchCount > 0 && GridHelper.IsUserSelected)
                {
                    for (int i = 0; i < Template.Count; i++)
                    {
                        if (Template[i].Scope == GridHelper.SelectedScope)
                        {
                            m_scopeIndex = i;
                        }
                    }
                    //因为后面要加1，所以当前先减1
                    m_scopeIndex--;

                    int chnIndex = 0;
                    foreach (Channel.Channel_Key key in this.SelectedChannel)
                    {
                        if (key.m_nChannelID == GridHelper.SelectedChannelIndex && 
                            key.m_nMachineID == GridHelper.SelectedMachineCode)
                        {
                            break;
                        }
                        chnIndex++;
                    }
                    chnIndex--;
                    if (chnIndex < 0) chnIndex = 0;
                    m_completedChnCount = chnIndex;
                    ResetSignalDataBuffer();
                }
                m_scopeIndex++;
                m_decmarcateStatus = new VoltageValueStatus(Template[m_scopeIndex],
                    ExtendTemplate.ReversedDemarcateEnabled, isBalanceWithSignal);
                m_completedChnCount = 0;
                SwitchChannelMeasureScope(m_decmarcateStatus.Scope);

                // On the resumed range, the status clears its standards according to the user's
                // selected standard and polarity.
                if (GridHelper.IsUserSelected && CompletedBatchCount > 0 &&
                    m_decmarcateStatus.Scope == GridHelper.SelectedScope)
                {
                    m_decmarcateStatus.ClearExpiredStandards(GridHelper.SelectedStandard, GridHelper.IsSelectedPositive);
                }
                if (m_decmarcateStatus == null) return;

                GridHelper.DemarcatingStandard = DemarcatingStandardValue = m_decmarcateStatus.ReadStandard();
                GridHelper.StandardIndex = m_decmarcateStatus.StandardIndex;
                GridHelper.IsNegative = IsNegative = m_decmarcateStatus.IsNegative;
                GridHelper.DemarcatingScope = m_decmarcateStatus.Scope;
                // While paused, setup stops here. Later events skip this block because the status
                // is neither null nor completed, and the source is applied by the SwitchStandard
                // call further down once the run is Running.
                if (Status != DemarcateStatusEnum.Running) return;

                ResetSignalDataBuffer();
                if (CurrentDemarcateItem.Opsonic)
                {
                    // Auto-check type 1 is used for the ShuCai range and 2 otherwise.
                    int autoMode = DemarcateScope == DemarcateScope.ShuCai ? 1 : 2;
                    DemarcateEnv.Instance.HardWare.SelectAutoCheckType(true, autoMode, SelectedChannel);
                    if (DemarcateEnv.ShowPromptMessage) MessageBox.Show(ObdeVio.MultiLanguage.GetText(35638) + autoMode);
                }
                // This acts only when the event comes from the first selected channel; events from
                // other channels are filtered out inside SwitchStandard.
                SwitchStandard(machineId, channelId);
            }
            if(m_decmarcateStatus == null) return;
            // After the last channel reports and the range still has standards, the status's
            // current standard is shown again and the count goes back to 0, so measuring restarts
            // at the first channel.
            if (m_completedChnCount == m_selectedSignals.Count && !m_decmarcateStatus.Completed)
            {

                GridHelper.DemarcatingStandard = DemarcatingStandardValue = m_decmarcateStatus.ReadStandard();
                GridHelper.StandardIndex = m_decmarcateStatus.StandardIndex;
                GridHelper.IsNegative = IsNegative = m_decmarcateStatus.IsNegative;
                GridHelper.DemarcatingScope = m_decmarcateStatus.Scope;
                ResetSignalDataBuffer();
                m_completedChnCount = 0;
                if (CurrentDemarcateItem.Mode == DemarcateMode.Manual)
                {
                    Pause();
                    OnDemarcatePaused();
                }
            }

            // Called on every event. It returns at once unless the event is from the current
            // channel and the standard or channel differs from the last one applied.
            SwitchStandard(machineId, channelId);
            if (Status != DemarcateStatusEnum.Running) return;
            SaveMeasureValue(e);
        }

        private void DoBalanceAndClearZero()
        {
            // The index guard keeps SelectedChannel[m_completedChnCount] within range.
            if (m_completedChnCount < 0 || m_completedChnCount >= this.SelectedChannel.Count) return;
            System.Threading.Thread.Sleep(1000);

            DemarcateEnv.Instance.SysMainController.ShowTip(ObdeVio.MultiLanguage.GetText(35321), false);
            // With AC on the internal source, the output is set to 0.1 AC before the current
            // channel is balanced. With AC on Agilent, a 0.1 AC wave is output and its correction
            // is dropped. Otherwise the hardware balances and zeroes just this channel.
            if (CurrentDemarcateItem.UseAC && SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Inside)
            {
                SwitchInside(false, 0, 0.1f, true);
                BalanceClearZero(this.SelectedChannel[m_completedChnCount]);
            }
            else if (CurrentDemarcateItem.UseAC && SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Agilent)
            {
                float rivise;
                SwitchAglient(AgilentWaveType.AC, 100, 0.1f, out rivise);
                BalanceClearZero(this.SelectedChannel[m_completedChnCount]);
            }
            else
            {
                Trace.WriteLine(string.Format("平衡清零，通道号：{0}",
                    this.SelectedChannel[m_completedChnCount].m_nChannelID));
                DemarcateEnv.Instance.HardWare.SingleBalanceOperate(this.SelectedChannel[m_completedChnCount]);
                DemarcateEnv.Instance.HardWare.SingleClearZero(this.SelectedChannel[m_completedChnCount]);
                DemarcateEnv.Instance.SysMainController.HideTip();
            }
            System.Threading.Thread.Sleep(500);
            this.m_isBalanceDone = true;
        }

        private void SwitchStandard(int machineId, int channelId)
        {
            // All channels are done for this standard, so there is nothing to switch.
            if (m_completedChnCount >= this.SelectedChannel.Count) return;
            Channel.Channel_Key key = this.SelectedChannel[m_completedChnCount];

            if (key.m_nMacChnID != channelId || key.m_nMachineID != machineId)
            {
                return;
            }
            // The same standard (within 1e-5) on the same channel returns at once, so the source
            // is not reprogrammed on every data event.
            if (Math.Abs(_prevDemarcatingValue - DemarcatingStandardValue) <= 1e-5
                && _prevMachineId == machineId
                && _prevChannelId == channelId)
                return;
            if (Math.Abs(_prevDemarcatingValue - DemarcatingStandardValue) > 1e-5
                || _prevMachineId != machineId
                || _prevChannelId != channelId)
            {
                // On a change, buffered samples taken before it are dropped and the new standard,
                // machine and channel are remembered.
                ResetSignalDataBuffer();
                _prevDemarcatingValue = DemarcatingStandardValue;
                _prevMachineId = machineId;
                _prevChannelId = channelId; 
            }
            GridHelper.MarkDecmarcating(machineId, channelId);
            if (Status != DemarcateStatusEnum.Running) return;

            SignalSourceType type = SignalSourceHelper.GetSignalSourceType();
            if (type != SignalSourceType.Unknown)
            {
                if (type == SignalSourceType.Agilent)
                {
                    float rivise = 0;
                    if (CurrentDemarcateItem.UseAC)
                    {
                        // In AC mode on Agilent, each channel is balanced and zeroed once per
                        // range before its first AC output. The list entry marks this, and
                        // sampling restarts after the balance.
                        bool doBalance = true;
                        foreach (SwitchDemarcateValue value in this.m_lstSwitchValue)
                        {
                            if (value.MachineID == machineId && value.ChannelID == channelId)
                            {
                                doBalance = false;
                                break;
                            }
                        }
                        if (doBalance)
                        {
                            BalanceClearZero(this.SelectedChannel[m_completedChnCount]);
                            StartSample();
                            m_lstSwitchValue.Add(new SwitchDemarcateValue
                            {
                                MachineID = machineId,
                                ChannelID = channelId,
                                DemarcatingValue = DemarcatingStandardValue
                            });
                        }
                        // The Agilent output gets the standard divided by 1000, as an AC or DC
                        // wave.
                        SwitchAglient(AgilentWaveType.AC, 100, (float)DemarcatingStandardValue / 1000, out rivise);
                    }
                    else
                    {
                        SwitchAglient(AgilentWaveType.DC, 100, (float)DemarcatingStandardValue / 1000, out rivise);
                    }
                    // With a multimeter in use, the correction goes into RevisoryStandards of the
                    // current range. Standards [0,10,20] give [0,10,20,0,-10,-20], so standard -20
                    // lands at index 2 + 3 = 5.
                    if (DemarcateEnv.Instance.HardWare.IsUseMultimeter())
                    {
                        for (int i = 0; i < Template.Count; i++)
                        {
                            if (Template[i].Scope == m_decmarcateStatus.Scope)
                            {
                                if (!Template[i].Standards.Contains(0))
                                {
                                    Template[i].Standards.Insert(0, 0);
                                }
                                int index = -1;
                                index = Template[i].Standards.IndexOf(Math.Abs(DemarcatingStandardValue));
                                if (IsNegative) index += Template[i].Standards.Count;
                                if (Template[i].RevisoryStandards == null || Template[i].RevisoryStandards.Count < 2 * Template[i].Standards.Count)
                                {
                                    Template[i].RevisoryStandards = new List<float>();
                                    Template[i].RevisoryStandards.AddRange(Template[i].Standards);
                                    if (!Template[i].Standards.Contains(0))
                                    {
                                        Template[i].RevisoryStandards.Add(0);
                                    }
                                    foreach (float standard in Template[i].Standards)
                                    {
                                        float negativeStandard = (float)standard;
                                        Template[i].RevisoryStandards.Add(-1 * negativeStandard);
                                    }
                                }
                                Template[i].RevisoryStandards[index] = rivise;
                                Template[i].IsRevisoryEnabled = true;
                            }
                        }
                    }
                }
                else if (type == SignalSourceType.Inside)
                {
                    if (CurrentDemarcateItem.UseAC)
                    {
                        // In AC mode on the internal source, the first visit of a channel in a
                        // range sets a 0.1 AC output, balances and zeroes, restarts sampling and
                        // records the channel.
                        bool doBalance = true;
                        foreach (SwitchDemarcateValue value in this.m_lstSwitchValue)
                        {
                            if (value.MachineID == machineId && value.ChannelID == channelId)
                            {
                                doBalance = false;
                            }
                        }
                        if (doBalance)
                        {
                            SwitchInside(false, 0, 0.1f, true);
                            BalanceClearZero();
                            StartSample();
                            m_lstSwitchValue.Add(new SwitchDemarcateValue
                            {
                                MachineID = machineId,
                                ChannelID = channelId,
                                DemarcatingValue = DemarcatingStandardValue
                            });
                        }
                    }
                    // Mode 0 is used for AC and 1 for DC, at the current standard.
                    SwitchInside(false, CurrentDemarcateItem.UseAC ? 0 : 1, DemarcatingStandardValue, true);
                }
                else
                {
                    // Any other source type is treated as the inner strain source, set for this
                    // channel.
                    IsInnerVoltage = true;
                    SwitchStrainSourceValue(machineId, channelId, DemarcatingStandardValue);
                }
            }

            // A zero standard triggers one balance and clear-zero of the current channel. It is
            // skipped for a channel already in m_DoBalanceSignals unless reversed calibration is
            // allowed. Sampling is stopped around the operation.
            if (Math.Abs(DemarcatingStandardValue) <= 1e-5 && m_completedChnCount != SelectedChannel.Count)
            {
                if (!m_isBalanceDone)
                {
                    if (m_DoBalanceSignals.Contains(key) && !GridHelper.AllowReversedDemarcating) return;
                    StopSample();
                    DemarcateEnv.Instance.WriteLog(ObdeVio.MultiLanguage.GetText(35644));
                    DoBalanceAndClearZero();
                    StartSample();
                    m_DoBalanceSignals.Add(key);
                }
            }
            else
            {
                // A non-zero standard clears the flag, so the next zero standard balances again.
                m_isBalanceDone = false;
            }
        }
        private void SaveMeasureValue(Algorithm.DataChangedEventArgs e)
        {
            // Only events from the channel at the current index are averaged; all others are
            // ignored.
            if (m_completedChnCount >= this.SelectedChannel.Count) return;
            Channel.Channel_Key key = this.SelectedChannel[m_completedChnCount];

            if (key.m_nMacChnID != e.datachangesignal.GetMacChnID() ||
                key.m_nMachineID != e.datachangesignal.GetMachineID())
            {
                return;
            }
            PrepairDataBuffer(e.datachangesignal);
            AnalyzeDataBuffer(e.datachangesignal);

            string seriNo = e.datachangesignal.GetSerialNumber();

            if (m_DataBuffer.ContainsKey(seriNo) == false) return;
            MeasureValueBuffer buffer = m_DataBuffer[seriNo];
            // AC mode needs AverageBatch times the sample frequency samples; for example, 3
            // batches at 500 Hz means 1500 samples.
            int batchCount = CurrentDemarcateItem.AverageBatch;
            if (CurrentDemarcateItem.UseAC)
            {
                batchCount = batchCount * (int) DemarcateEnv.Instance.HardWare.GetSampleFreq();
            }
            if (buffer.MeasureCount >= batchCount)
            {
                // The buffer is dropped so the next channel or standard starts empty. The
                // increment moves measuring to the next channel in SelectedChannel and clears the
                // balance flag.
                m_DataBuffer.Remove(seriNo);
                double vir = CalVir(buffer);
                
                FillGrid(e, buffer.AverageValue, vir);
                Trace.WriteLine("SelectAutoCheckType后--值："+buffer.AverageValue);
                Trace.WriteLine("FillGrid," + seriNo + "," + buffer.AverageValue.ToString("F2"));
                m_completedChnCount++;
                this.m_isBalanceDone = false;
            }
        }

        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            // With index -1 and a null status, the next event starts again from the first template
            // range.
            m_scopeIndex = -1;
            m_decmarcateStatus = null;
        }
    }

    /// <summary>
    /// Entry of m_lstSwitchValue: a machine and channel balanced in AC mode for the current range,
    /// with the standard at that time. Only MachineID and ChannelID are compared.
    /// </summary>
    internal class SwitchDemarcateValue
    {
        public int MachineID;
        public int ChannelID;
        public float DemarcatingValue;
    }
}
