/*
 * Keeps recent multi-channel sample data in a fixed-size cyclic byte buffer and records which
 * absolute sample positions it currently holds. AddMachineData writes bytes to the buffer, then
 * updates a list of contiguous runs (start position and length), oldest first. When capacity is
 * exceeded, the oldest samples are trimmed from the front of that list. GetValidDataList clips
 * those runs to a requested range. GetBuffer turns an absolute position into a buffer offset by
 * summing run lengths, then reads bytes from there.
 */
using System;
using System.Collections.Generic;

namespace Project
{
    public class PickSaveData
    {
        /// <summary>
        /// Start of the range GetValidDataList reports. Only the caller sets this, through
        /// LastDealCount.
        /// </summary>
        private long m_nLastDealCount;
        private int m_nChannelNumber;                               //通道数
        private int m_nSaveBytes;                                   //每次采样传送数量
        private int m_nBufferCount;                                 //缓冲区点数

        /// <summary>
        /// Runs in write order. Their lengths sum to at most m_nBufferCount samples.
        /// </summary>
        private List<Algorithm.DATAPOS> m_lstDataPos;               //数据存储位置列表
        private CycleByteBuffer m_pCycleBuffer;                     //数据缓冲

        public long LastDealCount
        {
            get { return m_nLastDealCount; }
            set { m_nLastDealCount = value; }
        }

        public PickSaveData(int nChannelNumber, int nSaveBytes, int nBufferCount)
        {
            m_nChannelNumber = nChannelNumber;
            m_nSaveBytes = nSaveBytes;
            m_nBufferCount = nBufferCount;
            m_lstDataPos = new List<Algorithm.DATAPOS>();
            // One buffer element holds one sample across all channels, so an element is
            // nChannelNumber * nSaveBytes bytes.
            m_pCycleBuffer = new CycleByteBuffer(nChannelNumber * nSaveBytes, m_nBufferCount);
        }

        public void AddMachineData(long nTotalDataPos, int nPerDataCount, byte[] pData)
        {
            // The bytes must be written before AddDataPos runs, so that the run list matches what
            // the buffer holds.
            m_pCycleBuffer.WriteData(nPerDataCount, pData);
            AddDataPos(nTotalDataPos, nPerDataCount);
        }

        public void Reset()
        {
            m_lstDataPos.Clear();
            m_pCycleBuffer.Reset();
        }

        /*
         *  获取指定区间，最后一个有效的采样数据数
         *  nEndCount                   截至采样点数
         *  vecDataPos                  数据存储信息
         */
        public bool GetValidDataList(long nEndCount, out List<Algorithm.DATAPOS> vecDataPos)
        {
            // If nothing lies past LastDealCount, the method returns false with an empty list
            // instead of scanning.
            if (nEndCount <= m_nLastDealCount)
            {
                vecDataPos = new List<Algorithm.DATAPOS>();
                return false;
            }

            return GetDataList(m_nLastDealCount, nEndCount, out vecDataPos);
        }

        /*
         *  获取指定区间的采样信息
         *  vecDataPos                  数据存储信息
         *  nReadStartPos               起始采样点数
         *  nReadEndPos                 截至采样点数
         */
        private bool GetDataList(long nReadStartPos, long nReadEndPos, out List<Algorithm.DATAPOS> vecDataPos)
        {
            long nEndPos;
            vecDataPos = new List<Algorithm.DATAPOS>();

            for (int i = 0; i < m_lstDataPos.Count; i++)
            {
                Algorithm.DATAPOS dataCache = m_lstDataPos[i];

                // Runs starting at or after the end position, or ending at or before the start,
                // lie outside [nReadStartPos, nReadEndPos) and are skipped.
                if (dataCache.nTotalDataPos >= nReadEndPos)
                {
                    continue;
                }

                nEndPos = dataCache.nTotalDataPos + dataCache.nPerDataCount;
                if (nEndPos <= nReadStartPos)
                {
                    continue;
                }

                Algorithm.DATAPOS dataPos = dataCache;
                // A run that begins before the range is cut to begin at nReadStartPos. Its length
                // is the smaller of the range width and what remains of the run. Example: run
                // {100, 50} read over [120, 200) gives width 80 and remainder 30, so {120, 30}.
                if (dataCache.nTotalDataPos < nReadStartPos)
                {
                    long nReadCount = nReadEndPos - nReadStartPos;
                    dataPos.nTotalDataPos = nReadStartPos;
                    dataPos.nPerDataCount = nReadCount;

                    long nLastDataCount = dataCache.nPerDataCount - (nReadStartPos - dataCache.nTotalDataPos);
                    if (nReadCount > nLastDataCount)
                    {
                        dataPos.nPerDataCount = nLastDataCount;
                    }

                    vecDataPos.Add(dataPos);
                    continue;
                }

                // A run that begins inside the range is cut at nReadEndPos. Example: run {160, 50}
                // read over [120, 200) becomes {160, 40}.
                long nDataCount = nReadEndPos - dataCache.nTotalDataPos;
                if (nDataCount < dataPos.nPerDataCount)
                {
                    dataPos.nPerDataCount = nDataCount;
                }

                vecDataPos.Add(dataPos);
            }
            
            if (vecDataPos.Count == 0)
            {
                return false;
            }

            return true;
        }

        /*
         *  获取指定时间区间，仪器采集的原始数据
         *  nReadPos                    起始采样点数
         *  nDataCount                  从起始采样点计数，共采样数
         *  pBuffer                     采样缓冲区
         */
        public int GetBuffer(long nReadPos, int nDataCount, out byte[] pBuffer)
        {
            int nOffset;
            int nSize;

            // Fails when no held run contains nReadPos. The caller then gets an empty array and 0.
            if (!GetBufferOffset(nReadPos, out nOffset, out nSize))
            {
                Console.WriteLine("CMachineData::GetBuffer Error");
                pBuffer = new byte[0];
                return 0;
            }

            // A read never crosses into the next run, so it is capped at the samples left in this
            // run.
            if (nSize < nDataCount)
            {
                nDataCount = nSize;
            }

            pBuffer = new byte[nDataCount * m_nChannelNumber * m_nSaveBytes];
            return m_pCycleBuffer.ReadData(nOffset, nDataCount, pBuffer);
        }

        private void AddDataPos(long nPos, int nDataCount)
        {
            long nLastPos;

            // Computed before trimming. Trimming only moves the front of a run, so the end of the
            // last run stays the same.
            if (m_lstDataPos.Count == 0)
            {
                nLastPos = 0;
            }
            else
            {
                nLastPos = m_lstDataPos[m_lstDataPos.Count - 1].nTotalDataPos +
                    m_lstDataPos[m_lstDataPos.Count - 1].nPerDataCount;
            }

            long nBufferCount = GetTotalDataCount();
            // Example with capacity 100: runs {0, 60} and {60, 30} hold 90 samples, and 30 more
            // arrive at 90. The overflow of 20 shrinks the first run to {20, 40}. Because 90
            // equals the last end, the new samples extend the last run to {60, 60}.
            if (nBufferCount + nDataCount > m_nBufferCount)
            {
                long nDeleteDataCount = nBufferCount + nDataCount - m_nBufferCount;
                while (nDeleteDataCount > 0 && m_lstDataPos.Count > 0)
                {
                    // A run longer than the remaining overflow is trimmed in place. Otherwise it
                    // is removed whole, and the loop continues with the next run.
                    if (m_lstDataPos[0].nPerDataCount > nDeleteDataCount)
                    {
                        Algorithm.DATAPOS dataPos = m_lstDataPos[0];
                        dataPos.nTotalDataPos += nDeleteDataCount;
                        dataPos.nPerDataCount -= nDeleteDataCount;
                        m_lstDataPos[0] = dataPos;
                        nDeleteDataCount = 0;

                        break;
                    }

                    nDeleteDataCount -= m_lstDataPos[0].nPerDataCount;
                    m_lstDataPos.RemoveAt(0);
                }
            }

            Algorithm.DATAPOS dataCache = new Algorithm.DATAPOS();
            if (m_lstDataPos.Count == 0)
            {
                dataCache.nTotalDataPos = nPos;
                dataCache.nPerDataCount = nDataCount;
                m_lstDataPos.Add(dataCache);
            }
            else
            {
                dataCache = m_lstDataPos[m_lstDataPos.Count - 1];

                // A gap or jump in position starts a new run. Contiguous data extends the last
                // run.
                if (nPos != nLastPos)
                {
                    dataCache.nTotalDataPos = nPos;
                    dataCache.nPerDataCount = nDataCount;
                    m_lstDataPos.Add(dataCache);
                }
                else
                {
                    dataCache.nPerDataCount += nDataCount;
                    m_lstDataPos[m_lstDataPos.Count - 1] = dataCache;
                }
            }

            dataCache = m_lstDataPos[m_lstDataPos.Count - 1];
            // A single write larger than the whole buffer keeps only its newest m_nBufferCount
            // samples, so the last run's start is moved forward.
            if (dataCache.nPerDataCount > m_nBufferCount)
            {
                dataCache.nTotalDataPos += dataCache.nPerDataCount - m_nBufferCount;
                dataCache.nPerDataCount = m_nBufferCount;
                m_lstDataPos[m_lstDataPos.Count - 1] = dataCache;
            }
        }

        /// <summary>
        /// Gives the position just past the newest held sample, or 0 when nothing is held.
        /// </summary>
        private long GetMaxDataCount()
        {
            if (m_lstDataPos.Count == 0)
            {
                return 0;
            }

            Algorithm.DATAPOS dataPos = m_lstDataPos[m_lstDataPos.Count - 1];
            return dataPos.nTotalDataPos + dataPos.nPerDataCount;
        }

        /// <summary>
        /// Gives the number of samples currently recorded across all runs.
        /// </summary>
        private long GetTotalDataCount()
        {
            long nCount = 0;
            for (int i = 0; i < m_lstDataPos.Count; i++)
            {
                nCount += m_lstDataPos[i].nPerDataCount;
            }

            return nCount;
        }

        private bool GetBufferOffset(long nPos, out int nOffset, out int nSize)
        {
            long nEndPos;
            nOffset = 0;
            nSize = 0;

            for (int i = 0; i < m_lstDataPos.Count; i++)
            {
                // nOffset adds up the lengths of every earlier run. It is therefore counted in
                // samples from the start of the oldest run, plus the distance into the matching
                // run.
                nEndPos = m_lstDataPos[i].nTotalDataPos + m_lstDataPos[i].nPerDataCount;
                if (m_lstDataPos[i].nTotalDataPos <= nPos && nPos < nEndPos)
                {
                    nOffset += (int)(nPos - m_lstDataPos[i].nTotalDataPos);
                    nSize = (int)(nEndPos - nPos);

                    return true;
                }

                nOffset += (int)m_lstDataPos[i].nPerDataCount;
            }

            return false;
        }
    }
}
