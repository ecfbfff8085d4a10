/*
 * Single-point trigger stage that takes sample blocks under the trigger base's lock and decides,
 * block by block, whether to stop, skip, store on a manual trigger or test the start condition.
 * Init must run first. It works out the per-point byte sizes and the buffer indexes, builds the
 * level-trigger list, turns the configured delay into a point count and prepares the delay buffer.
 * PutInSampleData records the block's position and then calls ProcessData, which checks in a fixed
 * priority order: the stop flag, pause, the trigger-count limit, a manual trigger, and then the
 * stop condition before the subclass's CheckTrig.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;

namespace Project
{
    /// <summary>
    /// 离散型，即单点型，只触发到单点
    /// </summary>
    public abstract class SignalTrig : Trig
    {
        protected Dictionary<int, int> m_BufferIndex;           //缓存自动索引
        protected Dictionary<int, int> m_DicGroupOneDataBytes;  //每组一个点的字节数[注意：有多个采样率时每组的点数就可能不一样]
        protected List<TRIG_INFO> m_lstTrigInfo;                //档位触发[List放在这，防止反复清空]
        protected int m_nOneMaxDataBytes;                       //一个点的最大字节数
        /// <summary>
        /// When negative delay is not natively supported, Init moves this count into
        /// m_nPlusDelayCount and sets this one to 0.
        /// </summary>
        protected int m_nDelayCount;                            //延迟个点数
        protected int m_nPlusDelayCount;                        //延迟距离后回调方法的个数
        protected long m_nTrigPos = 0;                          //触发点时间,单次加1，多次累加
        protected long m_StopTrigCount = 0;                     //停止点数
        protected long m_nInstantIndex;                         //当前触发的采样点
        protected long m_nDealDataCount = 0;                    //每次处理的数据个数
        protected bool m_bStopDeal;                             //使用停止触发，停止后面的处理
        protected DelayBuffer m_Delay;                          //缓存调用方法数据(*某些时候使用延迟达到停止的效果)
        protected bool m_bSignalTrig;                           //这次的信号触发条件:block中每个点都检查是否符合开始触发条件(每个block检查一次)

        protected abstract void CheckTrig(int nOffset, Algorithm.SampleData _sampleData);      //检查开始条件
        protected abstract void CheckUnTrig(int nOffset, Algorithm.SampleData _sampleData);    //触发结束

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSignalTrig()
        {
            return m_bSignalTrig;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ChangePauseState()
        {
            base.ChangePauseState();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ChangeTriggerState()
        {
            base.ChangeTriggerState();
        }

        /// <summary>
        /// 从课程里调取出，课程里调用这个方法(课程里重置每次触发数据的状态)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetBuffer()
        {
            m_Delay.Reset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetTrigInfo(out int taskIndex, out int trigCount)
        {
            taskIndex = 0;
            // The task index is always reported as 0; only the trigger count carries state.
            trigCount = m_TrigBase.m_TriggerCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetTrigInfo(int taskIndex, int trigCount)
        {
            // The task index is ignored; only the count is restored.
            m_TrigBase.m_TriggerCount = trigCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Init(SoftTrigCondition condition)
        {
            bool bInit = base.Init(condition);

            if (!bInit)
            {
                // On failure, none of the fields below are set up.
                return false;
            }

            // Returns the largest per-point byte size across groups and fills the per-group
            // dictionary; both values size the trigger list and the delay buffer below.
            m_nOneMaxDataBytes = m_TrigBase.m_AnalysisTime.GetMaxOnDataBytes(out m_DicGroupOneDataBytes);

            //缓存自动索引
            m_BufferIndex = m_TrigBase.m_AnalysisTime.GetGroupIDDicBufferIndex();

            //档位触发
            m_lstTrigInfo.Clear();
            // The list is replaced by the one built from the configured signal triggers.
            m_lstTrigInfo = PrepareTrigInfo(m_TrigBase.m_TriggerParam.m_StartStoreParam.m_lstSignalTrig, m_nOneMaxDataBytes, m_BufferIndex, m_DicGroupOneDataBytes);

            // The configured delay type and value are converted at the sample frequency into a
            // number of points; a negative result is clamped to 0 below.
            m_nDelayCount = (int)(Channel.TimeCondition.GetSecondeDot(
                m_TrigBase.m_GroupChannelManage.m_SoftSampleParam.GetDelayDataType(0), m_TrigBase.m_SampleFrequency, m_TrigBase.m_GroupChannelManage.m_SoftSampleParam.GetDelayValue(0)));

            if (m_nDelayCount < 0)
            {
                m_nDelayCount = 0;
            }

            //判断[原生支持负延迟才做挪点]
            if (!m_TrigBase.m_GroupChannelManage.m_SoftSampleParam.IsUseNegativeDelay(0))
            {
                // Example: a 100-point delay without native negative delay gives m_nPlusDelayCount
                // = 100 and m_nDelayCount = 0.
                m_nPlusDelayCount = m_nDelayCount;
                m_nDelayCount = 0;
            }

            // The buffer receives m_nDelayCount, so it gets 0 when the delay was moved to the plus
            // count.
            m_Delay.Init(m_nDelayCount, m_nOneMaxDataBytes, m_DicGroupOneDataBytes, m_BufferIndex);

            return true;
        }

        /// <summary>
        /// 常规采样模式
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PutInSampleData(Algorithm.SampleData _sampleData)
        {
            lock (m_TrigBase.m_lock)
            {
                m_nInstantIndex = _sampleData.m_nTrigBlockIndex;    //多状态任务，一直记录最后的采样点

                // End position of this block on channel 0; for example, start 1000 plus 200 points
                // per channel gives 1200.
                m_nDealDataCount = _sampleData.GetStartPos(0) + _sampleData.GetPerChnCount(0);
                // Offset 0 because the whole block is handled as a single section.
                ProcessData(0, _sampleData);
            }
        }

        /// <summary>
        /// 处理数据(露出处理的接口是为了扩展)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessData(int nOffset, Algorithm.SampleData _sampleData)
        {
            //停止
            if (m_bStopDeal)     //停止后面的处理
            {
                // Once set, the flag makes every later block return here, because the assignments
                // further down are never reached again.
                m_TrigBase.StopSampleTip();
                return;
            }

            //暂停
            if (m_TrigBase.m_IsPause)
            {
                m_TrigBase.WaitTrigTip();
                // A paused block is recorded as a no-data section, the stop condition is still
                // evaluated, and the delay buffer is cleared so that delayed data does not carry
                // across the pause.
                m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), _sampleData.GetPerChnCount(nOffset));
                m_bStopDeal = m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(nOffset), true, null);
                m_Delay.Reset();
                return;
            }

            //触发次数已满
            if (m_TrigBase.m_MaxTriggerCount != 0 && m_TrigBase.m_TriggerCount >= m_TrigBase.m_MaxTriggerCount)
            {
                // A maximum of 0 means no limit; with a maximum of 3 and a count of 3, the block
                // is marked as no-data.
                m_TrigBase.StopSampleTip();
                m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), _sampleData.GetPerChnCount(nOffset));
                return;
            }

            //手动触发
            if (m_TrigBase.m_IsTrigger)
            {
                m_TrigBase.StoreDataTip();
                if (m_TrigBase.m_IsPending)
                {
                    // Clearing the pending flag means the start event is logged only on the first
                    // block of a manual trigger.
                    m_TrigBase.m_IsPending = false;
                    StringBuilder sbInfo = new StringBuilder();
                    sbInfo.Append(m_TrigBase.l_ManualStart);
                    sbInfo.Append(":");
                    sbInfo.Append(m_TrigBase.l_TRIG_1);
                    // The next trigger number is shown, so a count of 2 displays 3.
                    sbInfo.Append((m_TrigBase.m_TriggerCount + 1).ToString());
                    sbInfo.Append(m_TrigBase.l_TRIG_2);
                    string strInfo = sbInfo.ToString();
                    m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(nOffset), true, strInfo);
                }

                // While a manual trigger is active, only the end condition is checked.
                CheckUnTrig(nOffset, _sampleData);
                return;
            }

            //开始
            m_bStopDeal = m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(nOffset), true, null);        //(如果停止放在下面就永远无法停止了)
            if (!m_bStopDeal)   //如果这时已经存储还再检查就等待一个block在检查
            {
                // Subclasses test each point here and set m_bSignalTrig accordingly.
                CheckTrig(nOffset, _sampleData);
            }
        }
    }
}
