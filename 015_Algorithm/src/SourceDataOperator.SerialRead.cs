/*
 * Reads sample points from the open data file behind m_FileProxy, choosing between a
 * continuous-sampling layout and fixed-size instant blocks according to
 * m_DataCollect.IsContinueSample(). Most read paths hold m_lock, clamp the requested point range
 * to what exists, turn point counts into byte offsets with CountToByte plus m_FileHeadSize, and
 * hand the read to ReadAndSplitData, m_FileProxy or m_MultiFreqRead. Failures are logged at Debug
 * level and reported as a count of zero instead of being thrown. Several overloads wrap others:
 * the list and double[] forms call the byte[] forms and repackage their output.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ObdeVio;
using System.Runtime;
using System.Runtime.CompilerServices;
namespace Algorithm
{
    /// <summary>
    /// 原始数据操作类：包括文件头为一个文件，数据序列为另外的文件（有几路为几个文件，每路为1000个数据的即时数据列）
    ///</summary>
    public partial class SourceDataOperator
    {
        #region 获得有效数据序列
        /// <summary>
        /// In continuous mode the segment list comes from GetSaveDataInfoProxy; in instant mode at
        /// most one segment is built, clamped to the end of one block, and instantBlockIndex is
        /// only range-checked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetExistDatSection(int instantBlockIndex, long pos, long perChnCount, out List<DATAPOS> dataSection)
        {
            // The out list is still set to an empty list here, so callers never receive null from
            // this early exit.
            if (m_DataCollect == null)
            {
                dataSection = new List<DATAPOS>();
                return false;
            }
            if (m_DataCollect.IsContinueSample())
            {
                return GetSaveDataInfoProxy(m_SampleFreq, pos, perChnCount, out dataSection);
            }
            dataSection = new List<DATAPOS>();
            long TotalDataCount = GetTotalDataCount() + 1;
            int instantDataCount;

            long instantBlockCount;

            //判断是否在有效范围之内
            instantDataCount = GetInstantBlockSize();
            // Integer division drops a partial trailing block: a TotalDataCount of 2500 with
            // 1000-point blocks gives 2 blocks, so index 2 is rejected.
            instantBlockCount = TotalDataCount / instantDataCount;

            // Rejects an out-of-range block or a start at or past the block end, returning false
            // with the empty list.
            if (instantBlockIndex >= instantBlockCount || pos >= instantDataCount)
            {
                return false;
            }

            // Example: pos 900 and perChnCount 300 in a 1000-point block become 100 points.
            if (perChnCount + pos > instantDataCount)
            {
                perChnCount = instantDataCount - pos;
            }
            DATAPOS dataPos = new DATAPOS();
            //按照总的位置读出数据内容
            //先读取一个连续的数据段
            dataPos.nPerDataCount = (int)perChnCount;
            // nTotalDataPos is the start offset inside the block, not a position counted across
            // blocks.
            dataPos.nTotalDataPos = pos;
            dataSection.Add(dataPos);
            return true;
        }

        #endregion
        #region 读取指定的即时数据--任意读取数据
        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="dataIndex">-1： 读取瞬时文件内的数据</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadSerialData(int dataIndex, int instantIndex, long Pos, long readCount, out List<DATAPOS> dataPos, out List<byte[]> data)
        {

            // Both outputs are assigned up front so the null-collector path still returns non-null
            // lists.
            dataPos = new List<DATAPOS>();
            data = new List<byte[]>();
            int realReadCount;
            if (m_DataCollect != null)
            {
                try
                {
                    // The mode check and the read run under one lock, so another reader sharing
                    // m_lock cannot interleave between them.
                    lock (m_lock)
                    {
                        if (m_DataCollect.IsContinueSample())
                        {
                            realReadCount = ReadTimeSerialData(dataIndex, Pos, readCount, out dataPos, out data);
                        }
                        else
                        {
                            realReadCount = ReadInstantData(dataIndex, instantIndex, Pos, readCount, out dataPos, out data); 
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception becomes a count of 0; the out lists keep whatever the callee
                    // had assigned before it threw.
                    Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Debug);
                    realReadCount = 0;
                }
                return realReadCount;
            }
            else
            {
                return 0;
            }
        }


        /// <summary>
        /// 读取指定的多频采集数据
        /// </summary>
        /// <param name="fileChannelCount">0：和当前的多频率矩阵文件一致</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadMultiFreqSerialDataAsSameFreq(int fileChannelCount, int instantIndex, long pos, long readCount,ref byte[] data,int offset)
        {

            // This path takes no lock and checks neither m_MultiFreqRead nor the collector;
            // m_DataByteSize tells the reader how many bytes make up one point.
            return m_MultiFreqRead.ReadMultiFreqSerialDataAsSameFreq(fileChannelCount, instantIndex, pos, readCount, m_DataByteSize, ref data, offset);
        }
        /// <summary>
        /// Wraps the byte[] overload below into one DATAPOS whose nPerDataCount is the count
        /// actually read and whose nTotalDataPos is the requested pos.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadMultiFreqSerialData(int dataIndex, int instantIndex, long pos, long readCount, out List<DATAPOS> dataPoses, out List<byte[]> datas)
        {
            dataPoses = new List<DATAPOS>();
            datas = new List<byte[]>();
            if (m_DataCollect == null)
            {
                return 0;
            }
            try
            {
                // The inner overload enters m_lock again; Monitor locks are reentrant on the same
                // thread, so this nesting does not block.
                lock (m_lock)
                {
                    byte[] tmpdata;
                    int readCnt = ReadMultiFreqSerialData(dataIndex, instantIndex, pos, readCount, out tmpdata);
                    DATAPOS dataPos = new DATAPOS();
                    dataPos.nPerDataCount = readCnt;
                    dataPos.nTotalDataPos = pos;
                    dataPoses.Add(dataPos);
                    datas.Add(tmpdata);
                    return readCnt;
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Debug);
                return 0;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadMultiFreqSerialData(int dataIndex, int instantIndex, long pos, long readCount, out byte[] data)
        {
            // Each guard returns an empty array rather than null, so callers can read data.Length
            // after a zero result.
            if (!m_FileProxy.IsOpen())
            {
                data = new byte[0];
                return 0;
            }
            if (m_MultiFreqRead == null)
            {
                data = new byte[0];
                return 0;
            }
            if (m_DataCollect == null)
            {
                data = new byte[0];
                return 0;
            }
            int readCnt;
            try
            {
                lock (m_lock)
                {
                    if (!m_DataCollect.IsContinueSample())
                    {
                        int instantBlockSize = GetInstantBlockSize();
                        if (pos + readCount > instantBlockSize)
                        {
                            readCount = instantBlockSize - pos;
                        }
                        if (readCount <= 0)
                        {
                            data = new byte[0];
                            return 0;
                        }

                        // Passing 0 gives the start of the instant block; pos is handed to
                        // ReadDataFromIndex separately instead of being folded into the offset.
                        long offset = GetInstantDataOffset(instantIndex, 0);
                        // The buffer holds readCount points of one channel at m_DataByteSize bytes
                        // each.
                        data = new byte[readCount * m_DataByteSize];
                        readCnt = m_MultiFreqRead.ReadDataFromIndex(dataIndex, offset, pos, (int)readCount, data, 0);


                    }
                    else
                    {
                        long totalCnt = GetTotalDataCount();

                        // A channel sampled with a divisor keeps fewer points: 10000 total points
                        // with divisor 4 give 2500, so pos 2400 with readCount 500 is cut to 100.
                        int freqDivisor = m_MultiFreqRead.GetChannelSampleRate(dataIndex);
                        long chnTotalCnt = totalCnt / freqDivisor;
                        long residue = chnTotalCnt - pos;
                        if (residue <= 0)
                        {
                            data = new byte[0];
                            return 0;
                        }

                        if (readCount > residue)
                        {
                            readCount = residue;
                        }

                        data = new byte[readCount * m_DataByteSize];
                        // File offset 0 is used in continuous mode, and pos counts in the
                        // channel's own reduced-rate points.
                        readCnt = m_MultiFreqRead.ReadDataFromIndex(dataIndex, 0, pos, (int)readCount, data, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Debug);
                data = new byte[0];
                return 0;
            }
            return readCnt;
        }
        /// <summary>
        /// Reads the whole data region after the header in one call, capped at the total point
        /// count of the existing segments; data stays null on every early return.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadAllData(out byte[] data, out List<DATAPOS> existDataPos)
        {
            data = null;
            existDataPos = new List<DATAPOS>();
            if (!m_FileProxy.IsOpen())
            {
                return 0;
            }
            int readCnt;
            try
            {
                lock (m_lock)
                {
                    long fileLength;
                    if (!m_FileProxy.GetFileSize(out fileLength))
                    {
                        return 0;
                    }
                    // Example: 12000 bytes after the header with 8 bytes per point gives 1500
                    // points; if the segments sum to 1200, only 1200 points are read.
                    int dataSize = (int)CountToByte(1);
                    int count = (int)((fileLength - this.m_FileHeadSize) / dataSize);
                    if (count <= 0)
                    {
                        return 0;
                    }
                    //获得有效的文件结构段
                    long totalCnt = 0;
                    if (m_DataCollect != null)
                    {
                        // Without a collector totalCnt stays 0, so the segment lookup is asked for
                        // zero points starting at 0.
                        totalCnt = m_DataCollect.GetTotalDataCount(m_SampleFreq, -1);
                    }
                    if (!GetExistDataInfoProxy(m_SampleFreq, 0, totalCnt, out existDataPos))
                    {
                        return 0;
                    }

                    int nReadCount = 0;

                    for (int i = 0; i < existDataPos.Count; i++)
                    {
                        nReadCount += (int)existDataPos[i].nPerDataCount;
                    }

                    //有些可能本文件存储了其他系统的数据，所以数据其实不用这么多
                    if (count > nReadCount)
                    {
                        count = nReadCount;
                    }

                    //读取数据
                    data = new byte[count * dataSize];

                    int readSize = m_FileProxy.ReadData(m_FileHeadSize, data, 0, count * dataSize);
                    // Bytes read are divided by the point size, so a short read drops any partial
                    // trailing point.
                    readCnt = readSize / dataSize;
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Debug);
                readCnt = 0;
            }
            return readCnt;

        }

        #endregion
        #region 读取指定的即时数据--有序读取数据

        /// <summary>
        /// 该函数用来为某些以文件读写为交互界面的算法提供数据 ,从头开始读取
        ///</summary>
        /// <param name="dataIndex">
        /// 数据索引
        /// -1：表示读取瞬时捕获数据
        /// 非负数：读取开发人员自建的数据
        ///</param>
        /// <param name="instantIndex">第几段数据</param>
        /// <param name="pos">读取数据的起始位置</param>
        /// <param name="readCount">读取的数据点个数</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadSerialData(int dataIndex, int instantIndex, long pos, long readCount, ref byte[] data, int dataoffset)
        {
            // Continuous files written with m_IsFill0 are read as one contiguous range; otherwise
            // each existing segment is mapped through GetSavePosProxy and copied to its place
            // relative to pos. Instant mode reads inside one block.
            int readSize = 0;
            if(!m_FileProxy.IsOpen())
            {
                return 0;
            }
            if (m_DataCollect == null)
            {
                return 0;
            }
            bool isLockSuccess = false;
            try
            {
                // Enter with the ref flag lets the finally block release the lock only when it was
                // taken, which also covers every early return inside the try.
                Monitor.Enter(m_lock, ref isLockSuccess);
                if (m_DataCollect.IsContinueSample())
                {
                    long totalCount = GetTotalDataCount();
                    // Example: 5000 stored points and pos 4800 leave a residue of 200, so a
                    // readCount of 500 becomes 200; pos at or past 5000 returns 0.
                    long residue = totalCount - pos;
                    if (residue <= 0)
                    {
                        return 0;
                    }
                    if (readCount > residue)
                    {
                        readCount = residue;
                    }
                    if (m_IsFill0)
                    {
                        long p = CountToByte(pos) + m_FileHeadSize;
                        readSize = ReadAndSplitData(dataIndex, p, (int)readCount, ref data, dataoffset);
                    }
                    else
                    {
                        List<DATAPOS> dataPos;
                        if (!GetExistDataInfoProxy(m_SampleFreq, pos, readCount, out dataPos))
                        {
                            return 0;
                        }
                        bool bShare = false; //非即时数据
                        // A single channel (dataIndex other than -1) in a file with more than one
                        // channel per point is sized with SingleShareCountToByte; the whole-point
                        // size from CountToByte is used otherwise.
                        if (dataIndex != -1 && m_ShareCount != 1)
                        {
                            bShare = true;
                        }
                        int newSize = 0;
                        if (bShare)
                        {
                            newSize = SingleShareCountToByte((int)readCount);
                        }
                        else
                        {
                            newSize = (int)CountToByte(readCount);
                        }


                        // A caller buffer that is already large enough is reused and only grown
                        // otherwise, so bytes between segments keep their previous contents.
                        if (data == null || data.Length < newSize + dataoffset)
                        {
                            data = new byte[newSize + dataoffset];
                        }
                        foreach (DATAPOS dataBlock in dataPos)
                        {
                            long totalOffset = GetSavePosProxy(m_SampleFreq, dataBlock.nTotalDataPos);
                            long pos_start = CountToByte(totalOffset) + m_FileHeadSize;

                            byte[] blockData = null;
                            // blockData starts null for every segment, so no segment's bytes are
                            // carried over to the next one.
                            int nDataSize = ReadAndSplitData(dataIndex, pos_start, dataBlock.nPerDataCount, ref blockData, 0);

                            int off_write = 0;
                            if (!bShare)
                            {

                                // Example: pos 100 and a segment starting at 150 place that
                                // segment's bytes CountToByte(50) bytes past dataoffset.
                                off_write = (int)CountToByte(dataBlock.nTotalDataPos - pos);
                                Buffer.BlockCopy(blockData, 0, data, off_write + dataoffset, (int)CountToByte(nDataSize));
                            }
                            else
                            {
                                off_write = SingleShareCountToByte((int)(dataBlock.nTotalDataPos - pos));
                                Buffer.BlockCopy(blockData, 0, data, off_write + dataoffset, SingleShareCountToByte(nDataSize));
                            }
                        }
                        // The result is the clamped requested count, not the sum of the segment
                        // counts actually read.
                        readSize = (int)readCount;
                    }
                }
                else
                {

                    int instantBlockCount = GetInstantBlockSize();
                    if (pos + readCount > instantBlockCount)
                    {
                        readCount = instantBlockCount - pos;
                    }
                    if (readCount <= 0)
                    {
                        return 0;
                    }
                    // Here the offset already includes pos, unlike the multi-frequency read, which
                    // passes pos on its own.
                    long offset = GetInstantDataOffset(instantIndex, pos);
                    long pos_read = offset + m_FileHeadSize;
                    readSize = ReadAndSplitData(dataIndex, pos_read, (int)readCount, ref data, dataoffset);
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Debug);
                readSize = 0;
            }
            finally
            {
                if (isLockSuccess)
                {
                    Monitor.Exit(m_lock);
                }
            }
            return readSize;
        }
        #endregion
        #region 读取指定通道的即时数据--重载
        /// <summary>
        /// 读取某一路当前瞬时数据文件中的数据
        /// </summary>
        /// <param name="dataIndex">原始数据通道索引</param>
        /// <param name="data">输出读出的data数据</param>
        /// <param name="instantIndex">读取第几段数据</param>
        /// <param name="pos">读取数据的起始位置</param>
        /// <param name="readCount">读取的数据点个数</param>
        /// <param name="offset">传出的data启示位置</param>
        /// <returns>实际读取的数目</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadSerialData(long dataIndex, int instantIndex, long pos, long readCount, ref double[] data, int offset = 0)
        {
            // Reads raw bytes through the byte[] overload, then copies them into doubles; offset
            // counts doubles and is multiplied by 8 for the byte copy.
            byte[] bdata = null;
            int nReadCount = ReadSerialData((int)dataIndex, instantIndex, pos, readCount, ref bdata, 0);

            if (dataIndex != -1)
            {
                if (nReadCount == 0)
                {
                    if (data == null)
                    {
                        data = new double[0];
                    }
                    return 0;
                }
                // A single channel must come back as exactly 8 bytes per point; any other length
                // returns 0 and leaves data unchanged unless it was null.
                if (bdata.Length != 8 * nReadCount)
                {
                    if (data == null)
                    {
                        data = new double[0];
                    }
                    return 0;
                }
                if (data == null || data.Length < nReadCount + offset)
                {
                    data = new double[nReadCount + offset];
                }
                Buffer.BlockCopy(bdata, 0, data, offset * 8, 8 * nReadCount);
            }
            else
            {
                if (nReadCount == 0)
                {
                    if (data == null)
                    {
                        data = new double[0];
                    }
                    return 0;
                }
                // For dataIndex -1 each point holds m_ShareCount values: with 4 values of 8 bytes
                // and 10 points, 320 bytes become 40 doubles.
                if (bdata.Length != m_ShareCount * m_DataByteSize * nReadCount)
                {
                    if (data == null)
                    {
                        data = new double[0];
                    }
                    return 0;
                }
                if (data == null || data.Length < nReadCount * m_ShareCount * m_DataByteSize / 8 + offset)
                {
                    data = new double[nReadCount * m_ShareCount * m_DataByteSize / 8 + offset];
                }
                Buffer.BlockCopy(bdata, 0, data, offset * 8, m_ShareCount * m_DataByteSize * nReadCount);
            }
            return nReadCount;
        }
        #endregion
    }
}
