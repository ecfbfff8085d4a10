/*
 * Decides, for each incoming sample block, whether storage should start at a time computed from
 * the start-time condition, and marks which parts of the block hold no stored data.
 * PutInSampleData does all of its work while holding the shared m_TrigBase.m_lock and reads and
 * changes the pause, trigger and pending flags kept on m_TrigBase. A paused base stops the block,
 * and a base that is already triggering keeps storing. Otherwise the start position is computed
 * and tested against the block only until the first start, which m_bAutoCheck records.
 * GetTimeStartInfo builds the start-event text, and TimeAndTime reuses it.
 */
namespace Project {
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using Algorithm;
    using Channel;
    
    
    /// <summary>
    /// 类 TimeAndManual 的说明
    /// </summary>
    public class TimeAndManual : Trig {
        
        /// <summary>
        /// Set once a time-based start has fired; after that, blocks that arrive while not
        /// triggering are marked as no-data and no new start position is computed.
        /// </summary>
        protected bool m_bAutoCheck;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetTimeStartInfo(SoftSampleParam param) {
            string timeStr = string.Empty;
            float trigTime = 0;
            // A stop time type of 0 shows the raw trigger time; otherwise the value and its type
            // text are shown, but only for cyclic triggering.
            if (param.m_StopStoreParam.GetTimeType() == 0) {
                timeStr = param.m_StartStoreParam.m_TimeCondition.m_TrigTime.ToString();
            }
            else if (param.m_StartStoreParam.m_TimeCondition.m_bCycTrig) {
                trigTime = param.m_StartStoreParam.m_TimeCondition.GetValue();
                timeStr = trigTime.ToString() + param.m_StartStoreParam.m_TimeCondition.GetStringBytype();
            }
            if (timeStr == string.Empty) {
                return ObdeVio.MultiLanguage.GetText(592);
            }
            return string.Format("{0}[{1}]", ObdeVio.MultiLanguage.GetText(592), timeStr);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PutInSampleData(SampleData _sampleData) {
            bool useAbTime = default(bool);
            long pos = default(long);
            bool trig = default(bool);
            int nCount = default(int);
            object @lock = default(object);
            bool lockTaken0 = false;
            try {
                // The lockTaken flag lets the finally block release the monitor only if it was
                // acquired, and this also holds for each early return below.
                Monitor.Enter(@lock = m_TrigBase.m_lock, ref lockTaken0);
                // Pause takes precedence: the whole block becomes a no-data section and storage is
                // stopped at the block start.
                if (m_TrigBase.m_IsPause) {
                    m_TrigBase.WaitTrigTip();
                    m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0));
                    m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, 
                        _sampleData.GetStartPos(0), true, null);
                    return;
                }
                // While already triggering, a pending start is recorded once at the block start
                // and the flag is cleared, so later blocks add no second event.
                if (m_TrigBase.m_IsTrigger) {
                    m_TrigBase.StoreDataTip();
                    if (m_TrigBase.m_IsPending) {
                        m_TrigBase.m_IsPending = false;
                        m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, 
                            _sampleData.GetStartPos(0), true, null);
                    }
                    return;
                }
                // Not triggering: storage is stopped at the block start before the start condition
                // is tested.
                m_TrigBase.WaitTrigTip();
                m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, 
                    _sampleData.GetStartPos(0), true, null);
                // The time condition has already fired once, so the block is skipped without
                // another start check.
                if (m_bAutoCheck) {
                    m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0));
                    return;
                }
                useAbTime = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.m_bUseAbTime;
                pos = m_TrigBase.m_dataCollect.CalKeepDataPos(useAbTime, 
                    m_TrigBase.m_TriggerParam.m_StartStoreParam.m_TimeCondition.m_TrigTime, 
                    m_TrigBase.m_SampleFrequency, _sampleData.m_nTrigBlockIndex);
                trig = true;
                // Example: with a block start of 1000 and 500 samples per channel, pos 1200 fires
                // inside the block, while pos 1600 lies past 1500, so the block is skipped and the
                // check runs again on the next one.
                if (pos > 0 && pos >= _sampleData.GetStartPos(0)) {
                    if (pos > (_sampleData.GetStartPos(0) + _sampleData.GetPerChnCount(0))) {
                        trig = false;
                    }
                }
                else {
                    // A position at or before zero, or earlier than this block, fires only while
                    // m_IsFrist is set, and a negative position is clamped to 0.
                    if (!m_TrigBase.m_IsFrist) {
                        trig = false;
                    }
                    if (pos < 0) {
                        pos = 0;
                    }
                }
                if (trig) {
                    m_TrigBase.StoreDataTip();
                    m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, 
                        pos, false, TimeAndManual.GetTimeStartInfo(m_TrigBase.m_TriggerParam));
                    m_TrigBase.ChangeTrigger(true);
                    m_bAutoCheck = true;
                    // The samples before the start position are marked as no-data; with pos 1200
                    // and a block start of 1000 this is 200 samples.
                    nCount = ((int)(pos - _sampleData.GetStartPos(0)));
                    m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(0), nCount);
                }
                else {
                    // The start lies beyond this block, so the whole block is marked as holding no
                    // data.
                    m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0));
                }
            }
            finally {
                if (lockTaken0) {
                    Monitor.Exit(@lock);
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TimeAndManual() {
        }
    }
}
