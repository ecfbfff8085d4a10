/*
 * Sample blocks are handled for a mode that starts on an external trigger and stops after a
 * computed sample count. The first block computes the absolute stop position, turns the trigger on
 * and checks whether that block already reaches the stop. While triggered, each block is stored
 * and CheckStop looks for the block that contains the stop position. A pending flag starts a new
 * cycle with a freshly computed stop position, unless the maximum trigger count has been reached.
 * The first-block check runs before the pause check, so the first block is processed even while
 * paused.
 */
using System.Windows;

using Algorithm;
using Channel;

namespace Project
{
    /// <summary>
    /// 有外部触发且时间完成。
    /// </summary>
    public class ExtAndTime : ExtAndManual
    {
        //保存 延时长度
        long m_StopTrigCount;

        /// <summary>
        /// 对应的SampleData的数据处理函数
        /// </summary>
        public override void PutInSampleData(SampleData _sampleData)
        {
            lock (m_TrigBase.m_lock)
            {
                //开始采样
                if (m_TrigBase.m_IsFrist)
                {
                    // The stop position is computed from team 0's stop condition, the start
                    // trigger type, this block's start position and the sample frequency.
                    m_StopTrigCount = m_TrigBase.m_TriggerParam.m_StopStoreParam.GetStopCount(m_TrigBase.m_TriggerParam.m_StopStoreParam.GetTeamCondition(0), m_TrigBase.m_GroupChannelManage.m_SoftSampleParam.GetStartTrigType(0), _sampleData.GetStartPos(0), m_TrigBase.m_SampleFrequency, m_TrigBase.m_dataCollect, _sampleData.m_nTrigBlockIndex);
                    m_TrigBase.m_IsFrist = false;
                    m_TrigBase.ChangeTrigger(true);
                    m_TrigBase.StoreDataTip();
                    AddStartExtraTrigEventInfo(_sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0));
                    CheckStop(_sampleData);
                    return;
                }

                //处理暂停采样的状态
                if (m_TrigBase.m_IsPause)
                {

                    //暂停采集时，我们将以前设置的普通区域的数据全部变成无数据区域，重新进行数据的分割
                    m_TrigBase.WaitTrigTip();
                    // While paused, the whole block becomes a no-data section and the stop is
                    // placed at the block's start.
                    m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0));
                    m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), true, null);

                    return;
                }

                //内部主动停止色的情况
                if (m_TrigBase.m_IsTrigger)
                {
                    //将里面的暂存区的数据存储起来
                    m_TrigBase.StoreDataTip();

                    //触发间隔时间起来了，重新开始触发
                    if (m_TrigBase.m_IsPending)
                    {
                        m_TrigBase.m_IsPending = false;

                        // A maximum of 0 means there is no limit. Once the limit is reached, no
                        // new start event or stop position is recorded, and only the existing stop
                        // position is checked.
                        if (m_TrigBase.m_MaxTriggerCount != 0 && m_TrigBase.m_TriggerCount >= m_TrigBase.m_MaxTriggerCount)
                        {
                            CheckStop(_sampleData);
                            return;
                        }

                        m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), true, null);
                        m_StopTrigCount = m_TrigBase.m_TriggerParam.m_StopStoreParam.GetStopCount(m_TrigBase.m_TriggerParam.m_StopStoreParam.GetTeamCondition(0), m_TrigBase.m_GroupChannelManage.m_SoftSampleParam.GetStartTrigType(0), _sampleData.GetStartPos(0), m_TrigBase.m_SampleFrequency, m_TrigBase.m_dataCollect, _sampleData.m_nTrigBlockIndex);
                        CheckStop(_sampleData);
                        return;
                    }

                    //如果采样结束，但还没采到采样数，必须检测什么时候到采样数
                    CheckStop(_sampleData);
                    return;
                }

                //停止采样
                m_TrigBase.WaitTrigTip();
                // A block that arrives when not triggered is discarded as no data.
                m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(0), _sampleData.GetPerChnCount(0));
                m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), true, null);
                return;
            }
        }

        /// <summary>
        /// 检测本次是否满足停止条件
        /// </summary>
        protected void CheckStop(SampleData _sampleData)
        {
            // The stop only applies to the block whose range from start to start plus count
            // includes the stop position, with both ends included. For example, with start 1000
            // and count 500, a stop position of 900 or 1600 returns here, while 1200 continues.
            if (_sampleData.GetStartPos(0) > m_StopTrigCount)
            {
                return;
            }

            if (_sampleData.GetStartPos(0) + _sampleData.GetPerChnCount(0) < m_StopTrigCount)
            {
                return;
            }

            // Continuing the example, the length is 500 + 1000 - 1200 = 300, so samples 1200 to
            // 1499 become no data. If the stop position equals start plus count, the length is 0.
            int nLength = (int)(_sampleData.GetPerChnCount(0) + _sampleData.GetStartPos(0) - m_StopTrigCount);
            m_TrigBase.AddNoDataSection(m_StopTrigCount, nLength);
            m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, m_StopTrigCount, false, m_TrigBase.l_ExtTrig);
            m_TrigBase.ChangeTrigger(false);

            // With no limit, the code goes back to waiting for a trigger. When the count has been
            // reached, sampling is stopped instead.
            if (m_TrigBase.m_MaxTriggerCount == 0)
            {
                m_TrigBase.WaitTrigTip();
                return;
            }

            else if (m_TrigBase.m_TriggerCount >= m_TrigBase.m_MaxTriggerCount)
            {
                m_TrigBase.StopSampleTip();
                return;
            }

            m_TrigBase.WaitTrigTip();
            return;
        }
    }
}
