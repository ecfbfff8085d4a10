/*
 * Extends SignalAndManual with a stop driven by sample position. ChangeTriggerState records the
 * processed-sample count as the trigger position and computes m_StopTrigCount, the absolute
 * position where storing ends. CheckUnTrig picks the negative-delay handler or the positive-delay
 * handler. Once a block reaches m_StopTrigCount, both handlers stop the trigger, trim the saved
 * count to end there and resume ProcessData at that point. Otherwise the whole block is saved, and
 * the positive-delay path also marks the delay window after the trigger as a no-data section.
 */
using Algorithm;
using Channel;
using System;

namespace Project
{
    public class SignalAndTime : SignalAndManual
    {
        public override void ChangeTriggerState()
        {
            // While untriggered, the call is ignored until the delay buffer holds m_nDelayCount
            // samples.
            if (!m_TrigBase.m_IsTrigger)
            {
                if (m_Delay.m_nBufferCount < m_nDelayCount)//波形产生之后要等待一次触发延时
                    return;
            }

            lock (m_TrigBase.m_lock)
            {
                // Under the lock, the trigger position is the count of samples processed so far,
                // and the stop position is derived from it.
                m_nTrigPos = m_nDealDataCount;
                m_StopTrigCount = GetDelayStopCount(1, m_nTrigPos, m_TrigBase.m_dataCollect, (int)m_nInstantIndex);
                m_TrigBase.UserTrigHandleChange();
            }
        }

        protected override void CheckUnTrig(int nOffset, SampleData _sampleData)
        {
            if (m_TrigBase.m_GroupChannelManage.m_SoftSampleParam.IsUseNegativeDelay(0))
            {
                NativeUnTrigProcess(nOffset, _sampleData);
            }
            else
            {
                PlusUnTrigProcess(nOffset, _sampleData);
            }
        }

        protected void PlusUnTrigProcess(int nOffset, SampleData _sampleData)
        {
            // Checks whether the block's end reaches the stop position. For example, a block at
            // 9000 with 1000 samples and stop 9600 gives 10000 ≥ 9600.
            if (_sampleData.GetPerChnCount(0) + _sampleData.GetStartPos(0) >= m_StopTrigCount)
            {
                //检查停止buffer信息
                m_bStopDeal = m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, m_StopTrigCount, false, m_TrigBase.GetTimeStopInfo(1));
                // Saves only the samples before the stop, 9600 - 9000 = 600 in the example.
                _sampleData.SetSaveChnCount((int)(m_StopTrigCount - _sampleData.GetStartPos(0)));
                m_TrigBase.ChangeTrigger(false);
                m_bSignalTrig = false;
                // After the stop, the tip depends on whether the trigger limit (0 = unlimited) is
                // reached.
                if (m_TrigBase.m_MaxTriggerCount != 0 && m_TrigBase.m_TriggerCount >= m_TrigBase.m_MaxTriggerCount)
                {
                    m_TrigBase.StopSampleTip();
                }
                else
                {
                    m_TrigBase.WaitTrigTip();
                }

                if (m_StopTrigCount > _sampleData.GetStartPos(0))
                {
                    // Resume at the stop sample. If that lies before nOffset, nOffset is kept so
                    // already handled samples are not read again.
                    int nOffsetNext = (int)(m_StopTrigCount - _sampleData.GetStartPos(0));
                    if (nOffsetNext < nOffset)
                    {
                        //读到不该读的数据了
                        ProcessData(nOffset, _sampleData);
                    }
                    else
                    {
                        ProcessData(nOffsetNext, _sampleData);
                    }
                }
                else
                {
                    // The stop position is at or before the block start, so processing continues
                    // from the current offset.
                    ProcessData(nOffset, _sampleData);
                }
                return;
            }

            long lStartPos = _sampleData.GetStartPos(nOffset);
            int nCount = _sampleData.GetPerChnCount(nOffset);
            long lEndPos = lStartPos + nCount;
            // Clips the block to the window from m_nTrigPos to m_nTrigPos + m_nPlusDelayCount. For
            // example, with trigger 1000, delay 200 and a block covering 1100–1400, the start
            // becomes 1000 and the count 1200 - 1000 = 200.
            if (lStartPos <= m_nTrigPos + m_nPlusDelayCount && lEndPos > m_nTrigPos)
            {
                if (lStartPos > m_nTrigPos)
                    lStartPos = m_nTrigPos;

                nCount = (int)(lEndPos - lStartPos);
                if (lEndPos > m_nTrigPos + m_nPlusDelayCount)
                    nCount = (int)(m_nTrigPos + m_nPlusDelayCount - lStartPos);

                System.Console.WriteLine("PlusUnTrigProcess " + lStartPos + " count " + nCount);
                m_TrigBase.AddNoDataSection(lStartPos, nCount);
            }
            // No stop in this block, so every sample is saved.
            _sampleData.SetSaveChnCount(_sampleData.GetPerChnCount(0));
        }

        protected void NativeUnTrigProcess(int nOffset, SampleData _sampleData)
        {
            int nCount;
            //等待比较
            if (_sampleData.GetPerChnCount(0) + _sampleData.GetStartPos(0) >= m_StopTrigCount)
            {
                //检查停止buffer信息
                m_bStopDeal = m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, m_StopTrigCount, false, m_TrigBase.GetTimeStopInfo(1));
                nCount = (int)(m_StopTrigCount - _sampleData.GetStartPos(0));
                _sampleData.SetSaveChnCount(nCount);
                m_TrigBase.ChangeTrigger(false);
                m_bSignalTrig = false;
                if (m_TrigBase.m_MaxTriggerCount != 0 && m_TrigBase.m_TriggerCount >= m_TrigBase.m_MaxTriggerCount)
                {
                    m_TrigBase.StopSampleTip();
                }
                else
                {
                    m_TrigBase.WaitTrigTip();
                }

                if (m_StopTrigCount > _sampleData.GetStartPos(0))
                {
                    int nOffsetNext = (int)(m_StopTrigCount - _sampleData.GetStartPos(0));
                    if (nOffsetNext < nOffset)
                    {
                        //读到不该读的数据了
                        ProcessData(nOffset, _sampleData);
                    }
                    else
                    {
                        ProcessData(nOffsetNext, _sampleData);
                    }
                }
                else
                {
                    ProcessData(nOffset, _sampleData);
                }
                return;
            }

            // In the negative-delay path no no-data section is added, and the whole block is
            // saved.
            nCount = _sampleData.GetPerChnCount(0);
            _sampleData.SetSaveChnCount(nCount);
        }
    }
}
