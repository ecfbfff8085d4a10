/*
 * Runs a batch frequency calibration. For each template frequency it switches the excitation
 * source, then records one measurement from each selected channel in turn before moving on to the
 * next frequency. The first data event balances and zeroes all channels. Each later event is kept
 * only if it comes from the channel the cursor expects, and FillGrid moves that cursor on after a
 * value is written. Once the frequency index passes the last template entry, the next event raises
 * the completion notification and resets the handler.
 */
using System;
using System.Linq;

namespace DORVAREN.Demarcate.LowerFreqPrecision
{
    /// <summary>
    /// 处理循环批次完成事件
    /// </summary>
    class LowerFreqEventBatchHandler : LowerFreqHandler
    {
        /// <summary>
        /// 过程变量初始化
        /// </summary>
        private int m_currentChnIndex = -1;
        /// <summary>
        /// True when the next accepted block must first switch the source to a new frequency.
        /// FillGrid sets it again after the last channel of a frequency.
        /// </summary>
        private bool m_switchInputFreq = true;
       
        /// <summary>
        /// 该方法执行默认的批次完成操作
        /// </summary>
        /// <param name="sender">参见基类实现方法</param>
        /// <param name="e">数据通道改变参数</param>
        public override void OnSignalDataChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
            if (!IsLegalSignal(e.datachangesignal))
            {
                return;
            }
            //当采集恢复启动时，需要清除该 signal 通道时间上最早的数据，先填满基础数据缓存区
            ResetSignalBuffer(e.datachangesignal);
            //获得该变化源的机器号及通道号
            int machID = e.datachangesignal.GetMachineID();
            int macChnID = e.datachangesignal.GetMacChnID();

            //所有频率都已完成，校准结束
            if (m_currentFreqIndex >= m_templates.Count)
            {
                OnDemarcated(EventArgs.Empty);
                Reset();
                return;
            }
            
            // A negative frequency index marks a fresh run, and ClearDataBuffer sets it to -1, so
            // clearing also repeats this sequence. Sampling is stopped around the hardware balance
            // and zero, then restarted.
            if (m_currentFreqIndex < 0)
            {
                //开始校准，说明是第一次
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
            //保证相同机器的相同通道
            if (machID != SelectedChannel[m_currentChnIndex].m_nMachineID
                || macChnID != SelectedChannel[m_currentChnIndex].m_nMacChnID)
            {
                //丢弃前一块数据
                e.datachangesignal.GetDataBuffer().Reset();
                // Blocks from any other channel are thrown away, so measurements are taken
                // strictly in SelectedChannel order.
                return;
            }
            //执行到此处说明此次切片为一个新的激励频率的开始
            if (m_switchInputFreq)
            {
                m_completedChnCount = 0;
                float freq = m_templates[m_currentFreqIndex];
                m_currentInputFrequence = freq;
                MarkDecmarcating(machID, macChnID, true);
                //标记之前激励源是否切换到实际值
                if (SignalSourceHelper.GetSignalSourceType() != SignalSourceType.Agilent)
                {
                    IsInnerVoltage = false;
                    SwitchStrainSourceValue(machID, macChnID, InputVoltage);
                }
                float realameasutreValue;
                // Sources other than Agilent first get the strain source switched above. The
                // voltage is sent divided by 1000, so an InputVoltage of 500 goes out as 0.5.
                SwitchAglient(AgilentWaveType.AC, m_currentInputFrequence, InputVoltage / 1000.0f,out realameasutreValue);
                // Clearing the flag makes later blocks at this frequency skip the switch. This
                // same call still goes on to SaveMeasureValue after the one-second pause.
                m_switchInputFreq = false;
                //丢弃当前的数据段，并标记采集方向已经改变
                e.datachangesignal.GetDataBuffer().Reset();
                //等待工频噪音影响消除
                System.Threading.Thread.Sleep(1000);
            }

            //记录测量值【从当前信号能量计算获得】,将计算通道保存到列表中
            SaveMeasureValue(e.datachangesignal);
        }
        /// <summary>
        /// 重载了对网格的填充
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="measureValue"></param>
        protected override void FillGrid(Algorithm.Signal signal, float measureValue)
        {
            base.FillGrid(signal, measureValue);
            // Example with two channels and three frequencies: the channel index runs 0, 1 and
            // then wraps to 0 while the frequency index goes 0, 1, 2, 3. At 3, the next data event
            // ends the calibration.
            m_currentChnIndex++;
            if (m_currentChnIndex >= SelectedChannel.Count)
            {
                m_completedChnCount++;
                m_currentChnIndex = 0;
                m_switchInputFreq = true;
                m_currentFreqIndex++;
            }
        }
        /// <summary>
        /// 重置校准处理程序，从头开始校准
        /// </summary>
        public override void Reset()
        {
            // Re-arms the switch so the first data block after a reset outputs the current
            // frequency before any measuring.
            base.Reset();
            //默认准备输出第一个频率的正弦波
            m_switchInputFreq = true;
        }
        /// <summary>
        /// 重载了清除参数缓存数据
        /// </summary>
        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            //第一个值不再着重考虑，取消第一个值的记录
            m_firstValue.Clear();
            m_completedChnCount = 0;
            // With the index back at -1, the next data event takes the first-run branch again. The
            // standard value is also cleared to 0.
            m_currentFreqIndex = -1;
            m_switchInputFreq = true;
            DemarcatingStandardValue = 0;
        }
    }

}
