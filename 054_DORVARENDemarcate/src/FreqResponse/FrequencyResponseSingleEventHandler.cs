/*
 * Runs frequency-response demarcation one channel at a time over every upper-frequency range in
 * the template. The first legal data event zeroes the source, balances and zeroes all channels and
 * starts range 0. Events from channels other than the current one are dropped. For the current
 * channel a new test frequency is taken from the status and the source is switched, then samples
 * are collected until the base class completes a batch. FillGrid moves on to the next channel once
 * the status is completed, the next event after the last channel starts the next range, and after
 * the last range the demarcated event is raised and the handler resets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Algorithm;
using Channel;

namespace DORVAREN.Demarcate.FreqResponse
{

    /// <summary>
    /// 单通道频响
    /// </summary>
    sealed class FrequencyResponseSingleEventHandler : AFrequencyResponseEventHandler
    {
        /// <summary>
        /// True when the next event for the current channel must read a new test frequency and
        /// switch the source; FillGrid sets it again after each measured batch.
        /// </summary>
        private bool m_switchInputFreq = true;
        /// <summary>
        /// Index into SelectedChannel of the channel being measured; it equals
        /// SelectedChannel.Count once every channel of the current range is done.
        /// </summary>
        private int m_completedChnCount;
        /// <summary>
        /// Index into DemarcateTemplate.Ranges; -1 until the first data event starts range 0.
        /// </summary>
        private int m_upperFreqIndex = -1;
        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();

            m_demarcateStatus = null;
            // With the flag set, the first event after a clear reads a fresh test frequency.
            m_switchInputFreq = true;
            Trace.WriteLine("清空数据缓存，需要切换标准值");
        }

        /// <summary>
        /// 复位
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            m_completedChnCount = 0;
        }
        /// <summary>
        /// 继续
        /// </summary>
        public override void Continus()
        {
            // Requires a data event to have set m_upperFreqIndex, which starts at -1, and
            // m_completedChnCount to be below SelectedChannel.Count. The status is rebuilt for the
            // current range, and the current channel's grid cells for that upper frequency are
            // cleared before resuming.
            m_demarcateStatus = new FreqResponseStatus(DemarcateTemplate.Ranges[m_upperFreqIndex]);
            DemarcatingStandardValue = m_demarcateStatus.ReadInputFrequence();
            m_switchInputFreq = true;
            this.GridDisplayer.DemarcatingStandard = DemarcatingStandardValue;
            this.GridDisplayer.DemarcatingScope = m_demarcateStatus.UpperFrequence;

            Channel_Key key = SelectedChannel[m_completedChnCount];
            int machineId = key.m_nMachineID;
            int channelId = key.m_nMacChnID;
            this.GridDisplayer.MarkDemarcating(machineId, channelId, false);
            ClearGrid(machineId, channelId, m_demarcateStatus.UpperFrequence);
            base.Continus();
        }

        /// <summary>
        /// 响应信号事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            if (!IsLegalSignal(e.datachangesignal))
            {
                return;
            }

            // This finishes only when the status is completed, every channel has been measured and
            // the last range is in use; with 2 ranges and 3 channels that is index 1 and count 3.
            if (m_demarcateStatus != null && m_demarcateStatus.Completed
                && m_switchInputFreq && m_completedChnCount >= SelectedChannel.Count
                && m_upperFreqIndex >= DemarcateTemplate.Ranges.Count - 1)
            {
                OnDemarcated(EventArgs.Empty);
                Reset();
                return;
            }

            ResetSignalBuffer(e.datachangesignal);

            int machineId = e.datachangesignal.GetMachineID();
            int channelId = e.datachangesignal.GetMacChnID();

            bool needSwitchDemarcateMode = false;
            // On the first event after a clear the handler starts at range 0 and channel 0. The
            // source is driven to zero, or to a DC level on the Agilent path, and all channels are
            // balanced and zeroed while a tip is shown.
            if (m_demarcateStatus == null)
            {
                needSwitchDemarcateMode = true;
                m_upperFreqIndex = 0;
                m_completedChnCount = 0;
                m_switchInputFreq = true;
                m_demarcateStatus = new FreqResponseStatus(DemarcateTemplate.Ranges[m_upperFreqIndex]);
                DemarcateEnv.Instance.SysMainController.StopSample(false);
                DemarcateEnv.Instance.SysMainController.ShowTip(ObdeVio.MultiLanguage.GetText(35448), false);
                if (SignalSourceHelper.GetSignalSourceType() != SignalSourceType.Agilent)
                {
                    IsInnerVoltage = false;
                    SwitchStrainSourceValue(machineId, channelId, 0);
                }
                else
                {
                    float realValue = 0;
                    //大于0就可以，单位是V
                    SwitchAglient(AgilentWaveType.DC, 100f, 0f, out realValue);
                }
                DemarcateEnv.Instance.HardWare.AllChnBalance();
                DemarcateEnv.Instance.HardWare.AllChnClearZero(false);
                DemarcateEnv.Instance.SysMainController.HideTip();
                SwitchDemarcateMode();
                StartSample();
            }
            else if (m_completedChnCount >= SelectedChannel.Count
                && m_demarcateStatus.Completed && m_switchInputFreq)
            {
                needSwitchDemarcateMode = true;
                m_upperFreqIndex++;
                m_demarcateStatus = new FreqResponseStatus(DemarcateTemplate.Ranges[m_upperFreqIndex]);
                m_completedChnCount = 0;
                StopSample();
                SwitchDemarcateMode();
                StartSample();
            }

            if (m_demarcateStatus == null)
            {
                return;
            }

            //需要切换上限
            if (needSwitchDemarcateMode && m_switchInputFreq)
            {
                SwitchUpperFrequence(m_demarcateStatus.UpperFrequence);
            }

            //非选择的当前通道
            if (machineId != SelectedChannel[m_completedChnCount].m_nMachineID
                || channelId != SelectedChannel[m_completedChnCount].m_nMacChnID)
            {
                e.datachangesignal.GetDataBuffer().Reset();
                return;
            }

            if (m_switchInputFreq)
            {
                // A completed status is rebuilt for the same range when the next channel starts
                // after FillGrid has advanced the counter.
                if (m_demarcateStatus.Completed)
                {
                    m_demarcateStatus = new FreqResponseStatus(DemarcateTemplate.Ranges[m_upperFreqIndex]);
                }
                DemarcatingStandardValue = m_demarcateStatus.ReadInputFrequence();
                this.GridDisplayer.DemarcatingStandard = DemarcatingStandardValue;
                this.GridDisplayer.DemarcatingScope = m_demarcateStatus.UpperFrequence;

                //标记标定目标
                if (machineId == SelectedChannel[m_completedChnCount].m_nMachineID
                    && channelId == SelectedChannel[m_completedChnCount].m_nMacChnID)
                {
                    GridDisplayer.MarkDemarcating(machineId, channelId, false);
                }

                // After the source is switched, the flag is cleared, so later events only collect
                // samples until FillGrid sets it again.
                SwitchSource(machineId, channelId, DemarcatingStandardValue);
                m_switchInputFreq = false;
            }

            // Calls FillGrid below when a batch completes.
            SaveMeasureValue(e.datachangesignal);
        }

        /// <summary>
        /// 切换标定模式
        /// </summary>
        protected override void SwitchDemarcateMode()
        {
            if (CurrentDemarcateItem.Opsonic)
            {
                // 1 for the ShuCai scope, otherwise 2. Only the channel being measured is
                // switched.
                int showParamId = DemarcateScope == DemarcateScope.ShuCai ? 1 : 2;
                List<Channel_Key> selectedChannels = new List<Channel_Key>();
                selectedChannels.Add(SelectedChannel[m_completedChnCount]);
                DemarcateEnv.Instance.HardWare.SelectAutoCheckType(true, showParamId, selectedChannels);
                if (DemarcateEnv.ShowPromptMessage)
                {
                    MessageBox.Show(ObdeVio.MultiLanguage.GetText(35502) + showParamId.ToString() + ","
                        + m_completedChnCount.ToString());
                }
            }
        }


        /// <summary>
        /// 设置标定信号及显示方式
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="measureValue"></param>
        protected override void FillGrid(Signal signal, float measureValue)
        {
            base.FillGrid(signal, measureValue);
            // Each finished batch requests the next test frequency; because the flag was just set,
            // only the status's completion decides whether the channel advances.
            m_switchInputFreq = true;

            if (m_demarcateStatus != null && m_demarcateStatus.Completed && m_switchInputFreq)
            {
                // The counter is incremented before SwitchDemarcateMode because that method
                // selects SelectedChannel[m_completedChnCount]. After the last channel the counter
                // equals Count and nothing restarts here; the next data event starts the next
                // range or finishes.
                m_completedChnCount++;
                if (m_completedChnCount < SelectedChannel.Count)
                {
                    StopSample();
                    SwitchDemarcateMode();
                    StartSample();
                }
            }
        }

        /// <summary>
        /// 清理网格
        /// </summary>
        public override void ClearGrid()
        {
            // Clears the whole grid, not a single channel's cells.
            this.GridDisplayer.ClearGrid();
        }
    }
}
