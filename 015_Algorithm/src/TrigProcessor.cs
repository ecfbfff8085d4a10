/*
 * Detects a trigger in a sampled signal and cuts a fixed-size block around it from that signal and
 * from a list of source signals. DelData asks ProcessData for synchronized chunk positions across
 * all signals, reads each chunk of the trigger signal and passes it to Process. Process first
 * counts DelayCount warm-up samples, then searches for a trigger, and finally copies the
 * pre-trigger history and the following samples into per-signal cycle buffers through
 * FillSourceData. Once AnalysisBlockSize samples are held, FireDelData raises EventTrig with
 * copies of every buffer, and ReStart clears the capture for the next trigger. SetParam must
 * succeed before DelData does any work; Reset also rewinds the processed position and the block
 * numbering.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    public class TrigProcessor
    {
        /// <summary>
        /// Raised once per completed block; handlers get new arrays, one for the trigger signal and
        /// one per source signal in SetParam order.
        /// </summary>
        public event EventHandler<TrigEventArgs> EventTrig;

        /// <summary>
        /// When true, a chunk that still has samples after a block completes is processed again
        /// from that point, so one chunk can yield several blocks; when false the rest of that
        /// chunk is not examined.
        /// </summary>
        public void SetDealAllData(bool isDeal)
        {
            m_bDealAllData = isDeal;
        }
        /// <summary>
        /// Sets the position held by ProcessData directly; DelData itself only ever moves that
        /// position forward.
        /// </summary>
        public void SetProcessPos(int nInstantIndex, long nEndPos)
        {
            m_ProcessData.SetPosCount(nInstantIndex, nEndPos);
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        public bool SetParam(Signal trigSignal, List<Signal> sourceSignals, int analysisBlockSize, int delayCount, float trigValue, Func<float[], int, int> trigFunc = null)
        {
            //参数检查
            m_bInitial = false;
            // A block must hold the pre-trigger samples plus at least one more, so block 1024 with
            // delay 1024 is rejected; on any rejection m_bInitial stays false and DelData refuses
            // to run.
            if (analysisBlockSize <= delayCount)
            {
                return false;
            }
            if(trigSignal == null)
            {
                return false;
            }

            m_TrigFunc = trigFunc;

            m_AnalysisBlockSize = analysisBlockSize;
            m_DelayCount = delayCount;
            m_TrigValue = trigValue;
            m_TrigSignalInfo.m_Signal = trigSignal;
            // The trigger signal gets a fresh buffer of one block; ReStart below clears it
            // together with the old source buffers before those are dropped.
            m_TrigSignalInfo.m_CycleBuffer = new CycleBuffer();
            m_TrigSignalInfo.m_CycleBuffer.InitialParam(analysisBlockSize);

            ReStart();

            m_SourceInfo.Clear();
            m_AllSignal.Clear();
            if (sourceSignals != null)
            {
                for (int i = 0; i < sourceSignals.Count; i++)
                {
                    SourceInfo info = new SourceInfo();
                    info.m_CycleBuffer = new CycleBuffer();
                    info.m_Signal = sourceSignals[i];
                    info.m_CycleBuffer.InitialParam(analysisBlockSize);
                    m_SourceInfo.Add(info);
                }

                m_AllSignal.AddRange(sourceSignals);
            }

            // m_AllSignal is the set passed to GetSyncPos; the trigger signal is added only if no
            // source has the same serial number, so it is not listed twice.
            if (!m_AllSignal.Exists(F => F.GetSerialNumber() == trigSignal.GetSerialNumber()))
            {
                m_AllSignal.Add(trigSignal);
            }

            m_bInitial = true;
            return true;
        }

        /// <summary>
        /// 上次暂停到现在的数据进行处理
        /// </summary>
        /// <param name="bDeal"></param>
        public bool DelData(bool bDeal = true)
        {
            if (!m_bInitial)
            {
                return false;
            }

            if(m_TrigSignalInfo.m_Signal == null)
            {
                return false;
            }

            int instantIndex = 0;
            bool ret = false;
			List<DATAPOS> list = m_ProcessData.GetSyncPos(m_AllSignal, out instantIndex, out ret);
            if (list.Count == 0)
            {
                return false;
            }
            // When ret comes back false, any partial capture is discarded before the chunks are
            // processed.
            if (false == ret)
            {
				ReStart();
            }

            try
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // With bDeal false every chunk is skipped, but the end position below is still
                    // advanced, so this data is passed over without a trigger search.
                    if (false == bDeal)
                    {
                        continue;
                    }

                    long readCount = 0;
                    float[] trigData = null;
                    float[] accelerData = null;
                    readCount = m_TrigSignalInfo.m_Signal.ReadSerialDataFromBuffer(instantIndex, list[i].nTotalDataPos, list[i].nPerDataCount,
                         ref trigData, ref accelerData, false);
                    // A short read abandons the capture and the remaining chunks of this call, yet
                    // the end position is still advanced past the whole list.
                    if (readCount != list[i].nPerDataCount)
                    {
                        ReStart();
                        Console.WriteLine("TrigProcesser ReadSerialDataFromBuffer error readCount: " + readCount + " needCount: " + list[i].nPerDataCount);
                        break;
                    }

                    Process(instantIndex, list[i].nTotalDataPos, (int)list[i].nPerDataCount, trigData, 0);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace + ex.Message);
                ObdeVio.Utility.WriteLog(ex.StackTrace + ex.Message, ObdeVio.Utility.LogLevel.Error);
            }

            // End of the last chunk, e.g. position 4096 with 512 samples gives 4608.
            long endPos = list[list.Count - 1].nTotalDataPos + list[list.Count - 1].nPerDataCount;
            if (m_ProcessData.EndPos < endPos)
            {
                m_ProcessData.SetPosCount(instantIndex, endPos);
            }
            return true;
        }

        /// <summary>
        /// 从Data开始处理需要保存的数据
        /// </summary>
        private void Process(int instantIndex, long totalDataPos, int perDataCount, float[] trigData, int offset)
        {
            if (perDataCount <= 0)
            {
                return;
            }

            if (!m_bTrig)//触发信号触发过了 则不找
            {
                int startIndex = 0;
                // After every restart the first DelayCount samples are only counted, so a trigger
                // found later always has that much history; with delay 100, a 256-sample chunk
                // starts the search at index 100, while an 80-sample chunk is consumed whole.
                if (m_SaveCount < m_DelayCount)
                {
                    int needCount = m_DelayCount - m_SaveCount;
                    if (needCount >= perDataCount)
                    {
                        m_SaveCount += perDataCount;
                        return;
                    }

                    m_SaveCount = m_DelayCount;
                    startIndex = needCount;
                }

                //触发逻辑
                int index = -1;
                // Both search paths return an index relative to the start they are given, or -1; a
                // custom function must follow the same rule.
                if (m_TrigFunc != null)
                {
                    index = m_TrigFunc.Invoke(trigData, startIndex + offset); //外部调用函数
                }
                else
                {
                    index = CheckTrigData(trigData, startIndex + offset);
                }

                if (index == -1)
                {
                    return;
                }

                // Continuing the example, a hit at index 20 gives trigOffset 120 and delayPos
                // totalDataPos + 20, the first sample of the block.
                int trigOffset = startIndex + index;
                long delayPos = totalDataPos + trigOffset - m_DelayCount;
                m_TrigTime = delayPos / m_TrigSignalInfo.m_Signal.GetSampleFreq();
                m_TrigPos = delayPos;
                // A negative delay puts the block start after the trigger, so the processed
                // position is moved there and the samples up to it are skipped in this chunk.
                if (m_DelayCount < 0)
                {
                    m_ProcessData.SetPosCount(instantIndex, delayPos);
                    m_SaveCount = 0;
                    trigOffset -= m_DelayCount;
                }
                else
                {
                    // Copies the pre-trigger samples already in the signal buffer (none with no
                    // delay); on failure the state has been reset and the trigger is dropped.
                    if (m_DelayCount > 0 && !FillSourceData(instantIndex, delayPos, m_DelayCount))
                    {
                        return;
                    }
                    // FillSourceData has added the pre-trigger count on top of the warm-up count,
                    // so this sets the stored count back to exactly DelayCount.
                    m_SaveCount = m_DelayCount;
                }

                // Move past the trigger point; only the samples after it remain for the copy
                // below.
                m_nTrigInstantIndex = instantIndex;
                offset += trigOffset;
                totalDataPos += trigOffset;
                perDataCount -= trigOffset;
                m_bTrig = true;
                if (perDataCount <= 0)
                {
                    return;
                }
            }

            //保存需要的数据
            int copyCount = m_AnalysisBlockSize - m_SaveCount;
            if (copyCount > perDataCount)
            {
                FillSourceData(instantIndex, totalDataPos, perDataCount);
                return;
            }

            if (!FillSourceData(instantIndex, totalDataPos, copyCount))
            {
                return;
            }

            //触发通知外部
            FireDelData();
            // Resume after the block's last sample; ReStart has cleared the counters, so the
            // recursive call begins with a fresh warm-up and trigger search.
            if (m_bDealAllData)
            {
                totalDataPos += copyCount;
                perDataCount -= copyCount;
                offset += copyCount;
                Process(instantIndex, totalDataPos, perDataCount, trigData, offset);
            }
        }

        /// <summary>
        /// 通知需要处理的数据
        /// </summary>
        private void FireDelData()
        {
            // Block numbers start at 0 after construction or Reset and increase even when no
            // handler is attached.
            m_BlockIndex++;
            if (EventTrig != null)
            {
                TrigEventArgs args = new TrigEventArgs();
                args.m_Time = m_TrigTime;
                args.m_TrigPos = m_TrigPos;
                args.m_BlockIndex = m_BlockIndex;
                args.m_TrigInstantIndex = m_nTrigInstantIndex;
                args.m_TrigData = new List<float[]>();
                float[] tempData = new float[m_AnalysisBlockSize];
                // Each buffer is read from index 0 for a full block into a new array, so handlers
                // keep valid data after the buffers are reused.
                m_TrigSignalInfo.m_CycleBuffer.ReadData(0, m_AnalysisBlockSize, tempData, 0);
                args.m_TrigSignalData = tempData;
                for (int i = 0; i < m_SourceInfo.Count; i++)
                {
                    tempData = new float[m_AnalysisBlockSize];
                    m_SourceInfo[i].m_CycleBuffer.ReadData(0, m_AnalysisBlockSize, tempData, 0);
                    args.m_TrigData.Add(tempData);
                }
                EventTrig(this, args); 
            }

            ReStart();
        }

        /// <summary>
        /// 保存需要的数据
        /// </summary>
        private bool FillSourceData(int instantIndex, long totalDataPos, int needCount)
        {
            float[] trigData = null;
            int instantOffset;
            int curBlockOffset;
            int readCount;
            // On failure the whole capture is discarded and false tells Process to stop.
            if (!m_TrigSignalInfo.m_Signal.GetBufferPointer(instantIndex, totalDataPos, needCount, out trigData, out instantOffset, out curBlockOffset, out readCount))
            {
                ReStart();
                Console.WriteLine("FillSourceData GetBufferPointer error readCount: " + readCount+ " needCount: " + needCount );
                return false;
            }

            // The range starts at instantOffset in the signal's ring; its wrapped part follows from index 0.
            m_TrigSignalInfo.m_CycleBuffer.WriteData(curBlockOffset, trigData, instantOffset);
            m_TrigSignalInfo.m_CycleBuffer.WriteData(readCount, trigData, 0);

            float[] accelerData = null;
            for (int i = 0; i < m_SourceInfo.Count; i++)
            {
                if (m_SourceInfo[i].m_Signal.GetBufferPointer(instantIndex, totalDataPos, needCount, out accelerData, out instantOffset, out curBlockOffset, out readCount))
                {
                    m_SourceInfo[i].m_CycleBuffer.WriteData(curBlockOffset, accelerData, instantOffset);
                    m_SourceInfo[i].m_CycleBuffer.WriteData(readCount, accelerData, 0);
                }
                else
                {
                    // A failure on any source also discards the trigger samples written above, so
                    // all buffers stay at the same count.
                    accelerData = null;
                    ReStart();
                    Console.WriteLine("FillSourceData GetBufferPointer error readCount: " + readCount + " needCount: " + needCount);
                    return false;
                }
            }

            // Counted once for all signals, since each buffer received needCount samples.
            m_SaveCount += needCount;

            return true;
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Unlike ReStart, this also restarts the block numbering and the processed position.
            m_BlockIndex = -1;
            ReStart();
            if (m_ProcessData != null)
            {
                m_ProcessData.Reset();
            }
        }

        /// <summary>
        /// Drops only the capture in progress: counters, trigger state and buffer contents;
        /// signals, parameters and processed position are kept.
        /// </summary>
        private void ReStart()
        {
            m_nTrigInstantIndex = 0;
            m_SaveCount = 0;
            m_bTrig = false;
            m_TrigPos = 0;
            m_TrigTime = 0;
            if (m_TrigSignalInfo.m_CycleBuffer != null)
            {
                m_TrigSignalInfo.m_CycleBuffer.Reset(false);
            }
            for (int i = 0; i < m_SourceInfo.Count; i++)
            {
                m_SourceInfo[i].m_CycleBuffer.Reset(false);
            }
        }

        /// <summary>
        /// 检查触发信号是否触发
        /// </summary>
        private int CheckTrigData(float[] data, int offset)
        {
            // Scans from offset to the end of the array and compares absolute values, so threshold
            // 0.5 with data {0.1, -0.7} and offset 0 returns 1; an offset at or past the end
            // returns -1.
            int maxCount = data.Length - offset;
            int nRes = -1;
            for (int i = 0; i < maxCount; ++i)
            {
                if (Math.Abs(data[i + offset]) >= m_TrigValue)
                {
                    nRes = i;
                    break;
                }
            }

            return nRes;
        }

        /// <summary>
        /// DelData returns false until SetParam succeeds, which also replaces this default block
        /// size.
        /// </summary>
        public TrigProcessor()
        {
            m_AnalysisBlockSize = 1024;
            m_TrigSignalInfo = new SourceInfo();
            m_SourceInfo = new List<SourceInfo>();
            m_ProcessData = new ProcessData();
            m_AllSignal = new List<Signal> ();
            m_bDealAllData = true;
            m_BlockIndex= -1;
        }

        private SourceInfo m_TrigSignalInfo;
        private List<SourceInfo> m_SourceInfo;
        private int m_AnalysisBlockSize;
        /// <summary>
        /// Pre-trigger samples included in each block; a negative value starts the block after the
        /// trigger.
        /// </summary>
        private int m_DelayCount;
        /// <summary>
        /// Before a trigger, the warm-up samples counted toward DelayCount; after it, the samples
        /// stored in the current block.
        /// </summary>
        private int m_SaveCount;
        private bool m_bTrig = false;
        private float m_TrigValue;

        private int m_BlockIndex = -1;
        private float m_TrigTime = 0;
        private long m_TrigPos = 0;
        private int m_nTrigInstantIndex = 0;
        private bool m_bInitial = false;
        private bool m_bDealAllData = true;

        private ProcessData m_ProcessData = null;

        private List<Algorithm.Signal> m_AllSignal;
        private Func<float[], int, int> m_TrigFunc;
    }
}
