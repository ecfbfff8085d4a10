/*
 * Handles storage that starts at one computed time and stops at another, one sample block at a
 * time, under the shared m_TrigBase.m_lock. On the first block it computes the start position and
 * the stop position, then clears m_IsFrist so both values stay fixed. Each block then follows the
 * same pause and triggering steps as TimeAndManual. When not triggering, CheckStart looks for the
 * start inside the block. CheckStop runs for every block except paused ones, so a start and a stop
 * that fall in the same block are both handled.
 */
namespace Project {
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using Algorithm;
    using Channel;
    
    
    /// <summary>
    /// 类 TimeAndTime 的说明
    /// </summary>
    public class TimeAndTime : Trig {
        
        /// <summary>
        /// Absolute sample position where storage should start, computed once from the start-time
        /// condition.
        /// </summary>
        protected long m_StartPos;
        
        /// <summary>
        /// Absolute sample position where storage should stop; CheckStop compares it with block
        /// positions rather than treating it as a length.
        /// </summary>
        protected long m_StopTrigCount;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PutInSampleData(SampleData _sampleData) {
            bool useAbTime = default(bool);
            object @lock = default(object);
            bool lockTaken0 = false;
            try {
                Monitor.Enter(@lock = m_TrigBase.m_lock, ref lockTaken0);
                // The stop position depends on m_StartPos, so it is computed second, using team
                // condition 0 and the start trigger type of group 0.
                if (m_TrigBase.m_IsFrist) {
                    useAbTime = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.m_bUseAbTime;
                    m_StartPos = m_TrigBase.m_dataCollect.CalKeepDataPos(useAbTime, 
                        m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.m_TrigTime, 
                        m_TrigBase.m_SampleFrequency, _sampleData.m_nTrigBlockIndex);
                    m_StopTrigCount = m_TrigBase.m_TriggerParam.m_StopStoreParam.GetStopCount(
                        m_TrigBase.m_TriggerParam.m_StopStoreParam.GetTeamCondition(0), 
                        m_TrigBase.m_GroupChannelManage.m_SoftSampleParam.GetStartTrigType(0), 
                        m_StartPos, m_TrigBase.m_SampleFrequency, 
                        m_TrigBase.m_dataCollect, _sampleData.m_nTrigBlockIndex);
                    m_TrigBase.m_IsFrist = false;
                }
                // A paused base marks the block as no-data, stops storage and returns before
                // CheckStop runs.
                if (m_TrigBase.m_IsPause) {
                    m_TrigBase.WaitTrigTip();
                    m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0));
                    m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, 
                        _sampleData.GetStartPos(0), true, null);
                    return;
                }
                // While triggering, only a pending start is recorded, at the block start; the stop
                // test still follows below.
                if (m_TrigBase.m_IsTrigger) {
                    m_TrigBase.StoreDataTip();
                    if (m_TrigBase.m_IsPending) {
                        m_TrigBase.m_IsPending = false;
                        m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, 
                            _sampleData.GetStartPos(0), true, null);
                    }
                }
                else {
                    m_TrigBase.WaitTrigTip();
                    m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, 
                        _sampleData.GetStartPos(0), true, null);
                    // Storage was just stopped at the block start, and CheckStart may restart it
                    // at m_StartPos later in the same block.
                    CheckStart(_sampleData);
                }
                // Runs whether or not storage is active, so the stop position is applied in
                // whichever block contains it.
                CheckStop(_sampleData);
            }
            finally {
                if (lockTaken0) {
                    Monitor.Exit(@lock);
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CheckStart(SampleData _sampleData) {
            int nCount = default(int);
            // The start must fall within [block start, block start + count]; otherwise the whole
            // block is marked as no-data.
            if (m_StartPos > (_sampleData.GetStartPos(0) + _sampleData.GetPerChnCount(0)) 
                    || m_StartPos < _sampleData.GetStartPos(0)) {
                m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0));
                return;
            }
            // Example: a block start of 1000 and m_StartPos 1100 mark 100 samples as no-data
            // before the start event at 1100.
            nCount = (int)(m_StartPos - _sampleData.GetStartPos(0));
            m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(0), nCount);
            m_TrigBase.StoreDataTip();
            m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, m_StartPos, false, 
                TimeAndManual.GetTimeStartInfo(m_TrigBase.m_TriggerParam));
            m_TrigBase.ChangeTrigger(true);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CheckStop(SampleData _sampleData) {
            int nCount = default(int);
            // A stop position beyond the end of this block is left for a later block.
            if (_sampleData.GetPerChnCount(0) + _sampleData.GetStartPos(0) < m_StopTrigCount) {
                return;
            }
            // A stop position earlier than this block is ignored, so only the block containing it
            // acts on it.
            if (m_StopTrigCount < _sampleData.GetStartPos(0)) {
                return;
            }
            // Example: a block start of 1000, 500 samples and a stop at 1300 give 200 trailing
            // no-data samples starting at 1300.
            nCount = (int)(_sampleData.GetPerChnCount(0) + _sampleData.GetStartPos(0) - m_StopTrigCount);
            m_TrigBase.AddNoDataSection(m_StopTrigCount, nCount);
            m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, m_StopTrigCount, 
                false, m_TrigBase.GetTimeStopInfo(
                    m_TrigBase.m_GroupChannelManage.m_SoftSampleParam.GetStartTrigType(0)));
            // After stopping at m_StopTrigCount, the base returns to its waiting state with
            // triggering turned off.
            m_TrigBase.WaitTrigTip();
            m_TrigBase.ChangeTrigger(false);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TimeAndTime() {
        }
    }
}
