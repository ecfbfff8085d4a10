/*
 * Keeps a bounded window of a numbered float sample stream: the samples go into a CycleBuffer, and
 * m_lstDataPos records which stream positions they cover as ascending packets of start position
 * and count. Writers call Initial to set the capacity, then AddMachineData, which writes to the
 * CycleBuffer first and then lets AddDataPos merge, trim or drop packets so their counts sum to at
 * most that capacity. Readers turn a stream position into an offset in the packed data through
 * GetBufferOffset, which treats the held samples as the packets laid end to end with the gaps
 * removed. Bookkeeping and most reads run under m_lock, which is reentrant, so locked methods can
 * call locked helpers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using ObdeVio;

namespace Algorithm
{
    //DataBuffer类
    public class FloatSerialBuffer
    {
        //存储数据的为一个次圆列表
        private CycleBuffer m_CycleBuffer;

        //每块数据数量
        private int m_nBufferCount;

        //位置列表
        private List<DATAPOS> m_lstDataPos;

        //缓冲区的锁
        private object m_lock = new object();

        /// <summary>
        /// 构造
        /// </summary>
        public FloatSerialBuffer()
        {
            // Packets stay in ascending position order without overlaps, and every lookup below
            // scans them from the front.
            m_lstDataPos = new List<DATAPOS>();
            // Capacity starts at zero, so until Initial runs AddDataPos trims every packet to zero
            // length; for example, adding 10 samples at position 0 leaves one packet at position
            // 10 with count 0.
            m_nBufferCount = 0;
            m_CycleBuffer = new CycleBuffer();
        }

        /// <summary>
        /// 初始化方法
        /// </summary>
        /// <param name="bufferCount"></param>
        public void Initial(int bufferCount)
        {
            // The same count sizes the CycleBuffer and caps the sum of packet counts, which keeps
            // packet offsets in step with the ring contents.
            m_CycleBuffer.InitialParam(bufferCount);
            m_nBufferCount = bufferCount;
            // Old packets are dropped because their offsets would refer to the ring as it was
            // before it was reinitialised.
            m_lstDataPos.Clear();
        }

        /// <summary>
        /// 清空缓存区数据
        /// </summary>
        public void Clear()
        {
            m_lstDataPos.Clear();
            // Neither Clear nor Reset takes m_lock itself; when AddMachineData or AddDataPos call
            // Reset, it runs under their lock.
            m_CycleBuffer.Clear();
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            m_lstDataPos.Clear();
            // This is the path taken when a write jumps back in position (see AddMachineData and
            // AddDataPos).
            m_CycleBuffer.Reset(true);
        }

        /// <summary>
        /// 增加float类型的数据缓冲
        /// </summary>
        /// <param name="totalDataPos"></param>
        /// <param name="perDataCount"></param>
        /// <param name="pData"></param>
        /// <param name="offset"></param>
        public void AddMachineData(long totalDataPos, int perDataCount, float[] pData, int offset)
        {
            // Data is written to the ring buffer before the position list is updated, both
            // under m_lock; data that jumps back clears the buffer before the write.
            lock (m_lock)
            {
                // A position before the current end means the stream restarted or jumped back, so
                // all held data is discarded before the new samples go in; GetDataEndPos(false) is
                // used because m_lock is already held.
                if (totalDataPos < GetDataEndPos(false))
                {
                    Reset();
                }
                m_CycleBuffer.WriteData(perDataCount, pData, offset);

                // AddDataPos locks m_lock again; Monitor locks are reentrant, so this nested lock
                // on the same thread does not block.
                AddDataPos(totalDataPos, perDataCount);
            }
        }

        /// <summary>
        /// 增加double类型的数据缓冲
        /// </summary>
        /// <param name="totalDataPos"></param>
        /// <param name="perDataCount"></param>
        /// <param name="pData"></param>
        /// <param name="offset"></param>
        public void AddMachineData(long totalDataPos, int perDataCount, double[] pData, int offset)
        {
            // Only pData[offset] through pData[offset + perDataCount - 1] are narrowed to float,
            // losing double precision, and the copy goes to the float overload with offset 0.
            float[] pFloatData = new float[perDataCount];
            for (int i = 0; i < perDataCount; i++)
            {
                pFloatData[i] = (float)pData[i + offset];
            }
            AddMachineData(totalDataPos, perDataCount, pFloatData, 0);
            pFloatData = null;
        }

        /// <summary>
        /// 保留缓冲区的数据，只有数量，没有数据
        /// </summary>
        /// <param name="totalDataPos"></param>
        /// <param name="perDataCount"></param>
        public void AddMachineData(long totalDataPos, int perDataCount)
        {
            // Same order as the float overload; WriteData gets only a count, so positions advance
            // without sample values being copied in.
            lock (m_lock)
            {
                if (totalDataPos < GetDataEndPos(false))
                {
                    Reset();
                }
                m_CycleBuffer.WriteData(perDataCount);

                AddDataPos(totalDataPos, perDataCount);
            }

        }

        /// <summary>
        /// 返回有效缓存区数据的位置
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public int GetValidBuffer(out float[] data, out int offset)
        {
            // Passes straight through to the CycleBuffer without taking m_lock.
            return m_CycleBuffer.GetValidBuffer(out data, out offset);
        }

        /// <summary>
        /// 得到总数据量
        /// </summary>
        /// <returns></returns>
        private long GetTotalDataCount()
        {
            // Sum of all packet counts, i.e. how many samples the packets claim the ring holds;
            // AddDataPos calls it under m_lock.
            long nDataCount = 0;
            for(int i = 0; i < m_lstDataPos.Count; i++)
            {
                nDataCount += m_lstDataPos[i].nPerDataCount;
            }
            return nDataCount;
        }

        /// <summary>
        /// 增加缓存
        /// </summary>
        /// <param name="nPos"></param>
        /// <param name="nDataCount"></param>
        private void AddDataPos( long nPos, int nDataCount )
        {
            try
            {
                lock(m_lock)
                {
                    // Read before any trimming; once this method finishes, the packet counts sum
                    // to at most m_nBufferCount, provided they did before.
                    long nTotalCount = GetTotalDataCount();

                    //出现跳回之前的数据，清空position列表
                    if (nPos < GetDataEndPos(false))
                    {
                        System.Diagnostics.Trace.WriteLine("nPos " + nPos + " nDataCount " + nDataCount);
                        // Zeroing the total matches the now empty packet list, so the trim step
                        // below only accounts for the new packet.
                        nTotalCount = 0;
                        Reset();
                    }

                    //如果待存储数据的数量和已经存储的数据的总和超过buffer总量，删掉不在缓冲区的位置信息
                    if( nTotalCount + nDataCount > m_nBufferCount )
                    {
                        //超出部分
                        long nExceedSize = nTotalCount + nDataCount - m_nBufferCount;

                        // Worked example with capacity 100 and packets [0,60] and [80,30] (start,
                        // count): adding 25 samples at 110 gives an excess of 90 + 25 - 100 = 15,
                        // so the oldest 15 samples leave the first packet, which becomes [15,45].
                        while ( nExceedSize > 0  && m_lstDataPos.Count > 0)
                        {
                            //如果比第一个数据包还大,则删除第一个数据包
                            if (nExceedSize >= m_lstDataPos[0].nPerDataCount)
                            {
                                nExceedSize -= m_lstDataPos[0].nPerDataCount;
                                // A packet wholly inside the excess is removed, and the rest of
                                // the excess is taken from the next packet.
                                m_lstDataPos.RemoveAt(0);
                            }
                            else
                            {
                                //如果比第一个数据包小，则表示第一个数据包还在缓冲区，只修改第一个数据包
                                DATAPOS lstTemp = m_lstDataPos[0];
                                // Moving the start forward by the excess and cutting the count by
                                // the same amount keeps the packet's end unchanged.
                                lstTemp.nTotalDataPos += nExceedSize;
                                lstTemp.nPerDataCount -= nExceedSize;
                                m_lstDataPos[0] = lstTemp;
                                nExceedSize = 0;
                            }
                        }
                    }

                    //同一个buf
                    if ( m_lstDataPos.Count != 0 )
                    {
                        // The end is exclusive: a packet [80,30] covers positions 80 to 109 and
                        // ends at 110.
                        long nDataEnd = m_lstDataPos[m_lstDataPos.Count - 1].nTotalDataPos + m_lstDataPos[m_lstDataPos.Count - 1].nPerDataCount;
                        //紧连着原来的数据包
                        if (nPos == nDataEnd)
                        {
                            // Continuing the example, the new samples at 110 directly follow
                            // [80,30], so that packet grows to [80,55] and no third packet is
                            // added; the total is now 45 + 55 = 100.
                            DATAPOS lstTemp = m_lstDataPos[m_lstDataPos.Count - 1];
                            //数据加在一起
                            lstTemp.nPerDataCount += nDataCount;
                            m_lstDataPos[m_lstDataPos.Count - 1] = lstTemp;
                        }
                        else
                        {//断开的数据包
                            // A gap between the last end and nPos starts a separate packet; the
                            // gap itself holds no samples in the ring.
                            DATAPOS lstTemp = new DATAPOS();
                            lstTemp.nTotalDataPos = nPos;
                            lstTemp.nPerDataCount = nDataCount;
                            m_lstDataPos.Add(lstTemp);
                        }
                    }
                    else
                    {//第一次添加数据
                        DATAPOS lstTemp = new DATAPOS();
                        lstTemp.nTotalDataPos = nPos;
                        lstTemp.nPerDataCount = nDataCount;
                        m_lstDataPos.Add(lstTemp);
                    }

                    // With a nonnegative capacity this is reached only when one write is larger
                    // than the capacity: the excess was then at least the held total, so the loop
                    // above removed every packet, and only the newest m_nBufferCount samples are
                    // kept, e.g. capacity 100 and 150 samples at 0 give [50,100].
                    if(m_lstDataPos[m_lstDataPos.Count - 1].nPerDataCount > m_nBufferCount)
                    {
                        //假如当前数据包的大小已大于整个缓冲区空间，处理缓冲区大于的地方
                        long nTemp = m_lstDataPos[m_lstDataPos.Count - 1].nPerDataCount - m_nBufferCount;
                        DATAPOS lstTemp = m_lstDataPos[m_lstDataPos.Count - 1];
                        lstTemp.nTotalDataPos = lstTemp.nTotalDataPos + nTemp;
                        lstTemp.nPerDataCount = m_nBufferCount;
                        m_lstDataPos[m_lstDataPos.Count - 1] = lstTemp;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the packet list stays as it was at the point
                // of failure while the ring has already been written by AddMachineData.
                Utility.WriteLog("AddDataPos " + ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 得到最后的数据的位置
        /// </summary>
        /// <param name="bLock"></param>
        /// <returns></returns>
        public long GetDataEndPos(bool bLock = true)
        {
            long nDataEnd = 0;
            // Pass false only when the caller already holds m_lock, as AddMachineData and
            // AddDataPos do.
            if (bLock)
            {
                bool bflag = false;
                try
                {
                    // The ref flag form records whether the lock was really acquired, so the
                    // finally block releases only a lock this call holds.
                    System.Threading.Monitor.Enter(m_lock, ref bflag);
                    nDataEnd = GetDataEndPosUnLock();
                }
                finally
                {
                    if (bflag) System.Threading.Monitor.Exit(m_lock);
                }
            }
            else
            {
                return GetDataEndPosUnLock();
            }
            return nDataEnd;
        }

        /// <summary>
        /// 获取数据结束位置
        /// </summary>
        /// <returns></returns>
        protected long GetDataEndPosUnLock()
        {
            long nDataEnd = 0;
            try
            {
                // An empty buffer reports end 0, so in AddMachineData any nonnegative position
                // counts as moving forward.
                if (m_lstDataPos.Count == 0)
                {
                    nDataEnd = 0;
                }
                else
                {
                    nDataEnd = m_lstDataPos[m_lstDataPos.Count - 1].nTotalDataPos + m_lstDataPos[m_lstDataPos.Count - 1].nPerDataCount;
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog("GetDataEndPosUnLock " + ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                nDataEnd = 0;
            }
            return nDataEnd;
        }

        /// <summary>
        /// 返回数据缓冲区的起始位置
        /// </summary>
        /// <returns></returns>
        public long GetStartPos()
        {
            long nDataEnd = 0;
            try
            {
                lock (m_lock)
                {
                    // Returns 0 both when empty and when data starts at position 0; IsExistData
                    // tells the two cases apart.
                    if (m_lstDataPos.Count == 0)
                    {
                        nDataEnd = 0;
                    }
                    else
                    {
                        nDataEnd = m_lstDataPos[0].nTotalDataPos;
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog("GetStartPos " + ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                nDataEnd = 0;
            }
            return nDataEnd;
        }

        /// <summary>
        /// 判断有没有有效数据
        /// </summary>
        /// <returns></returns>
        public bool IsExistData()
        {
            bool bOK = false;
            try
            {
                lock (m_lock)
                {
                    // A packet whose count is 0 still counts as data here.
                    if (m_lstDataPos.Count == 0)
                    {
                        bOK = false;
                    }
                    else
                    {
                        bOK = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog("IsExistData " + ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                bOK = false;
            }
            return bOK;
        }

        /// <summary>
        /// 得到最后两个数据节点
        /// </summary>
        /// <returns></returns>
        public List<DATAPOS> GetLastTwoList()
        {
            List<DATAPOS> lstPos = new List<DATAPOS>();

            try
            {
                lock (m_lock)
                {
                    // A new list is returned, so callers never hold the internal one; with fewer
                    // than two packets, whatever exists is returned.
                    if (m_lstDataPos.Count >= 2)
                    {
                        lstPos.Add(m_lstDataPos[m_lstDataPos.Count - 2]);
                        lstPos.Add(m_lstDataPos[m_lstDataPos.Count - 1]);
                    }
                    else
                    {
                        lstPos.AddRange(m_lstDataPos);
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog("GetLastTwoList " + ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            return lstPos;
        }

        /// <summary>
        /// 得到数据包列表
        /// </summary>
        /// <param name="readPos">读取数据的开始</param>
        /// <param name="count">读取数据的长度</param>
        /// <param name="lstPos">数据包列表</param>
        /// <returns></returns>
        public bool GetDataList(long readPos, long count,out List<DATAPOS> lstPos)
        {
            lstPos = new List<DATAPOS>();
            try
            {
                lock (m_lock)
                {
                    // Worked example with packets [0,50] and [70,30]: readPos 40 and count 50 give
                    // the range 40 to 90, which yields [40,10] from the first packet and [70,20]
                    // from the second, skipping the gap from 50 to 69.
                    long nEstart = readPos, nEnd = readPos + count;
                    long nStart = 0, nDataEnd=0, nLen = 0, nBufferEnd;
                    int i = 0; 

                    while (i < m_lstDataPos.Count && count > 0)
                    {
                        nStart = m_lstDataPos[i].nTotalDataPos;

                        //数据开始位置大于缓冲区的结束位置
                        if (nStart >= nEnd) break;

                        nDataEnd = m_lstDataPos[i].nTotalDataPos + m_lstDataPos[i].nPerDataCount;

                        //当前数据包的结束位置小于缓冲区开始位置
                        if (nDataEnd <= nEstart)
                        {
                            // Packets that end at or before readPos are passed over.
                            i++;
                            continue;
                        }

                        // The packet is clipped to the requested range at both ends.
                        if (nStart <= nEstart)
                        {
                            nStart = nEstart;
                        }

                        nBufferEnd = nDataEnd;
                        if (nDataEnd >= nEnd)
                        {
                            nBufferEnd = nEnd;
                        }

                        nLen = nBufferEnd - nStart;
                        if (nLen > 0)
                        {
                            DATAPOS lstTemp = new DATAPOS();

                            lstTemp.nPerDataCount = nLen;
                            lstTemp.nTotalDataPos = nStart;

                            lstPos.Add(lstTemp);
                        }
                        // count shrinks only by samples found, so gaps do not use up the request;
                        // the loop still stops once a packet starts at or after the range end.
                        count -= nLen;
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog("GetDataList " + ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            
            //如果为空，返回false
            if(lstPos.Count ==0)
            {
                // False means no packet overlaps the range, which includes the case where an
                // exception was logged and swallowed.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据位置得到buffer的偏移量
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private bool GetBufferOffset(long pos, out int offset,out int size)
        {
            // offset is an index into the packed ring contents: the counts of all packets before
            // the one holding pos, plus pos minus that packet's start.
            offset = 0;
            bool bOK = false;
            size = 0;

            try
            {
                lock(m_lock)
                {
                    long nDataEnd;
                    for (int i = 0; i < m_lstDataPos.Count; i++)
                    {
                        nDataEnd = m_lstDataPos[i].nTotalDataPos + m_lstDataPos[i].nPerDataCount;
                        // Example with packets [15,45] and [80,55] and pos 90: the first packet
                        // ends at 60, so offset becomes 45; the second holds 90, so offset becomes
                        // 45 + 10 = 55 and size 135 - 90 = 45.
                        if ( pos >= nDataEnd || m_lstDataPos[i].nTotalDataPos > pos)
                        {
                            // If pos falls in a gap, every later packet is also added here, but
                            // bOK stays false and callers ignore the offset.
                            offset += (int)m_lstDataPos[i].nPerDataCount;
                            continue;
                        }

                        if(pos > m_lstDataPos[i].nTotalDataPos)
                        {
                            offset += (int)(pos - m_lstDataPos[i].nTotalDataPos);
                        }

                        // size is how many samples remain from pos to the end of its packet, which
                        // limits one contiguous read.
                        size = (int)(nDataEnd - pos);
                        bOK = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog("GetBufferOffset " + ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            
            return bOK;
        }

        /// <summary>
        /// 读取缓冲区数据
        /// </summary>
        /// <param name="readPos">读取位置</param>
        /// <param name="dataCount">读取的数量</param>
        /// <param name="buffer">目标数组</param>
        /// <param name="bufferOffset">目标数组的偏移量</param>
        /// <returns>返回数据缓冲区的大小</returns>
        public long GetBuffer(long readPos, long dataCount, float[] buffer, int bufferOffset = 0)
        {
            int offset, size;

            lock (m_lock)
            {
                // Runs under m_lock, so the packets cannot change between the offset lookup and
                // the read.
                if (!GetBufferOffset(readPos, out offset, out size))
                {//找不到数据包的位置
                    Trace.WriteLine("CMachineData::GetBuffer Error \n");
                    return 0;
                }

                if (size < dataCount)
                {//读请求的数据超过了一个数据包的大小，用户应该注意size值的大小
                    // A read never crosses into the next packet, since a gap in positions would
                    // otherwise be read as contiguous samples; callers needing more must call
                    // again from a later position.
                    dataCount = size;
                }

                // The return value is whatever ReadData reports for the clipped count.
                return m_CycleBuffer.ReadData(offset, (int)dataCount, buffer, bufferOffset);
            }
        }

        /// <summary>
        /// 读取缓冲区数据
        /// </summary>
        /// <param name="readPos">读取位置</param>
        /// <param name="dataCount">读取的数量</param>
        /// <param name="buffer">目标数组</param>
        /// <param name="bufferOffset">目标数组的偏移量</param>
        /// <returns>返回数据缓冲区的大小</returns>
        public long GetBuffer(long readPos, long dataCount, double[] buffer, int bufferOffset = 0)
        {           
            int offset, size;

            float[] pData;
            long nret;
            lock (m_lock)
            {
                if( !GetBufferOffset(readPos, out offset,out size))
                {//找不到数据包的位置
                    Trace.WriteLine("CMachineData::GetBuffer Error \n");
                    return 0;
                }

                if ( size < dataCount)
                {//读请求的数据超过了一个数据包的大小，用户应该注意size值的大小
                    dataCount = size;
                }

                // Reads into a temporary float array under the lock; widening into the caller's
                // buffer happens after the lock is released.
                pData = new float[dataCount];
                nret = m_CycleBuffer.ReadData(offset, (int)dataCount, pData, 0);
            }
            // Copies dataCount values, i.e. the clipped count, whatever nret holds.
            for(int i = 0;i < dataCount;i++)
            {
                buffer[i + bufferOffset] = pData[i];
            }

            return nret;
        }

        /// <summary>
        /// 得到缓冲区的数据指针
        /// </summary>
        /// <param name="readPos"></param>
        /// <param name="dataCount"></param>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="firstCount"></param>
        /// <param name="secondCount"></param>
        /// <returns></returns>
        public bool GetBufferPointer(long readPos, long dataCount, out float[] buffer, out int offset, out int firstCount, out int secondCount)
        {
            int off0, count0;
            // Uses the same offset lookup and clipping as GetBuffer, but returns the CycleBuffer's
            // array and counts from GetDataPointer instead of copying.
            if (!GetBufferOffset(readPos, out off0, out count0))
            {
                // Every out parameter is set on failure because C# requires out parameters to be
                // assigned before returning.
                offset = 0;
                buffer = null;
                firstCount = 0;
                secondCount = 0;
                return false;
            }

            if (count0 < dataCount)
            {
                dataCount = count0;
            }

            return m_CycleBuffer.GetDataPointer(off0, (int)dataCount, out buffer, out offset, out firstCount, out secondCount);
        }
    }
}
