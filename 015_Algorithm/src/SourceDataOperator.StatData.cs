/*
 * Reads and writes a statistics data file made of a fixed-size header followed by records, with
 * every file access serialized on m_lock and skipped when m_FileProxy reports the file is not
 * open. The readers turn record positions into byte offsets past m_FileHeadSize, trim short reads
 * to whole records, and can pull one share's slice out of each record. Record-oriented readers and
 * GetTotalStaticCount assume each record is m_DataByteSize data bytes plus two 4-byte ints, the
 * layout the indexed SaveStaticData overload appends. The other save methods append or place raw
 * bytes without building that layout, first padding the file to the header length when it is
 * shorter or its size is unknown.
 */
using System;
using System.Runtime.CompilerServices;
using static ObdeVio.Utility;
using System.Text;

namespace Algorithm
{
    public partial class SourceDataOperator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadStatData(int dataIndex, long statPos, long readCount, out byte[] data)
        {
            if (!m_FileProxy.IsOpen())
            {
                data = new byte[0];
                return 0;
            }
            int nCount = 0;
            lock (m_lock)
            {
                try
                {
                    // CountToByte turns the requested record count into the number of bytes to
                    // read; the result is cast to int, so the request must fit in an int-sized
                    // buffer.
                    int nReadBuffer = (int)CountToByte(readCount);//要连续读取多少个数据
                    long nPos = CountToByte(statPos) + m_FileHeadSize;
                    data = new byte[nReadBuffer];
                    // nCount starts as the number of bytes actually read, which can be less than
                    // nReadBuffer near the end of the file.
                    nCount = m_FileProxy.ReadData(nPos, data, 0, nReadBuffer);
                    int offset = -1;

                    // Slicing applies only when a specific share is asked for and each record
                    // holds more than one share; dataIndex of -1 or a single share returns whole
                    // records.
                    if (dataIndex != -1 && m_ShareCount != 1)
                    {
                        // The share position inside each record is relative to m_FirstIndex, so
                        // with m_FirstIndex 10 and dataIndex 12 the slice at offset 2 is taken
                        // from every record.
                        offset = dataIndex - m_FirstIndex;
                        if (offset >= 0 && offset < m_ShareCount)
                        {
                            // From here nCount counts records rather than bytes, and only that
                            // many slices are gathered.
                            nCount = ByteToCount(nCount);
                            byte[] temp = new byte[SingleShareCountToByte(nCount)];
                            for (int n = 0; n < nCount; n++)
                            {
                                // Each copy starts at the record's byte offset plus the byte
                                // offset of the requested share and takes m_DataByteSize bytes
                                // into the n-th slot of temp.
                                Buffer.BlockCopy(data, (int)CountToByte(n) + SingleShareCountToByte(offset), temp, SingleShareCountToByte(n), m_DataByteSize);
                            }
                            data = temp;
                        }
                        else
                        {
                            // A share index outside the range held by this file yields a count of
                            // 0.
                            return 0;
                        }
                    }
                    else
                    {
                        // On a short read the buffer is shrunk so callers only see bytes that came
                        // from the file.
                        if (nCount != nReadBuffer)
                        {
                            byte[] x = new byte[nCount];
                            Buffer.BlockCopy(data, 0, x, 0, nCount);
                            data = x;
                        }
                        nCount = ByteToCount(nCount);
                    }
                }
                catch (Exception ex)
                {
                    WriteLog(ex.Message + ex.StackTrace, LogLevel.Error);
                    data = new byte[0];
                    return 0;
                }
            }
            return nCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadStatData(int dataIndex, long statPos, long readCount, out float[] data)
        {
            byte[] temp;
            int len = ReadStatData(dataIndex, statPos, readCount, out temp);
            if (len == 0)
            {
                data = new float[0];
                return 0;
            }
            // The float count comes from the byte length, not from the record count returned
            // above; for example, 10 bytes give 2 floats and the last 2 bytes are dropped.
            len = temp.Length / 4;
            data = new float[len];
            Buffer.BlockCopy(temp, 0, data, 0, len * 4);
            return len;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetTotalStaticCount()
        {
            if (!m_FileProxy.IsOpen()) return 0;
            int count;          
            lock (m_lock)
            {
                try
                {
                    // Each stored record is the data bytes plus two 4-byte ints, matching what the
                    // indexed SaveStaticData overload writes.
                    int tsize = m_DataByteSize + sizeof(int)*2;
                    long fileSize;
                    if (m_FileProxy.GetFileSize(out fileSize))
                    {
                        // Whole records after the header only; for example, header 64, data size
                        // 16 and a 304-byte file give (304 - 64) / 24 = 10. A file shorter than
                        // the header gives a negative quotient, clamped to 0 below.
                        count = (int)((fileSize - m_FileHeadSize) / tsize);
                        if (count < 0)
                            count = 0;
                    }
                    else
                        count = 0;
                }
                catch (Exception ex)
                {
                    WriteLog(ex.Message + ex.StackTrace, LogLevel.Error);
                    return 0;
                }
            }
            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadStaticData(int instantIndex, long pos, int readCount, out byte[] data)
        {
            if(!m_FileProxy.IsOpen())
            {
                data = new byte[0];
                return 0;
            }
            int count;
            lock (m_lock)
            {
                try
                {
                    int tSize = m_DataByteSize + sizeof(int)*2;//数据和Index组成的结构体
                    // pos and readCount are record numbers, each scaled by the record size that
                    // includes the two int fields.
                    int rAccount = readCount * tSize;
                    data = new byte[rAccount];
                    long readpos = pos * tSize + m_FileHeadSize;
                    count = m_FileProxy.ReadData(readpos, data, 0, rAccount);
                    // A short read is cut down to whole records; reading 60 bytes with a 24-byte
                    // record keeps 48 bytes and reports 2.
                    if (count != rAccount)
                    {
                        int nSize = count / tSize;
                        byte[] bufArrray = new byte[nSize * tSize];
                        Buffer.BlockCopy(data, 0, bufArrray, 0, nSize * tSize);
                        data = bufArrray;
                    }
                    count /= tSize;
                }
                catch (Exception ex)
                {
                    data = new byte[0];
                    WriteLog(ex.Message + ex.StackTrace, LogLevel.Error);
                    return 0;
                }
            }
            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveStaticData(byte[] buffer, int bytesCount)
        {
            if (buffer == null)
                return false;
            if (!m_FileProxy.IsOpen())
                return false;
            if(bytesCount <= 0)
                return false;
            bool ret = false;
            lock (m_lock)
            {
                //  统计点数总是从静态数据的文件头开始
                long filesize = 0;
                // If the size cannot be read or the file is shorter than the header, the file is
                // extended to the header length so the data lands right after it.
                if (!m_FileProxy.GetFileSize(out filesize) || filesize < m_FileHeadSize)
                {
                    m_FileProxy.SetLength(m_FileHeadSize);
                    filesize = m_FileHeadSize;
                }
                // The bytes are appended at the current end of the file.
                m_FileProxy.WriteData(filesize, buffer, 0, bytesCount);
                ret = true;
            }

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveStaticData(long pos, byte[] buffer, int bytesCount)
        {
            if (buffer == null)
                return false;
            if (!m_FileProxy.IsOpen())
                return false;
            if(bytesCount <= 0)
                return false;
            bool ret = false;
            lock (m_lock)
            {
                long filesize = 0;
                // This padding still runs so the file is at least header-long before the
                // positioned write.
                if (!m_FileProxy.GetFileSize(out filesize) || filesize < m_FileHeadSize)
                {
                    m_FileProxy.SetLength(m_FileHeadSize);
                    filesize = m_FileHeadSize;
                }
                // pos is a byte offset counted from the end of the header, not a record number,
                // and replaces the end-of-file position.
                filesize = m_FileHeadSize + pos;
                m_FileProxy.WriteData(filesize, buffer, 0, bytesCount);
                ret = true;
            }

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveStaticData(int instantIndex, long pos, byte[] buffer, int nOffset, int bytesCount)
        {
            //  数据代理不支持并发
            if (buffer == null)
                return false;
            if (!m_FileProxy.IsOpen())
                return false;
            // Only exactly one record's worth of data is accepted, so every appended record keeps
            // the size readers divide by.
            if (bytesCount != m_DataByteSize)
                return false;
            if (m_DataCollect == null)
                return false; //当前已关闭数据采样
            bool ret = false;
            lock (m_lock)
            {
                long filesize = 0;
                //  统计点数总是从静态数据的文件头开始
                if (!m_FileProxy.GetFileSize(out filesize) || filesize < m_FileHeadSize)
                {
                    m_FileProxy.SetLength(m_FileHeadSize);
                    filesize = m_FileHeadSize;
                }
                long fPointerPos = pos;
                // The 8-byte prefix depends on the sampling mode: otherwise it holds instantIndex
                // then pos truncated to 32 bits, so pos 0x100000005 is stored as 5.
                if (m_DataCollect.IsContinueSample() == false)
                {
                    byte[] instantindex = BitConverter.GetBytes(instantIndex);
                    m_FileProxy.WriteData(filesize, instantindex, 0, 4);
                    filesize += 4;
                    uint n_FPointerValue = (uint)fPointerPos;
                    byte[] byteFPointerValue = BitConverter.GetBytes(n_FPointerValue);
                    m_FileProxy.WriteData(filesize, byteFPointerValue, 0, 4);
                    filesize += 4;
                }
                else
                {
                    // In continuous sampling the whole 64-bit pos is split into two 32-bit halves,
                    // high first; pos 0x100000005 is written as 1 then 5. BitConverter uses the
                    // machine's byte order for each half.
                    uint n_HighValue = (uint)(fPointerPos >> 32);
                    uint n_LowValue = (uint)(fPointerPos & 0xFFFFFFFFL);
                    byte[] byteHighValue = BitConverter.GetBytes(n_HighValue);
                    m_FileProxy.WriteData(filesize, byteHighValue, 0, 4);
                    filesize += 4;
                    byte[] byteLowValue = BitConverter.GetBytes(n_LowValue);
                    m_FileProxy.WriteData(filesize, byteLowValue, 0, 4);
                    filesize += 4;
                }
                // The data follows the 8-byte prefix, completing one record of m_DataByteSize + 8
                // bytes.
                m_FileProxy.WriteData(filesize, buffer, nOffset, bytesCount);
                ret = true;
            }
            return ret;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveMultiStaticData(byte[] buffer, int nOffset, int bytesCount)
        {
            if (buffer == null)
                return false;
            if (!m_FileProxy.IsOpen())
                return false;
            bool ret = false;
            lock (m_lock)
            {
                long filesize = 0;
                if (!m_FileProxy.GetFileSize(out filesize) || filesize < m_FileHeadSize)
                {
                    m_FileProxy.SetLength(m_FileHeadSize);
                    filesize = m_FileHeadSize;
                }
                // The caller's bytes are appended as given, with no check of bytesCount against
                // the record size.
                m_FileProxy.WriteData(filesize, buffer, nOffset, bytesCount);
                ret = true;
            }
            return ret;
        }
    }




}
