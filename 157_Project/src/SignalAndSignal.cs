/*
 * Implements a trigger that starts and stops on signal conditions. Init builds one condition list
 * for starting and one for stopping, and each incoming block goes to ProcessData under the shared
 * lock. ProcessData sends untriggered data to CheckTrig and triggered data to CheckUnTrig. When
 * either method finds its event, it flips the trigger state and calls ProcessData again from that
 * sample. This lets one block hold several start/stop transitions. m_bStopDeal, taken from
 * StopTrig's result, ends all later processing.
 */
using Algorithm;
using Channel;
using System.Collections.Generic;

namespace Project
{
    public class SignalAndSignal : Trig
    {
        protected List<TRIG_INFO> m_lstStartTrigInfo;
        protected List<TRIG_INFO> m_lstEndTrigInfo;
        /// <summary>
        /// Per-group byte sizes filled by GetMaxOnDataBytes and handed to PrepareTrigInfo with the
        /// buffer indices.
        /// </summary>
        protected Dictionary<int, int> m_DicGroupOneDataBytes;
        protected Dictionary<int, int> m_BufferIndex;

        /// <summary>
        /// Set from StopTrig's return value. Once true, every later block only raises the
        /// stop-sample tip.
        /// </summary>
        protected bool m_bStopDeal;

        public override bool Init(SoftTrigCondition condition)
        {
            if (!base.Init(condition))
                return false;

            // Returns the largest per-sample byte count. It and both dictionaries build the start
            // list and the stop list below.
            int nOneDataBytes = m_TrigBase.m_AnalysisTime.GetMaxOnDataBytes(out m_DicGroupOneDataBytes);//获取采样开始时间信号索引
            m_BufferIndex = m_TrigBase.m_AnalysisTime.GetGroupIDDicBufferIndex();
            m_lstStartTrigInfo.Clear();
            m_lstEndTrigInfo.Clear();
            m_lstStartTrigInfo = PrepareTrigInfo(m_TrigBase.m_TriggerParam.m_StartStoreParam.m_lstSignalTrig, nOneDataBytes, m_BufferIndex, m_DicGroupOneDataBytes);
            m_lstEndTrigInfo = PrepareTrigInfo(m_TrigBase.m_TriggerParam.m_StopStoreParam.m_lstSignalTrig, nOneDataBytes, m_BufferIndex, m_DicGroupOneDataBytes);
            return true;
        }

        public override void PutInSampleData(SampleData _sampleData)
        {
            // Processing of the block runs entirely under m_TrigBase.m_lock, including the
            // recursive calls into ProcessData after each start or stop event.
            lock (m_TrigBase.m_lock)
            {
                ProcessData(0, _sampleData);
            }
        }

        /// <summary>
        /// nOffset is the sample index inside the block where processing resumes. It is 0 for a
        /// fresh block.
        /// </summary>
        public void ProcessData(int nOffset, SampleData _sampleData)
        {
            int nCount;
            if (m_bStopDeal)
            {
                m_TrigBase.StopSampleTip();
                return;
            }

            // Samples left after nOffset on channel 0. For example, a 1000-sample block at offset
            // 400 leaves 600, and an offset of 1000 ends the recursion.
            nCount = _sampleData.GetPerChnCount(0) - nOffset;
            if (nCount <= 0)
                return;

            // A maximum of 0 means unlimited. Once the maximum is reached, the block is recorded
            // as a no-data section instead of being checked.
            if (m_TrigBase.m_MaxTriggerCount != 0 && m_TrigBase.m_TriggerCount >= m_TrigBase.m_MaxTriggerCount)
            {
                m_TrigBase.StopSampleTip();
                m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), _sampleData.GetPerChnCount(nOffset));
                return;
            }

            if (!m_TrigBase.m_IsTrigger)//开始未检测到触发信号时
            {
                CheckTrig(nOffset, _sampleData);
                return;
            }

            m_TrigBase.StoreDataTip();
            CheckUnTrig(nOffset, _sampleData);   //检测停止触发信号
        }

        protected void CheckTrig(int nOffset, SampleData _sampleData)
        {
            long lCurPos = 0;
            //检测开始触发
            float fDeltTime = 0;
            // Searches the start conditions from nOffset. On success, lCurPos is the absolute
            // sample position of the event and fDeltTime feeds the event info.
            if (!Trig.ProcessCheckData(m_lstStartTrigInfo, true, nOffset, _sampleData, out lCurPos, out fDeltTime))
            {
                m_TrigBase.WaitTrigTip();
                m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), _sampleData.GetPerChnCount(nOffset));
                return;
            }

            m_TrigBase.ChangeTrigger(true);
            m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, lCurPos, false, GetSignalStartInfo(fDeltTime));

            // Samples before the trigger point are not stored. For example, a block starting at
            // 5000 with the event at 5300 records 300 no-data samples.
            int nCount = (int)(lCurPos - _sampleData.GetStartPos(nOffset));
            m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), nCount);

            m_TrigBase.StoreDataTip();
            // The offset is relative to the block start: 5300 - 5000 = 300. Because the trigger is
            // now set, the rest of the block goes to CheckUnTrig.
            ProcessData((int)(lCurPos - _sampleData.GetStartPos(0)), _sampleData);
        }

        protected void CheckUnTrig(int nOffset, SampleData _sampleData)
        {
            float fDeltTime = 0;
            long lCurPos = 0;
            if (!Trig.ProcessCheckData(m_lstEndTrigInfo, false, nOffset, _sampleData, out lCurPos, out fDeltTime))
            {
                // No stop event in this block, so the whole block stays in the storing state.
                return;
            }
            m_TrigBase.ChangeTrigger(false);
            //将触发信号加进去
            m_bStopDeal = m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, lCurPos, false, GetSignalStartInfo(fDeltTime));
            m_TrigBase.WaitTrigTip();
            // Resumes after the stop point with the trigger cleared, so CheckTrig searches the
            // remainder for the next start.
            ProcessData((int)(lCurPos - _sampleData.GetStartPos(0)), _sampleData);
        }
    }
}
