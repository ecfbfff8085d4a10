/*
 * Reads a run of fixed-size items, addressed by one running index, from a file laid out as a
 * header followed by equal-sized cycle records. ReadData splits the requested index range into
 * cycles. For each item, ReadDataFromFile maps it through m_ChnDataIndex to a slot inside its
 * cycle record and fetches those bytes. A shared buffer caches one large read so that nearby items
 * are served without another file read. SetFile must be called before ReadData, because the file
 * offsets and the reads depend on it.
 */
using System;

namespace Algorithm
{
    public class SingleChnRead
    {
        //每周期有效道个数
        int m_validCountInCyclePeriod = 0;
        //单通道周期  单位毫秒
        int m_cyclePeriod = 0;
        //每周期数据个数
        int m_perCycDataCount;
        //采样率
        int m_sampleRate = 0;
        //每个数据填充具体的通道数据
        int[] m_ChnDataIndex;
        //需要保存的字节数
        int m_saveBytes;
        //查询的起始地址
        Int64 m_SeekPos = 0;
        //检查的地址1
        Int64 m_CheckPos = 0;
        //检查的地址2
        int m_CheckIndex = 0;
        //文件的偏移地址
        Int64 m_FileSeekPos = 0;
        //缓存的起始地址
        Int64 m_BufferSeekPos = 0;
        //缓存的结束地址
        Int64 m_BufferEndPos = 0;
        //缓存是否有效
        Boolean m_bBufferValid = false;
        //缓存使用的字节数
        int m_UsedBufferSize = 0;
        //文件内部的缓存
        Byte[] m_SourceBuffer;
        //文件的头尺寸
        Int64 m_FileHeadSize;
        //文件系统
        IFile m_File;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="validCountInCyclePeriod">每周期的有效道数据个数</param>
        /// <param name="cyclePeriod">单通道周期 单位为毫秒</param>
        /// <param name="saveBytes">需要保存的字节数</param>
        /// <param name="sampleRate">采样率</param>
        public SingleChnRead(int validCountInCyclePeriod, int cyclePeriod, int saveBytes, int sampleRate, int[] indexs)
        {
            // Serves both as the read-ahead cache and as the landing area for single-item reads;
            // its length caps how far a cached read reaches.
            m_SourceBuffer = new Byte[200000];

            m_ChnDataIndex = indexs;
            m_FileSeekPos = 0;
            m_validCountInCyclePeriod = validCountInCyclePeriod;
            m_cyclePeriod = cyclePeriod;
            m_sampleRate = sampleRate;
            m_saveBytes = saveBytes;
            m_SeekPos = 0;
            m_CheckPos = 0;
            m_CheckIndex = 0;

            m_bBufferValid = false;
            m_BufferEndPos = 0;
            m_BufferSeekPos = 0;
            // Integer division, so sampleRate must be nonzero; e.g. cyclePeriod 1000 and
            // sampleRate 10 give 100 items per cycle.
            m_perCycDataCount = m_cyclePeriod / m_sampleRate;
        }
        /// <summary>
        /// 文件起始地址和文件系统
        /// </summary>
        public void SetFile(Int64 fileHeadSize, IFile file)
        {
            m_FileHeadSize = fileHeadSize;
            m_File = file;
        }
        /// <summary>
        /// 讀取數據
        /// </summary>
        /// <param name="pos">窗口的起始位置</param>
        /// <param name="count">查询的数据个数</param>
        /// <param name="desData">对应的目的数据源</param>
        /// <param name="desoffset">目的数据源的偏移量</param>
        /// <returns>读取的数据个数</returns>
        public int ReadData(Int64 pos, int count, byte[] desData, int desoffset = 0)
        {
            // First cycle touched and one past the last, rounded up. Example with 10 items per
            // cycle, pos 25 and count 20: cycles 2 up to 5, so dataCount is 3.
            Int64 perChnDataNum = pos / m_perCycDataCount;
            Int64 allChnDataNum = (pos + count) / m_perCycDataCount;

            if ((pos + count) % m_perCycDataCount != 0)
            {
                allChnDataNum++;
            }
            Int64 dataCount = allChnDataNum - perChnDataNum;
            Int64 cyclePeroidCount = pos / m_perCycDataCount;
            int dataReaderCount = 0;
            // In that example the first cycle starts at 5 and the last stops before 5, giving 5 +
            // 10 + 5 = 20 items; a zero remainder means the last cycle is read to its end.
            int startIndex = (int)(pos % m_perCycDataCount);
            int endIndex;
            bool setTimeFail = false;

            if ((pos + count) % m_perCycDataCount == 0)
            {
                endIndex = m_perCycDataCount;
            }
            else
            {
                endIndex = (int)((pos + count) % m_perCycDataCount);
            }

            // Drops any cache left from an earlier call so each read starts from fresh file data.
            m_BufferSeekPos = 0;
            m_bBufferValid = false;

            for (Int64 i = 0; i < dataCount; i++)
            {
                // Byte offset of this cycle's record: the header plus whole records of
                // m_validCountInCyclePeriod items, each m_saveBytes long.
                m_FileSeekPos = m_FileHeadSize + (cyclePeroidCount + i) * m_validCountInCyclePeriod * m_saveBytes;

                int tempLength = m_perCycDataCount;

                // A single spanned cycle is both first and last, so it runs from startIndex to
                // endIndex; with count 0 these are equal and nothing is read.
                if (i == (dataCount - 1))
                {
                    tempLength = endIndex;
                }

                for (int j = startIndex; j < tempLength; j++)
                {
                    int offset = 0;

                    if (ReadDataFromFile(j, out offset))
                    {
                        Buffer.BlockCopy(m_SourceBuffer, offset, desData, desoffset, m_saveBytes);
                        desoffset += m_saveBytes;
                        dataReaderCount++;
                    }
                    else
                    {
                        setTimeFail = true;
                        break;
                    }
                }
                // Only the first cycle starts partway into its record.
                startIndex = 0;

                if (setTimeFail)
                {
                    break;
                }
            }
            // Stops at the first failed item, so the result can be below count; desData needs room
            // for count * m_saveBytes bytes from desoffset.
            return dataReaderCount;
        }
        private bool ReadDataFromFile(int dataIndex, out int offset)
        {
            // The position is absolute in the file, so a cached block can serve items across cycle
            // boundaries.
            m_SeekPos = m_FileSeekPos + m_ChnDataIndex[dataIndex] * m_saveBytes;

            // m_BufferEndPos is the last start position at which a whole item still lies inside
            // the cached bytes.
            if (m_bBufferValid && m_SeekPos >= m_BufferSeekPos && m_SeekPos <= m_BufferEndPos)
            {
                offset = (int)(m_SeekPos - m_BufferSeekPos);

                return true;
            }

            offset = 0;
            // Reads ahead only if the item 100 slots later in the same cycle lies within one
            // buffer length; near a cycle's end the single-item path is used instead.
            m_CheckIndex = dataIndex + 100;

            if (m_CheckIndex < m_perCycDataCount)
            {
                m_CheckPos = m_FileSeekPos + m_ChnDataIndex[m_CheckIndex] * m_saveBytes;

                if ((m_CheckPos - m_SeekPos) <= m_SourceBuffer.Length && m_CheckPos != m_SeekPos)
                {
                    m_bBufferValid = true;
                    m_BufferSeekPos = m_SeekPos;
                    m_UsedBufferSize = m_File.ReadData(m_SeekPos, m_SourceBuffer, 0, m_SourceBuffer.Length);

                    // E.g. reading 200000 bytes with 4-byte items makes positions up to m_SeekPos
                    // + 199996 cache hits.
                    m_BufferEndPos = m_SeekPos + m_UsedBufferSize - m_saveBytes;

                    // Fails when not even this one item was read in full.
                    if (m_UsedBufferSize < m_saveBytes)
                    {
                        return false;
                    }

                    return true;
                }
            }

            // The single-item read lands at the start of the buffer, so offset stays 0, and the
            // cache is marked invalid because its contents no longer match m_BufferSeekPos.
            m_bBufferValid = false;
            int l = m_File.ReadData(m_SeekPos, m_SourceBuffer, 0, m_saveBytes);

            if (l == m_saveBytes)
            {
                return true;
            }
            return false;
        }
    }
}
