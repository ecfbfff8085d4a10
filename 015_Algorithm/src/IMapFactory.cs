/*
 * Manages a pair of memory-mapped files, a data file and a jump file, whose paths, handles, sizes
 * and init flags live in the shared oMapParam. Each file has a physical length (FileSize,
 * JumpFileSize) and a logical used length (DataSize, JumpDataSize). Subclasses do the actual reads
 * and writes, calling CheckAndChangeFileLength or CheckAndChangeJumpFileLength first so the file
 * grows with headroom. Growth, clearing and trimming all end in SetLength or SetJumpLength, which
 * drop the old mapping, resize the file and map it again. CloseFile resets the init flags, after
 * which both resize methods return false.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Algorithm
{
    /// <summary>
    /// 文件映射抽象类，包含属性和抽象方法，以及默认实现方法(对子类做约束)
    /// </summary>
    public abstract class IMapFactory
    {
        /// <summary>
        ///  跳转文件默认扩充大小1Mb
        /// </summary>
        protected static uint m_JumpPerSize = 1048576;
        /// <summary>
        /// 映射文件默认扩充最小值32Mb
        /// </summary>
        protected static uint m_DataPerMinSize = 33554432;
        /// <summary>
        /// 映射文件默认扩充最大值512Mb
        /// </summary>
        protected static uint m_DataPerMaxSize = 536870912;
        /// <summary>
        /// 系统文件分割大小
        /// </summary>
        protected static uint m_Partitionsize = FileMappingHelper.GetPartitionsize();
        /// <summary>
        /// 内存文件参数
        /// </summary>
        private MapParam m_MapParam = new MapParam();
        /// <summary>
        /// 内存文件参数
        /// </summary>
        public MapParam oMapParam
        {
            get { return m_MapParam;}
            set { m_MapParam = value;}
        }

        /// <summary>
        /// 抽象方法——：内存文件写数据
        /// </summary>
        /// <param name="bIsJumpData">是否为跳转数据</param>
        /// <param name="nSeekPos">文件寻址偏移量</param>
        /// <param name="aData">要保存的数据</param>
        /// <param name="nDataOffset">保存偏移位置</param>
        /// <param name="nSaveByteSize">保存字节大小</param>
        /// <returns>是否保存成功</returns>
        public abstract bool WriteData(bool bIsJumpData, long nSeekPos, byte[] aData, int nDataOffset, int nSaveByteSize);
        /// <summary>
        /// Overload that takes the source as an IntPtr instead of a managed array; the other
        /// parameters match the array overload.
        /// </summary>
        public abstract bool WriteData(bool bIsJumpData, long nSeekPos, IntPtr point, int nDataOffset, int nSaveByteSize);
        
        /// <summary>
        /// 抽象方法——：内存文件读数据
        /// </summary>
        /// <param name="bIsJumpData">是否为跳转数据</param>
        /// <param name="nSeekPos">文件寻址偏移量</param>
        /// <param name="aData">要保存的数据</param>
        /// <param name="nDataOffset">保存偏移位置</param>
        /// <param name="nReadByteSize">读取字节大小</param>
        /// <returns>读取长度，读取失败时返回 -1</returns>
        public abstract int ReadData(bool bIsJumpData, long nSeekPos, byte[] aData, int nDataOffset, int nReadByteSize);

        /// <summary>
        /// 设置文件映射大小
        /// </summary>
        /// <param name="nSize">数据大小</param>
        /// <returns></returns>
        public virtual bool SetLength(long nSize)
        {
            // Resizing needs a data file that is already set up; after CloseFile this always
            // fails.
            if (false == oMapParam.bFileInit)
            {
                return false;
            }

            // Equal size needs no remap; only the logical size is synced to the physical one.
            if (oMapParam.FileSize == nSize)
            {
                oMapParam.DataSize = nSize;
                return true;
            }

            // The old mapping handle is closed before the file is resized and a new mapping is
            // made from the new file handle.
            FileMappingHelper.CloseHandle(oMapParam.oFileMemory);

            bool bNew = false;

            IntPtr oHandle = FileMappingHelper.SetFileSize(oMapParam.FilePath, nSize, out bNew);

            // Both sizes are updated only when the helper reports the resize succeeded, so they
            // stay unchanged on failure.
            if (bNew)
            {
                oMapParam.DataSize = nSize;
                oMapParam.FileSize = nSize;
            }

            oMapParam.oFileMemory = FileMappingHelper.CreateFileMapping(oHandle);

            // Only the mapping handle is kept; the file handle is released as soon as the mapping
            // exists.
            FileMappingHelper.CloseHandle(oHandle);

            // A mapping is still created when the resize did not take, but the call reports
            // failure.
            if (false == bNew)
            {
                return false;
            }

            return IntPtr.Zero != oMapParam.oFileMemory;
        }

        /// <summary>
        /// 设置文件映射大小
        /// </summary>
        /// <param name="nSize">数据大小</param>
        /// <returns></returns>
        public virtual bool SetJumpLength(long nSize)
        {
            if (false == oMapParam.bJumpInit)
            {
                return false;
            }

            if (oMapParam.JumpFileSize == nSize)
            {
                oMapParam.JumpDataSize = nSize;
                return true;
            }

            // Same remap sequence as SetLength, applied to the jump file and its handle and sizes.
            FileMappingHelper.CloseHandle(oMapParam.oJumpMemory);

            bool bNew = false;

            IntPtr oHandle = FileMappingHelper.SetFileSize(oMapParam.JumpFilePath, nSize, out bNew);

            if (bNew)
            {
                oMapParam.JumpDataSize = nSize;
                oMapParam.JumpFileSize = nSize;
            }

            oMapParam.oJumpMemory = FileMappingHelper.CreateFileMapping(oHandle);

            FileMappingHelper.CloseHandle(oHandle);

            if (false == bNew)
            {
                return false;
            }

            return IntPtr.Zero != oMapParam.oJumpMemory;
        }

        /// <summary>
        /// 关闭内存映射文件
        /// </summary>
        public virtual void CloseFile()
        {
            if (IntPtr.Zero != oMapParam.oJumpMemory)
            {
                FileMappingHelper.CloseHandle(oMapParam.oJumpMemory);
                // Handles are zeroed so a second CloseFile skips them.
                oMapParam.oJumpMemory = IntPtr.Zero;
            }

            if (IntPtr.Zero != oMapParam.oFileMemory)
            {
                FileMappingHelper.CloseHandle(oMapParam.oFileMemory);
                oMapParam.oFileMemory = IntPtr.Zero;
            }

            oMapParam.bJumpInit = false;
            oMapParam.bFileInit = false;
        }

        /// <summary>
        /// 清空文件映射数据
        /// </summary>
        public bool ClearData(int nDataFileHeadSize)
        {
            // Empties the jump file and shrinks the data file down to just its header; the
            // individual results are ignored and true is returned.
            SetJumpLength(0);
            SetLength(nDataFileHeadSize);

            return true;   
        }

        /// <summary>
        /// 删除文件映射文件
        /// </summary>
        public bool DelFile()
        {
            // Any exception from closing or deleting is only traced, and true is returned either
            // way.
            try
            { 
                CloseFile();

                // An empty path means that file was never assigned, so it is neither deleted nor
                // are its sizes reset.
                if (oMapParam.JumpFilePath != "")
                {
                    File.Delete(oMapParam.JumpFilePath);
                    oMapParam.JumpDataSize = 0;
                    oMapParam.JumpFileSize = 0;
                }

                if (oMapParam.FilePath != "")
                {
                    File.Delete(oMapParam.FilePath);
                    oMapParam.DataSize = 0;
                    oMapParam.FileSize = 0;
                }

            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("FileMap Error:" + ex.ToString());
            }

            return true;
        }

        /// <summary>
        /// Trims each file down to its logical size, dropping the extra space added by growth; each
        /// do/while(false) block serves as a breakable section that skips a file that is not set up
        /// or no longer exists.
        /// </summary>
        public void ModifyFileLength()
        {
            do
            {
                if (!oMapParam.bJumpInit)
                    break;

                if (false == File.Exists(oMapParam.JumpFilePath))
                    break;

                SetJumpLength(oMapParam.JumpDataSize);

            } while (false);

            do
            {
                if (!oMapParam.bFileInit)
                    break;

                if (false == File.Exists(oMapParam.FilePath))
                    break;

                SetLength(oMapParam.DataSize);

            } while (false);
        }

        /// <summary>
        /// 检查文件大小是否改变，如果改变则扩充空间
        /// </summary>
        /// <param name="nSeekPos">文件寻址偏移量</param>
        /// <param name="nSaveByteSize">写入数据大小</param>
        /// <param name="nViewOfFiles"></param>
        /// <returns></returns>
        protected bool CheckAndChangeFileLength(long nSeekPos, int nSaveByteSize, long nViewOfFiles=0)
        {
            // Old sizes are kept so DataSize can be restored if the resize fails.
            long lOldLen = oMapParam.FileSize;
            long lOldDataLen = oMapParam.DataSize;
            long lDataLen = lOldDataLen;

            // The logical size only grows here: it becomes the end of the write when that lies
            // past the current data.
            if (lDataLen < (nSeekPos + nSaveByteSize))
            {
                oMapParam.DataSize = nSeekPos + nSaveByteSize;
                lDataLen = oMapParam.DataSize;
            }

            bool bSuc = true;
            long lNewLen = 0;

            // With no view size, growth is 20% of the current file clamped to 32 MB..512 MB but
            // never less than the gap. Example: file 100 MB, data to 110 MB: gap 10 MB, 20% is 20
            // MB, raised to 32 MB, new length 132 MB. A gap of 512 MB or more sizes the file to
            // the data exactly.
            if (nViewOfFiles == 0)
            {
                if (lDataLen <= lOldLen)
                {
                    return bSuc;
                }

                long lBlank = lDataLen - lOldLen;

                if (lBlank >= m_DataPerMaxSize)
                {
                    lNewLen = lDataLen;
                }
                else
                {
                    long lUsedSize = (long)(lOldLen * 0.2);
                    if (lUsedSize < lBlank)
                    {
                        lUsedSize = lBlank;
                    }

                    if (lUsedSize < m_DataPerMinSize)
                    {
                        lUsedSize = m_DataPerMinSize;
                    }
                    else if (lUsedSize > m_DataPerMaxSize)
                    {
                        lUsedSize = m_DataPerMaxSize;
                    }

                    lNewLen = lOldLen + lUsedSize;
                }

                bSuc = SetLength(lNewLen);
            }
            else
            {
                // With a view size the new length must be a multiple of it, so an unaligned file
                // is resized even when the data fits.
                if (lDataLen <= lOldLen && lOldLen % nViewOfFiles == 0)
                {
                    return bSuc;
                }

                // Rounds the data length up to whole views, e.g. view 65536, data 100000: 2 views,
                // 131072.
                long lNum = lDataLen / nViewOfFiles;

                if (lDataLen % nViewOfFiles != 0)
                {
                    lNum++;
                }

                lNewLen = lNum * nViewOfFiles;

                long lBlank = lNewLen - lOldLen;

                // Headroom is 20% of the rounded length, rounded down to whole views and at least
                // one view. In the example 26214 rounds to 0, so it becomes 65536.
                long lSizeOfCut = (long)(lNewLen * 0.2) / nViewOfFiles * nViewOfFiles;

                if (lSizeOfCut <= 0)
                {
                    lSizeOfCut = nViewOfFiles;  
                }

                // The 32 MB and 512 MB limits are rounded up to whole views and to at least one
                // view; in the example the headroom is raised to 33554432.
                long lDataPerMinSize = m_DataPerMinSize / nViewOfFiles * nViewOfFiles;
                long lDataPerMaxSize = m_DataPerMaxSize / nViewOfFiles * nViewOfFiles;

                if (m_DataPerMinSize % nViewOfFiles != 0)
                {
                    lDataPerMinSize += nViewOfFiles;
                }

                if (m_DataPerMaxSize % nViewOfFiles != 0)
                {
                    lDataPerMaxSize += nViewOfFiles;
                }

                if (lDataPerMinSize < nViewOfFiles)
                {
                    lDataPerMinSize = nViewOfFiles;
                }

                if (lDataPerMaxSize < nViewOfFiles)
                {
                    lDataPerMaxSize = nViewOfFiles;
                }

                if (lSizeOfCut < lDataPerMinSize)
                {
                    lSizeOfCut = lDataPerMinSize;
                }

                if (lSizeOfCut > lDataPerMaxSize)
                {
                    lSizeOfCut = lDataPerMaxSize;
                }

                // Subtracting the old length's remainder makes old length plus headroom land on a
                // view boundary; the file is then grown by the larger of headroom and the gap to
                // the rounded length, so the new length is 33554432 in the example.
                lSizeOfCut -= lOldLen % nViewOfFiles;

                if (lBlank < lSizeOfCut)
                {
                    lBlank = lSizeOfCut;
                }

                lNewLen = lOldLen + lBlank;
                // Logs the new length in whole megabytes (integer division).
                Trace.WriteLine("CheckAndChangeFileLength " + lNewLen / 1024/ 1024 + " M");
                bSuc = SetLength(lNewLen);
            }

            // A successful SetLength sets DataSize to the whole file length, so the logical size
            // is written back here; on failure the earlier value returns.
            if (bSuc)
            {
                oMapParam.DataSize = lDataLen;
            }
            else
            {
                oMapParam.DataSize = lOldDataLen;
            }

            return bSuc;
        }

        /// <summary>
        /// Jump-file counterpart: a gap under 1 MB grows the file by exactly 1 MB, a larger gap
        /// sizes it to the data. Example: file 1048576, write ends at 1048600: gap 24, new length
        /// 2097152.
        /// </summary>
        protected bool CheckAndChangeJumpFileLength(long nSeekPos, int nSaveByteSize)
        {
            long lOldLen = oMapParam.JumpFileSize;
            long lOldDataLen = oMapParam.JumpDataSize;
            long lNewLen = lOldDataLen;

            if (lNewLen < (nSeekPos + nSaveByteSize))
            {
                oMapParam.JumpDataSize = nSeekPos + nSaveByteSize;
                lNewLen = oMapParam.JumpDataSize;
            }

            bool bSuc = true;

            if (lNewLen <= lOldLen)
            {
                return bSuc;
            }

            long lSize = lNewLen - lOldLen;
            if (lSize >= m_JumpPerSize)
            {
                lOldLen = lNewLen;
            }
            else
            {
                lOldLen += m_JumpPerSize;
            }

            bSuc = SetJumpLength(lOldLen);

            // Restores the logical size after SetJumpLength, which sets it to the whole file
            // length on success.
            if (bSuc)
            {
                oMapParam.JumpDataSize = lNewLen;
            }
            else
            {
                oMapParam.JumpDataSize = lOldDataLen;
            }

            return bSuc;
        }
    }
}
