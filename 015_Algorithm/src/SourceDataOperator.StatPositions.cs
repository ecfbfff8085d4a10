/*
 * Keeps a file of fixed-size statistic records placed after a header of m_FileHeadSize bytes, each
 * an 8-byte tag followed by m_DataByteSize payload bytes. In continuous-sampling mode the tag is a
 * 64-bit position stored as high then low 32-bit words; otherwise it is a 32-bit instant index
 * followed by a 32-bit position. InsertStaticData keeps records ordered by position by
 * overwriting, shifting through WriteStaticData, or appending through SaveStaticData. The scanning
 * overloads find a boundary index by position or by the double at payload start. The list builders
 * collect the tags, sampling every multi-th record of large continuous files, and take m_lock
 * while reading.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;


using System.Drawing.Imaging;
using ObdeVio;
using System.Diagnostics;

namespace Algorithm
{
    public partial class SourceDataOperator
    {
        /// <summary>
        /// 完成数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool InsertStaticData(int instantIndex, Int64 pos, byte[] buffer, Int32 bytesCount)
        {
            if (buffer == null)
                return false;

            if (!m_FileProxy.IsOpen())
                return false;

            // Each slot holds exactly m_DataByteSize payload bytes, so any other count is rejected
            // rather than padded or cut.
            if (bytesCount != m_DataByteSize)
                return false;

            //判断统计数据是否存在
            var lstPos = new List<BLOCK_POS>();
            //查找该时间点有没有统计数据
            ReadStaticPos(lstPos);
            // Linear search for a record whose position equals pos exactly; if positions repeat,
            // the first one found is used.
            bool bNotFind = true;
            var find = new BLOCK_POS();
            for (int i = 0; i < lstPos.Count; i++)
            {
                if (lstPos[i].m_Pos == pos)
                {
                    find = lstPos[i];
                    bNotFind = false;
                    break;
                }
            }

            // Exact match: the slot is overwritten in place under m_lock, so the record count
            // stays the same and the slot takes the new instantIndex.
            if (!bNotFind)
            {
                lock (m_lock)
                {
                    WriteStaticData(find.m_RealIndex, instantIndex, pos, buffer, bytesCount);
                }
                return true;
            }

            // No exact match: the next loop looks for the first adjacent pair with lstPos[i] < pos
            // < lstPos[i + 1], which relies on lstPos being in ascending order.
            bool bInsert = false;
            int nPosFind = 0;
            //找到该时间点的下一个时间点
            for (int i = 0; i < lstPos.Count - 1; i++)
            {
                // Both comparisons are strict, so with fewer than two records, or with pos below
                // the first or above the last position, bInsert stays false.
                if (lstPos[i].m_Pos < pos && lstPos[i + 1].m_Pos > pos)
                {
                    nPosFind = i + 1;
                    find = lstPos[i + 1];
                    bInsert = true;
                    break;
                }
            }

            // Shift trace with positions 10, 20, 30 and pos 15: nPosFind is 1, slot 1 gets 15 and
            // 20 becomes pending, slot 2 gets 20 and 30 becomes pending, and 30 is appended,
            // leaving 10, 15, 20, 30.
            if (bInsert)
            {
                // Holds the old record read from the current slot, tag plus payload, before that
                // slot is overwritten.
                byte[] tempData = null;
                //插入时间,并写统计数据,更新nindex以后的时间
                for (int j = nPosFind; j < lstPos.Count; j++)
                {
                    // The read and the write both use the current slot, so the value read is the
                    // one being displaced by the write that follows.
                    find = lstPos[j];
                    ReadStaticData(find.m_InstantIndex, find.m_RealIndex, 1, out tempData);
                    WriteStaticData(find.m_RealIndex, instantIndex, pos, buffer, bytesCount);
                    // The displaced payload, read after its 8-byte tag, and its position become the
                    // pending record for the next slot.
                    buffer = new byte[bytesCount];
                    Buffer.BlockCopy(tempData, 8, buffer, 0, bytesCount);
                    instantIndex = find.m_InstantIndex;
                    pos = find.m_Pos;
                }

                //末尾增加时间，写统计数据
                SaveStaticData(instantIndex, pos, buffer, 0, bytesCount);
                return true;
            }

            //末尾增加时间，写统计数据
            SaveStaticData(instantIndex, pos, buffer, 0, bytesCount);
            // Reached when pos is below the first position, above the last, or fewer than two
            // records exist; the record is appended at the file end without reordering.
            return true;
        }
        /// <summary>
        /// 更新统计数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void WriteStaticData(long nOffset, int instantIndex, Int64 pos, byte[] buffer, Int32 bytesCount)
        {
            // The tag layout is chosen at every write from m_DataCollect, and every reader in this
            // class decodes with the same flag, so the mode must not change while the file is in
            // use.
            bool isConSampling = this.m_DataCollect.IsContinueSample();
            long offset;
            if (isConSampling == true)
            {
                // Splits the 64-bit position into two 32-bit words; readers rebuild it as (high <<
                // 32) | low.
                UInt32 high = (UInt32)(pos >> 32);
                UInt32 low = (UInt32)(pos & 0xFFFFFFFF);

                byte[] highValue = BitConverter.GetBytes(high);
                byte[] lowVale = BitConverter.GetBytes(low);

                // Record index to byte offset, e.g. m_DataByteSize 100, header 64 and nOffset 3
                // give 3 * 108 + 64 = 388.
                offset = nOffset * (m_DataByteSize + 8) + m_FileHeadSize;

                // High word first, then low word; each word uses BitConverter's platform byte
                // order, matching the BitConverter reads.
                this.m_FileProxy.WriteData(offset, highValue, 0, 4);
                offset += 4;
                this.m_FileProxy.WriteData(offset, lowVale, 0, 4);
                offset += 4;
            }
            else
            {
                // Same slot arithmetic as the continuous branch; only the tag contents differ.
                offset = nOffset * (m_DataByteSize + 8) + m_FileHeadSize;

                //存储采样序号
                byte[] instantValue = BitConverter.GetBytes(instantIndex);
                this.m_FileProxy.WriteData(offset, instantValue, 0, 4);
                offset += 4;

                //存储压缩位置
                byte[] posValue = BitConverter.GetBytes((UInt32)pos);
                // The cast keeps only the low 32 bits of pos, so in this mode positions above
                // UInt32.MaxValue are not stored intact.
                this.m_FileProxy.WriteData(offset, posValue, 0, 4);
                offset += 4;
            }
            // The payload always starts 8 bytes into the slot, after either tag layout.
            this.m_FileProxy.WriteData(offset, buffer, 0, bytesCount);
        }
        /// <summary>
        /// 获得包内数据统计总数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Int64 ReadStatTotalDataCount()
        {
            // A closed file or a missing m_DataCollect yields 0, the same value as a failed read.
            if (m_FileProxy.IsOpen() == false)
                return 0;

            if (null == m_DataCollect)
                return 0;

            // Reading under m_lock keeps the file size and the last-record read consistent with a
            // concurrent InsertStaticData overwrite.
            lock (m_lock)
            {
                try
                {
                    Byte[] tempBuffer = null;
                    Int64 nPos = m_FileHeadSize;

                    Int64 nTotal = -1;
                    Int32 nRead = -1;
                    UInt32 dw1 = 0;
                    UInt32 dw2 = 0;
                    BLOCK_POS temp = new BLOCK_POS();
                    Int32 nInsDataByteSize = m_DataByteSize + 8;
                    tempBuffer = new byte[nInsDataByteSize];
                    m_FileProxy.GetFileSize(out nTotal);
                    //获得记录总数
                    nTotal = (nTotal - nPos) / nInsDataByteSize;
                    // The record count is file size minus header over the record size, e.g. (388 -
                    // 64) / 108 = 3; an empty file is clamped to 1 so the read below targets the
                    // header end and comes back short.
                    if (nTotal < 1)
                        nTotal = 1;

                    //读取最后一条记录
                    nRead = m_FileProxy.ReadData(nPos + (nTotal - 1) * nInsDataByteSize, tempBuffer, 0, nInsDataByteSize);
                    // A short read, as on an empty file, returns 0.
                    if (nRead != nInsDataByteSize)
                        return 0;

                    temp = new BLOCK_POS();
                    if (m_DataCollect.IsContinueSample() == true)
                    {
                        temp.m_InstantIndex = 0;

                        dw1 = BitConverter.ToUInt32(tempBuffer, 0);
                        dw2 = BitConverter.ToUInt32(tempBuffer, 4);
                        // Rebuilds the 64-bit position from the high and low words written by
                        // WriteStaticData.
                        temp.m_Pos = (Int64)dw1 << 32 | dw2;
                    }
                    else
                    {
                        temp.m_InstantIndex = BitConverter.ToInt32(tempBuffer, 0);
                        temp.m_Pos = BitConverter.ToUInt32(tempBuffer, 4);
                    }

                    // The result is the position of the last record, e.g. for 3 records the tag
                    // read at 64 + 2 * 108 = 280, not a record count.
                    return temp.m_Pos;
                }
                catch (Exception ex)
                {
                    // Any exception is logged and the method falls through to return 0.
                    Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                }
            }
            return 0;
        }
        /// <summary>
        /// 获取当前块数据中，第一块数据时间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long ReadStaticPos(long findIndex, Int64 pos, bool bStart)
        {
            // Without an open file or m_DataCollect the start index comes back unchanged.
            if (!m_FileProxy.IsOpen())
                return findIndex;

            if (m_DataCollect == null)
                return findIndex;

            // The scan starts at record findIndex, at m_FileHeadSize + findIndex * record size,
            // and reads records one at a time without taking m_lock.
            Int64 nPos = m_FileHeadSize;
            Int32 nInsDataByteSize = m_DataByteSize + 8;
            Byte[] tempBuffer = new byte[nInsDataByteSize];

            BLOCK_POS temp = new BLOCK_POS();
            temp.m_Pos = 0;
            temp.m_InstantIndex = 0;
            nPos += findIndex * nInsDataByteSize;

            while (true)
            {
                // The loop ends at the first short read, so running past the last record returns
                // the record count.
                Int32 nRead = m_FileProxy.ReadData(nPos, tempBuffer, 0, nInsDataByteSize);
                nPos += nInsDataByteSize;
                if (nRead != nInsDataByteSize)
                    break;

                temp = new BLOCK_POS();
                if (m_DataCollect.IsContinueSample() == false)
                {
                    temp.m_InstantIndex = BitConverter.ToInt32(tempBuffer, 0);
                    temp.m_Pos = BitConverter.ToUInt32(tempBuffer, 4);
                }
                else
                {
                    temp.m_InstantIndex = 0;
                    UInt32 dw1 = BitConverter.ToUInt32(tempBuffer, 0);
                    UInt32 dw2 = BitConverter.ToUInt32(tempBuffer, 4);
                    temp.m_Pos = (Int64)dw1 << 32 | dw2;
                }

                // With positions 10, 20, 20, 30 and pos 20 from index 0, bStart gives 1 (first
                // position >= pos) and otherwise 3 (first position > pos, past all duplicates).
                if (bStart)
                {
                    if (temp.m_Pos >= pos)
                        break;
                }
                else
                {
                    //这个地方的防止重复插入不能屏蔽，因为在插入时间重复时要将之前的时间段覆盖
                    if (temp.m_Pos > pos)
                        break;
                }

                findIndex++;
            }
            // Returns the index of the record that stopped the scan, or the record count if none
            // did.
            return findIndex;
        }

        //取时间对应的数据块的标记
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long ReadStaticPos(long findIndex, double time, bool bStart)
        {
            if (!m_FileProxy.IsOpen())
                return findIndex;

            if (m_DataCollect == null)
                return findIndex;

            // Same scan as the position overload, but it compares a time stored as a double in the
            // first 8 payload bytes.
            Int64 nPos = m_FileHeadSize;
            Int32 nInsDataByteSize = m_DataByteSize + 8;
            Byte[] tempBuffer = new byte[nInsDataByteSize];

            // m_Pos and m_InstantIndex are decoded but only m_Time decides where the scan stops.
            BLOCK_POS_EX temp = new BLOCK_POS_EX();
            temp.m_Pos = 0;
            temp.m_InstantIndex = 0;
            nPos += findIndex * nInsDataByteSize;

            while (true)
            {
                Int32 nRead = m_FileProxy.ReadData(nPos, tempBuffer, 0, nInsDataByteSize);
                nPos += nInsDataByteSize;
                if (nRead != nInsDataByteSize)
                    break;

                temp = new BLOCK_POS_EX();
                if (m_DataCollect.IsContinueSample() == true)
                {
                    temp.m_InstantIndex = 0;
                    UInt32 dw1 = BitConverter.ToUInt32(tempBuffer, 0);
                    UInt32 dw2 = BitConverter.ToUInt32(tempBuffer, 4);
                    temp.m_Pos = (Int64)dw1 << 32 | dw2;
                    temp.m_Time = BitConverter.ToDouble(tempBuffer, 8);
                }
                else
                {
                    temp.m_InstantIndex = BitConverter.ToInt32(tempBuffer, 0);
                    temp.m_Pos = BitConverter.ToUInt32(tempBuffer, 4);
                    temp.m_Time = BitConverter.ToDouble(tempBuffer, 8);
                }

                // bStart stops at the first time >= time and otherwise at the first time > time,
                // so equal times are included in the range before the returned index.
                if (bStart)
                {
                    if (temp.m_Time >= time)
                        break;
                }
                else
                {
                    //防止重复插入
                    if (temp.m_Time > time)
                        break;
                }

                findIndex++;
            }
            return findIndex;
        }
        //取位置对应的数据块的标记
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReadStaticPos(List<BLOCK_POS> lstPos, out bool bLargeData, out int multi)
        {
            // The outputs are reset before any check, so callers see an empty list, bLargeData
            // false and multi 1 on early failure.
            lstPos.Clear();
            bLargeData = false;
            multi = 1;
            if (m_FileProxy.IsOpen() == false || m_DataCollect == null)
                return false;

            // Monitor.Enter with the Exit in finally holds m_lock for the whole read, as a lock
            // statement would.
            System.Threading.Monitor.Enter(this.m_lock);
            try
            {

                Int32 nInsDataByteSize = m_DataByteSize + 8;
                Byte[] tempBuffer = new byte[nInsDataByteSize];
                BLOCK_POS temp = new BLOCK_POS();
                temp.m_Pos = 0;
                temp.m_InstantIndex = 0;

                Int64 nPos = m_FileHeadSize;

                Int64 nInsDataSize = -1;
                m_FileProxy.GetFileSize(out nInsDataSize);
                Int64 nTotal = -1;
                //获得记录总数
                nTotal = (nInsDataSize - nPos) / nInsDataByteSize;

                //分析时,包采用多倍保存,每次增加524288个点,
                //超大采样包以524288个点为基础倍数保存 
                Int32 nDefaultDataCount = 524288;
                // multi is the record count over 524288 in whole numbers, e.g. 1,500,000 records
                // give 2, while anything below 1,048,576 records gives 1.
                multi = (int)(nTotal / nDefaultDataCount);
                if (multi <= 1)
                    multi = 1;

                if (multi == 1)
                    bLargeData = false;
                else
                    bLargeData = true;

                //防止统计数据超界
                if (m_DataCollect.IsContinueSample() == false)
                {
                    // Only continuous-sampling files are sampled; other files are always read
                    // record by record with multi reset to 1.
                    if (multi != 1)//统计数据超界,只提示用户先分析非统计数据
                    {
                        bLargeData = false;
                        multi = 1;
                    }
                }

                int index = 0;
                bool bStart = true;//记录起始时间
                UInt32 dw1 = 0;
                UInt32 dw2 = 0;
                //读取所有时间的时间位置和对应的位置
                long tempPos = -1;
                while (true)
                {
                    int nRead = m_FileProxy.ReadData(nPos, tempBuffer, 0, nInsDataByteSize);
                    // The offset advances by multi records per pass, so with multi 2 records 0, 2,
                    // 4 and so on are read.
                    nPos += nInsDataByteSize * multi;
                    if (nRead != nInsDataByteSize)
                        break;

                    temp = new BLOCK_POS();
                    if (m_DataCollect.IsContinueSample() == true)
                    {
                        temp.m_InstantIndex = 0;
                        dw1 = BitConverter.ToUInt32(tempBuffer, 0);
                        dw2 = BitConverter.ToUInt32(tempBuffer, 4);
                        temp.m_Pos = (long)dw1 << 32 | dw2;
                    }
                    else
                    {
                        temp.m_InstantIndex = BitConverter.ToInt32(tempBuffer, 0);
                        temp.m_Pos = BitConverter.ToUInt32(tempBuffer, 4);
                    }

                    // In continuous mode a position lower than the previous one empties the list,
                    // so only the run after the last decrease stays, e.g. 5, 9, 3, 7 leaves 3 and
                    // 7.
                    if (m_DataCollect.IsContinueSample() == true)
                    {
                        //防止统计数据超界
                        if (bStart)
                        {
                            tempPos = temp.m_Pos;
                            bStart=false;
                        }
                        else
                        {
                            //如果不是按时间顺序的减少包的方法可能会发生错误
                            if (tempPos > temp.m_Pos)
                            {
                                lstPos.Clear();
                            }
                        }
                    }
                    tempPos = temp.m_Pos;
                    // m_RealIndex is the true record index in the file (sample number times
                    // multi), which InsertStaticData uses as the slot to overwrite.
                    temp.m_RealIndex = index * multi;
                    index++;
                    lstPos.Add(temp);
                }

                // Sampling can skip the final record, so for large files the last record is read
                // directly and tagged with its real index nTotal - 1.
                if (bLargeData == true)
                {
                    nTotal = (nInsDataSize - m_FileHeadSize) / nInsDataByteSize;
                    if (nTotal <= 1)
                        nTotal = 1;
                    int nRead = m_FileProxy.ReadData(m_FileHeadSize + (nTotal - 1) * nInsDataByteSize, tempBuffer, 0, nInsDataByteSize);
                    if (nRead == nInsDataByteSize)
                    {
                        temp = new BLOCK_POS();
                        if (m_DataCollect.IsContinueSample() == true)
                        {
                            temp.m_InstantIndex = 0;
                            dw1 = BitConverter.ToUInt32(tempBuffer, 0);
                            dw2 = BitConverter.ToUInt32(tempBuffer, 4);
                            temp.m_Pos = (long)dw1 << 32 | dw2;
                        }
                        else
                        {
                            temp.m_InstantIndex = BitConverter.ToInt32(tempBuffer, 0);
                            temp.m_Pos = BitConverter.ToUInt32(tempBuffer, 4);
                        }
                        temp.m_RealIndex = nTotal - 1;
                    }
                    if (lstPos.Count == 0)
                    {
                        lstPos.Add(temp);
                    }
                    else
                    {
                        // The last record is added only if its position differs from the last
                        // sampled one, so a tail already sampled is not listed twice.
                        if (lstPos[lstPos.Count - 1].m_Pos != temp.m_Pos)
                        {
                            lstPos.Add(temp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any exception the partial list is discarded and logged, and false is returned
                // after the finally releases m_lock.
                lstPos.Clear();
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                return false;
            }
            finally
            {
                System.Threading.Monitor.Exit(this.m_lock);
            }

            // An empty list returns false even when no exception occurred.
            if (lstPos.Count == 0)
                return false;

            return true;
        }
        //取位置对应的数据块的标记//扩展
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReadStaticPosEx(List<BLOCK_POS_EX> lstPos, out bool bLargeData, out int multi)
        {
            // Same as the BLOCK_POS list builder, but each entry also carries the double time from
            // the first 8 payload bytes.
            lstPos.Clear();
            bLargeData = false;
            multi = 1;

            if (m_FileProxy.IsOpen() == false || m_DataCollect == null)
                return false;

            System.Threading.Monitor.Enter(this.m_lock);
            try
            {

                Int32 nInsDataByteSize = m_DataByteSize + 8;
                Byte[] tempBuffer = new byte[nInsDataByteSize];
                BLOCK_POS_EX temp = new BLOCK_POS_EX();
                temp.m_Pos = 0;
                temp.m_InstantIndex = 0;

                Int64 nPos = m_FileHeadSize;

                Int64 nInsDataSize = -1;
                m_FileProxy.GetFileSize(out nInsDataSize);
                Int64 nTotal = -1;
                //获得记录总数
                nTotal = (nInsDataSize - nPos) / nInsDataByteSize;

                //分析时,包采用多倍保存,每次增加524288个点,
                //超大采样包以524288个点为基础倍数保存 
                Int32 nDefaultDataCount = 524288;
                // Same stride rule as above: record count over 524288, at least 1, e.g. 2,100,000
                // records give a stride of 4.
                multi = (int)(nTotal / nDefaultDataCount);
                if (multi <= 1)
                    multi = 1;

                if (multi == 1)
                    bLargeData = false;
                else
                    bLargeData = true;

                //防止统计数据超界
                if (m_DataCollect.IsContinueSample() == false)
                {
                    // Non-continuous files are never sampled, and multi returns as 1.
                    if (multi != 1)//统计数据超界,只提示用户先分析非统计数据
                    {
                        bLargeData = false;
                        multi = 1;
                    }
                }

                int index = 0;
                bool bStart = true;//记录起始时间
                UInt32 dw1 = 0;
                UInt32 dw2 = 0;
                //读取所有时间的时间位置和对应的位置
                long tempPos = -1;
                while (true)
                {
                    int nRead = m_FileProxy.ReadData(nPos, tempBuffer, 0, nInsDataByteSize);
                    nPos += nInsDataByteSize * multi;
                    if (nRead != nInsDataByteSize)
                        break;

                    temp = new BLOCK_POS_EX();
                    if (m_DataCollect.IsContinueSample() == true)
                    {
                        temp.m_InstantIndex = 0;
                        dw1 = BitConverter.ToUInt32(tempBuffer, 0);
                        dw2 = BitConverter.ToUInt32(tempBuffer, 4);
                        temp.m_Pos = (long)dw1 << 32 | dw2;
                        // The time is read from the same slot as the tag, so m_DataByteSize below
                        // 8 makes this read throw and the method return false.
                        temp.m_Time = BitConverter.ToDouble(tempBuffer, 8);
                    }
                    else
                    {
                        temp.m_InstantIndex = BitConverter.ToInt32(tempBuffer, 0);
                        temp.m_Pos = BitConverter.ToUInt32(tempBuffer, 4);
                        temp.m_Time = BitConverter.ToDouble(tempBuffer, 8);
                    }

                    // The reset on a falling position compares positions, not times, just as in
                    // the BLOCK_POS version.
                    if (m_DataCollect.IsContinueSample() == true)
                    {
                        //防止统计数据超界
                        if (bStart)
                        {
                            tempPos = temp.m_Pos;
                            bStart = false;
                        }
                        else
                        {
                            //如果不是按时间顺序的减少包的方法可能会发生错误
                            if (tempPos > temp.m_Pos)
                            {
                                lstPos.Clear();
                            }
                        }
                    }
                    tempPos = temp.m_Pos;
                    // m_RealIndex is the real record index, so callers can address the slot even
                    // though only every multi-th record is listed.
                    temp.m_RealIndex = index * multi;
                    index++;
                    lstPos.Add(temp);
                }

                // The last record is added for large files so the list still reaches the end of
                // the data.
                if (bLargeData == true)
                {
                    nTotal = (nInsDataSize - m_FileHeadSize) / nInsDataByteSize;
                    if (nTotal <= 1)
                        nTotal = 1;
                    int nRead = m_FileProxy.ReadData(m_FileHeadSize + (nTotal - 1) * nInsDataByteSize, tempBuffer, 0, nInsDataByteSize);
                    if (nRead == nInsDataByteSize)
                    {
                        temp = new BLOCK_POS_EX();
                        if (m_DataCollect.IsContinueSample() == true)
                        {
                            temp.m_InstantIndex = 0;
                            dw1 = BitConverter.ToUInt32(tempBuffer, 0);
                            dw2 = BitConverter.ToUInt32(tempBuffer, 4);
                            temp.m_Pos = (long)dw1 << 32 | dw2;
                            temp.m_Time = BitConverter.ToDouble(tempBuffer, 8);
                        }
                        else
                        {
                            temp.m_InstantIndex = BitConverter.ToInt32(tempBuffer, 0);
                            temp.m_Pos = BitConverter.ToUInt32(tempBuffer, 4);
                            temp.m_Time = BitConverter.ToDouble(tempBuffer, 8);
                        }
                        temp.m_RealIndex = nTotal - 1;
                    }
                    if (lstPos.Count == 0)
                    {
                        lstPos.Add(temp);
                    }
                    else
                    {
                        // Duplicates are judged by position only; a last record with the same
                        // position but a different time is not added.
                        if (lstPos[lstPos.Count - 1].m_Pos != temp.m_Pos)
                        {
                            lstPos.Add(temp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                lstPos.Clear();
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                return false;
            }
            finally
            {
                System.Threading.Monitor.Exit(this.m_lock);
            }

            // Returns false for an empty list, including the case where no full record could be
            // read.
            if (lstPos.Count == 0)
                return false;

            return true;
        }
    }
}
