/*
 * Drives a batch frequency-response calibration across a template's list of ranges, one range at a
 * time. Each incoming signal event does one of three things: it starts the next range, it applies
 * the next input frequency within the current range, or it only records a measurement. The number
 * of channels filled by FillGrid decides when to move on. m_upperFreqIndex and m_completedChnCount
 * carry that progress between events, and Reset returns both to the start state.
 */
using System;
using System.Linq;
using Algorithm;
using ObdeVio;

namespace DORVAREN.Demarcate.FreqResponse
{
    /// <summary>
    /// 频响型批量通道标定事件处理类
    /// </summary>
    internal sealed class FrequencyResponseBatchEventHandler : AFrequencyResponseEventHandler
    {
        /// <summary>
        /// Index into DemarcateTemplate.Ranges of the range in progress; -1 means none has started,
        /// so the first advance lands on index 0.
        /// </summary>
        private int m_upperFreqIndex = -1;
        /// <summary>
        /// Channels filled since the current input frequency was applied; FillGrid increments it
        /// and each frequency or range switch zeroes it.
        /// </summary>
        private int m_completedChnCount = 0;

        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            Signal signal = e.datachangesignal;
            if (!IsLegalSignal(signal))
            {
                return;
            }
            ResetSignalBuffer(signal);
            int machineId = signal.GetMachineID();
            int macChnId = signal.GetMacChnID();
            
            //当前（测试点）通道已标定完成，准备下一个测试点
            if (this.m_demarcateStatus == null || (this.m_demarcateStatus.Completed && this.m_completedChnCount == m_selectedSignals.Count))
            {
                // Reached when the run has just started or been reset (null status), or when the
                // current range reports Completed and every selected signal has been filled. With
                // three ranges the index steps -1, 0, 1, 2; after range 2 finishes, the check 2 >=
                // 2 ends the run and Reset clears the state.
                if (this.m_upperFreqIndex >= this.DemarcateTemplate.Ranges.Count - 1)//全部标定完成
                {
                    OnDemarcated(EventArgs.Empty);
                    this.Reset();
                    return;
                }
                if (this.m_demarcateStatus == null)
                {
                    // The grid buffer is cleared only at the start of a run, so results from
                    // earlier ranges stay on the grid.
                    GridDisplayer.ClearBuffer();
                }
                // The index must advance before the status is built from it, and the upper
                // frequency is switched before the input frequency is read and the source is set.
                this.m_upperFreqIndex++;
                this.m_demarcateStatus = new FreqResponseStatus(this.DemarcateTemplate.Ranges[m_upperFreqIndex]);

                this.m_completedChnCount = 0;
                SwitchUpperFrequence(this.m_demarcateStatus.UpperFrequence);
                DemarcatingStandardValue = this.m_demarcateStatus.ReadInputFrequence();
                GridDisplayer.DemarcatingStandard = DemarcatingStandardValue;
                GridDisplayer.DemarcatingScope = this.m_demarcateStatus.UpperFrequence;
                GridDisplayer.MarkDemarcating(machineId, macChnId, true);
                SwitchSource(machineId, macChnId, this.DemarcatingStandardValue);
                // Clearing the buffer drops samples taken before the source was switched.
                signal.GetDataBuffer().Reset();
            }
            //处理
            if (!this.m_demarcateStatus.Completed && this.m_completedChnCount >= SelectedChannel.Count)
            {
                // Inside a range that still has frequencies left, once every selected channel has
                // been filled the next frequency is applied with the same steps as above, and the
                // channel count restarts at zero.
                DemarcatingStandardValue = this.m_demarcateStatus.ReadInputFrequence();
                GridDisplayer.DemarcatingStandard = DemarcatingStandardValue;
                GridDisplayer.DemarcatingScope = m_demarcateStatus.UpperFrequence;
                GridDisplayer.MarkDemarcating(machineId, macChnId, true);
                SwitchSource(machineId, macChnId, this.DemarcatingStandardValue);
                signal.GetDataBuffer().Reset();
                this.m_completedChnCount = 0;
            }
            // Every legal signal reaches this point, including right after a switch.
            SaveMeasureValue(signal);
        }

        /// <summary>
        /// 切换归一模式
        /// </summary>
        protected override void SwitchDemarcateMode()
        {
           // Acts only when the current item asks for it: scope 0 selects check type 1, any other
           // scope selects 2, and the choice applies to all selected channels.
           if (CurrentDemarcateItem.Opsonic)
            {
                int value = (this.DemarcateScope == 0 ? 1 : 2);
                DemarcateEnv.Instance.HardWare.SelectAutoCheckType(true, value, SelectedChannel);
                if (DemarcateEnv.ShowPromptMessage)
                {
                    System.Windows.Forms.MessageBox.Show(MultiLanguage.GetText(35500) + value);
                }
            }
        }

        protected override void FillGrid(Signal signal, float measureValue)
        {
            base.FillGrid(signal, measureValue);
            // Counted here so OnSignalDataChanged can tell when all channels have a value for the
            // current frequency.
            this.m_completedChnCount++;

            // Sampling is stopped around the mode switch so the hardware change happens while no
            // samples are being taken.
            StopSample();
            SwitchDemarcateMode();
            StartSample();
        }

        /// <summary>
        /// 重置
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // Clearing these after the base reset puts the handler back in its start state, so the
            // next signal event begins again at the first range.
            this.m_demarcateStatus = null;
            this.m_completedChnCount = 0;
            this.m_upperFreqIndex = -1;
        }

        /// <summary>
        /// 清除表格
        /// </summary>
        public override void ClearGrid()
        { 
            // Only the grid displayer is cleared; the base implementation is not called.
            GridDisplayer.ClearGrid();
        }
    }
}
