/*
 * Reads channel data from a file where samples from channels with different rates are interleaved
 * within repeating cycles. The inherited cycle length, per-channel rate divisors and valid-sample
 * count describe the layout. In each cycle position i, every valid channel whose rate divisor
 * divides i stores one value, in channel order. SetFile must be called first, because every read
 * goes through m_File and skips m_FileHeaderSize bytes. Single-channel reads turn a channel into
 * its in-cycle slot positions and hand them to SingleChnRead. The same-frequency read works out a
 * byte offset, fetches the bytes through GetFile, and spreads them into rows of fileChannelCount
 * slots.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 多频率通道数据读取服务
    /// </summary>
    public class MultiFreqChnRead : MultiFreqBase
    {
        #region 其他信息
        /// <summary>
        /// 暂定的文件头大小
        /// </summary>
        private int m_FileHeaderSize;
        /// <summary>
        /// 数据文件
        /// </summary>
        private IFile m_File;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public MultiFreqChnRead()
        {

        }

        /// <summary>
        /// 设置文件信息
        /// </summary>
        /// <param name="file">数据文件</param>
        /// <param name="fileHeadersize">文件头大小</param>
        public void SetFile(IFile file, int fileHeadersize)
        {
            // Stores the file and header size that GetFile and ReadDataFromIndex add to every
            // position. There is no check here for a null file or a negative size.
            m_File = file;
            m_FileHeaderSize = fileHeadersize;
        }


        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="dataSource">数据源</param>
        /// <param name="pos">数据起始位置（文件具体位置）</param>
        /// <param name="totalreadbytes">总计需要读取的字节数</param>
        /// <param name="dataByteSize">单位数据类型的字节大小</param>
        public void GetFile(out byte[] dataSource, long pos, int totalreadbytes, int dataByteSize)
        {
            // pos is measured from the end of the header, so the usable length is the file size
            // minus the header.
            long length;
            m_File.GetFileSize(out length);
            length -= m_FileHeaderSize;

            // Rounds the data length down to whole cycles. For example, with 6 valid values per
            // cycle and 4 bytes each, a cycle is 24 bytes, so 1000 bytes gives 41 cycles, an end
            // of 984, and a trailing partial cycle that is never read.
            long _uMinCyleEnd = length / (GetValidCountInCyclePeroid() * dataByteSize) * (GetValidCountInCyclePeroid() * dataByteSize);
            //当起始位置超过文件读取的范围
            if (pos > _uMinCyleEnd)
            {
                // A start past the last whole cycle gives null, and callers treat null as "nothing
                // read". A start exactly at the end does not give null; it gives an empty array.
                dataSource = null;
                return;
            }

            //读取数据超过文件数据范围
            if (pos + totalreadbytes > _uMinCyleEnd)
            {
                // Truncates the read to the end of the last whole cycle. With an end of 984, pos
                // 980 and 20 requested bytes, only 4 bytes are read.
                totalreadbytes = (int)(_uMinCyleEnd - pos);
            }

            dataSource = new byte[totalreadbytes];
            // pos is relative to the data area, so the header size is added back to get the
            // position in the file.
            m_File.ReadData(m_FileHeaderSize + pos, dataSource, 0, totalreadbytes);
        }

        /// <summary>
        /// 读取某个频标下通道数据
        /// </summary>
        /// <param name="channelID">读取的通道ID</param>
        /// <param name="instantoffset">读取的瞬时数据偏移量</param>
        /// <param name="pos">需要读取数据的起始采样点位置(相对采样率频标下的采样点数)[注:原始数据锁对应的采样点位置，而非瞬时值(原始数据均为0.7)]</param>
        /// <param name="count">读取的数据长度</param>
        /// <param name="desData">读取结果的存放数据缓冲区</param>
        /// <param name="offset">读取结果数据在缓冲区中的偏移量</param>
        /// <returns></returns>
        public int ReadData(int channelID, long instantoffset, long pos, int count, byte[] desData, int offset)
        {
            // GetChnIndex turns the channel ID into its position in the valid channel list. -1
            // means the channel is not in that list, and the method returns 0 values read.
            int index = GetChnIndex(channelID);
            if (index == -1)
                return 0;
            return ReadDataFromIndex(index, instantoffset, pos, count, desData, offset);
        }

        /// <summary>
        /// 从脚标列表中读取数据
        /// </summary>
        /// <param name="index">读取的脚标索引【基于ValidChnInfo里面的脚标顺序】</param>
        /// <param name="instantoffset">读取的瞬时数据偏移量</param>
        /// <param name="pos">需要读取数据的起始采样点位置(相对采样率频标下的采样点数)[注:原始数据锁对应的采样点位置，而非瞬时值(原始数据均为0.7)]</param>
        /// <param name="count">读取的数据长度</param>
        /// <param name="desData">读取结果的存放数据缓冲区</param>
        /// <param name="offset">读取结果数据在缓冲区中的偏移量</param>
        /// <returns></returns>
        public int ReadDataFromIndex(int index, long instantoffset, long pos, int count, byte[] desData, int offset)
        {
            //挑选出周期内对应脚标的采样点
            int[] indexs;
            // Gets where this channel's samples sit among the valid values of one cycle.
            PickIndex(index, out indexs);

            // The channel's slot positions and rate divisor, together with the inherited cycle
            // layout, are what let SingleChnRead pick this channel's values out of the interleaved
            // stream.
            SingleChnRead singleChn = new SingleChnRead(m_ValidCountInCyclePeriod, m_CyclePeriod, m_SaveBytes, m_ValidChnSampleRates[index], indexs);
            // instantoffset moves the start beyond the header, for example to reach data stored at
            // a fixed offset.
            singleChn.SetFile(m_FileHeaderSize + instantoffset, m_File);

            return singleChn.ReadData(pos, count, desData, offset);
        }

        /// <summary>
        /// 读取多路通道以同一发频率读取的数据
        /// </summary>
        /// <param name="fileChannelCount">文件中通道的总个数</param>
        /// <param name="instantIndex">瞬时值脚标（主要解决趋势数据等固定偏移情况）</param>
        /// <param name="pos">起始位置的选择</param>
        /// <param name="readCount">读取数据的个数（单交存储长度）</param>
        /// <param name="dataByteSize">单个数据的字节大小</param>
        /// <param name="data">数据读取结果的容器</param>
        /// <param name="dataoffset">读取数据存放在数据源容器的偏移量</param>
        /// <returns>返回读取的数据个数</returns>
        public int ReadMultiFreqSerialDataAsSameFreq(int fileChannelCount, int instantIndex, long pos, long readCount, int dataByteSize, ref byte[] data, int dataoffset)
        {
            // Space for readCount rows of fileChannelCount values each, starting at dataoffset in
            // the destination.
            long totalbytelength = readCount * dataByteSize * fileChannelCount;

            byte[] srcData = null;
            // When data is null or too small, a new array replaces it, so earlier contents are not
            // kept. The ref parameter passes the new array back to the caller.
            if (data == null) data = new byte[totalbytelength + dataoffset];
            if (data.Length < totalbytelength + dataoffset) data = new byte[totalbytelength + dataoffset];

            //获取起始周期和周期内偏移
            long startCycle = pos / GetCyclePeriod();
            // Splits pos into whole cycles and a position inside the cycle. For example, with a
            // cycle of 4 and pos 6, startCycle is 1 and offset1 is 2.
            long offset1 = (pos % GetCyclePeriod());
            // Whole cycles cost the valid value count × dataByteSize bytes each. With 6 values of
            // 4 bytes, one cycle is 24 bytes.
            long diffpos = startCycle * GetValidCountInCyclePeroid() * dataByteSize;
            //累加周期内起始位置之前的有效采样点
            for (int i = 0; i < offset1; i++)
            {
                for (int chIndex = 0; chIndex < GetValidChnCount(); chIndex++)
                {
                    if (i % GetChannelSampleRate(chIndex) != 0) continue;
                    // Adds one value for each channel sampled at every earlier position in the
                    // cycle. With rate divisors [1,2] and offset1 2, position 0 adds 8 bytes and
                    // position 1 adds 4, so diffpos becomes 24 + 12 = 36.
                    diffpos += dataByteSize;
                }
            }
            //获取源数据
            GetFile(out srcData, diffpos, (int)readCount * GetValidChnCount() * dataByteSize, dataByteSize);
            // Nothing can be read past the last whole cycle, so 0 rows are returned.
            if (srcData == null) return 0;

            int resultoffset = 0;
            //源数据偏移量
            int srcoffset = 0;
            int readcycles = 0;
            //循环做每个数据点的选择
            for (int cycIndex = 0; cycIndex < readCount; cycIndex++)
            {
                for (int chIndex = 0; chIndex < GetValidChnCount(); chIndex++)
                {
                    // Only channels whose rate divisor divides the current position have a stored
                    // value here. Slots for channels that were skipped keep whatever the
                    // destination already held.
                    if (offset1 % GetChannelSampleRate(chIndex) != 0) continue;

                    // The value goes into slot chIndex of the current row. Source values are read
                    // strictly in order, matching the interleaved layout.
                    Buffer.BlockCopy(srcData, srcoffset * dataByteSize, data, (resultoffset + chIndex) * dataByteSize + dataoffset, dataByteSize);

                    srcoffset++;
                    //防止数据越界
                    if (srcoffset * dataByteSize >= srcData.Length) break;
                }
                // Rows are fileChannelCount values wide, even when fewer channels are valid, so
                // any extra slots are left untouched.
                resultoffset += fileChannelCount;
                // offset1 keeps increasing past the end of the cycle, and the divisibility test
                // above keeps using it as it grows.
                offset1++;
                readcycles++;
                //防止数据越界
                if (srcoffset * dataByteSize >= srcData.Length) break;
            }
            // The count of rows processed. A row cut short when the source runs out is still
            // counted.
            return readcycles;
        }

        #region 私有函数
        /// <summary>
        /// 挑选出index所在的周期采样点【因为瞬时偏移量，决定了最终值】
        /// </summary>
        /// <param name="index"></param>
        /// <param name="indexs"></param>
        private void PickIndex(int index, out int[] indexs)
        {
            // This channel's rate divisor. The channel gets one slot in every such number of cycle
            // positions.
            int sr = m_ValidChnSampleRates[index];
            //点数
            int pointc = m_CyclePeriod / sr;
            // One entry for each sample the channel has in a cycle. For example, with a cycle of 4
            // and a divisor of 2 there are 2 entries.
            indexs = new int[pointc];
            int j = 0;
            //周期内有效采样点的位置
            int validPos = 0;
            // Walks the cycle in the same order the data is stored, numbering each valid value.
            // With divisors [1,2] and index 1, the result is [1,4].
            for (int i = 0; i < m_CyclePeriod; i++)
            {
                for (int j1 = 0; j1 < m_ValidChnCount; j1++)
                {
                    if (i % m_ValidChnSampleRates[j1] != 0) continue;
                    if (j1 == index)
                    {
                        indexs[j] = validPos;
                        j++;
                    }
                    validPos++;
                }
            }
        }
        #endregion
    }
}
