/*
 * Each incoming sample block is run through a trigger state machine that lives on the shared
 * m_TrigBase and is guarded by its lock. While paused, the whole block is marked as a no-data
 * section and StopTrig is called at the block's start. Otherwise, the first block records a start
 * event at position 0, and a pending flag records a further start event at the block's start
 * position.
 */
using System.Windows;

using Algorithm;
using Channel;

namespace Project
{
    /// <summary>
    /// 循环触发下的循环停止
    /// </summary>
    public class CycAndCyc : Trig
    {

        /// <summary>
        /// 对应的SampleData的数据处理函数
        /// </summary>
        public override void PutInSampleData(SampleData _sampleData)
        {
            lock (m_TrigBase.m_lock)
            {
                //处理暂停采样的状态
                if (m_TrigBase.m_IsPause)
                {
                    m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0));

                    // Clearing the first flag here means that once sampling is unpaused, no start
                    // event is recorded at position 0.
                    if (m_TrigBase.m_IsFrist)
                    {
                        m_TrigBase.m_IsFrist = false;
                        m_TrigBase.m_IsLastIsStopState = false;
                    }

                    m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), true, null);
                    return;
                }

                bool bIsFrist = false;

                //开始采样
                if (m_TrigBase.m_IsFrist)
                {
                    bIsFrist = true;
                    m_TrigBase.m_IsFrist = false;
                    m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, 0L, false, "");
                }

                if (m_TrigBase.m_IsPending)
                {
                    m_TrigBase.m_IsPending = false;

                    // A first block has already recorded its start event at position 0, so a
                    // pending flag on that same block adds no second event.
                    if (!bIsFrist)
                        m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), true, null);
                }

                m_TrigBase.m_IsLastIsStopState = false;
                return;
            }
        }


    }
}
