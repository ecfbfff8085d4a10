/*
 * Calibrates upper frequencies one channel at a time, going through the template entries in order.
 * The first event stops sampling, balances and zeroes all channels, then restarts sampling. Events
 * are accepted only from the channel at position m_completedChnCount in SelectedChannel; others
 * have their buffers cleared. When m_switchInputFreq is set, the next input frequency is read and
 * sent to that channel and the handler pauses. Every event then saves the measured value. FillGrid
 * sets the flag again and advances the channel count once the status completes. The run ends after
 * the last template entry, when all channels are done.
 */
using System;
using System.Windows.Forms;
using Algorithm;
using DisplayCommon;
using ObdeVio;
using ParamCommonControl;
using System.Threading;


namespace DORVAREN.Demarcate.UpperFreq
{
    internal class UpperFrequenceEventSingleHandler : UpperFrequenceEventHandler
    {
        /// <summary>
        /// 连续标定开始
        /// </summary>
        public override void Continus()
        {
            // Rebuilds the status for the current template entry and clears the grid for the
            // channel at m_completedChnCount before the base continues.
            m_decmarcateStatus = new UpperFreqStatus(Template[m_upperFreqIndex]);
            DemarcatingStandardValue = m_decmarcateStatus.ReadInputFrequence();
            m_switchInputFreq = true;
            Channel.Channel_Key key = SelectedChannel[m_completedChnCount];
            int machineID = key.m_nMachineID;
            int machChnID = key.m_nMacChnID;
            ClearGrid(machineID, machChnID, m_decmarcateStatus.UpperFrequence);
            base.Continus();
        }

        /// <summary>
        /// 处理标定信号
        /// </summary>
        /// <param name="sender">attchedline</param>
        /// <param name="e">信号参数</param>
        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            // Signals outside the selection are ignored before any buffer is touched.
            if (!IsLegalSignal(e.datachangesignal))
            {
                return;
            }

            // 更新m_DataBuffer中保存的信号值
            ResetSignalBuffer(e.datachangesignal);

            int machineID = e.datachangesignal.GetMachineID();
            int machChnID = e.datachangesignal.GetMacChnID();

            // 参与标定的信号
            if (!IsLegalSignal(e.datachangesignal))
            {
                return;
            }

            //已经达到最大的输入频率了，并且信号已经发出，标定结束
            if (m_decmarcateStatus != null && m_decmarcateStatus.Completed && m_switchInputFreq && m_completedChnCount >= SelectedChannel.Count && m_upperFreqIndex >= Template.Count - 1)
            {
                OnDemarcated(EventArgs.Empty);
                Reset();
                return;
            }
            bool bNew = false;
            // First event of a run: start at template entry 0 and prepare the hardware while
            // sampling is stopped.
            if (m_decmarcateStatus == null)
            {
                bNew = true;
                m_upperFreqIndex = 0;
                m_switchInputFreq = true;
                m_decmarcateStatus = new UpperFreqStatus(Template[m_upperFreqIndex]);

                // 停止采集
                StopSample();
                DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35448), false);
                // 执行批量平衡
                DemarcateEnv.Instance.HardWare.AllChnBalance();
                // 执行批量置零
                DemarcateEnv.Instance.HardWare.AllChnClearZero(false);
                DemarcateEnv.Instance.SysMainController.HideTip();
                // 启动采集
                StartSample();
            }
            else if (m_completedChnCount >= SelectedChannel.Count
                && m_decmarcateStatus.Completed && m_switchInputFreq)
            {
                // All channels finished this entry, so move to the next template entry.
                bNew = true;
                m_upperFreqIndex++;
                m_decmarcateStatus = new UpperFreqStatus(Template[m_upperFreqIndex]);
            }

            if (bNew)
            {
                // A new template entry starts again from the first selected channel.
                m_completedChnCount = 0;
            }

            // 完成一个模板的标定后，通道顺序错乱情况检测
            if (machineID != SelectedChannel[m_completedChnCount].m_nMachineID ||
                machChnID != SelectedChannel[m_completedChnCount].m_nMacChnID)
            {
                // Events from any channel other than the current one have their buffer cleared and
                // are skipped, which keeps channels in SelectedChannel order.
                e.datachangesignal.GetDataBuffer().Reset();
                return;
            }

            // 标定新的值，切换信号源前执行一系列初始化动作
            if (bNew && m_switchInputFreq)
            {
                // The upper frequency of a new template entry is applied once before the input
                // frequency is switched.
                SwitchUpperFrequency(m_decmarcateStatus.UpperFrequence);
            }

            // 切换标输出
            if (m_switchInputFreq)
            {
                // 更新当前模板
                if (m_decmarcateStatus.Completed)
                {
                    // A completed status is replaced by a fresh one for the same template entry
                    // before its next input frequency is read.
                    m_decmarcateStatus = new UpperFreqStatus(Template[m_upperFreqIndex]);
                }

                DemarcatingStandardValue = m_decmarcateStatus.ReadInputFrequence();
                MarkDemarcating(machineID, machChnID, false);
                // Drives the source with the new input frequency and discards samples taken before
                // the switch.
                SwitchSource(machineID, machChnID, DemarcatingStandardValue);
                m_switchInputFreq = false;
                e.datachangesignal.GetDataBuffer().Reset();
                // Blocks the event thread for 500 ms after switching the source.
                Thread.Sleep(500);
            }

            //只能保存预订频道的量测值
            SaveMeasureValue(e.datachangesignal);
        }

        protected override void FillGrid(Signal signal, float measureValue)
        {
            base.FillGrid(signal, measureValue);
            // The flag is always set first, so the check below depends only on Completed. The
            // current channel counts as done only when its status has finished.
            m_switchInputFreq = true;
            if (m_decmarcateStatus.Completed && m_switchInputFreq)
            {
                m_completedChnCount++;
            }
        }

        /// <summary>
        /// True means the next accepted event must send a new input frequency before saving values.
        /// </summary>
        private bool m_switchInputFreq = true;
    }
}
