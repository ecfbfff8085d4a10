/*
 * Keeps the latest samples in a fixed-capacity float ring. InitialParam sets the capacity and
 * allocates the array. Writes advance m_pointPos and wrap it to the array start, either by the
 * copying WriteData or by GetValidBuffer followed by WriteData(count). After a wrap m_isSwitchSave
 * is set and m_pointPos marks the oldest sample. ReadData and GetDataPointer then map a logical
 * position (0 = oldest) to physical indices, splitting at the array end.
 */
namespace Algorithm
{
    using System;
    using System.Linq;
    using System.Diagnostics;

    public class CycleBuffer
    {
        public CycleBuffer()
        {
            // Allocates a zero-length array, so m_buffer is not null afterwards, and copying
            // writes return false until InitialParam gets a positive count.
            InitialParam(0);
            m_pointPos = 0;
            m_isSwitchSave = false;
            m_DataCount = 0;
        }
        /// <summary>
        /// Rewinds the position and the wrapped flag but keeps capacity and array. With isClearData
        /// false the old samples stay in memory.
        /// </summary>
        public bool Reset(bool isClearData = true)
        {
            m_isSwitchSave = false;
            m_pointPos = 0;
            if (m_buffer != null)
            {
                if (isClearData)
                {
                    Array.Clear(m_buffer, 0, m_buffer.Length);
                }
            }
            return true;
        }
        public void Clear()
        {
            InitialParam(0);
            m_pointPos = 0;
            m_isSwitchSave = false;
            m_DataCount = 0;
        }

        /// <summary>
        /// Returns the raw array, where the next block is written (dataOffset) and how many slots
        /// follow it, before and after the ring has wrapped, as DoubleCycleBuffer does; the caller
        /// fills the slots and then advances the position with WriteData(count).
        /// </summary>
        public int GetValidBuffer(out float[] data, out int dataOffset)
        {
            dataOffset = m_pointPos;
            data = m_buffer;
            int Count = m_DataCount;
            // A position equal to the capacity, left by a full-capacity write, starts the next
            // block at index 0.
            if (dataOffset >= Count)
            {
                dataOffset = 0;
            }
            return Count - dataOffset;
        }

        public bool InitialParam(int needDataCount)
        {
            if (needDataCount <= 0)
            {
                needDataCount = 0;
            }
            m_DataCount = needDataCount;
            m_isSwitchSave = false;
            m_pointPos = 0;
            // An array of matching length is reused without clearing, so old samples remain until
            // overwritten.
            if (m_buffer == null || m_buffer.Length != m_DataCount)
            {
                m_buffer = new float[m_DataCount];
            }
            return true;
        }

        public void WriteData(int count)
        {
            // Advances the position after the caller filled the slots directly. For example,
            // capacity 10, position 8 and count 5 give position 3 and mark the ring wrapped; a
            // count of 10 or more parks the position at the capacity.
            if (m_pointPos + count > m_DataCount)
            {
                m_isSwitchSave = true;
                if (count < m_DataCount)
                {
                    m_pointPos = m_pointPos + count - m_DataCount;
                }
                else
                {
                    m_pointPos = m_DataCount;
                }
            }
            else
            {
                m_pointPos += count;
            }
        }

        public bool WriteData(int count, float[] lstBuffer, int sourceOffset)
        {
            int firstCount, secondCount;
            if (count <= 0)
            {
                return false;
            }

            if (m_DataCount <= 0)
            {
                return false;
            }

            // A block at least as large as the ring keeps only its last m_DataCount samples,
            // written from index 0. For example, capacity 4 and count 6 copy source items
            // sourceOffset+2 to sourceOffset+5, and the parked position then reads as index 0.
            if (count >= m_DataCount)
            {
                if (m_pointPos + count > m_DataCount)
                {
                    m_isSwitchSave = true;
                }
                OnWriteData(0, m_DataCount, lstBuffer, sourceOffset + count - m_DataCount);
                m_pointPos = m_DataCount;
                return true;
            }

            if ((m_pointPos + count) <= m_DataCount)
            {
                //write left is all data need covered
                OnWriteData(m_pointPos, count, lstBuffer, sourceOffset);
                m_pointPos += count;
            }
            else
            {
                // The write is split: it fills up to the array end, then puts the rest from index
                // 0. For example, capacity 10, position 7 and count 5 write 3 then 2 samples and
                // leave position 2.
                m_isSwitchSave = true;
                firstCount = m_DataCount - m_pointPos;
                OnWriteData(m_pointPos, firstCount, lstBuffer, sourceOffset);
                secondCount = count - firstCount;
                OnWriteData(0, secondCount, lstBuffer, sourceOffset + firstCount);
                m_pointPos = secondCount;
            }

            return true;
        }
        public bool GetDataPointer(int readPos, int readCount, out float[] buffer, out int offset, out int firstCount, out int secondCount)
        {
            int readEndPos;
            int startPos;
            bool isSwitchBuffer;
            int firCount;
            int firstPartCount;
            buffer = m_buffer;
            offset = 0;
            secondCount = 0;
            readEndPos = m_DataCount;
            startPos = m_pointPos;
            firstCount = 0;
            firCount = 0;
            // Clamps the request to the samples from readPos up to the capacity. A readPos at or
            // past the capacity returns false.
            if (readPos + readCount >= readEndPos)
            {
                readCount = readEndPos - readPos;
            }
            if (readCount <= 0)
            {
                return false;
            }
            isSwitchBuffer = m_isSwitchSave;
            if (isSwitchBuffer)
            {
                // Once wrapped, logical positions below capacity minus m_pointPos lie after
                // m_pointPos in the array and the rest lie from index 0. A non-zero secondCount
                // always continues at index 0.
                firstPartCount = readEndPos - startPos;
                if (readPos < firstPartCount)
                {
                    firCount = firstPartCount - readPos;
                    if (readCount <= firCount)
                    {
                        offset = startPos + readPos;
                        firstCount = readCount;
                    }
                    else
                    {
                        offset = startPos + readPos;
                        firstCount = firCount;
                        secondCount = readCount - firCount;
                    }
                }
                else
                {
                    offset = readPos - firstPartCount;
                    firstCount = readCount;
                }
            }
            else
            {
                offset = readPos;
                firstCount = readCount;
            }
            return true;
        }
        public long ReadData(int readPos, int readCount, float[] bufferData, int bufferOffset)
        {
            int readEndPos;
            int startPos;
            long nCount = 0;
            bool isSwitchBuffer;
            int firstPartCount, resCount, secondCount;
            //read data from buffer directly
            if (bufferData == null)
            {
                return 0;
            }
            // The destination size is checked against the unclamped readCount, so an oversize
            // request fails even if clamping would have made it fit.
            if (bufferData.Length < (readCount + bufferOffset))
            {
                return 0;
            }
            readEndPos = m_DataCount;
            startPos = m_pointPos;
            isSwitchBuffer = m_isSwitchSave;
            if (readPos + readCount >= readEndPos)
            {
                readCount = readEndPos - readPos;
            }
            if (readCount <= 0)
            {
                return 0;
            }
            if (!isSwitchBuffer)
            {
                nCount = OnReadData(readPos, readCount, bufferData, bufferOffset);
            }
            else
            {
                // For example, with capacity 10, position 3 and the ring wrapped, firstPartCount
                // is 7. Then readPos 5 with readCount 4 copies physical 8 and 9, then 0 and 1.
                firstPartCount = readEndPos - startPos;
                if (readPos < firstPartCount)
                {
                    resCount = firstPartCount - readPos;
                    if (readCount <= resCount)
                    {
                        nCount = OnReadData(startPos + readPos, readCount, bufferData, bufferOffset);
                    }
                    else
                    {
                        OnReadData(startPos + readPos, resCount, bufferData, bufferOffset);
                        secondCount = readCount - resCount;
                        nCount = OnReadData(0, secondCount, bufferData, bufferOffset + resCount);
                        nCount += resCount;
                    }
                }
                else
                {
                    readPos -= firstPartCount;
                    nCount = OnReadData(readPos, readCount, bufferData, bufferOffset);
                }
            }
            // nCount differs from readCount only when m_buffer is null, since OnReadData otherwise
            // returns its count.
            if (readCount != nCount)
            {
                //read over range
                Trace.WriteLine("CycleBuffer ReadCount nReadCount " + readCount + " nCount " + nCount);
            }
            return nCount;
        }

        private void OnWriteData(int pos, int dataCount, float[] lstData, int dataOffset)
        {
            if (m_buffer == null)
            {
                return;
            }

            if (dataCount > 0)
            {
                // Buffer.BlockCopy takes byte offsets and lengths, so float indices and counts are
                // scaled by sizeof(float).
                Buffer.BlockCopy(lstData, dataOffset * sizeof(float), m_buffer, pos * sizeof(float), dataCount * sizeof(float));
            }
        }

        private long OnReadData(int start, int count, float[] lstData, int offset)
        {
            if (m_buffer == null)
            {
                return 0;
            }

            Buffer.BlockCopy(m_buffer, start * sizeof(float), lstData, offset * sizeof(float), count * sizeof(float));
            return count;
        }

        /// <summary>
        /// Set by a write that runs past the array end; until then samples sit in order from index
        /// 0.
        /// </summary>
        bool m_isSwitchSave;
        /// <summary>
        /// Next physical write index, from 0 to m_DataCount; once wrapped it is also the index of
        /// the oldest sample.
        /// </summary>
        int m_pointPos;
        /// <summary>
        /// Ring capacity in samples, equal to m_buffer.Length after InitialParam.
        /// </summary>
        int m_DataCount;
        float[] m_buffer;

    }

}
