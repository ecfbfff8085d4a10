/*
 * Runs a batch anti-filter calibration from signal data-change events. For each Template frequency
 * it sets the source once, then records one reading per channel in SelectedChannel order. The
 * first event after a clear, when the frequency index is below zero, stops sampling, balances and
 * zeroes all channels, then restarts sampling. After each recorded reading, FillGrid moves the
 * channel cursor on. Past the last channel it wraps to the first, counts a completed pass, moves
 * to the next frequency and flags the source for switching. Once the frequency index passes the
 * template end, the next event raises the demarcated event and resets.
 */
using System;
using DORVAREN.Demarcate;
using ObdeVio;
using Algorithm;
using System.Windows.Forms;
using System.Threading;
using System.Linq;

namespace DORVAREN.Demarcate.AntiFilter
{
    class AntiFilterEventBatchHandler : AntiFilterEventHandler
    {
        /// <summary>
        /// Index into SelectedChannel of the channel whose reading is awaited next.
        /// </summary>
        private int m_currentChnIndex = -1;
        /// <summary>
        /// Set while the source still has to be switched to the current frequency; FillGrid sets it
        /// again when a pass ends.
        /// </summary>
        private bool m_switchInputFreq = true;

        public override void OnSignalDataChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
            if(!IsLegalSignal(e.datachangesignal))
            {
                return;
            }

            ResetSignalBuffer(e.datachangesignal);

            int machineId = e.datachangesignal.GetMachineID();
            int channelId = e.datachangesignal.GetMacChnID();


            if (m_currentFreqIndex >= Template.Count)
            {
                OnDemarcated(EventArgs.Empty);
                Reset();
                return;
            }

            if (m_currentFreqIndex < 0)
            {
                m_firstValue.Clear();
                m_completedChnCount = 0;
                m_currentChnIndex = 0;
                this.StopSample();

                DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35448), false);
                DemarcateEnv.Instance.HardWare.AllChnBalance();
                DemarcateEnv.Instance.HardWare.AllChnClearZero(false);
                DemarcateEnv.Instance.SysMainController.HideTip();

                this.StartSample();
                m_currentFreqIndex = 0;
           }

           if (m_switchInputFreq)
           {
               var range = Template[m_currentFreqIndex];
               CurrentInputFrequency = range.InputValue;
               if (range.RangeType == RangeValueType.EndFrequency)
               {
                   // The exponent form gives SampleFrequency times two to the power InputValue,
                   // divided by 2.56 and rounded to six places: 1000 and 2 give 4000 / 2.56 =
                   // 1562.5.
                   CurrentInputFrequency = (float)(Math.Round(SampleFrequency * Math.Pow(2, range.InputValue) / 2.56f, 6));
               }

               MarkDemarcating(machineId, channelId, true);

               if (SignalSourceHelper.GetSignalSourceType() != SignalSourceType.Agilent)
               {
                    IsInnerVoltage = false;
                    SwitchStrainSourceValue(machineId, channelId, InputVoltage);
                    MultimeterValue = InputVoltage;
               }
               else
               {
                   float realReadValue = 0;
                   // InputVoltage is divided by 1000 before it goes to the Agilent source, and the
                   // value returned through the out parameter becomes MultimeterValue.
                   SwitchAglient(AgilentWaveType.AC, CurrentInputFrequency, InputVoltage / 1000, out realReadValue);
                   MultimeterValue = realReadValue;
               }
               m_switchInputFreq = false;
               // Discards data captured before the switch, then blocks this handler for one
               // second.
               e.datachangesignal.GetDataBuffer().Reset();
               System.Threading.Thread.Sleep(1000);
           }

            // Readings from any other channel are discarded, so only the awaited channel's data
            // reaches SaveMeasureValue.
            if (machineId != SelectedChannel[m_currentChnIndex].m_nMachineID ||
               channelId != SelectedChannel[m_currentChnIndex].m_nMacChnID)
            {
                e.datachangesignal.GetDataBuffer().Reset();
                return;
            }

            SaveMeasureValue(e.datachangesignal);
        }

        protected override void FillGrid(Signal signal, float measureValue)
        {
            base.FillGrid(signal, measureValue);

            m_currentChnIndex++;
            if (m_currentChnIndex >= SelectedChannel.Count)
            {
                m_completedChnCount++;
                m_currentChnIndex = 0;
                m_switchInputFreq = true;
                m_currentFreqIndex++;
            }
        }

        public override void Reset()
        {
            base.Reset();
            m_switchInputFreq = true;
        }

        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            m_firstValue.Clear();
            m_completedChnCount = 0;
            // Minus one makes the next event repeat the balance and zero step.
            m_currentFreqIndex = -1;
            m_currentChnIndex = 0;
            m_switchInputFreq = true;
        }
    }
}
