/*
 * Runs the low-frequency precision test one channel at a time. For the current selected channel it
 * steps through every template frequency, switching the signal source before each, and moves to
 * the next channel after the last one. OnSignalDataChanged drives the sequence from incoming data,
 * balancing and zeroing all channels on the first event after a clear. FillGrid, reached through
 * SaveMeasureValue once a block is complete, advances the frequency and channel indexes and
 * re-arms the source switch. When the channel index reaches the selected signal count, the run
 * raises completion and resets.
 */
using System;
using System.Linq;
using Algorithm;

namespace DORVAREN.Demarcate.LowerFreqPrecision
{
    /// <summary>
    /// 幅频相应测试-低频精度测试项目
    /// </summary>
    class LowerFreqEventSingleHandler : LowerFreqHandler
    {
        #region p
        /// <summary>
        /// Index into SelectedChannel; -1 until the first data event after a clear sets it to 0.
        /// </summary>
        private int m_currentChnIndex = -1;
        /// <summary>
        /// True while the next matching event must set the source to the current frequency before
        /// measuring.
        /// </summary>
        private bool m_switchSource = true;
        #endregion
        #region Override
        /// <summary>
        /// Restarts the current channel from its first template frequency and blanks that channel's
        /// grid rows.
        /// </summary>
        public override void Continus()
        {
            m_currentFreqIndex = 0;
            float freq = m_templates[m_currentFreqIndex];
            m_currentInputFrequence = freq;
            m_switchSource = true;
            Channel.Channel_Key cKey = SelectedChannel[m_currentChnIndex];
            int machineId = cKey.m_nMachineID;
            int channelId = cKey.m_nMacChnID;
            ClearGrid(machineId, channelId);
            base.Continus();
        }
        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            if (!IsLegalSignal(e.datachangesignal))
            {
                return;
            }
            ResetSignalBuffer(e.datachangesignal);
            int machineId = e.datachangesignal.GetMachineID();
            int channelId = e.datachangesignal.GetMacChnID();

            // This completion check comes before the channel match, so any legal signal after the
            // last channel ends the test.
            if (m_currentChnIndex >= m_selectedSignals.Count)
            {
                OnDemarcated(EventArgs.Empty);
                this.Reset();
                return;
            }
            // A negative frequency index marks a fresh start. With sampling stopped, all channels
            // are balanced and zeroed, then sampling resumes at channel 0, frequency 0.
            if (m_currentFreqIndex < 0)
            {
                m_firstValue.Clear();
                m_completedChnCount = 0;
                m_currentChnIndex = 0;

                StopSample();
                DemarcateEnv.Instance.SysMainController.ShowTip(ObdeVio.MultiLanguage.GetText(35448), false);
                DemarcateEnv.Instance.HardWare.AllChnBalance();
                DemarcateEnv.Instance.HardWare.AllChnClearZero(false);
                DemarcateEnv.Instance.SysMainController.HideTip();
                StartSample();

                m_currentFreqIndex = 0;
            }
            // Events from channels other than the current one are ignored.
            if (m_currentChnIndex >= SelectedChannel.Count || SelectedChannel[m_currentChnIndex].m_nMacChnID!= e.datachangesignal.GetMacChnID())
            {
                return;
            }

            if (machineId != SelectedChannel[m_currentChnIndex].m_nMachineID
                || channelId != SelectedChannel[m_currentChnIndex].m_nMacChnID)
            {
                e.datachangesignal.GetDataBuffer().Reset();
                return;
            }
            if (m_completedChnCount >= 0 && m_completedChnCount <= SelectedChannel.Count && m_switchSource)
            {
                m_completedChnCount = 0;
                float freq = m_templates[m_currentFreqIndex];
                m_currentInputFrequence = freq;
                MarkDecmarcating(machineId, channelId, false);

                // The strain source is set to the input voltage first unless the source type is
                // Agilent; SwitchAglient runs in both cases, with m_inputVoltage divided by 1000.
                if (SignalSourceHelper.GetSignalSourceType() != SignalSourceType.Agilent)
                {

                    IsInnerVoltage = false;
                    SwitchStrainSourceValue(machineId, channelId, m_inputVoltage);
                }
                float outValue = 0;
                SwitchAglient(AgilentWaveType.AC, m_currentInputFrequence, m_inputVoltage / 1000f, out outValue);
                m_switchSource = false;
                // The buffer reset discards samples taken before the switch, and the one-second
                // sleep blocks this handler's thread.
                e.datachangesignal.GetDataBuffer().Reset();

                System.Threading.Thread.Sleep(1000);
            }
            else
            {
                m_completedChnCount = 0;
            }

            // A measurement is saved on every matching event, including the one that just switched
            // the source.
            SaveMeasureValue(e.datachangesignal);
        }
        #endregion

        #region Overrides
        /// <summary>
        /// After the base writes the row, moves to the next frequency and re-arms the switch; past
        /// the last frequency it moves to the next channel at frequency 0. Example: with 3 template
        /// frequencies the index goes 0, 1, 2, then the channel index rises and the frequency index
        /// returns to 0.
        /// </summary>
        protected override void FillGrid(Signal signal, float measureValue)
        {
            base.FillGrid(signal, measureValue);
            m_currentFreqIndex++;
            m_switchSource = true;
            if (m_currentFreqIndex >= m_templates.Count)
            {
                m_completedChnCount++;
                m_currentChnIndex++;
                m_currentFreqIndex = 0;
            }
        }
        #endregion

        #region IDemarcateEventHandler 成员

        /// <summary>
        /// The base sets the frequency index to -1, so the next event restarts with balancing and
        /// channel 0.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            ResetSignalDataBuffer();
            m_currentChnIndex = -1;
        }

        /// <summary>
        /// Clears the reference values and sets both indexes to -1, so the next data event reruns
        /// balancing and zeroing.
        /// </summary>
        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            m_firstValue.Clear();
            m_completedChnCount = 0;
            m_currentFreqIndex = -1;
            m_currentChnIndex = -1;
        }
        #endregion
    }
}
