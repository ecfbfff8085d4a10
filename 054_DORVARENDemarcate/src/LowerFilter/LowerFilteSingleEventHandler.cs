/*
 * Runs a single-source lower-filter demarcation as a state machine driven by signal data events.
 * Template entries are worked through in order, and for each entry the selected channels are taken
 * one at a time. Only data from the channel at position m_completedChnCount is kept; buffers from
 * other channels are reset. While m_switchInputFreq is set, the next accepted block switches the
 * source to the status's input frequency before the measurement is saved. FillGrid sets the flag
 * again and counts a channel as done once the status reports Completed; after the last entry,
 * OnDemarcated is raised and the handler resets.
 */
using System;
using System.Diagnostics;

using Algorithm;
using Channel;


namespace DORVAREN.Demarcate.LowerFilter
{
    /// <summary>
    /// 用单输入信号源的标定方式
    /// </summary>
    class LowerFilteSingleEventHandler : ALowerFilterEventHandler
    {
        /// <summary>
        /// True when the next accepted data block must first switch the source to a new standard
        /// value. It starts true and is set again by ClearDataBuffer and FillGrid.
        /// </summary>
        private bool m_switchInputFreq = true;

        /// <summary>
        /// 清空数据缓存
        /// </summary>
        override public void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            // After a clear, the next accepted block switches the source again before anything is
            // saved.
            m_switchInputFreq = true;

            Trace.WriteLine("清空数据缓存，需要切换标准值");
        }

        override public void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            if (!IsLegalSignal(e.datachangesignal))
                return;

            // Completion check. For example, with 2 selected channels and 3 template entries, this
            // passes only when the status is complete, 2 channels have been counted and
            // m_upperFreqIndex has reached 2.
            if (m_decmarcateStatus != null &&
                m_decmarcateStatus.Completed &&
                m_switchInputFreq &&
                m_completedChnCount >= SelectedChannel.Count &&
                m_upperFreqIndex >= Template.Count - 1)
            {
                OnDemarcated(EventArgs.Empty);
                Reset();
                return;
            }

            ResetSignalBuffer(e.datachangesignal);

            int nMachineID = e.datachangesignal.GetMachineID();
            int nMacChnID = e.datachangesignal.GetMacChnID();

            bool resetDemarcateStatus = false;

            // First data after a reset. Demarcation starts at template entry 0, sampling is
            // stopped, all channels are balanced and zeroed while a tip is shown, and then
            // sampling resumes.
            if (m_decmarcateStatus == null)
            {
                resetDemarcateStatus = true;
                m_upperFreqIndex = 0;
                m_switchInputFreq = true;
                m_decmarcateStatus =
                    new LowerFilterStatus(Template[m_upperFreqIndex]);
                StopSample();
                DemarcateEnv.Instance.SysMainController.ShowTip(ObdeVio.MultiLanguage.GetText(35448), false);
                DemarcateEnv.Instance.HardWare.AllChnBalance();
                DemarcateEnv.Instance.HardWare.AllChnClearZero(false);
                DemarcateEnv.Instance.SysMainController.HideTip();
                StartSample();
            }
            else if ( m_completedChnCount >= SelectedChannel.Count &&
                     m_decmarcateStatus.Completed &&
                     m_switchInputFreq)
            {
                // Every channel has finished this entry, so the handler moves to the next template
                // entry and counts channels from zero again.
                resetDemarcateStatus = true;
                m_upperFreqIndex++;
                m_decmarcateStatus =
                    new LowerFilterStatus(Template[m_upperFreqIndex]);
            }

            if (resetDemarcateStatus)
                m_completedChnCount = 0;

            // Only the channel whose turn it is, SelectedChannel[m_completedChnCount], is
            // measured. Data from any other channel is dropped by resetting its buffer.
            if (nMachineID != SelectedChannel[m_completedChnCount].m_nMachineID ||
                nMacChnID != SelectedChannel[m_completedChnCount].m_nMacChnID)
            {
                e.datachangesignal.GetDataBuffer().Reset();
                return;
            }

            if (resetDemarcateStatus && m_switchInputFreq)
            {
                // The upper frequency is switched only when a template entry has just begun.
                SwitchUpperFrequency(m_decmarcateStatus.UpperFrequence);
            }

            if(m_switchInputFreq)
            {
                // If the previous channel left the status complete, a fresh status for the same
                // template entry is made for the current channel.
                if (m_decmarcateStatus.Completed)
                {
                    m_decmarcateStatus =
                    new LowerFilterStatus(Template[m_upperFreqIndex]);
                }
                DemarcatingStandardValue = m_decmarcateStatus.ReadInputFrequence();

                MarkDemarcating(nMachineID, nMacChnID, false);
                SwitchSource(nMachineID, nMacChnID, DemarcatingStandardValue);

                m_switchInputFreq = false;
            }

            // Runs for every accepted block, whether or not the source was just switched.
            SaveMeasureValue(e.datachangesignal);
        }

        protected override void FillGrid(Signal signal, float measureValue)
        {
            base.FillGrid(signal, measureValue);

            // Because the flag is set first, the condition depends only on Completed, so each
            // completed status adds one channel to the count.
            m_switchInputFreq = true;
            if (m_decmarcateStatus.Completed && m_switchInputFreq)
                m_completedChnCount++;
        }
    }
}
