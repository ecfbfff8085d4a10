/*
 * Keeps the most recent N doubles in a fixed array that is overwritten from the front once full,
 * and lets callers read them oldest-first by logical index. InitialParam sets N, and it must be
 * given a positive size before WriteData stores anything. Writes copy at m_PointPos and advance
 * it, splitting a block across the array end. The first write that crosses the end sets
 * m_IsSwitchSave, after which logical index 0 maps to array slot m_PointPos. ReadData copies
 * through that mapping, GetDataPointer and GetValidBuffer hand out the internal array with offsets
 * instead, and WriteData(int) advances the position without copying.
 */
using System;
using System.Diagnostics;

namespace Algorithm
{
    /// <summary>
    /// 循环缓存，数据写满后从头覆盖
    /// </summary>
    public class DoubleCycleBuffer
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DoubleCycleBuffer()
        {
            m_DataCount = 0;
            m_IsSwitchSave = false;
            m_PointPos = 0;
            // Allocates an empty array so m_Buffer is not null; with capacity zero the copying
            // WriteData returns false until InitialParam is given a positive size.
            InitialParam(0);
        }

        /// <summary>
        /// 写入数据非独占
        /// </summary>
        /// <param name="count"></param>
        /// <param name="lstBuffer"></param>
        /// <param name="sourceOffset"></param>
        /// <returns></returns>
        public bool WriteData(int count, double[] lstBuffer, int sourceOffset)
        {
            // Rejects writes before a positive capacity is set, and empty or negative counts; on
            // false the position and flag are unchanged.
            if (m_DataCount <= 0)
            {
                return false;
            }

            if (count <= 0)
            {
                return false;
            }

            //总数超出 分两段写 计算第一段写的量
            if (m_PointPos + count > m_DataCount)
            {
                // Any write that runs past the end means every slot now holds data, so reads use
                // the wrapped mapping from here on.
                m_IsSwitchSave = true;

                // A block at least as long as the buffer keeps only its last m_DataCount values,
                // placed from slot 0, and the position goes to the end so the next write wraps to
                // slot 0. Example: capacity 10, count 25, offset 0 copies source values 15..24.
                if (count >= m_DataCount)
                {
                    OnWriteData(0, m_DataCount, lstBuffer, sourceOffset + count - m_DataCount);
                    m_PointPos = m_DataCount;
                    return true;
                }

                //用剩余的空间装满
                int block = m_DataCount - m_PointPos;
                // Example: capacity 10, position 7, count 5 copies source values 0..2 into slots
                // 7..9, then values 3..4 into slots 0..1, leaving the position at 2. When the
                // position already sits at the end, block is 0 and this copy does nothing.
                OnWriteData(m_PointPos, block, lstBuffer, sourceOffset);

                int left = count - block;
                OnWriteData(0, left, lstBuffer, block + sourceOffset);
                m_PointPos = left;
                return true;
            }

            // A write that ends exactly at the array end stays on this path, so the position can
            // reach m_DataCount without setting the wrap flag.
            OnWriteData(m_PointPos, count, lstBuffer, sourceOffset);
            m_PointPos += count;

            return true;
        }

        /// <summary>
        /// 获取有效数据的位置
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dataOffset"></param>
        /// <returns></returns>
        public int GetValidBuffer(out double[] data, out int dataOffset)
        {
            // Returns the internal array itself, so changes made through it alter stored data.
            data = m_Buffer;
            dataOffset = m_PointPos;
            // A position at the end is reported as 0, the slot the next write will use.
            if (dataOffset >= m_DataCount)
            {
                dataOffset = 0;
            }
            // The result counts slots from the write position to the array end; after wrapping
            // these hold the oldest values, e.g. capacity 10 and position 3 give offset 3 and a
            // result of 7.
            return m_DataCount - dataOffset;
        }

        /// <summary>
        /// 读取数据一次
        /// </summary>
        /// <param name="readPos"></param>
        /// <param name="readCount"></param>
        /// <param name="bufferData"></param>
        /// <param name="bufferOffset"></param>
        /// <returns></returns>
        public long ReadData(int readPos, int readCount, double[] bufferData, int bufferOffset)
        {
            if (bufferData == null)
            {
                return 0;
            }

            // The destination must fit the full requested count even when the read is shortened
            // below.
            if (bufferData.Length < readCount + bufferOffset)
            {
                return 0;
            }

            // readPos is a logical index, and the count is shortened so the read stops at the last
            // slot of the logical order. Example: capacity 10, readPos 8, readCount 5 reads 2
            // values.
            if (readPos + readCount >= m_DataCount)
            {
                readCount = m_DataCount - readPos;
            }

            // Covers a zero request and a readPos at or past the capacity.
            if (readCount <= 0)
            {
                return 0;
            }

            long readSize = 0;
            // Before wrapping, the logical index equals the array index.
            if (!m_IsSwitchSave)
            {
                readSize = OnReadData(readPos, readCount, bufferData, bufferOffset);
            }
            else
            {
                // leaveCount is how many of the oldest values lie from the write position to the
                // array end.
                int leaveCount = m_DataCount - m_PointPos;
                if (readPos < leaveCount)
                {
                    // Example: capacity 10, position 3, readPos 5, readCount 4 gives firstSize 2,
                    // so slots 8..9 are copied, then slots 0..1 land at bufferOffset + 2, and 4 is
                    // returned.
                    int firstSize = leaveCount - readPos;
                    if (readCount <= firstSize)
                    {
                        readSize = OnReadData(m_PointPos + readPos, readCount, bufferData, bufferOffset);
                    }
                    else
                    {
                        //两段数据 第一段
                        OnReadData(m_PointPos + readPos, firstSize, bufferData, bufferOffset);
                        //第二段
                        int secondSize = readCount - firstSize;
                        readSize = OnReadData(0, secondSize, bufferData, firstSize + bufferOffset);
                        readSize += firstSize;
                    }
                }
                else
                {
                    // Logical indices past the older tail map to the newer values at the array
                    // start; with position 3, readPos 8 reads from slot 1.
                    readPos -= leaveCount;
                    readSize = OnReadData(readPos, readCount, bufferData, bufferOffset);
                }
            }

            // Only logs a mismatch between the shortened count and what was copied; the copied
            // count is still returned.
            if (readCount != readSize)
            {
                Trace.WriteLine("CycleBuffer ReadCount nReadCount " + readCount + " nCount " + readSize);
            }

            return readSize;
        }

        /// <summary>
        /// 重置
        /// </summary>
        /// <param name="isClearData">是否清除数据，</param>
        /// <returns></returns>
        public bool Reset(bool isClearData = true)
        {

            // Keeps the capacity and array; with isClearData false the old values remain and reads
            // can still return them, since reads are bounded by capacity rather than by how much
            // was written.
            m_IsSwitchSave = false;
            m_PointPos = 0;
            if (m_Buffer == null)
            {
                return true;
            }

            if (isClearData)
            {
                Array.Clear(m_Buffer, 0, m_Buffer.Length);

            }
            return true;
        }
        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <param name="needDataCount"></param>
        /// <returns></returns>
        public bool InitialParam(int needDataCount)
        {
            m_IsSwitchSave = false;
            // Negative sizes are treated as zero.
            if (needDataCount <= 0)
            {
                needDataCount = 0;
            }
            m_DataCount = needDataCount;

            m_PointPos = 0;

            // The array is reallocated only when the size changes; the same size keeps its old
            // contents, which Reset can zero.
            if (m_Buffer != null && m_Buffer.Length != m_DataCount)
            {
                m_Buffer = null;
            }

            if (m_Buffer == null)
            {
                m_Buffer = new double[m_DataCount];
            }

            return true;
        }
        /// <summary>
        /// 清空，也就是重置所有参数
        /// </summary>
        public void Clear()
        {
            m_IsSwitchSave = false;
            m_PointPos = 0;
            m_DataCount = 0;
            // Drops the capacity to zero and replaces the array with an empty one, so later
            // copying writes return false until InitialParam is called again.
            InitialParam(0);
        }
        /// <summary>
        /// 写数据停止的位置
        /// </summary>
        /// <param name="count"></param>
        public void WriteData(int count)
        {
            //通常是连续读写，调用该方法 循环缓存数据全写 所以设置一次标志
            if (m_PointPos + count > m_DataCount)
            {
                // Advances the position and wrap flag by the same rules as the copying overload,
                // but copies no values and skips its checks on capacity and count.
                m_IsSwitchSave = true;
            }
            //总数超出 分两段写 计算第一段写的量
            if (count >= m_DataCount)
            {
                m_PointPos = m_DataCount;
                return;
            }

            if (m_PointPos + count > m_DataCount)
            {
                // Example: capacity 10, position 7, count 5 gives position 2.
                m_PointPos = m_PointPos + count - m_DataCount;
                return;
            }
            m_PointPos += count;
        }

        /// <summary>
        /// 通过该方法可以读取原始数据点的时候，不产生临时的数据点
        /// 调用者需要通过一定的方法来保证不溢出
        /// </summary>
        /// <param name="readPos"></param>
        /// <param name="readCount"></param>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="firstCount"></param>
        /// <param name="secondCount"></param>
        public bool GetDataPointer(int readPos, int readCount, out double[] buffer, out int offset, out int firstCount, out int secondCount)
        {
            // Hands out the internal array for reading in place; the valid slots are offset to
            // offset + firstCount - 1 and, when secondCount is positive, 0 to secondCount - 1.
            buffer = m_Buffer;
            firstCount = 0;
            offset = 0;
            secondCount = 0;

            // Same shortening as ReadData: at most the values from readPos to the end of the
            // logical order.
            if (readPos + readCount >= m_DataCount)
            {
                readCount = m_DataCount - readPos;
            }
            if (readCount <= 0)
            {
                return false;
            }

            if (!m_IsSwitchSave)
            {
                offset = readPos;
                firstCount = readCount;
                return true;
            }

            int leaveCount = m_DataCount - m_PointPos;
            //读取位置在右侧的旧数据中
            if (readPos < leaveCount)
            {
                int firstLeft = leaveCount - readPos;
                // Example: capacity 10, position 3, readPos 5, readCount 4 yields offset 8,
                // firstCount 2, secondCount 2.
                offset = m_PointPos + readPos;
                if (readCount > firstLeft)
                {
                    firstCount = firstLeft;
                    secondCount = readCount - firstLeft;
                }
                else
                {
                    firstCount = readCount;
                }
            }
            else
            {
                // The range lies in the newer values at the array start, so one segment is enough.
                readPos -= leaveCount;
                offset = readPos;
                firstCount = readCount;
            }

            return true;
        }

        /// <summary>
        /// 写数据  正常写
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="dataCount"></param>
        /// <param name="lstData"></param>
        /// <param name="dataOffset"></param>
        private void OnWriteData(int pos, int dataCount, double[] lstData, int dataOffset)
        {
            // Zero-length segments from the split in WriteData are skipped here.
            if (m_Buffer == null || dataCount <= 0)
            {
                return;
            }

            // BlockCopy works in bytes, so indices and counts are scaled by sizeof(double), which
            // is 8.
            Buffer.BlockCopy(lstData, dataOffset * sizeof(double), m_Buffer, pos * sizeof(double), dataCount * sizeof(double));
        }
        /// <summary>
        /// 读数据也是正常读取
        /// </summary>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <param name="lstData"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private long OnReadData(int start, int count, double[] lstData, int offset)
        {
            if (m_Buffer == null)
            {
                return 0;
            }

            // Shortens a segment that would run past the array end; the return value is the number
            // of values actually copied.
            if (start + count > m_DataCount)
            {
                count = m_DataCount - start;
            }
            Buffer.BlockCopy(m_Buffer, start * sizeof(double), lstData, offset * sizeof(double), count * sizeof(double));
            return count;
        }

        /// <summary>
        /// Set once a write crosses the array end; from then on every slot holds data and the
        /// oldest value sits at m_PointPos. Reset, InitialParam and Clear turn it off.
        /// </summary>
        private bool m_IsSwitchSave;

        //数据条数
        private int m_PointPos;
        /// <summary>
        /// m_PointPos above is the next write slot, from 0 to m_DataCount inclusive; m_DataCount is
        /// the capacity, which InitialParam keeps equal to m_Buffer.Length.
        /// </summary>
        private int m_DataCount;

        /// <summary>
        /// Backing storage, allocated by InitialParam and handed out directly by GetValidBuffer and
        /// GetDataPointer.
        /// </summary>
        private double[] m_Buffer;


    }
}
