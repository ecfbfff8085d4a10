/*
 * Sample blocks are handled when both start and stop are manual, with everything kept under the
 * m_TrigBase lock. A paused block, or one that arrives when not triggered, becomes a no-data
 * section and StopTrig is called at its start. A triggered block adds no section; if the pending
 * flag is set, a start event is recorded at the block's start position.
 */
using System.Windows;

using Algorithm;
using Channel;

namespace Project
{
    /// <summary>
    /// 无外部触发且时间完成，这里不存在WaveForm的可能性。
    /// </summary>
    public class ManualAndManual : Trig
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
                    m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), true, null);
                    return;
                }

                //内部主动停止色的情况
                if (m_TrigBase.m_IsTrigger)
                {
                    //触发间隔时间起来了，重新开始触发
                    if (m_TrigBase.m_IsPending)
                    {
                        m_TrigBase.m_IsPending = false;
                        // The pending flag is cleared first, so the start event is recorded only
                        // once per pending cycle.
                        m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), true, null);
                    }
                    return;
                }

                // This covers the untriggered, unpaused case, and it is handled the same way as a
                // pause.
                m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0));
                m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), true, null);
            }
        }
    }
}
