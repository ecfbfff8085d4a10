/*
 * Moves fixed-size blocks and runs of items between caller arrays and an open file reached through
 * m_FileProxy, with the file position computed from a block index and a data index plus a header
 * size. Save methods turn float or fcomplex arrays into bytes in the shared scratch buffer
 * m_TmpData and write exactly m_DataByteSize bytes. Read methods all go through the byte-array
 * ReadBlockData, which fetches one whole block. The typed and ranged overloads then reinterpret or
 * slice that block. All file access and every use of m_TmpData happen while m_lock is held, so
 * concurrent callers do not interleave writes or overwrite the scratch buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using static ObdeVio.Utility;

/**
* IFile保存数据的过程
* 一个源文件或目标文件，下面有若干数据
* 每个数据存储上的大小定义为块，块内包含若干数据索引，如块大小10，数据10，40，100，等都属于第一个【块】，块的编号为0
* 块的大小了应该大于等于1，1就仅仅存储了一个数据
* */
namespace Algorithm
{
    public partial class SourceDataOperator
    {
        /// <summary>
        /// Writes one block of floats at the position of (blockIndex, dataIndex), past
        /// m_FileHeadSize. It returns 0 when there is no buffer, the file is not open, the input is
        /// too short or the write throws. On success it returns blockIndex + 1, the index of the
        /// following block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Int64 SaveBlockData(int blockIndex, float[] buffer, int count, int dataIndex = 0)
        {
            bool isLockTaken = false;
            object sync_object = null;
            if (buffer == null)
                return 0;
            if (m_FileProxy.IsOpen() == false)
                return 0;
            // Both the array and count must hold at least one full block, measured as 4 bytes per
            // float. For example, with m_DataByteSize = 4096, at least 1024 floats are needed.
            if (buffer.Length * 4 < m_DataByteSize)
            {
                return 0;
            }

            if (count * 4 < m_DataByteSize)
                return 0;

            try
            {
                System.Threading.Monitor.Enter(sync_object = m_lock, ref isLockTaken);
                // m_TmpData is shared by every save method and is only grown, never shrunk, so it
                // is safe to reuse only under m_lock.
                if (m_TmpData == null || m_TmpData.Length < count * 4)
                {
                    m_TmpData = new byte[count * 4];
                }

                try
                {
                    Int64 offset = SingleBlockCountToByte(blockIndex, dataIndex);
                    // Only m_DataByteSize bytes are copied and written; any floats beyond one
                    // block in buffer or count are ignored.
                    Buffer.BlockCopy(buffer, 0, m_TmpData, 0, m_DataByteSize);
                    //然后保存源数据
                    m_FileProxy.WriteData(offset + m_FileHeadSize, m_TmpData, 0,
                        m_DataByteSize);
                }
                catch (Exception ex)
                {
                    WriteLog(ex.Message + ex.StackTrace, LogLevel.Error);
                    return 0;
                }

            }
            finally
            {
                if (isLockTaken)
                    System.Threading.Monitor.Exit(sync_object);
            }
            return blockIndex + 1;
        }

        /// <summary>
        /// Same contract as the float overload, but each fcomplex counts as 8 bytes: two 4-byte
        /// floats.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Int64 SaveBlockData(int blockIndex, fcomplex[] buffer, int count, int dataIndex = 0)
        {
            bool isLockTaken = false;
            object sync_object = null;
            if (buffer == null)
                return 0;
            if (m_FileProxy.IsOpen() == false)
                return 0;
            if (buffer.Length * 4 * 2 < m_DataByteSize)
            {
                return 0;
            }

            if (count * 4 * 2 < m_DataByteSize)
                return 0;

            try
            {
                System.Threading.Monitor.Enter(sync_object = m_lock, ref isLockTaken);

                try
                {
                    Int64 offset = SingleBlockCountToByte(blockIndex, dataIndex);
                    // ConvertComplexToByte may replace m_TmpData with a larger array through the
                    // ref parameter; the write then takes the first m_DataByteSize bytes of it.
                    ConvertComplexToByte(buffer, count, ref m_TmpData);
                    //然后保存源数据
                    m_FileProxy.WriteData(offset + m_FileHeadSize, m_TmpData, 0, m_DataByteSize);
                }
                catch (Exception ex)
                {
                    WriteLog(ex.Message + ex.StackTrace, LogLevel.Error);
                    return 0;
                }
            }
            finally
            {
                if (isLockTaken)
                    System.Threading.Monitor.Exit(sync_object);
            }
            return blockIndex + 1;
        }

        /// <summary>
        /// Serialises count elements into byteData at 8 bytes each, marshalling every element
        /// through one unmanaged 8-byte buffer. byteData is grown before the null and zero checks,
        /// so it can be reallocated even when the method returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ConvertComplexToByte(fcomplex[] aSpec, int count, ref byte[] byteData)
        {
            if (byteData == null || byteData.Length < count * 4 * 2)
            {
                byteData = new byte[count * 4 * 2];
            }
            if (aSpec == null)
                return false;
            if (count == 0)
                return false;

            int oneSize = 2 * 4;
            IntPtr buffer = Marshal.AllocHGlobal(oneSize);
            int i = 0;
            while (i < count)
            {
                // fDeleteOld is false because the same buffer is reused for every element and
                // holds no owned references to release.
                Marshal.StructureToPtr(aSpec[i], buffer, false);
                Marshal.Copy(buffer, byteData, i * oneSize, oneSize);
                i++;
            }
            // Freed only after the loop completes; an exception inside the loop skips this call.
            Marshal.FreeHGlobal(buffer);
            return true;
        }

        /// <summary>
        /// 读取指定块号的数据
        /// </summary>
        /// <param name="blockIndex"></param>
        /// <param name="data"></param>
        /// <param name="dataIndex">数据索引</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadBlockData(int blockIndex, out byte[] data, int dataIndex = 0)
        {
            if (m_FileProxy.IsOpen() == false)
            {
                data = new byte[0];
                return 0;
            }

            // The offset is computed before the lock is taken, because it depends only on the
            // arguments and fields, not on file state.
            Int64 offset = SingleBlockCountToByte(blockIndex, dataIndex) + m_FileHeadSize;
            bool isLockTaken = false;
            object sync_object = null;

            try
            {
                System.Threading.Monitor.Enter(sync_object = m_lock, ref isLockTaken);
                data = new byte[m_DataByteSize];
                var size = m_FileProxy.ReadData(offset, data, 0, m_DataByteSize);
                // Integer division turns the value returned by ReadData into a count of whole
                // blocks. A result of m_DataByteSize gives 1, while any smaller result gives 0,
                // which callers treat as failure even though data was allocated at full size.
                size /= m_DataByteSize;
                return size;
            }
            catch (Exception ex)
            {
                WriteLog(ex.Message + ex.StackTrace, LogLevel.Error);
                data = new byte[0];
                return 0;
            }
            finally
            {
                if (isLockTaken)
                    System.Threading.Monitor.Exit(sync_object);
            }
        }

        /// <summary>
        /// 读取指定位置开始的数据段
        /// </summary>
        /// <param name="startPos">数据起始位置，单位：指定类型数据的个数</param>
        /// <param name="count">读取数据个数，单位：指定类型数据的个数</param>
        /// <param name="data"></param>
        /// <param name="oneDataBytes">单个数据的字节数</param>
        /// <param name="dataIndex">数据索引</param>
        /// <returns>实际读取的数据个数</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadBlockData(int blockIndex, int oneDataBytes, int startPos, int count, out byte[] data, int dataIndex = 0)
        {
            if (oneDataBytes <= 0)
            {
                data = new byte[0];
                return 0;
            }

            if (startPos < 0)
            {
                data = new byte[0];
                return 0;
            }

            if (count <= 0)
            {
                data = new byte[0];
                return 0;
            }

            byte[] tmpData = null;
            var size = ReadBlockData(blockIndex, out tmpData, dataIndex);
            if (size == 0)
            {
                data = new byte[0];
                return 0;
            }

            // sz is how many whole items fit in the block. For example, a 4096-byte block with
            // 8-byte items gives 512.
            var sz = tmpData.Length / oneDataBytes;

            // startPos wraps around the block length and count is clipped at the block end. With
            // sz = 100, startPos = 250 and count = 80, the copy starts at item 50 and returns 50
            // items.
            startPos %= sz;
            if (startPos + count > sz)
                count = sz - startPos;
            if (count <= 0)
            {
                data = new byte[0];
                return 0;
            }
            data = new byte[count * oneDataBytes];
            Buffer.BlockCopy(tmpData, startPos * oneDataBytes, data, 0, count * oneDataBytes);

            return count;
        }

        /// <summary>
        /// Reinterprets the whole block as floats, 4 bytes each, and returns the block count from
        /// the byte read, not the float count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadBlockData(int blockIndex, out float[] data, int dataIndex = 0)
        {
            byte[] dataTpm;
            var size = ReadBlockData(blockIndex, out dataTpm, dataIndex);
            if (size == 0)
            {
                data = new float[0];
                return 0;
            }
            var sz = dataTpm.Length / 4;
            data = new float[sz];
            Buffer.BlockCopy(dataTpm, 0, data, 0, sz * 4);
            return size;
        }

        /// <summary>
        /// Items are oneDataMultipleFlt floats wide, so a value of 2 treats each item as a pair.
        /// When data is already large enough it is reused and only its first count *
        /// oneDataMultipleFlt floats are overwritten.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadBlockData(int blockIndex, int startPos, int count, ref float[] data, int oneDataMultipleFlt = 1, int dataIndex = 0)
        {
            int oneDataBytes = oneDataMultipleFlt * 4;
            if (startPos < 0 || count <= 0 || oneDataMultipleFlt <= 0)
            {
                // Invalid arguments replace data with an empty array. The later failure paths keep
                // the caller's existing array unless it is null.
                data = new float[0];
                return 0;
            }

            byte[] fileData;
            var size = ReadBlockData(blockIndex, out fileData, dataIndex);
            if (size == 0)
            {
                if (data == null) data = new float[0];
                return 0;
            }
            var sz = fileData.Length / oneDataBytes;

            // Wraps and clips as in the byte overload. With sz = 10, startPos = 13 and count = 9,
            // the copy starts at item 3 and copies 7 items.
            startPos %= sz;
            if (startPos + count > sz)
                count = sz - startPos;
            if (count <= 0)
            {
                if (data == null) data = new float[0];
                return 0;
            }
            if (data == null || data.Length < count * oneDataMultipleFlt)
                data = new float[count * oneDataMultipleFlt];
            Buffer.BlockCopy(fileData, startPos * oneDataMultipleFlt * 4, data, 0, count * oneDataMultipleFlt * 4);

            return count;
        }

        /// <summary>
        /// Splits the block's floats into consecutive (re, im) pairs, so a block of 2n floats
        /// yields n elements.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadBlockData(int blockIndex, out fcomplex[] data, int dataIndex = 0)
        {
            float[] dataTpm;
            var size = ReadBlockData(blockIndex, out dataTpm, dataIndex);
            if (size == 0)
            {
                data = new fcomplex[0];
                return 0;
            }
            var sz = dataTpm.Length / 2;
            data = new fcomplex[sz];
            int i = 0;
            while (i < sz)
            {
                data[i].re = dataTpm[i * 2];
                data[i].im = dataTpm[i * 2 + 1];
                i++;
            }
            return size;
        }

        /// <summary>
        /// Ranged read of fcomplex elements, 8 bytes each, with the same wrap and clip rules as the
        /// other ranged overloads. data is reused when it holds at least count elements.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadBlockData(int blockIndex, int startPos, int count, ref fcomplex[] data, int dataIndex = 0)
        {
            if (startPos < 0 || count <= 0)
            {
                if (data == null) data = new fcomplex[0];
                return 0;
            }

            byte[] fileData;
            var size = ReadBlockData(blockIndex, out fileData, dataIndex);
            if (size == 0)
            {
                if (data == null) data = new fcomplex[0];
                return 0;
            }
            var sz = fileData.Length / 4 / 2;

            startPos %= sz;
            if (startPos + count > sz)
                count = sz - startPos;
            if (count <= 0)
            {
                if (data == null) data = new fcomplex[0];
                return 0;
            }
            if (data == null || data.Length < count)
                data = new fcomplex[count];
            // The range is first copied into a temporary float array, then paired into re and im
            // fields, matching the layout that ConvertComplexToByte writes.
            float[] dataMatrix = new float[count * 2];
            Buffer.BlockCopy(fileData, startPos * 4 * 2, dataMatrix, 0, dataMatrix.Length * 4);
            int i = 0;
            while (i < count)
            {
                data[i].re = dataMatrix[i * 2];
                data[i].im = dataMatrix[i * 2 + 1];
                i++;
            }

            return count;
        }

        /// <summary>
        /// Writes saveDataCount items from a raw byte buffer at the file position of item
        /// saveIndex, with both converted to bytes by CountToByte. The result is the next item
        /// index, saveIndex + saveDataCount.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Int64 SaveStatData(int saveIndex, int saveDataCount, byte[] buffer)
        {
            bool isLockTaken = false;
            object sync_object = null;
            if (buffer == null || m_FileProxy.IsOpen() == false)
            {
                return 0;
            }

            // The lock is taken before the try, so the finally block runs only after Monitor.Enter
            // has returned.
            System.Threading.Monitor.Enter(sync_object = m_lock, ref isLockTaken);

            try
            {
                m_FileProxy.WriteData(CountToByte(saveIndex) + m_FileHeadSize, buffer, 0,
                    (int)CountToByte(saveDataCount));
            }
            catch (Exception ex)
            {
                WriteLog(ex.Message + ex.StackTrace, LogLevel.Error);
                // A write failure returns the same next index as success, so the failure shows
                // only in the log.
                return saveIndex + saveDataCount;
            }
            finally
            {
                if (isLockTaken)
                    System.Threading.Monitor.Exit(sync_object);
            }
            return saveIndex + saveDataCount;
        }

        /// <summary>
        /// offset is counted in floats and becomes offset * 4 bytes into buffer. The float data is
        /// staged in m_TmpData before writing, so it uses the same lock as the block saves.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Int64 SaveStatData(int saveIndex, int saveDataCount, float[] buffer, int offset = 0)
        {
            bool isLockTaken = false;
            object sync_object = null;
            if (buffer == null)
            {
                return 0;
            }

            if (m_FileProxy.IsOpen() == false)
            {
                return 0;
            }

            try
            {
                System.Threading.Monitor.Enter(sync_object = m_lock, ref isLockTaken);

                int byteNum = (int)CountToByte(saveDataCount);
                if (m_TmpData == null || m_TmpData.Length < byteNum)
                {
                    m_TmpData = new byte[byteNum];
                }
                // BlockCopy here sits outside the inner try. An argument that is out of range
                // propagates to the caller instead of being logged, though the finally block still
                // releases the lock.
                Buffer.BlockCopy(buffer, offset * 4, m_TmpData, 0, byteNum);
                try
                {
                    m_FileProxy.WriteData(CountToByte(saveIndex) + m_FileHeadSize, m_TmpData, 0,
                        byteNum);
                }
                catch (Exception ex)
                {
                    WriteLog(ex.Message + ex.StackTrace, LogLevel.Error);
                    return saveIndex + saveDataCount;
                }
            }
            finally
            {
                if (isLockTaken)
                    System.Threading.Monitor.Exit(sync_object);
            }
            return saveIndex + saveDataCount;
        }
    }
}
