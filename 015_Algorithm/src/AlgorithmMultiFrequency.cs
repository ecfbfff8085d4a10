/*
 * Splits an interleaved byte stream of fixed-size records, written by channels that record at
 * different intervals, into one record list per channel. Init sorts the channels by interval,
 * builds a repeating cycle of ticks and counts the records in one cycle. In that cycle, at tick t,
 * each channel whose interval divides t adds one record, in sorted channel order. PickData takes
 * consecutive chunks of the stream, keeps a partial record between calls and hands whole records
 * to Pick. Pick finds where the first record falls in the cycle and deals records out to the
 * channels; GetChannelData then returns each channel's share.
 */
using System;

namespace Algorithm
{
    using System;

    public class MultiFreqBase
    {
        /// <summary>
        /// Byte length of one record of one channel.
        /// </summary>
        protected int m_SaveBytes;
        protected int m_OneDataAllChnBytes;
        protected int m_ValidChnCount;
        protected int[] m_ValidChnSampleRates;
        protected int[] m_ChannelIDs;
        /// <summary>
        /// Number of ticks after which the interleaving pattern repeats.
        /// </summary>
        protected int m_CyclePeriod;
        /// <summary>
        /// Records in one full cycle, the sum over channels of m_CyclePeriod / interval.
        /// </summary>
        protected int m_ValidCountInCyclePeriod;

        public int GetCyclePeriod()
        {
            return m_CyclePeriod;
        }

        public int GetValidChnCount()
        {
            return m_ValidChnCount;
        }
        public int GetValidCountInCyclePeroid()
        {
            return m_ValidCountInCyclePeriod;
        }
        public void Init(int saveBytes, int validChnCount, int[] channelIDs, int[] validChnSampleRates)
        {
            m_SaveBytes = saveBytes;

            m_ValidChnCount = validChnCount;
            m_CyclePeriod = 1;

            m_ValidChnSampleRates = new int[validChnCount];
            // Copies 4 bytes per int, so both source arrays need at least validChnCount entries.
            Buffer.BlockCopy(validChnSampleRates, 0, m_ValidChnSampleRates, 0, 4 * validChnCount);

            m_ChannelIDs = new int[validChnCount];
            Buffer.BlockCopy(channelIDs, 0, m_ChannelIDs, 0, 4 * validChnCount);
            int i;
            // Sorts ascending by interval and swaps each ID with its interval, so index i still
            // pairs an ID with its own interval.
            for (i = 0; i < m_ValidChnCount; i++)
            {
                int t = 1;
                for (int j = i; j < m_ValidChnCount; j++)
                {
                    if (m_ValidChnSampleRates[i] > m_ValidChnSampleRates[j])
                    {
                        t = m_ValidChnSampleRates[i];
                        m_ValidChnSampleRates[i] = m_ValidChnSampleRates[j];
                        m_ValidChnSampleRates[j] = t;

                        t = m_ChannelIDs[i];
                        m_ChannelIDs[i] = m_ChannelIDs[j];
                        m_ChannelIDs[j] = t;
                    }
                }
            }
            // The period starts at 1 and is widened with GetMinDoubleData for every interval that
            // does not already divide it.
            for (i = 0; i < m_ValidChnCount; i++)
            {
                int saveRate = m_ValidChnSampleRates[i];

                if (m_CyclePeriod % saveRate == 0)
                {
                    continue;
                }
                m_CyclePeriod = PickMultiFreqData.GetMinDoubleData(m_CyclePeriod, saveRate);
            }

            m_ValidCountInCyclePeriod = 0;
            for (int j = 0; j < m_ValidChnCount; j++)
            {
                // Example: a period of 4 with intervals 1, 2 and 4 gives 4 + 2 + 1 = 7 records per
                // cycle.
                m_ValidCountInCyclePeriod += m_CyclePeriod / m_ValidChnSampleRates[j];

            }

            m_OneDataAllChnBytes = validChnCount * saveBytes;
            // Runs last so that derived buffers are sized from the final channel count and record
            // size.
            Reset();
        }

        protected virtual void Reset()
        {
        }

        //通过一串多采同步周期总字节数算及多采通道的周期总数
        public long CalCycCount(long byteCount)
        {
            // Example: 7 records of 4 bytes make 28 bytes per cycle, so 100 bytes give 3 whole
            // cycles.
            long cycCount = byteCount / (m_ValidCountInCyclePeriod * m_SaveBytes);

            return cycCount;
        }

        //字节位置向上取整到多采同步周期的边界
        public long NextBoundaryPos(long bytePos)
        {
            // Example: with 28-byte cycles, position 30 rounds up to 56 and position 28 stays 28.
            // The zero check covers calls made before Init.
            long cycBytes = (long)m_ValidCountInCyclePeriod * m_SaveBytes;
            if (cycBytes <= 0)
            {
                return bytePos;
            }
            return (bytePos + cycBytes - 1) / cycBytes * cycBytes;
        }

        //通过一个通道ID,计算其索引值
        public int GetChnIndex(int channelID)
        {
            // The index is the position after the sort in Init, not the caller's original order.
            int index;
            for (int i = 0; i < m_ValidChnCount; i++)
            {
                if (m_ChannelIDs[i] == channelID)
                {
                    index = i;
                    return index;
                }
            }
            return -1;
        }

        //返回通道采样率,若未找到，则返回1
        public int GetChannelSampleRate(int dataIndex)
        {
            if (dataIndex == -1)
            { return 1; }
            return m_ValidChnSampleRates[dataIndex];
        }
    }

    //解析2进制多采格式的数据
    public class ParseMultiFreqData : MultiFreqBase
    {
        //未保存的缓存,长度为一条多采数据字节长,剩余的字节长,就使用这个缓存
        private byte[] m_TmpBuffer;
        //上次未读取的文件数据,保存在缓存中的字节数
        private int m_UsedBufferSize;

        //该通道当前记录到总字节数
        private long m_TotalbyteDataCount;
        //通道数据
        private CHN_Data[] m_ChnData;

        public ParseMultiFreqData()
        {

        }
        protected override void Reset()
        {
            m_UsedBufferSize = 0;
            // Holds the part of a record left at the end of one chunk until the next chunk
            // completes it.
            m_TmpBuffer = new byte[m_SaveBytes + 100];
            m_ChnData = new CHN_Data[m_ValidChnCount];
            for (int i = 0; i < m_ValidChnCount; i++)
                m_ChnData[i] = new CHN_Data();

            m_TotalbyteDataCount = 0;
        }

        public bool PickData(long startbytespos, byte[] sourcedata, int offset, int databytesCount)
        {
            bool bret = false;
            bool bIsFirtst;
            int nStartPos;

            int nBufferLeftBytes;
            // The next expected byte is the last stream position plus the cached bytes. Any other
            // start drops the cache.
            if (m_TotalbyteDataCount + m_UsedBufferSize != startbytespos)
            {
                //读取位置不连续,重新定位
                m_UsedBufferSize = 0;
                m_TotalbyteDataCount = startbytespos;
                // Example: with 4-byte records, a start at 10 skips 2 bytes so that parsing
                // resumes on the record boundary at 12.
                int nFirstGetBytes = (int)(startbytespos % m_SaveBytes);
                if (nFirstGetBytes != 0)
                {
                    nFirstGetBytes = m_SaveBytes - nFirstGetBytes;
                    offset += nFirstGetBytes;
                    databytesCount -= nFirstGetBytes;
                    m_TotalbyteDataCount += nFirstGetBytes;
                }
            }

            for (int i = 0; i < m_ValidChnCount; i++)
                m_ChnData[i].Reset(databytesCount);

            // Only the first Pick of a call sets each channel's start position. Later picks in the
            // same call continue from it.
            bIsFirtst = true;
            // This keeps the end position of the data before the cached record is completed. The tail copy below
            // is measured from it.
            nStartPos = offset + databytesCount;
            if (m_UsedBufferSize > 0)
            {
                //有缓存数据
                nBufferLeftBytes = m_SaveBytes - m_UsedBufferSize;

                // Completes the cached record from the front of the new chunk.
                Buffer.BlockCopy(sourcedata, offset, m_TmpBuffer, m_UsedBufferSize, nBufferLeftBytes);

                Pick(m_TotalbyteDataCount, m_TmpBuffer, 0, 1, bIsFirtst);
                bIsFirtst = false;
                m_TotalbyteDataCount += m_SaveBytes;
                bret = true;

                offset += nBufferLeftBytes;
                databytesCount -= nBufferLeftBytes;
            }

            //处理剩余的
            int nSetSize = databytesCount / m_SaveBytes;
            Pick(m_TotalbyteDataCount, sourcedata, offset, nSetSize, bIsFirtst);
            m_TotalbyteDataCount += nSetSize * m_SaveBytes;
            if (nSetSize > 0)
            {
                bret = true;
            }

            {
                int nLeft = databytesCount % m_SaveBytes;
                if (nLeft != 0)
                {
                    //没有完成一组数据，缓存
                    m_UsedBufferSize = nLeft;
                    // The tail is copied from the chunk's end. Moving past the cached record
                    // changes offset and count together, so this end does not move.
                    Buffer.BlockCopy(sourcedata, nStartPos - nLeft, m_TmpBuffer, 0, nLeft);
                }
            }

            return bret;
        }

        /// <summary>
        /// 处理一段数据
        /// </summary>
        private void Pick(long startbytepos, byte[] sourcedata, int offset, int dataCount, bool bFirst)
        {
            //数据未对齐字节数
            long i64DisPos = startbytepos % (m_ValidCountInCyclePeriod * m_SaveBytes);
            // Index of the first record within its cycle.
            long nDisCount = i64DisPos / m_SaveBytes;

            if (bFirst)
            {
                long m1Pos = startbytepos / (m_ValidCountInCyclePeriod * m_SaveBytes);
                for (int n = 0; n < m_ChnData.Length; n++)
                {
                    // Records this channel wrote in all earlier complete cycles.
                    m_ChnData[n].m_StartPos = m1Pos * m_CyclePeriod / m_ValidChnSampleRates[n];
                }
            }

            //查找起始数据在周期中的位置
            bool bFound = false;
            long nSpentCount = 0;
            long nCyclePos = 0;
            int nChnPos = 0;
            // Walks the cycle in write order until it reaches record nDisCount. Example: intervals
            // 1 and 2 give tick 0 = ch0, ch1 and tick 1 = ch0, so record 2 is found at tick 1,
            // ch0, after each start was raised by one.
            for (int nI = 0; nI < m_CyclePeriod && !bFound; nI++)
            {
                for (int n = 0; n < m_ValidChnCount; n++)
                {
                    if (nI % m_ValidChnSampleRates[n] != 0)
                        continue;

                    if (nSpentCount == nDisCount)
                    {
                        nCyclePos = nI;
                        nChnPos = n;
                        bFound = true;
                        break;
                    }

                    nSpentCount++;
                    // Records passed inside the current cycle also move that channel's start
                    // position forward.
                    if (bFirst)
                        m_ChnData[n].m_StartPos++;
                }
            }

            int nPickGroup = 0;
            while (dataCount > 0)
            {
                // The first tick resumes at the channel that was found. Later ticks begin again at
                // channel 0.
                for (int n = nChnPos; n < m_ValidChnCount && dataCount > 0; n++)
                {
                    if (nCyclePos % m_ValidChnSampleRates[n] != 0)
                        continue;

                    Buffer.BlockCopy(sourcedata, offset + nPickGroup * m_SaveBytes, m_ChnData[n].m_Buffer, m_ChnData[n].m_nDataCount * m_SaveBytes, m_SaveBytes);
                    m_ChnData[n].m_nDataCount++;
                    nPickGroup++;
                    dataCount--;
                }

                nChnPos = 0;
                nCyclePos++;
                // Wraps to tick 0 so that records past the cycle end follow the same pattern
                // again.
                if (nCyclePos == m_CyclePeriod)
                    nCyclePos = 0;
            }
        }

        //得到一个通道的数据,返回一共取到了几个数据块,
        public bool GetChannelData(int channelID, out long pos, out int datacount, out byte[] desData)
        {
            pos = 0;
            datacount = 0;
            desData = null;
            // An unknown ID or a channel that received no records in the last PickData returns
            // false and leaves the outputs at zero and null.
            int index = GetChnIndex(channelID);
            if (index < 0)
                return false;

            if (m_ChnData[index].m_nDataCount == 0)
                return false;

            // The channel's sample index of the first record in its buffer, counted from the
            // stream start.
            pos = m_ChnData[index].m_StartPos;
            datacount = m_ChnData[index].m_nDataCount;

            desData = m_ChnData[index].m_Buffer;
            return true;
        }
    }
}
