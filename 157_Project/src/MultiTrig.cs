/*
 * Combines a time-and-count trigger and a signal-and-time trigger that share one TrigBase, routing
 * each sample block to one of them. An active signal trigger takes every block; otherwise the time
 * trigger gets blocks while saving or when its range overlaps the block, and the signal trigger
 * gets the rest.
 */
namespace Project
{
    public class MultiTrig : Trig
    {
        protected TimeAndTimeCycle m_TimeCycleTrig;  //时间和数量
        protected SignalAndTime m_SignalTrig;//信号和时间

        public override void ChangePauseState()
        {
            // Before the first sample block arrives the state change is ignored.
            if (m_TrigBase.m_IsFrist)
            {
                return;
            }
            base.ChangePauseState();   
        }

        public override void ChangeTriggerState()
        {
            if (m_TrigBase.m_IsFrist)
            {
                return;
            }
            base.ChangeTriggerState();
        }

        public override bool Init(SoftTrigCondition condition)
        {
            bool bRes = base.Init(condition);
            // Both sub-triggers are pointed at this trigger's TrigBase before their own Init, so
            // they read and change the same state.
            m_TimeCycleTrig.m_TrigBase = m_TrigBase;
            m_SignalTrig.m_TrigBase = m_TrigBase;
            m_TimeCycleTrig.Init(condition);
            m_SignalTrig.Init(condition);
            return bRes;
        }

        public override void PutInSampleData(Algorithm.SampleData _sampleData)
        {
            int nChnIndex = 0;
            m_TimeCycleTrig.ResetTrigEndOffset();
            // The first block prepares the time trigger from its trigger block index and clears
            // the flag, so this runs once.
            if (m_TrigBase.m_IsFrist == true)
            {
                m_TimeCycleTrig.FirstDataComePrepare(_sampleData.m_nTrigBlockIndex);
                m_TrigBase.m_IsFrist = false;
            }
            if (m_SignalTrig.IsSignalTrig())
            {
                m_SignalTrig.PutInSampleData(_sampleData);
                return;
            }
            if (m_TimeCycleTrig.IsSaveData() == true)
            {
                m_TimeCycleTrig.PutInSampleData(_sampleData);
            }
            else
            {
                long start = _sampleData.GetStartPos(nChnIndex);
                int nPerChnCount = _sampleData.GetPerChnCount(nChnIndex);
                m_TimeCycleTrig.JudgeAndChangeStartPos(start);
                if (m_TimeCycleTrig.IsExistDealRange(start, nPerChnCount) == true)
                {
                    // A time range overlapping this block discards the signal trigger's buffered
                    // data before the time trigger takes the block.
                    m_SignalTrig.ResetBuffer();
                    m_TimeCycleTrig.PutInSampleData(_sampleData);
                }
                else
                {
                    m_SignalTrig.PutInSampleData(_sampleData);
                }
            }
        } 
    }
}
