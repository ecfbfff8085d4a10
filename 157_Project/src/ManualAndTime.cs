/*
 * Handles each incoming sample block for a trigger that starts by hand and stops at a computed
 * position. While paused or not triggered, the block is recorded as a no-data section and StopTrig
 * is called. While triggered, a pending start logs a start event and fixes m_StopTrigCount, and
 * each later block is checked against it, all under m_TrigBase.m_lock.
 */
using Algorithm;
using Channel;
using System.Linq;
using System.Text;

namespace Project
{
    public class ManualAndTime : Trig
    {
        /// <summary>
        /// Absolute sample position at which storing ends; set once per pending start and read by
        /// CheckStop on later blocks.
        /// </summary>
        private long m_StopTrigCount = 0;

        public override void PutInSampleData(SampleData _sampleData)
        {
            lock (m_TrigBase.m_lock)
            {
                if (m_TrigBase.m_IsPause)
                {
                    m_TrigBase.WaitTrigTip();
                    m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0));
                    m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), true, null);
                    return;
                }

                if (m_TrigBase.m_IsTrigger)
                {
                    m_TrigBase.StoreDataTip();
                    // Clearing the flag makes the start event and stop position happen only on the
                    // first triggered block.
                    if (m_TrigBase.m_IsPending)
                    {
                        m_TrigBase.m_IsPending = false;
                        StringBuilder sb = new StringBuilder();
                        sb.Append(m_TrigBase.l_ManualStart);
                        sb.Append(":");
                        sb.Append(m_TrigBase.l_TRIG_1);
                        // The shown trigger number is one past m_TriggerCount.
                        sb.Append(m_TrigBase.m_TriggerCount + 1);
                        sb.Append(m_TrigBase.l_TRIG_2);
                        string strTrigInfo = sb.ToString();
                        m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), true, strTrigInfo);
                        m_StopTrigCount = m_TrigBase.m_TriggerParam.m_StopStoreParam.GetStopCount(m_TrigBase.m_TriggerParam.m_StopStoreParam.GetTeamCondition(0), m_TrigBase.m_TriggerParam.GetStartTrigType(0), _sampleData.GetStartPos(0),
                                m_TrigBase.m_SampleFrequency, m_TrigBase.m_dataCollect, _sampleData.m_nTrigBlockIndex);
                    }
                    CheckStop(_sampleData);
                }
                else
                {
                    m_TrigBase.WaitTrigTip();
                    m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0));
                    m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), true, null);
                }
            }
        }
    

        protected void CheckStop(SampleData _sampleData)
        {
            // Acts only when the stop position is not before this block's start; a stop position
            // already passed is ignored.
            if (m_StopTrigCount >= _sampleData.GetStartPos(0))
            {
                if (_sampleData.GetStartPos(0) + _sampleData.GetPerChnCount(0) >= m_StopTrigCount)
                {
                    // Samples from the stop position to block end, e.g. start 1000, count 500,
                    // stop 1200 gives 300.
                    int nCount = (int)(_sampleData.GetStartPos(0) + _sampleData.GetPerChnCount(0) - m_StopTrigCount);
                    m_TrigBase.AddNoDataSection(m_StopTrigCount, nCount);
                    m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, m_StopTrigCount, false, m_TrigBase.GetTimeStopInfo(m_TrigBase.m_GroupChannelManage.m_SoftSampleParam.GetStartTrigType(0)));
                    // Turning triggering off sends later blocks to the else branch.
                    m_TrigBase.ChangeTrigger(false);
                }
            }
        }
       
    }
}
