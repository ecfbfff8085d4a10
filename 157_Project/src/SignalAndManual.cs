/*
 * Detects a signal trigger in incoming sample blocks and passes the data after the trigger point
 * to ProcessData. It picks one of two paths by whether group 0 uses a negative delay. With
 * positive delay, samples before the trigger are only marked as no-data sections. With negative
 * delay, samples first go into a pre-trigger delay buffer. Once the trigger is found, each group's
 * buffered samples are saved as data just before the trigger point and the buffer is reset. Both
 * paths set m_nTrigPos and m_StopTrigCount before any data is processed.
 */
using System.Collections.Generic;
using Algorithm;
using Channel;

namespace Project
{
    public class SignalAndManual : SignalTrig
    {
        public override void ChangeTriggerState()
        {
            // The base state change waits until the trigger has fired or the delay buffer holds at
            // least m_nDelayCount samples, so a negative-delay run cannot advance before enough
            // pre-trigger data exists.
            if (m_TrigBase.m_IsTrigger || m_Delay.m_nBufferCount >= m_nDelayCount)
            {
                base.ChangeTriggerState();
            }
        }

        protected override void CheckTrig(int nOffset, SampleData _sampleData)
        {
            // Only group 0's setting is checked, and the path it picks serves every group.
            if (m_TrigBase.m_GroupChannelManage.m_SoftSampleParam.IsUseNegativeDelay(0))
            {
                NativeProcess(nOffset, _sampleData);
            }
            else
            {
                PlusProcess(nOffset, _sampleData);
            }
        }

        /// <summary>
        /// 有正延迟时的信号与软件触发的处理
        /// </summary>
        protected void PlusProcess(int nOffset, SampleData _sampleData)
        {
            float fTriggerLevel = 0;
            // The trigger search starts at nOffset and writes an absolute sample position into
            // m_nTrigPos.
            if (Trig.ProcessCheckData(m_lstTrigInfo, true, nOffset, _sampleData, out m_nTrigPos, out fTriggerLevel))
            {
                m_StopTrigCount = GetDelayStopCount(1, m_nTrigPos, m_TrigBase.m_dataCollect, _sampleData.m_nTrigBlockIndex);
                m_TrigBase.ChangeTrigger(true);
                m_bSignalTrig = true;
                m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, m_nTrigPos, false, GetSignalStartInfo(fTriggerLevel));
                // Samples from the start of this chunk up to the trigger have no stored data; for
                // example, a chunk starting at 1000 with the trigger at 1500 gives a 500-point
                // no-data section.
                int count = (int)(m_nTrigPos - _sampleData.GetStartPos(nOffset));
                m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), count);
                m_TrigBase.StoreDataTip();
                // This offset is measured from the start of the whole block (offset 0), not from
                // nOffset.
                ProcessData((int)(m_nTrigPos - _sampleData.GetStartPos(0)), _sampleData);
                return;
            }

            m_TrigBase.WaitTrigTip();
            m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), _sampleData.GetPerChnCount(nOffset));
        }

        /// <summary>
        /// 有负延迟下的信号处理
        /// </summary>
        protected void NativeProcess(int nOffset, SampleData _sampleData)
        {
            int smallOffset = 0;
            float fTriggerLevel = 0;
            // SaveDelayBuffer sets smallOffset, and the trigger search in this block starts there.
            if (!m_Delay.SaveDelayBuffer(nOffset, _sampleData, out smallOffset))
            {
                m_TrigBase.StoreDelayTip();
                m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), _sampleData.GetPerChnCount(nOffset));
                return;
            }

            fTriggerLevel = 0;
            if (!Trig.ProcessCheckData(m_lstTrigInfo, true, smallOffset, _sampleData, out m_nTrigPos, out fTriggerLevel))
            {
                m_TrigBase.WaitTrigTip();
                // With no trigger, the samples from smallOffset to the end of the chunk go into
                // the delay buffer, so it keeps holding the latest data.
                m_Delay.UpdateDelayBuffer(smallOffset, _sampleData.GetPerChnCount(smallOffset), _sampleData);
                m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), _sampleData.GetPerChnCount(nOffset));
                return;
            }

            m_StopTrigCount = GetDelayStopCount(1, m_nTrigPos, m_TrigBase.m_dataCollect, _sampleData.m_nTrigBlockIndex);
            int count = (int)(m_nTrigPos - _sampleData.GetStartPos(smallOffset));
            // Only samples before the trigger go into the buffer, so its contents end just before
            // m_nTrigPos.
            m_Delay.UpdateDelayBuffer(smallOffset, count, _sampleData);
            m_TrigBase.ChangeTrigger(true);
            m_bSignalTrig = true;
            m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, m_nTrigPos, false, GetSignalStartInfo(fTriggerLevel));

            int nPtCount = (int)(m_nTrigPos - _sampleData.GetStartPos(nOffset));
            m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), nPtCount);

            //保存触发点前的数据
            m_TrigBase.m_dataCollect.EditInvalidRange(m_nTrigPos - m_nDelayCount, m_nDelayCount);
            // One scratch array, sized by the largest per-point byte width, is reused for every
            // group.
            byte[] btMoveData = new byte[m_nDelayCount * m_nOneMaxDataBytes];

            //保存各通道的延迟数据
            foreach (KeyValuePair<int, int> pair in m_DicGroupOneDataBytes)
            {
                // A group whose delay buffer cannot be read is skipped and gets no pre-trigger
                // data saved.
                if (m_Delay.GetDelayBuffer(pair.Key, btMoveData))
                {
                    m_TrigBase.m_AnalysisTime.SaveAnalogRebackData(pair.Key, 0, _sampleData.m_nTrigBlockIndex, m_nTrigPos - m_nDelayCount, m_nDelayCount, btMoveData);
                }
            }

            btMoveData = null;
            // Reset runs only after every group's buffer has been copied out.
            m_Delay.Reset();
            m_TrigBase.StoreDataTip();
            ProcessData((int)(m_nTrigPos - _sampleData.GetStartPos(0)), _sampleData);
        }


        /// <summary>
        /// 计算并更新终止存储点,Notice:触发点到终止存储点是有个数时间间隔的。
        /// </summary>
        protected long GetDelayStopCount(int triggerType, long startpos, SampleDataCollect dataCollect, int nInstantIndex)
        {
            // Group 0's negative-delay flag picks the delay count, m_nDelayCount when negative and
            // m_nPlusDelayCount otherwise, and is also passed on as bNeg.
            bool bNeg = m_TrigBase.m_GroupChannelManage.m_SoftSampleParam.IsUseNegativeDelay(0);    //以第一组为基准
            TimeCondition stopstorecondition = m_TrigBase.m_TriggerParam.m_StopStoreParam.GetTeamCondition(0);

            int nDelayCount = m_nDelayCount;
            if (!bNeg)
            {
                nDelayCount = m_nPlusDelayCount;
            }
            // The stop position comes from the stop-store parameters, using group 0's time
            // condition, the sample frequency and the trigger position startpos.
            return m_TrigBase.m_TriggerParam.m_StopStoreParam.GetDelayStopCount(stopstorecondition, triggerType, startpos, m_TrigBase.m_SampleFrequency, nDelayCount, bNeg, dataCollect, nInstantIndex);
        }

        /// <summary>
        /// The empty override means no un-trigger condition is checked in this mode.
        /// </summary>
        protected override void CheckUnTrig(int nOffset, SampleData _sampleData)
        {
        }

        public SignalAndManual()
            : base()
        {
        }

    }
}
