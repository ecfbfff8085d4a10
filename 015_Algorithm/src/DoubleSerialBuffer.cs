/*
 * Keeps the most recent samples of a long running stream in a DoubleCycleBuffer and records which
 * stream positions they belong to. m_lstDataPos holds the stored ranges, oldest first, as
 * start-and-count pairs whose counts add up to the number of valid samples. AddMachineData writes
 * samples and then calls AddDataPos to extend, merge or trim the ranges, discarding everything
 * when a position goes backwards. Reads map a stream position to an offset into the valid samples
 * by laying the ranges end to end, and stop at the end of the range holding that position. Initial
 * sets the capacity and is meant to run before any data is added.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    /// <summary>
    /// 用于存储 double[]
    /// </summary>
    public class DoubleSerialBuffer
    {
        /// <summary>
        /// Holds the sample values; the range list must stay in step with what is written here.
        /// </summary>
        private DoubleCycleBuffer m_CycleBuffer;

        /// <summary>
        /// 缓存数量
        /// </summary>
        private int m_nBufferCount;

        /// <summary>
        /// Because a position below the current end forces a Reset, starts rise and ranges never
        /// overlap; a write that begins exactly where the last range ends is merged into it.
        /// </summary>
        private List<DATAPOS> m_lstDataPos;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DoubleSerialBuffer()
        {
            m_CycleBuffer = new DoubleCycleBuffer();
            m_nBufferCount = 0;
            m_lstDataPos = new List<DATAPOS>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initial(int bufferCount)
        {
            m_lstDataPos.Clear();
            // This capacity bounds the summed range counts kept by AddDataPos.
            m_nBufferCount = bufferCount;
            m_CycleBuffer.InitialParam(bufferCount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            // Clear and Reset both drop every range and differ only in the cycle buffer call that
            // follows.
            m_lstDataPos.Clear();
            m_CycleBuffer.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            m_lstDataPos.Clear();
            m_CycleBuffer.Reset(true);
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="totalDataPos"></param>
        /// <param name="perDataCount"></param>
        /// <param name="pData"></param>
        /// <param name="offset"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddMachineData(long totalDataPos, int perDataCount, double[] pData, int offset)
        {
            // A position before the end of stored data means the stream went back, so all stored
            // data is dropped before writing and the ranges stay ascending.
            if (totalDataPos < GetDataEndPos()) Reset();
            m_CycleBuffer.WriteData(perDataCount, pData, offset);
            // The range is recorded only after the samples are written, so the list describes data
            // already in the buffer.
            AddDataPos(totalDataPos, perDataCount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddMachineData(long totalDataPos, int perDataCount, float[] pData, int offset)
        {
            // Widens perDataCount floats starting at offset into a temporary double array, then
            // reuses the double overload with offset 0.
            double[] tmpData;
            tmpData = new double[perDataCount];
            for (int i = 0; i < perDataCount; i++)
            {
                tmpData[i] = pData[i + offset];
            }
            AddMachineData(totalDataPos, perDataCount, tmpData, 0);
            tmpData = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddMachineData(long totalDataPos, int perDataCount)
        {
            if (totalDataPos < GetDataEndPos()) Reset();
            // Same steps as the double overload, but only the count is handed to the cycle buffer;
            // the range is still recorded.
            m_CycleBuffer.WriteData(perDataCount);
            AddDataPos(totalDataPos, perDataCount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetValidBuffer(out double[] data, out int offset)
        {
            return m_CycleBuffer.GetValidBuffer(out data, out offset);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddDataPos(long nPos, int nDataCount)
        {
            long nReadIndex;
            long append;
            DATAPOS m_datapos = new DATAPOS();// 记录数据的起点和数据量
            long lastEndPos;// 最后数据的结束位置
            DATAPOS append_pos = new DATAPOS();
            DATAPOS lastposition;// 最后一个记录数据的位置
            long real_read_data_count;
            DATAPOS old_datapos;

            // Number of samples stored before this write.
            nReadIndex = GetTotalDataCount();
            if (nPos < GetDataEndPos())
            {
                /// 发生了倒退
                Trace.WriteLine("nPos " + nPos + " nDataCount " + nDataCount);
                // Reset empties the list, so nothing is counted as stored any more.
                nReadIndex = 0;
                Reset();
            }

            // Drops the oldest positions until stored plus new fits the capacity. Example:
            // capacity 100, ranges (0,60),(80,30), new (110,20): 90+20 exceeds by 10, so (0,60)
            // becomes (10,50), then 110 equals 80+30 and the last range merges into (80,50).
            if (nReadIndex + nDataCount > m_nBufferCount &&
                m_lstDataPos.Count != 0)
            {
                append = nReadIndex + nDataCount - m_nBufferCount;
                while (append > 0 && m_lstDataPos.Count != 0)
                {
                    // A first range longer than the excess loses its front; one equal to or
                    // shorter than the excess is removed whole and the rest carries over to the
                    // next.
                    if (m_lstDataPos[0].nPerDataCount > append)
                    {
                        old_datapos = m_lstDataPos[0];
                        old_datapos.nTotalDataPos = old_datapos.nTotalDataPos + append;
                        old_datapos.nPerDataCount = old_datapos.nPerDataCount - append;
                        // The entry is read, changed and written back so the list holds the new
                        // values.
                        m_lstDataPos[0] = old_datapos;
                        append = 0;
                    }
                    else
                    {
                        append -= m_lstDataPos[0].nPerDataCount;
                        m_lstDataPos.RemoveAt(0);
                    }
                }
            }

            //后面的数据
            if (m_lstDataPos.Count == 0)
            {
                // With no ranges left the write starts a fresh list.
                append_pos.nTotalDataPos = nPos;
                append_pos.nPerDataCount = nDataCount;
                m_lstDataPos.Add(append_pos);
            }
            else
            {
                lastEndPos = m_lstDataPos[m_lstDataPos.Count - 1].nTotalDataPos +
                        m_lstDataPos[m_lstDataPos.Count - 1].nPerDataCount;
                if (nPos == lastEndPos)
                {
                    // The write continues the last range exactly, so the range grows instead of a
                    // new entry being added.
                    lastposition = m_lstDataPos[m_lstDataPos.Count - 1];
                    lastposition.nPerDataCount = lastposition.nPerDataCount + nDataCount;
                    m_lstDataPos[m_lstDataPos.Count - 1] = lastposition;
                }
                else
                {
                    //创建新数据信息
                    m_datapos.nTotalDataPos = nPos;
                    // A gap before nPos starts a separate range.
                    m_datapos.nPerDataCount = nDataCount;
                    m_lstDataPos.Add(m_datapos);
                }
            }

            // A single write bigger than the capacity keeps only its newest positions: capacity
            // 100 and range (0,150) become (50,100).
            if (m_lstDataPos[m_lstDataPos.Count - 1].nPerDataCount > m_nBufferCount)
            {
                real_read_data_count = m_lstDataPos[m_lstDataPos.Count - 1].nPerDataCount - m_nBufferCount;
                lastposition = m_lstDataPos[m_lstDataPos.Count - 1];
                lastposition.nTotalDataPos = lastposition.nTotalDataPos + real_read_data_count;
                lastposition.nPerDataCount = m_nBufferCount;
                m_lstDataPos[m_lstDataPos.Count - 1] = lastposition;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetDataEndPos()
        {
            // Returns 0 when empty, so any non-negative position counts as moving forward.
            if (m_lstDataPos.Count == 0)
            {
                return 0;
            }
            //最后一个位置 就是最后一块数据起点加数量  + 
            return m_lstDataPos[m_lstDataPos.Count - 1].nTotalDataPos + m_lstDataPos[m_lstDataPos.Count - 1].nPerDataCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetStartPos()
        {
            // Also 0 when empty; IsExistData tells this apart from data that really starts at 0.
            if (m_lstDataPos.Count == 0)
            {
                return 0;
            }
            //第一个位置就是第一块数据
            return m_lstDataPos[0].nTotalDataPos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExistData()
        {
            if (m_lstDataPos.Count == 0)
            {
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetTotalDataCount()
        {
            // Summed on each call, so cost grows with the number of ranges.
            long nTotalCount = 0;
            for (int i = 0; i < m_lstDataPos.Count; i++)
            {
                nTotalCount += m_lstDataPos[i].nPerDataCount;
            }
            return nTotalCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<DATAPOS> GetLastTwoList()
        {
            // Returns a new list holding at most the two newest ranges; fewer if fewer exist.
            List<DATAPOS> tmp = new List<DATAPOS>();
            if (m_lstDataPos.Count >= 2)
            {
                tmp.Add(m_lstDataPos[m_lstDataPos.Count - 2]);
                tmp.Add(m_lstDataPos[m_lstDataPos.Count - 1]);
            }
            else
            {
                tmp.AddRange(m_lstDataPos);
            }
            return tmp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetDataList(long readPos, long count, out List<DATAPOS> lstPos)
        {
            long start=readPos; 
            long end;
            long ex;
            int nStartPosIndex = 0;
            long nStartPos,nEndPos;
            DATAPOS datapos = new DATAPOS();
            long readEnd = readPos + count;
            lstPos = new List<DATAPOS>();
            // Finds the last range starting at or before readPos; index 0 is kept if none does.
            for (int i = 0; i < m_lstDataPos.Count; i++)
            {
                nStartPos = m_lstDataPos[i].nTotalDataPos;
                if (nStartPos <= readPos)
                {
                    nStartPosIndex = i;
                }
                else
                {
                    break;
                }
            }

            // Clips each range from there to [readPos, readPos+count) and skips gaps. Example:
            // ranges (0,50),(70,30), readPos 40, count 50 gives (40,10) and (70,20). Returns false
            // when nothing overlaps.
            for (int i = nStartPosIndex; i < m_lstDataPos.Count; i++)
            {
                nStartPos = m_lstDataPos[i].nTotalDataPos;
                nEndPos = nStartPos + m_lstDataPos[i].nPerDataCount;
                if (nStartPos > readPos)
                {
                    //发现数据区之间有空隙，舍弃中间
                    start = nStartPos;
                }
                else
                {
                    start = readPos;
                }
                if (nEndPos > readEnd)
                {
                    end = readEnd;
                }
                else
                {
                    end = nEndPos;
                }
                ex = end - start;
                if (ex > 0)
                {
                    datapos.nTotalDataPos = start;
                    datapos.nPerDataCount = ex;
                    lstPos.Add(datapos);
                }
            }

            if (lstPos.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 给一个需要的当前位置 并返回当前在Buffer的位置和全部数据的位置（offset），以及需要读取的数量（没读完丢到下次读）
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="size">当后面已经没有数据的时候认为这个点没有Buffer，返回 false ,size==0
        ///小于需要读出来的数据量 返回真实的位置和据，可能需要读两部分
        /// </param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetBufferOffset(long pos, out int offset, out int size)
        {
            size = 0;
            long end = 0;
            bool bITV = false;
            offset = 0;

            // Sums the counts of ranges not holding pos until the one that does. Example: ranges
            // (10,50),(80,50), pos 100: first adds 50, second adds 100-80, so offset 70 and size
            // 130-100=30.
            for (int i = 0; i < m_lstDataPos.Count; ++i)
            {
                end = m_lstDataPos[i].nTotalDataPos + m_lstDataPos[i].nPerDataCount;
                if (pos < m_lstDataPos[i].nTotalDataPos)
                {
                    offset = offset + (int)m_lstDataPos[i].nPerDataCount;
                }
                else if (pos >= end)
                {
                    /// 不在读取范围内
                    offset = offset + (int)m_lstDataPos[i].nPerDataCount;
                }
                else
                {
                    /// 区间起点是否在 全局计数中	
                    offset = offset + (int)(pos - m_lstDataPos[i].nTotalDataPos);
                    bITV = true;
                    break;
                }
            }

            // A position in a gap, before the first or past the last range gives false with size
            // 0.
            if (!bITV) return false;
            // Size is only what remains in the range holding pos, so one read never crosses a gap.
            size = (int)(end - pos);
            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetBuffer(long readPos, long dataCount, double[] buffer, int bufferOffset = 0)
        {
            int offset;
            int size;

            // The request is cut to what remains in the range; the caller reads following ranges
            // with further calls.
            if (GetBufferOffset(readPos, out offset, out size))
            {
                if (size < dataCount)
                    dataCount = size;
            }
            else
            {
                Trace.WriteLine("CMachineData::GetBuffer Error \n");
                // Unmapped positions are logged and nothing is read.
                return 0;
            }

            // Returns what the cycle buffer reports, which may be less than asked.
            return m_CycleBuffer.ReadData(offset, (int)dataCount, buffer, bufferOffset);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetBuffer(long readPos, long dataCount, float[] buffer, int bufferOffset = 0)
        {
            int offset;
            int size;
            double[] tmp;
            long realRead;
            if (GetBufferOffset(readPos, out offset, out size))
            {
                if (size < dataCount) dataCount = size;
            }
            else
            {
                Trace.WriteLine("CMachineData::GetBuffer Error \n");
                return 0;
            }

            // Reads through a temporary double array, then narrows each value to float.
            tmp = new double[dataCount];
            realRead = m_CycleBuffer.ReadData(offset, (int)dataCount, tmp, 0);
            // Copies dataCount values regardless of realRead.
            for (int i = 0; i < dataCount; i++)
            {
                buffer[i + bufferOffset] = (float)tmp[i];
            }
            tmp = null;
            return realRead;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetBufferPointer(long readPos, long dataCount, out double[] buffer, out int offset, out int firstCount, out int secondCount)
        {
            int count;
            if (GetBufferOffset(readPos, out offset, out count))
            {
                if (count < dataCount)
                    dataCount = count;
            }
            else
            {
                // All outputs are cleared so callers get a defined state on failure.
                offset = 0;
                buffer = null;
                firstCount = 0;
                secondCount = 0;
                return false;
            }
            // offset is both passed in as the mapped position and overwritten by the cycle
            // buffer's own output; firstCount and secondCount come from it too.
            return m_CycleBuffer.GetDataPointer(offset, (int)dataCount, out buffer, out offset, out firstCount, out secondCount);
        }
    }



}
