/*
 * Reads and writes sample data between memory buffers and the data file behind m_FileProxy, with
 * every write taken under m_lock. In continuous sampling, a request of perChnCount points starting
 * at pos is split by GetSaveDataInfoProxy into DATAPOS segments. Each segment is placed after the
 * m_FileHeadSize header, either directly by its total position (fill-zero mode) or through
 * GetSavePosProxy. In non-continuous sampling, data goes to the instant block offset from
 * GetInstantDataOffset. Typed array overloads copy into the shared m_TmpData scratch buffer and
 * hand off to SaveByteSerialData, which expects the lock to be held already.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Algorithm
{
    /// <summary>
    /// 将原始数据保存成文件的操作基类
    /// 包括各种存取数据的功能函数以及数据文件头的管理
    /// </summary>
    public partial class SourceDataOperator
    {
        /// <summary>
        /// 读取文件数据(全通道数据，按通道顺序存储)
        /// </summary>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="offset">文件偏移值</param>
        /// <param name="pos">数据位置</param>
        /// <param name="readCount">每通道数据个数</param>
        /// <param name="data">输出数据</param>
        /// <returns>返回实际读取的数据个数</returns>
        public int ReadAloneSerialData(float sampleFreq, long offset, long pos, int readCount, ref double[] data)
        {
            // With no open file or no collector, nothing is read; a null data array is replaced by
            // an empty one so the caller never receives null.
            if (!m_FileProxy.IsOpen() || m_DataCollect == null)
            {
                if (data == null)
                {
                    data = new double[0];
                }
                return 0;
            }

            // Counts the points left after pos, using the collector's total at the given
            // frequency. For example, a total of 1000 and pos 900 leaves 100, so a readCount of
            // 200 is clamped to 100.
            long readTotalCount = m_DataCollect.GetTotalDataCount(sampleFreq, -1) - pos;
            if (readTotalCount > 0)
            {
                if (readCount > readTotalCount)
                {
                    readCount = (int)readTotalCount;
                }
            }
            else
            {
                // pos is at or past the end of the data, so nothing is read and data keeps the
                // same null-to-empty rule as above.
                if (data == null)
                {
                    data = new double[0];
                }
                return 0;
            }

            // The file is read as a plain array of doubles starting at offset, so point pos sits
            // at pos*8 bytes. With pos 900 that is offset+7200.
            long lPos = offset + pos * sizeof(double);

            int byteSize = readCount * sizeof(double);
            byte[] buf = new byte[byteSize];
            int ret = m_FileProxy.ReadData(lPos, buf, 0, byteSize);
            // The count is recomputed from the bytes actually returned. If the proxy returns only
            // 400 of 800 requested bytes, 50 points are reported.
            readCount = ret / sizeof(double);
            // An existing array that is large enough is reused, and only its first readCount
            // entries are overwritten; any tail keeps its old values.
            if (data == null || data.Length < readCount)
            {
                data = new double[readCount];
            }
            Buffer.BlockCopy(buf, 0, data, 0, readCount * sizeof(double));
            buf = null;
            return readCount;
        }

        /// <summary>
        /// 保存多频道数据(分段写入)
        /// </summary>
        /// <param name="shareIndex">通道号序列</param>
        /// <param name="instantBlockIndex">瞬时块内部索引，用于磁盘文件定位</param>
        /// <param name="pos">各通道数据起始点,如3MHz(0-999)</param>
        /// <param name="perChnCount">各通道数据长度</param>
        /// <param name="buffer">包含数据的数组</param>
        /// <param name="byteOffset">数组中包含数据的起始点</param>
        /// <returns>如果写成功返回写入后的数据位置</returns>
        /// <remarks>
        /// 写入数据和采样过程分离：写入数据以相同频段时间轴位置为标记，采样数据以绝对时间为轴不中断轴
        /// </remarks>
        public long SaveSerialData(int shareIndex, int instantBlockIndex, long pos, int perChnCount,
            byte[] buffer, int byteOffset = 0)
        {
            if (buffer == null) return 0;
            if (!m_FileProxy.IsOpen()) return 0;
            if (m_DataCollect == null) return 0;
            List<DATAPOS> dataPos;
            int j;
            long nTotalDataPos, singleChlDataCount, nPosInFile;
            int fill0Count;
            int perShareByteCount = 0;
            long srtPos, sampleByteSize;
            int srtPointer;
            lock (m_lock)
            {
                // Splits the request into file segments; each DATAPOS gives the segment's total
                // position and its point count.
                GetSaveDataInfoProxy(m_SampleFreq, pos, perChnCount, out dataPos);
                // Byte size of one point frame in the file. It is used as the stride between
                // successive points of the same channel.
                sampleByteSize = CountToByte(1);
                for (j = 0; j < dataPos.Count; j++)
                {
                    nTotalDataPos = dataPos[j].nTotalDataPos;
                    singleChlDataCount = dataPos[j].nPerDataCount; //数组中包含数据点数
                    if (m_IsFill0)
                    {
                        nPosInFile = CountToByte(nTotalDataPos) + m_FileHeadSize;
                    }
                    else
                    {
                        nPosInFile = GetSavePosProxy(m_SampleFreq, nTotalDataPos);
                        nPosInFile = CountToByte(nPosInFile) + m_FileHeadSize;
                    }
                    // Source byte offset of this segment in buffer. The buffer holds only this
                    // channel's values, packed m_DataByteSize apart, so the offset scales by
                    // m_DataByteSize rather than by the frame size. A negative position difference
                    // is clamped to zero.
                    fill0Count = (int)Math.Max(nTotalDataPos - pos, 0) * m_DataByteSize + byteOffset;
                    perShareByteCount = 0;
                    // Writes one value per point, interleaved into the file. With m_DataByteSize 4
                    // and a frame of 16 bytes, shareIndex 2, point 3 lands at nPosInFile+8+48.
                    while (perShareByteCount < singleChlDataCount)
                    {
                        srtPos = nPosInFile + shareIndex * m_DataByteSize + perShareByteCount * sampleByteSize;
                        srtPointer = fill0Count + perShareByteCount * m_DataByteSize;
                        m_FileProxy.WriteData(srtPos, buffer, srtPointer, m_DataByteSize);
                        perShareByteCount++;
                    }
                }
            }

            // Returns the position after the written run, so the next call can continue from
            // there.
            return pos + perChnCount;
        }

        /// <summary>
        /// 保存频域数据(单通道多频率数据，由频域幅值结果占用)
        /// </summary>
        /// <param name="instantBlockIndex">瞬时块文件索引</param>
        /// <param name="bytepos">字节偏移位置</param>
        /// <param name="bytecount">字节数</param>
        /// <param name="buffer">数据内容</param>
        /// <param name="byteOffset">buffer中的起始字节位置</param>
        public long SaveMultiFreqSerialData(int instantBlockIndex, long bytepos, int bytecount,
            byte[] buffer, int byteOffset = 0)
        {
            if (buffer == null) return 0;
            if (!m_FileProxy.IsOpen()) return 0;
            if (m_DataCollect == null) return 0;
            long dataOffset, nextpos;
            lock (m_lock)
            {
                // Base of the instant block in the file. bytepos is then taken relative to that
                // block, after the header.
                dataOffset = GetInstantDataOffset(instantBlockIndex, 0);
                m_FileProxy.WriteData(dataOffset + m_FileHeadSize + bytepos, buffer, byteOffset, bytecount);
                // The next write position is not simply bytepos+bytecount; it is advanced to the
                // boundary that m_MultiFreqRead computes from it.
                nextpos = m_MultiFreqRead.NextBoundaryPos(bytepos + bytecount);
            }
            return nextpos;
        }

        /// <summary>
        /// 保存多频道数据(每次写入一段数据)
        /// </summary>
        /// <param name="instantBlockIndex">瞬时块文件索引</param>
        /// <param name="pos">各通道数据起始点,如3MHz(0-999)</param>
        /// <param name="perChnCount">各通道数据长度</param>
        /// <param name="buffer">包含数据的数组</param>
        /// <param name="byteOffset">数组中包含数据的起始点</param>
        public long SaveSerialData(int instantBlockIndex, long pos, int perChnCount,
            byte[] buffer, int byteOffset = 0)
        {
            if (buffer == null) return 0;
            if (!m_FileProxy.IsOpen()) return 0;
            if (m_DataCollect == null) return 0;
            lock (m_lock)
            {
                // SaveByteSerialData does no locking of its own, so it is called here inside
                // m_lock.
                return SaveByteSerialData(instantBlockIndex, pos, perChnCount, buffer, byteOffset);
            }
        }
        
        /// <summary>
        /// 保存多频道数据(每次写入一段数据)
        /// </summary>
        /// <param name="instantBlockIndex">瞬时块文件索引</param>
        /// <param name="pos">各通道数据起始点,如3MHz(0-999)</param>
        /// <param name="perChnCount">各通道数据长度</param>
        /// <param name="buffer">包含数据的数组</param>
        /// <param name="offset">数组偏移值</param>
        /// <remarks>用于写入浮点数</remarks>
        public long SaveSerialData(int instantBlockIndex, long pos, int perChnCount, float[] buffer, int offset = 0)
        {
            if (buffer == null) return 0;
            if (!m_FileProxy.IsOpen()) return 0;
            if (m_DataCollect == null) return 0;
            lock (m_lock)
            {
                // The byte length comes from CountToByte, while the source index is scaled by 4
                // below, since float elements are 4 bytes.
                int byteLength = (int)CountToByte(perChnCount);
                // m_TmpData is shared scratch storage reused across calls and only grown when too
                // small. It is safe to reuse only because every use happens under m_lock.
                if (m_TmpData == null) m_TmpData = new byte[byteLength];
                if(m_TmpData.Length < byteLength) m_TmpData = new byte[byteLength];
                Buffer.BlockCopy(buffer, offset * 4, m_TmpData, 0, byteLength);
                return SaveByteSerialData(instantBlockIndex, pos, perChnCount, m_TmpData, 0);
            }
        }

        /// <summary>
        /// 保存多频道数据(每次写入一段数据)
        /// </summary>
        /// <param name="instantBlockIndex">瞬时块文件索引</param>
        /// <param name="pos">各通道数据起始点,如3MHz(0-999)</param>
        /// <param name="perChnCount">各通道数据长度</param>
        /// <param name="buffer">包含数据的数组</param>
        /// <param name="offset">数组偏移值</param>
        /// <remarks>用于写入32位整数</remarks>
        public long SaveSerialData(int instantBlockIndex, long pos, int perChnCount, int[] buffer, int offset = 0)
        {
            if (buffer == null) return 0;
            if (!m_FileProxy.IsOpen()) return 0;
            if (m_DataCollect == null) return 0;
            lock (m_lock)
            {
                int byteLength = (int)CountToByte(perChnCount);
                if (m_TmpData == null) m_TmpData = new byte[byteLength];
                else if (m_TmpData.Length < byteLength) m_TmpData = new byte[byteLength];
                // Source offset is in int elements, so it is multiplied by 4 to get a byte offset.
                Buffer.BlockCopy(buffer, offset * 4, m_TmpData, 0, byteLength);
                return SaveByteSerialData(instantBlockIndex, pos, perChnCount, m_TmpData, 0);
            }
        }

        /// <summary>
        /// 保存多频道数据(每次写入一段数据)
        /// </summary>
        /// <param name="instantBlockIndex">瞬时块文件索引</param>
        /// <param name="pos">各通道数据起始点,如3MHz(0-999)</param>
        /// <param name="perChnCount">各通道数据长度</param>
        /// <param name="buffer">包含数据的数组</param>
        /// <param name="offset">数组偏移值</param>
        /// <remarks>用于写入浮点数</remarks>
        public long SaveSerialData(int instantBlockIndex, long pos, int perChnCount, double[] buffer, int offset = 0)
        {
            if (buffer == null) return 0;
            if (!m_FileProxy.IsOpen()) return 0;
            if (m_DataCollect == null) return 0;
            lock (m_lock)
            {
                int byteLength = (int)CountToByte(perChnCount);
                if (m_TmpData == null) m_TmpData = new byte[byteLength];
                else if (m_TmpData.Length < byteLength) m_TmpData = new byte[byteLength];
                // Double elements are 8 bytes, so the element offset is scaled by 8.
                Buffer.BlockCopy(buffer, offset * 8, m_TmpData, 0, byteLength);
                return SaveByteSerialData(instantBlockIndex, pos, perChnCount, m_TmpData, 0);
            }
        }

        /// <summary>
        /// Core writer shared by the byte and typed overloads. Callers must already hold m_lock,
        /// and buffer must hold at least CountToByte(perChnCount) bytes from byteOffset.
        /// </summary>
        private long SaveByteSerialData(int instantBlockIndex, long pos, int perChnCount, byte[] buffer, int byteOffset)
        {
            List<DATAPOS> dataPos;
            int j;
            long nTotalDataPos, singleChlDataCount, nPosInFile;
            int fill0Count;
            long dataOffset;
            // Continuous sampling maps the run onto file segments; otherwise the whole run is
            // written as one contiguous piece inside the instant block.
            if (m_DataCollect.IsContinueSample())
            {
                GetSaveDataInfoProxy(m_SampleFreq, pos, perChnCount, out dataPos);
                for (j = 0; j < dataPos.Count; j++)
                {
                    nTotalDataPos = dataPos[j].nTotalDataPos;
                    singleChlDataCount = dataPos[j].nPerDataCount;   //数组中包含数据点数
                    if (m_IsFill0)
                    {
                        // In fill-zero mode the file has a slot for every total position, so the
                        // file offset follows the position directly. In the other mode,
                        // GetSavePosProxy maps it to a stored position first.
                        nPosInFile = CountToByte(nTotalDataPos) + m_FileHeadSize;
                    }
                    else
                    {
                        nPosInFile = GetSavePosProxy(m_SampleFreq, nTotalDataPos);
                        nPosInFile = CountToByte(nPosInFile) + m_FileHeadSize;
                    }
                    // The segment's data starts in buffer at its distance from pos. A segment at
                    // total position 1200 for a request starting at pos 1000 reads from
                    // CountToByte(200)+byteOffset.
                    fill0Count = (int)CountToByte(nTotalDataPos - pos) + byteOffset;
                    m_FileProxy.WriteData(nPosInFile, buffer, fill0Count, (int)CountToByte(singleChlDataCount));
                }
                dataPos = null;
            }
            else
            {
                // GetInstantDataOffset combines the block index and pos into the block-relative
                // offset; the header size is added below.
                dataOffset = GetInstantDataOffset(instantBlockIndex, pos);
                m_FileProxy.WriteData(dataOffset + m_FileHeadSize, buffer, byteOffset, (int)CountToByte(perChnCount));
            }

            if (m_DataCollect.IsContinueSample())
            {
                return pos + perChnCount;
            }
            // Non-continuous results are absolute across blocks. For example, a block size of
            // 1000, index 2, pos 100 and count 50 return 2150, while continuous mode returns just
            // pos+perChnCount.
            return GetInstantBlockSize() * instantBlockIndex + pos + perChnCount;
        }

        /// <summary>
        /// 保存多频道数据(每次写入一段数据)
        /// </summary>
        /// <param name="instantBlockIndex">瞬时块内部索引，用于磁盘文件定位</param>
        /// <param name="pos">各通道数据起始点,如3MHz(0-999)</param>
        /// <param name="perChnCount">各通道数据长度</param>
        /// <param name="point">包含数据的内存指针</param>
        /// <param name="byteOffset">数据起始字节偏移</param>
        /// <remarks>
        /// 写入数据和采样过程分离：写入数据以相同频段时间轴位置为标记，采样数据以绝对时间为轴不中断轴
        /// </remarks>
        public long SaveSerialData(int instantBlockIndex, long pos, int perChnCount,
            IntPtr point, int byteOffset = 0)
        {
            // The pointer version follows the same segment logic as SaveByteSerialData but reads
            // from unmanaged memory, with byteOffset counted from point.
            if (point == IntPtr.Zero) return 0;
            if (!m_FileProxy.IsOpen()) return 0;
            if (m_DataCollect == null) return 0;
            List<DATAPOS> dataPos;
            int j;
            long nTotalDataPos, singleChlDataCount, nPosInFile;
            int fill0Count;
            long dataOffset;
            lock (m_lock)
            {
                if (m_DataCollect.IsContinueSample())
                {
                    GetSaveDataInfoProxy(m_SampleFreq, pos, perChnCount, out dataPos);
                    for (j = 0; j < dataPos.Count; j++)
                    {
                        nTotalDataPos = dataPos[j].nTotalDataPos;
                        singleChlDataCount = dataPos[j].nPerDataCount; //数组中包含数据点数
                        if (m_IsFill0)
                        {
                            nPosInFile = CountToByte(nTotalDataPos) + m_FileHeadSize;
                        }
                        else
                        {
                            nPosInFile = GetSavePosProxy(m_SampleFreq, nTotalDataPos);
                            nPosInFile = CountToByte(nPosInFile) + m_FileHeadSize;
                        }
                        fill0Count = (int)CountToByte(nTotalDataPos - pos) + byteOffset;
                        m_FileProxy.WriteData(nPosInFile, point, fill0Count, (int)CountToByte(singleChlDataCount));
                    }
                }
                else
                {
                    dataOffset = GetInstantDataOffset(instantBlockIndex, pos);
                    m_FileProxy.WriteData(dataOffset + m_FileHeadSize, point, byteOffset, (int)CountToByte(perChnCount));
                }
            }

            // The sampling mode is read again here, after the lock is released, to choose the
            // return form.
            if (m_DataCollect.IsContinueSample())
            {
                return pos + perChnCount;
            }
            return GetInstantBlockSize() * instantBlockIndex + pos + perChnCount;
        }

        /// <summary>
        /// 获取总数据个数
        /// </summary>
        public long GetTotalDataCount()
        {
            // A count set explicitly takes precedence over the collector's count. Without either,
            // the total is 0.
            if (m_IsSetTotalCount)
            {
                return m_TotalDataCount;
            }
            else if (m_DataCollect != null)
            {
                // Asks the collector for its total at the current sample frequency, passing -1 as
                // its second argument.
                return m_DataCollect.GetTotalDataCount(m_SampleFreq, -1);
            }
            else
            {
                return 0;
            }             
        }
    }
}
