/*
 * Reads sample data from a file with a fixed-size header, where each row holds m_ShareCount share
 * values of m_DataByteSize bytes, and returns either whole rows or one share's column taken out of
 * them. The typed public overloads call the byte-array ReadSerialData and reinterpret its bytes as
 * floats or ints. Time-series reads use GetExistDataInfoProxy to split a request into stored
 * ranges, ReadSectionSerialData to map each range to a file offset, and ReadAndSplitData to read
 * it. Instant reads are clamped to m_InstantBlockSize. When m_IsIgnoreDataSection is set or
 * m_DataCollect is null, the proxies treat the file as one contiguous range, and SaveBlockData
 * serializes its writes on m_lock.
 */
namespace Algorithm
{
    using System;
    using System.Collections.Generic;
    using static ObdeVio.Utility;

    public partial class SourceDataOperator
    {
        /// <summary>
        /// Returns the count from the byte read, not the length of data. With dataIndex -1 every
        /// share of each row is copied, so 10 rows of 3 shares of 4 bytes give 120 bytes, which is
        /// 30 floats. Any other index must come back as exactly 4 bytes per value. On a size
        /// mismatch or a zero count, data is left as it was, except that null becomes an empty
        /// array, and the method returns 0.
        /// </summary>
        public int ReadSerialData(long dataIndex, int instantIndex, long pos, long readCount, ref float[] data, int offset = 0)
        {
            byte[] buffer = null;
            int num = this.ReadSerialData((int) dataIndex, instantIndex, pos, readCount, ref buffer, 0);
            if (dataIndex == -1L)
            {
                if ((num == 0) || (buffer.Length != ((this.m_ShareCount * this.m_DataByteSize) * num)))
                {
                    if (data == null)
                    {
                        data = new float[0];
                    }
                    return 0;
                }
                int length = ((num * this.m_ShareCount) * this.m_DataByteSize) / 4;
                if ((data == null) || (data.Length < length))
                {
                    data = new float[length];
                }
                // offset counts elements, so it is multiplied by 4 to give the byte position in
                // data.
                Buffer.BlockCopy(buffer, 0, data, offset * 4, (this.m_ShareCount * this.m_DataByteSize) * num);
                return num;
            }
            // A single-share read whose values are not 4 bytes wide fails this length check and
            // yields 0.
            if ((num == 0) || (buffer.Length != (4 * num)))
            {
                if (data == null)
                {
                    data = new float[0];
                }
                return 0;
            }
            if ((data == null) || (data.Length < num))
            {
                data = new float[num];
            }
            Buffer.BlockCopy(buffer, 0, data, offset * 4, 4 * num);
            return num;
        }

        /// <summary>
        /// Mirrors the float overload, reinterpreting the same bytes as 32-bit ints.
        /// </summary>
        public int ReadSerialData(long dataIndex, int instantIndex, long pos, long readCount, ref int[] data, int offset = 0)
        {
            byte[] buffer = null;
            int num = this.ReadSerialData((int) dataIndex, instantIndex, pos, readCount, ref buffer, 0);
            if (dataIndex == -1L)
            {
                if ((num == 0) || (buffer.Length != ((this.m_ShareCount * this.m_DataByteSize) * num)))
                {
                    if (data == null)
                    {
                        data = new int[0];
                    }
                    return 0;
                }
                int length = ((num * this.m_ShareCount) * this.m_DataByteSize) / 4;
                if ((data == null) || (data.Length < length))
                {
                    data = new int[length];
                }
                Buffer.BlockCopy(buffer, 0, data, offset * 4, (this.m_ShareCount * this.m_DataByteSize) * num);
                return num;
            }
            if ((num == 0) || (buffer.Length != (4 * num)))
            {
                if (data == null)
                {
                    data = new int[0];
                }
                return 0;
            }
            if ((data == null) || (data.Length < num))
            {
                data = new int[num];
            }
            Buffer.BlockCopy(buffer, 0, data, offset * 4, 4 * num);
            return num;
        }

        /// <summary>
        /// Reads every stored range that overlaps the request and returns the total count read.
        /// data gets one byte array per entry of listDataPos, in the same order, and each entry's
        /// nPerDataCount is rewritten to the count actually read.
        /// </summary>
        private int ReadTimeSerialData(int dataIndex, long pos, long readCount, out List<DATAPOS> listDataPos, out List<byte[]> data)
        {
            data = new List<byte[]>();
            if (!this.GetExistDataInfoProxy(this.m_SampleFreq, pos, readCount, out listDataPos))
            {
                return 0;
            }
            int totalCount = 0;
            for (int i = 0; i < listDataPos.Count; i++)
            {
                DATAPOS stuDataPos = listDataPos[i];
                byte[] buffer;
                // A failed range keeps its slot with an empty array and a zero count, so data and
                // listDataPos stay index-aligned.
                int readDataCount = this.ReadSectionSerialData(dataIndex, stuDataPos.nTotalDataPos, stuDataPos.nPerDataCount, out buffer);
                if (readDataCount == 0)
                {
                    stuDataPos.nPerDataCount = 0L;
                    listDataPos[i] = stuDataPos;
                    data.Add(new byte[0]);
                    WriteLog("ReadTimeSerialData  ReadSectionSerialData error iStart " + stuDataPos.nTotalDataPos.ToString() + " iCount " + stuDataPos.nPerDataCount.ToString(), LogLevel.Fatal);
                    continue;
                }
                totalCount += readDataCount;
                data.Add(buffer);
                // A short read trims the range's recorded count so callers see only what was read.
                if (readDataCount != stuDataPos.nPerDataCount)
                {
                    stuDataPos.nPerDataCount = readDataCount;
                    listDataPos[i] = stuDataPos;
                }
            }
            return totalCount;
        }

        /// <summary>
        /// When m_IsFill0 is set, the logical position is used directly as the stored position.
        /// Otherwise it is mapped through GetSavePosProxy. Either way the header size is added to
        /// get the byte offset in the file.
        /// </summary>
        private int ReadSectionSerialData(int dataIndex, long pos, long readCount, out byte[] data)
        {
            long seekPos;
            if (this.m_IsFill0)
            {
                seekPos = this.CountToByte(pos) + this.m_FileHeadSize;
            }
            else
            {
                seekPos = this.CountToByte(this.GetSavePosProxy(this.m_SampleFreq, pos)) + this.m_FileHeadSize;
            }
            data = null;
            return this.ReadAndSplitData(dataIndex, seekPos, readCount, ref data, 0);
        }

        /// <summary>
        /// Without section data the stored position equals the logical one.
        /// </summary>
        private long GetSavePosProxy(float sampleFreq, long pos)
        {
            if (this.m_IsIgnoreDataSection || (this.m_DataCollect == null))
            {
                return pos;
            }
            return this.m_DataCollect.GetSavePos(this.m_SampleFreq, pos);
        }

        /// <summary>
        /// The fallback returns one range covering the request as given, without clamping to the
        /// file's data count, unlike GetExistDataInfoProxy.
        /// </summary>
        public bool GetSaveDataInfoProxy(float sampleFreq, long startPos, long count, out List<DATAPOS> dataPos)
        {
            if (!this.m_IsIgnoreDataSection && (this.m_DataCollect != null))
            {
                return this.m_DataCollect.GetSaveDataInfo(sampleFreq, startPos, count, out dataPos);
            }
            DATAPOS item = new DATAPOS();
            dataPos = new List<DATAPOS>();
            item.nTotalDataPos = startPos;
            item.nPerDataCount = count;
            dataPos.Add(item);
            return true;
        }

        private bool GetExistDataInfoProxy(float sampleFreq, long startPos, long count, out List<DATAPOS> existDataPos)
        {
            if (!this.m_IsIgnoreDataSection && (this.m_DataCollect != null))
            {
                return this.m_DataCollect.GetExistDataInfo(sampleFreq, startPos, count, out existDataPos);
            }
            // Example: with 100 stored counts, startPos 90 and count 20 clamp to 10, and startPos
            // 120 gives -20, which is raised to 0, yet the method still reports success.
            long totalCount = this.GetTotalDataCount();
            if ((startPos + count) > totalCount)
            {
                count = totalCount - startPos;
            }
            if (count < 0L)
            {
                count = 0L;
            }
            DATAPOS item = new DATAPOS();
            item.nTotalDataPos = startPos;
            item.nPerDataCount = count;
            existDataPos = new List<DATAPOS>();
            existDataPos.Add(item);
            return true;
        }

        /// <summary>
        /// For dataIndex -1 or a single-share file, whole rows are read straight into data.
        /// Otherwise rows are read in blocks and only one share's m_DataByteSize bytes per row are
        /// packed contiguously into data, starting at dataoffset.
        /// </summary>
        private int ReadAndSplitData(int dataIndex, long seekPos, long readCount, ref byte[] data, int dataoffset)
        {
            if ((dataIndex == -1) || (this.m_ShareCount == 1))
            {
                int needReadByteSize = (int) this.CountToByte(readCount);
                if ((data == null) || (data.Length < (needReadByteSize + dataoffset)))
                {
                    data = new byte[needReadByteSize + dataoffset];
                }
                int readByteSize = this.ReadFileData(seekPos, needReadByteSize, data, dataoffset);
                return this.ByteToCount(readByteSize);
            }
            // Share positions are relative to m_FirstIndex. An index below it reads nothing and
            // leaves data unchanged.
            int shareIndex = dataIndex - this.m_FirstIndex;
            if (shareIndex < 0)
            {
                return 0;
            }
            int singleByteSize = this.SingleShareCountToByte((int) readCount);
            long totalByteSize = this.CountToByte(readCount);
            if ((data == null) || (data.Length < (singleByteSize + dataoffset)))
            {
                data = new byte[singleByteSize];
            }
            int dataPos = 0;
            int blockSize = 0x100000;
            // The 1 MiB block is converted to rows and back so each block holds whole rows. That
            // keeps every row's share offset inside the buffer in the copy loop.
            blockSize = (int) this.CountToByte(this.ByteToCount(blockSize));
            byte[] buffer = new byte[blockSize];
            // Example: a total of 2.5 blocks gives 2 full blocks plus a remainder, so blockCount
            // becomes 3 and the last read is the half block. A total of exactly 2 blocks leaves
            // remainder 0, so the last block is full size and the count stays 2.
            int blockCount = (int) (totalByteSize / blockSize);
            int lastBlockSize = (int) (totalByteSize % blockSize);
            if (lastBlockSize == 0)
            {
                lastBlockSize = blockSize;
            }
            else
            {
                blockCount++;
            }
            for (int block = 0; block < blockCount; block++)
            {
                int readSize = (block == (blockCount - 1)) ? lastBlockSize : blockSize;
                int readByteSize = this.ReadFileData(seekPos, readSize, buffer, 0);
                // The position advances by the bytes actually read, not the bytes requested.
                seekPos += readByteSize;
                int rowCount = this.ByteToCount(readByteSize);
                for (int row = 0; row < rowCount; row++)
                {
                    // The source offset is the row's start plus the share's offset within the row.
                    Buffer.BlockCopy(buffer, (int) this.CountToByte(row) + this.SingleShareCountToByte(shareIndex), data, dataPos + dataoffset, this.m_DataByteSize);
                    dataPos += this.m_DataByteSize;
                }
                // A short read means the file ended, so later blocks would read nothing.
                if (readByteSize != readSize)
                {
                    break;
                }
            }
            // Converts the packed bytes back to the number of values copied.
            return dataPos / this.m_DataByteSize;
        }

        /// <summary>
        /// Reads one range from instant block instantIndex, clamped to the block size. It returns
        /// single-entry lists, or empty lists and 0 when pos lies past the block.
        /// </summary>
        private int ReadInstantData(int dataIndex, int instantIndex, long pos, long readCount, out List<DATAPOS> dataPos, out List<byte[]> data)
        {
            DATAPOS stuDataPos = new DATAPOS();
            dataPos = new List<DATAPOS>();
            data = new List<byte[]>();
            int num = 0;
            int instantBlockSize = this.GetInstantBlockSize();
            if (pos >= instantBlockSize)
            {
                return 0;
            }
            // Example: with a block size of 1024, pos 1000 and readCount 50 shrink to 24.
            if ((pos + readCount) > instantBlockSize)
            {
                readCount = instantBlockSize - pos;
            }
            long offset = this.GetInstantDataOffset(instantIndex, pos) + this.m_FileHeadSize;
            byte[] buffer = null;
            num = this.ReadAndSplitData(dataIndex, offset, (int) readCount, ref buffer, 0);
            stuDataPos.nTotalDataPos = pos;
            stuDataPos.nPerDataCount = num;
            dataPos.Add(stuDataPos);
            data.Add(buffer);
            return num;
        }

        private int GetInstantBlockSize()
        {
            return this.m_InstantBlockSize;
        }

        /// <summary>
        /// Splits bytes that were already read, where count is their byte length. Whole-row results
        /// return a row count, and a single-share result holds that share's values packed together.
        /// </summary>
        private int SplitData(int dataIndex, int needReadByteSize, int count, byte[] listDataY, out byte[] data)
        {
            if ((dataIndex == -1) || (this.m_ShareCount == 1))
            {
                // When the whole buffer is valid it is handed back without a copy, so data and
                // listDataY are the same array.
                if (count == needReadByteSize)
                {
                    data = listDataY;
                }
                else
                {
                    data = new byte[count];
                    Buffer.BlockCopy(listDataY, 0, data, 0, count);
                }
                return this.ByteToCount(count);
            }
            int index = dataIndex - this.m_FirstIndex;
            if (index < 0)
            {
                data = new byte[0];
                return 0;
            }
            // From here count holds rows rather than bytes.
            count = this.ByteToCount(count);
            data = new byte[this.SingleShareCountToByte(count)];
            for (int i = 0; i < count; i++)
            {
                Buffer.BlockCopy(listDataY, (int) this.CountToByte(i) + this.SingleShareCountToByte(index), data, this.SingleShareCountToByte(i), this.m_DataByteSize);
            }
            return count;
        }

        /// <summary>
        /// Resizes the file to the header plus blockCount blocks, and returns blockCount rather
        /// than the byte size.
        /// </summary>
        public long SetFileSizeBaseBlockCount(int blockCount, int dataIndex = 0)
        {
            long num = this.SingleBlockCountToByte(blockCount, dataIndex);
            this.m_FileProxy.SetLength(num + this.m_FileHeadSize);
            return blockCount;
        }

        /// <summary>
        /// Writes one block at its slot after the header. It returns blockIndex + 1 on success, so
        /// block 0 yields 1 and 0 always means nothing was written.
        /// </summary>
        public long SaveBlockData(int blockIndex, byte[] buffer, int dataIndex = 0)
        {
            if (buffer == null)
            {
                return 0L;
            }
            if (!this.m_FileProxy.IsOpen())
            {
                return 0L;
            }
            // Only the first m_DataByteSize bytes are written, so any extra bytes in buffer are
            // ignored.
            if (buffer.Length < this.m_DataByteSize)
            {
                return 0L;
            }
            lock (this.m_lock)
            {
                try
                {
                    long num = this.SingleBlockCountToByte(blockIndex, dataIndex);
                    this.m_FileProxy.WriteData(num + this.m_FileHeadSize, buffer, 0, this.m_DataByteSize);
                }
                catch (Exception exception)
                {
                    WriteLog(exception.Message + exception.StackTrace, LogLevel.Error);
                    // A failed write is logged and returns 0, like the other failures.
                    return 0L;
                }
            }
            return (blockIndex + 1);
        }
    }
}
