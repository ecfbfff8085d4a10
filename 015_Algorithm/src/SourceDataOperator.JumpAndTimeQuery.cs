/*
 * Reads and writes a data file through m_FileProxy. The file holds an index of block start
 * positions after the header, per-channel jump records of a float max and a float min, and sample
 * records. It can also find sample positions by time. ReadStaticPos, ReadStaticPosEx, SaveJumpData
 * and ReadJumpData hold m_lock and turn an exception into a logged error with an empty, false or
 * zero result. Every offset comes from m_FileHeadSize, m_DataByteSize and m_ShareCount through
 * small conversion helpers, so those fields must be set before any call. QueryDataPos relies on
 * binary and GetDataByPos, which read the double at the start of each record and expect those
 * times to rise.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ObdeVio;
namespace Algorithm
{
    /// <summary>
    /// 用于读取源数据与叠加文件的通道数据
    /// </summary>
    public partial class SourceDataOperator
    {
        /// <summary>
        /// 读取8Byte大小的时间数据。
        /// 1. 连续采样为采样点索引和采样时间
        /// 2. 不连续采样为起始采样点和采样点数
        /// </summary>
        /// <param name="lstPos"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReadStaticPos(List<BLOCK_POS> lstPos)
        {
            // The list is cleared first, so every early return leaves it empty instead of holding
            // the results of an earlier call.
            lstPos.Clear();
            if (!m_FileProxy.IsOpen() || m_DataCollect == null)
            {
                return false;
            }

            lock (m_lock)
            {
                try
                {

                    // Each index record is m_DataByteSize + 8 bytes, and the records start right
                    // after the header; only the first 8 bytes of each are decoded here.
                    int nItemSize = m_DataByteSize + 8;//包含时间位置和索引位置
                    byte[] readData = new byte[nItemSize];
                    BLOCK_POS posPair = new BLOCK_POS();
                    posPair.m_Pos = 0;
                    posPair.m_InstantIndex = 0;
                    long lOffSet = m_FileHeadSize;
                    int nBlockIndex = 0;
                    bool bFirstPos = true;
                    long lLastStartPos = 0;

                    // Reading stops at the first short read, so a trailing partial record at the
                    // end of the file is ignored.
                    while (nItemSize == m_FileProxy.ReadData(lOffSet, readData, 0, nItemSize))
                    {
                        lOffSet += nItemSize;
                        posPair = new BLOCK_POS();
                        if (m_DataCollect.IsContinueSample())//连续采样
                        {
                            posPair.m_InstantIndex = 0;
                            // In continuous mode the first uint32 is the high half and the second
                            // the low half of one 64-bit position; for example, 1 and 5 give (1 <<
                            // 32) | 5 = 4294967301.
                            uint lTime1 = BitConverter.ToUInt32(readData, 0);
                            uint lTime2 = BitConverter.ToUInt32(readData, 4);
                            posPair.m_Pos = lTime1;
                            posPair.m_Pos <<= 32;
                            posPair.m_Pos |= lTime2;

                        }
                        else//长时采样
                        {
                            // In long-term mode the first four bytes are the instant index and the
                            // next four are an unsigned start position.
                            posPair.m_InstantIndex = BitConverter.ToInt32(readData, 0);
                            posPair.m_Pos = BitConverter.ToUInt32(readData, 4); ;
                        }

                        if (m_DataCollect.IsContinueSample())//连续采样
                        {
                            if (bFirstPos)
                            {
                                lLastStartPos = posPair.m_Pos;
                                bFirstPos = false;
                            }
                            else
                            {
                                // A position lower than its predecessor discards everything
                                // collected so far, so only the entries after the last decrease
                                // survive; positions 10, 20, 5, 15 leave [5, 15].
                                if (lLastStartPos > posPair.m_Pos)
                                {
                                    lstPos.Clear();
                                }
                            }
                        }
                        lLastStartPos = posPair.m_Pos;
                        // m_RealIndex counts every record read, including discarded ones, so in
                        // the example above 5 and 15 keep indices 2 and 3.
                        posPair.m_RealIndex = nBlockIndex;

                        nBlockIndex += 1;
                        lstPos.Add(posPair);
                    }
                }
                catch (System.Exception ex)
                {
                    // Any partial list is dropped on exception, so callers never see a half-read
                    // index.
                    lstPos.Clear();

                    Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                    return false;
                }
            }

            // An open file with no complete record is also reported as failure.
            if (lstPos.Count == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 读取16Byte大小的时间数据。
        /// 1. 连续采样为采样点索引和采样时间
        /// 2. 不连续采样为起始采样点和采样点数
        /// </summary>
        /// <param name="lstPos"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReadStaticPosEx(List<BLOCK_POS_EX> lstPos)
        {
            lstPos.Clear();

            if (!m_FileProxy.IsOpen() || m_DataCollect == null)
            {
                return false;
            }
            lock (m_lock)
            {
                try
                {

                    int nItemSize = m_DataByteSize + 8;//包含时间位置和索引位置
                    byte[] readData = new byte[nItemSize];
                    BLOCK_POS_EX posPair = new BLOCK_POS_EX();
                    posPair.m_Pos = 0;
                    posPair.m_InstantIndex = 0;
                    long lOffSet = m_FileHeadSize;
                    long nBlockIndex = 0;
                    bool bFirstPos = true;
                    long lLastStartPos = 0;

                    while (nItemSize == m_FileProxy.ReadData(lOffSet, readData, 0, nItemSize))
                    {
                        lOffSet += nItemSize;
                        posPair = new BLOCK_POS_EX();
                        if (m_DataCollect.IsContinueSample())//连续采样
                        {
                            posPair.m_InstantIndex = 0;
                            uint lTime1 = BitConverter.ToUInt32(readData, 0);
                            uint lTime2 = BitConverter.ToUInt32(readData, 4);
                            posPair.m_Pos = lTime1;
                            posPair.m_Pos <<= 32;
                            posPair.m_Pos |= lTime2;
                            posPair.m_Time = BitConverter.ToDouble(readData, 8);

                        }
                        else//长时采样
                        {
                            posPair.m_InstantIndex = BitConverter.ToInt32(readData, 0);
                            posPair.m_Pos = BitConverter.ToUInt32(readData, 4);
                            posPair.m_Time = BitConverter.ToDouble(readData, 8);
                        }

                        // The same reset rule as in ReadStaticPos applies: a drop in position
                        // empties the list, while m_RealIndex keeps counting from the first
                        // record.
                        if (m_DataCollect.IsContinueSample())//连续采样
                        {
                            if (bFirstPos)
                            {
                                lLastStartPos = posPair.m_Pos;
                                bFirstPos = false;
                            }
                            else
                            {
                                if (lLastStartPos > posPair.m_Pos)
                                {
                                    lstPos.Clear();
                                }
                            }
                        }
                        lLastStartPos = posPair.m_Pos;
                        posPair.m_RealIndex = nBlockIndex;

                        nBlockIndex += 1;
                        lstPos.Add(posPair);
                    }
                }
                catch (System.Exception ex)
                {
                    lstPos.Clear();

                    Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                    return false;
                }
            }

            if (lstPos.Count == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 读取文件数据。
        /// </summary>
        /// <param name="seekPos">数据起始文件位置：以Byte为单位。</param>
        /// <param name="readByteSize">数据长度：以Byte为单位。</param>
        /// <param name="data">输出数据。</param>
        /// <param name="offset">数据偏移位置：以Byte为单位。</param>
        /// <returns>读取总字节数。</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ReadFileData(long seekPos, int readByteSize, byte[] data, int offset)
        {
            // Reads go through m_FileProxy in 1 MiB pieces, each at its own fixed file and buffer
            // offset; for example, 2621440 bytes become two full pieces plus a 524288-byte
            // remainder.
            int unitSize = 1024 * 1024;

            int readTotalCount = readByteSize / unitSize;
            int remainCount = readByteSize % unitSize;

            int readCount = 0;

            for (int i = 0; i < readTotalCount; i++)
            {
                // A short read in one piece does not shift later pieces, and readCount is simply
                // the sum of the bytes each call reported.
                readCount += m_FileProxy.ReadData(seekPos + i * unitSize, data, offset + i * unitSize, unitSize);
            }

            if (0 == remainCount)
            {
                return readCount;
            }

            //读取剩余数据
            readCount += m_FileProxy.ReadData(seekPos + readTotalCount * unitSize, data, offset + readTotalCount * unitSize, remainCount);
            return readCount;
        }
        /// <summary>
        /// 保存跃变数据
        /// </summary>
        /// <param name="jumpData">跃变数据</param>
        /// <param name="dataIndex">数据位置</param>
        /// <returns>保存的字节个数</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long SaveJumpData(JUMPDATA[] jumpData, int dataIndex = 0)
        {
            if (!m_FileProxy.IsOpen())
            {
                return 0;
            }
            lock (m_lock)
            {
                try
                {
                    // offsetIndex selects the channel slot inside each jump record, counted
                    // relative to m_FirstIndex.
                    int offsetIndex = dataIndex - m_FirstIndex;

                    for (int i = 0; i < jumpData.Length; i++)
                    {
                        // m_JumpOneData and m_JumpTmp are shared scratch buffers, so the writes
                        // must stay under m_lock.
                        m_JumpOneData[0] = jumpData[i].fltMax;
                        m_JumpOneData[1] = jumpData[i].fltMin;

                        Buffer.BlockCopy(m_JumpOneData, 0, m_JumpTmp, 0, 4 * 2);
                        // Each entry's max/min pair lands at record nIndex plus its 8-byte channel
                        // slot; with m_ShareCount 4, nIndex 10 and offsetIndex 2 the offset is
                        // 10*4*8 + 2*8 = 336. Jump offsets count from byte 0, with no header
                        // added.
                        m_FileProxy.WriteData(JumpCountToByte(jumpData[i].nIndex) + SingleJumpShareCountToByte(offsetIndex), m_JumpTmp, 0, m_JumpTmp.Length);

                    }
                    // The result is the record index after the last entry, not a byte count. An
                    // empty array throws here, and the catch returns 0.
                    return jumpData[jumpData.Length - 1].nIndex + 1;
                }
                catch (System.Exception ex)
                {
                    Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                    return 0;
                }
            }
        }
        /// <summary>
        /// 读取跃变数据
        /// </summary>
        /// <param name="dataIndex">逻辑位置</param>
        /// <param name="pos">起始点</param>
        /// <param name="readCount">点数</param>
        /// <param name="data">读取到的数据</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadJumpData(int dataIndex, long pos, long readCount, out byte[] data)
        {
            if (!m_FileProxy.IsOpen())
            {
                data = new byte[0];
                return 0;
            }
            lock (m_lock)
            {
                try
                {
                    // Sizes and the seek are in whole jump records of m_ShareCount*8 bytes; a
                    // negative pos gives a negative seek, which is clamped to the start of the
                    // file.
                    long readByteSize = JumpCountToByte(readCount);

                    long fileSeekPos = JumpCountToByte(pos);

                    data = new byte[readByteSize];

                    if (fileSeekPos < 0)
                    {
                        fileSeekPos = 0;
                    }

                    int readBytes = m_FileProxy.ReadData(fileSeekPos, data, 0, data.Length);
                    // Integer division in JumpByteToCount drops any trailing partial record.
                    int readJumpCount = JumpByteToCount(readBytes);
                    if (readJumpCount == 0)
                    {
                        data = new byte[0];
                        return 0;
                    }
                    // With dataIndex -1 or only one channel per record, whole records are
                    // returned. The buffer is cut to what was actually read when the file ended
                    // early.
                    if (dataIndex == -1 || m_ShareCount == 1)
                    {
                        if (readJumpCount == readCount)
                        {
                            return readJumpCount;
                        }
                        byte[] dataAll = new byte[JumpCountToByte(readJumpCount)];
                        Buffer.BlockCopy(data, 0, dataAll, 0, (int)JumpCountToByte(readJumpCount));
                        data = dataAll;
                        return readJumpCount;
                    }

                    // Otherwise only this channel's 8-byte max/min pair is gathered from each
                    // record into a packed buffer.
                    int totalBytes = SingleJumpShareCountToByte(readJumpCount);

                    byte[] dataJump = new byte[totalBytes];

                    int offsetIndex = dataIndex - m_FirstIndex;

                    // A channel slot outside 0..m_ShareCount-1 yields empty data and 0.
                    if (offsetIndex < 0 || offsetIndex >= m_ShareCount)
                    {
                        data = new byte[0];
                        return 0;
                    }

                    int singleIndex = 0;
                    //复制非共享类的数据
                    for (int i = 0; i < readJumpCount; i++)
                    {
                        // For example, with m_ShareCount 3 and offsetIndex 1, the pair at bytes
                        // 24i+8..24i+15 of record i is copied to byte 8i of the output.
                        Buffer.BlockCopy(data, (int)JumpCountToByte(i) + SingleJumpShareCountToByte(offsetIndex), dataJump, SingleJumpShareCountToByte(singleIndex), SingleJumpShareCountToByte(1));
                        singleIndex += 1;
                    }
                    data = dataJump;

                    return readJumpCount;
                }
                catch (System.Exception ex)
                {
                    Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                    data = new byte[0];
                    return 0;
                }

            }
        }
        /// <summary>
        /// 求某个瞬态数据的偏移位置
        /// </summary>
        /// <param name="instantIndex"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private long GetInstantDataOffset(int instantIndex, long pos)
        {
            // Instant blocks lie back to back, so the point position is pos plus instantIndex
            // whole blocks of GetInstantBlockSize points. The byte offset then comes from
            // CountToByte, without adding m_FileHeadSize.
            long driveFilePos = pos + (long)GetInstantBlockSize() * instantIndex;


            return CountToByte(driveFilePos);
        }
        /// <summary>
        /// 得到该通道在块内的偏移
        /// </summary>
        /// <param name="blockIndex">块的序号</param>
        /// <param name="dataIndex"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int SingleBlockCountToByte(int blockIndex, int dataIndex)
        {
            // A block holds m_ShareCount values of m_DataByteSize bytes each; block 2, slot 1,
            // share 3 and size 4 give 2*3*4 + 1*4 = 28.
            return blockIndex * m_ShareCount * m_DataByteSize + dataIndex * m_DataByteSize;
        }
        /// <summary>
        /// 计算单个采样点的位置
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long CountToByte(long count)
        {
            // Negative counts clamp to 0, so the offset is never before the start; count 5 with
            // m_ShareCount 2 and m_DataByteSize 4 gives 40 bytes.
            if (count < 0)
            {
                count = 0;
            }
            return count * m_ShareCount * m_DataByteSize;
        }
        /// <summary>
        /// 计算跃变数据的文件偏移位置
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private long JumpCountToByte(long count)
        {
            // A jump record holds a float max and a float min (8 bytes) for each of the
            // m_ShareCount channels; unlike CountToByte, a negative count stays negative.
            return count * m_ShareCount * 4 * 2;

        }
        /// <summary>
        /// 计算单个共享通道类跃变数据偏移
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int SingleJumpShareCountToByte(int count)
        {
            // This does not depend on m_ShareCount: it is count slots of 8 bytes, used both as the
            // slot offset within a record and as the output stride.
            return 2 * sizeof(float) * count;
        }
        /// <summary>
        /// 计算跃变的文件偏移转换为数据点数 
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int JumpByteToCount(long totalBytes)
        {
            // The guard avoids a division by zero, since JumpCountToByte(1) is 0 when m_ShareCount
            // is 0.
            if (m_ShareCount == 0)
            {
                return 0;
            }
            return (int)(totalBytes / JumpCountToByte(1));
        }
        /// <summary>
        /// 计算单个共享通道类的偏移
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int SingleShareCountToByte(int count)
        {
            // This is the offset of a channel slot within one sample block, m_DataByteSize bytes
            // per slot.
            return count * m_DataByteSize;

        }
        /// <summary>
        /// 将字节大小转化为数据数量
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ByteToCount(long bytes)
        {
            // Both guards keep CountToByte(1) non-zero before dividing; a trailing partial sample
            // is truncated.
            if (m_ShareCount == 0 || m_DataByteSize == 0)
            {
                return 0;
            }
            return (int)(bytes / (CountToByte(1)));
        }
        /// <summary>
        /// 查找文件中满足时间的采样点
        /// </summary>
        /// <param name="starttime">起始采样时间，单位秒</param>
        /// <param name="endtime">终止采样时间，单位秒</param>
        /// <param name="start">起始数据点位置</param>
        /// <param name="count">点数</param>
        /// <returns>true：成功 false：失败</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool QueryDataPos(double starttime, double endtime, out long start, out long count)
        {
            long totalDataCount;
            if (!GetFileSizeLeaveHeaderSize(out totalDataCount))
            {
                start = 0;
                count = 0;
                return true;
            }
            // The size after the header divided by m_DataByteSize gives the number of records, and
            // each is searched by the double in its first 8 bytes.
            totalDataCount /= m_DataByteSize;

            if (!binary(totalDataCount, starttime, out start))
            {
                start = 0;
                count = 0;
                return false;
            }

            long endpos;

            if (!binary(totalDataCount, endtime, out endpos))
            {
                start = 0;
                count = 0;
                return false;
            }
            // Both ends use the same search. Times 0.0, 0.1, 0.2, 0.3 with starttime 0.1 and
            // endtime 0.25 give start 1 and endpos 2, so count is 2.
            count = endpos - start + 1;

            return true;

        }
        /// <summary>
        /// 二分查找使得起始时间值小于等于某个时间值，而起始时间值+1大于该时间值的点的逻辑位置
        /// </summary>
        /// <param name="totalDataCount">总数据量</param>
        /// <param name="timeValue">时间值</param>
        /// <param name="middle">二分查找的结果</param>
        /// <returns>true：成功 false：失败</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool binary(long totalDataCount, double timeValue, out long middle)
        {
            // The search looks for the i with time[i] <= timeValue < time[i+1], assuming record
            // times rise. A value before the first record drives high below low and ends with
            // false.
            middle = 0;
            long low = 0;
            long high = totalDataCount;

            double fristval;//起始时间
            double lastVal;// 起始时间+1
            while (low <= high)
            {
                // Trace with times 0, 1, 2, 3 and timeValue 2.5: low is 0, high is 4 and middle is
                // 2. Because 2 <= 2.5 < 3, middle 2 is returned.
                middle = (low + high) / 2;

                // A failed read aborts the whole search with false.
                if (!GetDataByPos(middle, out fristval))
                {
                    return false;
                }

                if (timeValue < fristval)
                {
                    high = middle - 1;
                    continue;
                }
                // The last sample has no following sample, so only an exact match on it counts
                // as found.
                if (middle + 1 >= totalDataCount)
                {
                    return timeValue == fristval;
                }
                if (!GetDataByPos(middle + 1, out lastVal))
                {
                    return false;
                }

                if (timeValue >= fristval)
                {
                    if (timeValue < lastVal)
                    {
                        return true;
                    }
                    if (middle + 1 >= totalDataCount)
                    {
                        if (timeValue == fristval)
                        {
                            return true;
                        }
                    }
                    // timeValue is at or past the following record's time, so the search moves to
                    // the right half.
                    low = middle + 1;


                    continue;
                }


            }

            return false;
        }
        /// <summary>
        /// 得到文件中数据点的数值进行二分查找
        /// </summary>
        /// <param name="pos">逻辑位置</param>
        /// <param name="data">数值</param>
        /// <returns>true：成功 false：失败</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetDataByPos(long pos, out double data)
        {
            // Only the first 8 bytes of the record are decoded, as the time value, so
            // m_DataByteSize must be at least 8.
            byte[] dataBuf = new byte[m_DataByteSize];

            long seekpos = m_FileHeadSize + pos * m_DataByteSize;
            int getCount = ReadFileData(seekpos, m_DataByteSize, dataBuf, 0);
            // Only a read of zero or fewer bytes counts as failure.
            if (getCount <= 0)
            {
                data = 0;
                return false;
            }
            data = BitConverter.ToDouble(dataBuf, 0);
            return true;

        }
        /// <summary>
        /// 读取连续采样数据。
        /// </summary>
        /// <param name="dataIndex">采样点逻辑位置，设为-1则不筛选共享类类通道。</param>
        /// <param name="instantIndex">瞬态位置：0开始，大于0则为暂态。</param>
        /// <param name="pos">读取采样点的起始逻辑位置。</param>
        /// <param name="readCount">读取总采样点数：0则全部读完所有，否则读取指定数量，必须大于0。</param>
        /// <param name="data">输出数据。</param>
        /// <returns>读取总采样点数。</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long ReadSerialDataFromIndex(long dataIndex, int instantIndex, long pos, long readCount, ref float[] data)
        {
            // The read covers readCount records of m_DataByteSize bytes, starting at record pos
            // after the header.
            byte[] readData = new byte[m_DataByteSize * readCount];

            long driveFilePos = m_FileHeadSize + pos * m_DataByteSize;

            int dataByteCount = ReadFileData(driveFilePos, (int)(m_DataByteSize * readCount), readData, 0);
            if (dataByteCount == 0)
            {
                // When nothing is read, data keeps whatever array the caller passed in.
                return 0;
            }

            // The bytes read are reinterpreted as floats, and a trailing fragment under 4 bytes is
            // dropped. With m_DataByteSize 8, three records (24 bytes) give 6 floats and a return
            // of 3.
            data = new float[dataByteCount / 4];

            Buffer.BlockCopy(readData, 0, data, 0, data.Length * 4);


            // The return counts whole records only, not array elements.
            return dataByteCount / m_DataByteSize;
        }
        /// <summary>
        /// 读取连续采样数据。
        /// </summary>
        /// <param name="dataIndex">采样点逻辑位置，设为-1则不筛选共享类类通道。</param>
        /// <param name="instantIndex">瞬态位置：0开始，大于0则为暂态。</param>
        /// <param name="pos">读取采样点的起始逻辑位置。</param>
        /// <param name="readCount">读取总采样点数：0则全部读完所有，否则读取指定数量，必须大于0。</param>
        /// <param name="data">输出数据。</param>
        /// <returns>读取总采样点数。</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long ReadSerialDataFromIndex(long dataIndex, int instantIndex, long pos, long readCount, ref double[] data)
        {
            // This overload reads the same records as the float version.
            byte[] readData = new byte[m_DataByteSize * readCount];

            long driveFilePos = m_FileHeadSize + pos * m_DataByteSize;

            int dataByteCount = ReadFileData(driveFilePos, (int)(m_DataByteSize * readCount), readData, 0);
            if (dataByteCount == 0)
            {
                return 0;
            }

            // Each double takes 8 bytes. With m_DataByteSize 16, two records read (32 bytes) give
            // 4 doubles and a return of 2.
            data = new double[dataByteCount / 8];


            Buffer.BlockCopy(readData, 0, data, 0, data.Length * 8);


            return dataByteCount / m_DataByteSize;
        }
    }
}
