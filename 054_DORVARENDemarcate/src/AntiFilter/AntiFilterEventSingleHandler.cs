/*
 * Drives an anti-filter calibration in which the selected channels are measured one after another,
 * each over every frequency point of the template. Each data-change event for the current channel
 * applies the current point's source setting once, guarded by _mSwitchSource, waits a second and
 * saves a measurement. FillGrid then moves to the next point and, after the last one, to the next
 * channel. ClearDataBuffer sets the frequency index to -1, which makes the next event stop
 * sampling, balance and zero all hardware channels and restart before the first point. Once the
 * channel index reaches the signal count, the next event reports completion and resets.
 */
using System;
using Channel;
using ObdeVio;
using Algorithm;
using System.Threading;

namespace DORVAREN.Demarcate.AntiFilter
{
    /// <summary>
    /// 处理只有一个通道参与标定时的标定事件
    /// </summary>
    class AntiFilterEventSingleHandler : AntiFilterEventHandler
    {
        /// <summary>
        /// 当用户对波形暂停后选择继续时操作的事件。
        /// </summary>
        /// <remarks>
        /// 室温压力状态，它会重新设置当前频率为初始频率，
        /// 当前通道为第一个通道，并且发出标定状态改变的事件，
        /// 但不清除当前通道已经标定的数据信息，重新设置内部的状态属性。
        /// 
        /// 初始频率一般都从第一个频率点开始，它采用Power Sine
        /// 方式输出并且稳定后再分析处理。高温、低温、室压压力状态都可能采用这种方式开始。
        /// </remarks>
        public override void Continus()
        {
            /*
             * 根据单通道的特点做如下处理：
             * 1、还原当前频率
             * 2、还原当前通道使用的输出信号类型
             * */
            m_currentFreqIndex = 0;
            // 首频率还是需要更换的。
            _mSwitchSource = true;
            // CurrentInputFrequency is set here from the raw InputValue without the EndFrequency
            // conversion; the next accepted data event recomputes it because _mSwitchSource is
            // true.
            AntiFilterRangeValue rangeValue = Template[m_currentFreqIndex];
            CurrentInputFrequency = rangeValue.InputValue;
            {
                Channel_Key chnKey = SelectedChannel[_mCurrentChnIndex];
                int machinid = chnKey.m_nMachineID;
                int chnid = chnKey.m_nMacChnID;

                // ClearGrid is called only for the current channel's machine and channel id, and
                // _mCurrentChnIndex is not changed here, so it must already index SelectedChannel;
                // channels finished earlier keep their results.
                ClearGrid(machinid, chnid);
            }


            base.Continus();

        }

        /// <summary>
        /// 信号数据改变时做的操作。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks>
        /// <para>当这个通道参与标定时，这方法必须在标定完成后，响应通道标定完成事件。</para>
        /// <para>1、检查当前信号是否合法，如果不是，则忽略不做任何操作，对于需要设置恢复标记的标定会
        /// 重置恢复标记。</para>
        /// <para>2、设置当前数据用于标定的个数</para>
        /// <para>3、向源发数据命令</para>
        /// </remarks>
        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            if (!IsLegalSignal(e.datachangesignal))
            {
                return;
            }
            ResetSignalBuffer(e.datachangesignal);
            int machineId = e.datachangesignal.GetMachineID();
            int chnId = e.datachangesignal.GetMacChnID();
            // All channels are done once FillGrid has moved the channel index past the last
            // signal, so completion is raised and state reset. This check counts
            // m_selectedSignals, while the checks below count SelectedChannel.
            if (_mCurrentChnIndex >= m_selectedSignals.Count)
            {
                OnDemarcated(EventArgs.Empty);
                Reset();
                return;
            }
           
            // A negative index comes from ClearDataBuffer. Sampling is stopped, every channel is
            // balanced and zeroed while a tip is shown, and sampling is restarted before the first
            // point is set up.
            if (m_currentFreqIndex < 0)
            {
                m_firstValue.Clear();
                m_completedChnCount = 0;
                _mCurrentChnIndex = 0;
                //发送STOP命令
                this.StopSample();

                DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35448), false);
                //对硬件做自动平衡,重置前提是停止标定
                DemarcateEnv.Instance.HardWare.AllChnBalance(); //标定停止前，对所有通道进行平衡
                DemarcateEnv.Instance.HardWare.AllChnClearZero(false);

                DemarcateEnv.Instance.SysMainController.HideTip();
                //开始标定
                this.StartSample();
                _mSwitchSource = true;
                m_currentFreqIndex = 0;

            }

            // Events from any channel other than the current one are dropped, so channels are
            // measured strictly in SelectedChannel order.
            if (_mCurrentChnIndex >= SelectedChannel.Count || SelectedChannel[_mCurrentChnIndex].m_nMachineID != machineId
                || SelectedChannel[_mCurrentChnIndex].m_nMacChnID != chnId)
            {
                return;
            }
            // The source is switched only once per frequency point; FillGrid sets _mSwitchSource
            // again after a point is saved.
            if (m_completedChnCount >= 0 && m_completedChnCount <= SelectedChannel.Count && _mSwitchSource)
            {
                AntiFilterRangeValue rangeValue = Template[m_currentFreqIndex];
                CurrentInputFrequency = rangeValue.InputValue;
                // EndFrequency entries store an exponent: the frequency is SampleFrequency ×
                // 2^InputValue / 2.56, rounded to six decimals. With SampleFrequency 25600 and
                // InputValue -1, 25600 × 0.5 / 2.56 = 5000.
                if (rangeValue.RangeType == RangeValueType.EndFrequency)
                {
                    CurrentInputFrequency = (float)Math.Round((SampleFrequency * Math.Pow(2, rangeValue.InputValue) / 2.56f), 6);
                }
                MarkDemarcating(machineId, chnId, false);
                // Non-Agilent sources drive the strain source with InputVoltage and record that as
                // the multimeter value. The Agilent path sets an AC wave at InputVoltage / 1000
                // and records the rms value it reports back.
                if (SignalSourceHelper.GetSignalSourceType() != SignalSourceType.Agilent)
                {
                    IsInnerVoltage = false;
                    SwitchStrainSourceValue(machineId, chnId, InputVoltage);
                    MultimeterValue = InputVoltage;
                }
                else
                {
                    float actvaluerms;
                    SwitchAglient(AgilentWaveType.AC, CurrentInputFrequency, InputVoltage / 1000, out actvaluerms);
                    MultimeterValue = actvaluerms;//有效值
                }
                _mSwitchSource = false;
                // After switching, the buffer is emptied and the calling thread blocks for one
                // second before the measurement is saved below.
                e.datachangesignal.GetDataBuffer().Reset();
                Thread.Sleep(1000);

            }
            else
            {
                m_completedChnCount = 0;
            }
            if (machineId != SelectedChannel[_mCurrentChnIndex].m_nMachineID || chnId != SelectedChannel[_mCurrentChnIndex].m_nMacChnID)
            {
                e.datachangesignal.GetDataBuffer().Reset();
                return;
            }
            // Reached on every accepted event for the current channel, including the one that has
            // just switched the source.
            SaveMeasureValue(e.datachangesignal);
      
        }
        
        /// <summary>
        /// 完成当前通道的处理标定。
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="measureValue"></param>
        protected override void FillGrid(Signal signal, float measureValue)
        {
            // Advances the point after the base class fills the grid. With a three-point template,
            // indexes 0, 1 and 2 are measured; the index then reaches 3, the completed count and
            // channel index each rise by one, and the point index returns to 0.
            base.FillGrid(signal, measureValue);
            //超过了当前频率的个数
            m_currentFreqIndex++;
            _mSwitchSource = true;
            if (m_currentFreqIndex < Template.Count)
            {
                return;
            }
            //超过了当前通道的个数
            m_completedChnCount++;
            _mCurrentChnIndex++;
            m_currentFreqIndex = 0;
        }

 

        /// <summary>
        /// 标定结束后，重置所有状态。
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            ResetSignalDataBuffer();
        }
        /// <summary>
        /// 清空数据缓冲区
        /// </summary>
        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            m_firstValue.Clear();
            m_completedChnCount = 0;
            // -1 makes the next OnSignalDataChanged run the stop, balance, zero and restart
            // sequence before the first point.
            m_currentFreqIndex = -1;
            _mCurrentChnIndex = 0;
        }
  

        #region 成员变量
        /// <summary>
        /// Starts at -1; ClearDataBuffer and the restart sequence in OnSignalDataChanged set it to
        /// 0.
        /// </summary>
        private int _mCurrentChnIndex = -1;
        /// <summary>
        /// True means the next accepted event must apply the current point's source setting.
        /// </summary>
        private bool _mSwitchSource = true;
   
        #endregion //成员变量
    }
}
