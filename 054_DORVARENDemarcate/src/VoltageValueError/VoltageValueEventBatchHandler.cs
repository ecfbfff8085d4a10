/*
 * Drives the amplitude calibration run in batch form: every data-changed event from a legal signal
 * is buffered, and the event also steps the run through the template's ranges and each range's
 * standards. For each range it builds a VoltageValueStatus, switches the channel measure range,
 * balances and zeroes the channels and sets the signal source to the current standard.
 * SaveMeasureValue averages each signal's samples, fills the grid and counts finished signals.
 * When that count reaches the selected signals, the next standard or range begins. The whole
 * template is repeated ExtendTemplate.BatchCount times, with results backed up between passes.
 * Manual mode pauses between steps, and a range chosen while paused is kept pending until the run
 * resumes.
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
    internal sealed class VoltageValueEventBatchHandler : AVoltageValueEventHandler
    {

        /// <summary>
        /// Position in Template of the range being calibrated; -1 means no range has started, so
        /// the next increment selects Template[0].
        /// </summary>
        private int m_scopeIndex = -1;
        /// <summary>
        /// Number of signals that have filled a grid value for the current standard; it is compared
        /// with m_selectedSignals.Count to decide when to move on.
        /// </summary>
        private int m_completedChnCount;
        /// <summary>
        /// Set when a range was selected while the run was not Running; the next event in Running
        /// state rebuilds that same range.
        /// </summary>
        private bool m_scopeSetupPending;

        public override void Reset()
        {
            // After at least one finished pass with a grid cell chosen by the user, buffers and
            // positions are cleared and the status set to Stopped directly, instead of calling
            // base.Reset.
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
            // A signal that fails IsLegalSignal clears the buffers and is not measured.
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
            // A new range starts when all standards are used and all channels have reported, when
            // the status is null, or when a range left pending by a pause can be set up again.
            if (m_decmarcateStatus == null || m_scopeSetupPending && Status == DemarcateStatusEnum.Running ||
                m_decmarcateStatus.Completed && m_completedChnCount == m_selectedSignals.Count)
            {
                // An index at or past the last template entry means a full pass is done. For
                // example, with BatchCount 3, passes 1 and 2 wait 2 s, back up the grid under the
                // pass number and start over, while finishing pass 3 raises OnDemarcated and
                // resets.
                if (m_scopeIndex >= Template.Count - 1)
                {
                    CompletedBatchCount++;
                    if (CompletedBatchCount < ExtendTemplate.BatchCount)
                    {
                        System.Threading.Thread.Sleep(2000);
                        m_decmarcateStatus = new VoltageValueStatus(Template[0],
                            ExtendTemplate.ReversedDemarcateEnabled, isBalanceWithSignal);
                        m_scopeIndex = -1;
                        GridHelper.IsUserSelected = false;
                        GridHelper.BackupDecmarcateResult(CompletedBatchCount);
                        GridHelper.ClearGrid();
                        m_completedChnCount = 0;
                    }
                    else
                    {
                        OnDemarcated(EventArgs.Empty);
                        Reset();
                        return;
                    }
                }

                // In manual mode the run pauses before each range after the first one. A range
                // that was already pending has paused once and is not paused again.
                if (CurrentDemarcateItem.Mode == DemarcateMode.Manual && m_scopeIndex >= 0 && !m_scopeSetupPending)
                {
                    Pause();
                    OnDemarcatePaused();
                }

                // When resuming after a finished pass from a user-chosen grid cell, the last
                // template entry whose Scope matches the selected scope becomes the starting
                // range.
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
                }
                m_scopeIndex++;
                m_decmarcateStatus = new VoltageValueStatus(Template[m_scopeIndex],
                    ExtendTemplate.ReversedDemarcateEnabled, isBalanceWithSignal);
                m_completedChnCount = 0;
                // The new range's status restarts the completed-signal count at 0, and the measure
                // range is switched before any check of the run state.
                SwitchChannelMeasureScope(m_decmarcateStatus.Scope);

                // A paused run steps the index back and marks the range pending; once running, the
                // status is rebuilt and the range switched again.
                if (Status != DemarcateStatusEnum.Running)
                {
                    // Trace in manual mode: index 0 is done, Pause is called, index 0→1 and the
                    // range is switched. Because the run is not Running, the index steps back to 0
                    // and the range is marked pending. After resume the next event raises the
                    // index to 1 again and continues below.
                    m_scopeIndex--;
                    m_scopeSetupPending = true;
                    return;
                }
                m_scopeSetupPending = false;
                // Sampling stays stopped while the source, balance and zero change, and
                // StartSample at the end of this block resumes it.
                StopSample();
                if (GridHelper.IsUserSelected && CompletedBatchCount > 0 &&
                    m_decmarcateStatus.Scope == GridHelper.SelectedScope)
                {
                    // On the resumed range, the status clears its standards according to the
                    // user's selected standard and polarity, so the run restarts at that cell.
                    m_decmarcateStatus.ClearExpiredStandards(GridHelper.SelectedStandard, GridHelper.IsSelectedPositive);
                }

                // DemarcatingStandardValue and IsNegative set here are the values that
                // SwitchStandard uses to drive the source.
                GridHelper.DemarcatingStandard = DemarcatingStandardValue = m_decmarcateStatus.ReadStandard();
                GridHelper.StandardCount = m_decmarcateStatus.StandardCount;
                GridHelper.StandardIndex = m_decmarcateStatus.StandardIndex;
                GridHelper.IsNegative = IsNegative = m_decmarcateStatus.IsNegative;
                GridHelper.DemarcatingScope = m_decmarcateStatus.Scope;

                ResetSignalDataBuffer();

                // With AC on the internal source or the Agilent source, balance and zero come
                // before the standard is applied; on the internal source this happens at a 0.1 AC
                // output. Any other case applies the standard first and then balances and zeroes
                // all channels while a tip is shown.
                System.Threading.Thread.Sleep(1000);
                if (CurrentDemarcateItem.UseAC && SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Inside)
                {
                    SwitchInside(false, 0, 0.1f, true);
                    BalanceClearZero();
                    SwitchStandard(machineId, channelId);
                }
                else if (CurrentDemarcateItem.UseAC && SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Agilent)
                {
                    BalanceClearZero();
                    SwitchStandard(machineId, channelId);
                }
                else
                {
                    SwitchStandard(machineId, channelId);
                    
                    DemarcateEnv.Instance.SysMainController.ShowTip(ObdeVio.MultiLanguage.GetText(35321), false);
                    DemarcateEnv.Instance.HardWare.AllChnBalance();
                    DemarcateEnv.Instance.HardWare.AllChnClearZero(false);
                    DemarcateEnv.Instance.SysMainController.HideTip();
                }
                System.Threading.Thread.Sleep(500);
                if (CurrentDemarcateItem.Opsonic)
                {
                    // Auto-check type 1 is used for the ShuCai range and 2 otherwise.
                    int autoMode = DemarcateScope == DemarcateScope.ShuCai ? 1 : 2; 
                    DemarcateEnv.Instance.HardWare.SelectAutoCheckType(true, autoMode, SelectedChannel);
                    if (DemarcateEnv.ShowPromptMessage) MessageBox.Show(ObdeVio.MultiLanguage.GetText(35500) + autoMode);
                }
                StartSample();
            }
            if(m_decmarcateStatus == null) return;
            // When every selected signal has reported but the range still has standards, the
            // status's current standard is read again, shown and applied, and the count restarts.
            // In manual mode the run is paused first, yet the source is still switched.
            if (m_completedChnCount == m_selectedSignals.Count && !m_decmarcateStatus.Completed)
            {
                if (CurrentDemarcateItem.Mode == DemarcateMode.Manual)
                {
                    Pause();
                    OnDemarcatePaused();
                }

                GridHelper.DemarcatingStandard = DemarcatingStandardValue = m_decmarcateStatus.ReadStandard();
                GridHelper.StandardCount = m_decmarcateStatus.StandardCount;
                GridHelper.StandardIndex = m_decmarcateStatus.StandardIndex;
                GridHelper.DemarcatingScope = m_decmarcateStatus.Scope;
                GridHelper.IsNegative = IsNegative = m_decmarcateStatus.IsNegative;

                SwitchStandard(machineId, channelId);
                ResetSignalDataBuffer();
                ClearZero();

                m_completedChnCount = 0;
            }

                // Runs on every legal event, including the event that started a range or a
                // standard.
                SaveMeasureValue(e);
            
        }

        private void SwitchStandard(int machineId, int channelId)
        {
            // The grid cell of the event's channel is marked even when the source type is Unknown,
            // but then nothing else is done, not even the buffer reset.
            GridHelper.MarkDecmarcating(machineId, channelId);
            SignalSourceType type = SignalSourceHelper.GetSignalSourceType();
            if (type == SignalSourceType.Unknown) return;

            if (type == SignalSourceType.Agilent)
            {
                float rivise = 0;
                if (CurrentDemarcateItem.UseAC)
                {
                    // The Agilent output gets the standard divided by 1000, with an AC or DC wave
                    // chosen by UseAC. The correction it reports comes back in rivise.
                    SwitchAglient(AgilentWaveType.AC, 100, (float)DemarcatingStandardValue / 1000, out rivise);
                }
                else
                {
                    SwitchAglient(AgilentWaveType.DC, 100, (float)DemarcatingStandardValue / 1000, out rivise);
                }
                // With a multimeter in use, the correction is stored in RevisoryStandards of each
                // template entry of the current range. Layout: Standards [0,10,20] gives
                // [0,10,20,0,-10,-20], so standard -10 lands at index 1 + 3 = 4.
                if (DemarcateEnv.Instance.HardWare.IsUseMultimeter())
                {
                    for (int i = 0; i < Template.Count; i++)
                    {
                        if (Template[i].Scope == m_decmarcateStatus.Scope)
                        {
                            // 0 is put at the front of Standards so that the zero standard also
                            // gets a revision slot.
                            if (!Template[i].Standards.Contains(0))
                            {
                                Template[i].Standards.Insert(0, 0);
                            }
                            int index = -1;
                            index = Template[i].Standards.IndexOf(Math.Abs(DemarcatingStandardValue));
                            if (IsNegative) index += Template[i].Standards.Count;
                            // Rebuilds the revision list when it is missing or shorter than twice the
                            // standards (a positive and a negative slot each), else keeps earlier values.
                            if (Template[i].RevisoryStandards == null ||
                                    Template[i].RevisoryStandards.Count < Template[i].Standards.Count * 2)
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
                    SwitchInside(false, 0, DemarcatingStandardValue, true);
                }
                else
                {
                    SwitchInside(false, 1, DemarcatingStandardValue, true);
                }
            }
            else
            {
                // Any other source type is treated as the inner strain source, which is set for
                // the event's machine and channel.
                IsInnerVoltage = true;
                SwitchStrainSourceValue(machineId, channelId, DemarcatingStandardValue);
            }

            ResetSignalDataBuffer();
        }

        private void ClearZero()
        {
          
        }
        private void SaveMeasureValue(Algorithm.DataChangedEventArgs e)
        {
            PrepairDataBuffer(e.datachangesignal);
            AnalyzeDataBuffer(e.datachangesignal);

            string seriNo = e.datachangesignal.GetSerialNumber();

            if (m_DataBuffer.ContainsKey(seriNo) == false) return;
            MeasureValueBuffer buffer = m_DataBuffer[seriNo];
            // AC mode needs AverageBatch times the sample frequency samples; for example, 2
            // batches at 1000 Hz means 2000 samples before the average is used.
            int batchCount = CurrentDemarcateItem.AverageBatch;
            if (CurrentDemarcateItem.UseAC)
            {
                batchCount = batchCount * (int) DemarcateEnv.Instance.HardWare.GetSampleFreq();
            }
            if (buffer.MeasureCount >= batchCount)
            {
                // The buffer is removed so that the next standard averages only new samples. The
                // increment below is what drives the transitions in OnSignalDataChanged.
                m_DataBuffer.Remove(seriNo);
                double vir = CalVir(buffer);

                FillGrid(e, buffer.AverageValue, vir);
                Trace.WriteLine("SelectAutoCheckType后--值："+buffer.AverageValue);
                Trace.WriteLine("FillGrid," + seriNo + "," + buffer.AverageValue.ToString("F2"));
                m_completedChnCount++;
            }
        }

        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            // With index -1 and a null status, the next event starts again from the first template
            // range.
            m_scopeIndex = -1;
            m_decmarcateStatus = null;
            m_scopeSetupPending = false;
        }

        public override void Stop()
        {
            base.Stop();
            // When the internal source is in use, it is switched to a 0 output on stop.
            if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Inside)
            {
                SwitchInside(true, 1, 0, false);
            }
        }
    }
}
