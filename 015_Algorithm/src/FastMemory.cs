/*
 * Reads and writes byte ranges of a data file and a jump file through memory-mapped views that
 * cover one fixed-size window of the file at a time. ReadData and WriteData pick the data or jump
 * state and hand it to the static Read and Write helpers. Those helpers split a range into one
 * piece per view and remap through the OpenDataView or OpenJumpView callback whenever they cross a
 * view boundary. Each file keeps one mapped pointer and the index of the window it covers. An
 * index of -1 means no window is mapped. Resizing or closing unmaps the view first, so its bytes
 * are flushed before the file changes.
 */
using System;
using System.Diagnostics;

namespace Algorithm
{
    public class FastMemory : IMapFactory
    {
        /// <summary>
        /// Window size for the data file, kept at a whole multiple of m_Partitionsize and at least
        /// one partition, so a view offset (index times size) always falls on a partition boundary.
        /// </summary>
        private uint m_FileViewSize;
        private uint m_JumpViewSize;
        /// <summary>
        /// Index of the window each view currently maps; -1 means none is mapped, and the open
        /// methods set it to -1 when mapping is refused or fails.
        /// </summary>
        private long m_CurrentJumpViewIndex, m_CurrentFileViewIndex;
        private IntPtr m_FileView;
        /// <summary>
        /// Length actually mapped for the current data view, which is shorter for the last window
        /// of the file; closing flushes exactly this many bytes.
        /// </summary>
        protected uint m_BytesFileToFlush;
        private IntPtr m_JumpView;
        protected uint m_BytesJumpToFlush;

        public uint FileViewSize
        {
            get
            {
                return this.m_FileViewSize;
            }
            set
            {
                // Rounds down to a whole number of partitions with a minimum of one partition: a
                // value of 2.5 partitions becomes 2, and half a partition becomes 1.
                this.m_FileViewSize = value;

                // 视图大小按分区大小对齐
                if (this.m_FileViewSize % IMapFactory.m_Partitionsize != 0)
                {
                    this.m_FileViewSize = this.m_FileViewSize / IMapFactory.m_Partitionsize * IMapFactory.m_Partitionsize;
                }

                if (this.m_FileViewSize < IMapFactory.m_Partitionsize)
                {
                    this.m_FileViewSize = IMapFactory.m_Partitionsize;
                }
            }
        }

        public uint JumpViewSize
        {
            get
            {
                return this.m_JumpViewSize;
            }
            set
            {
                // 视图大小按分区大小对齐
                this.m_JumpViewSize = value / IMapFactory.m_Partitionsize * IMapFactory.m_Partitionsize;

                if (this.m_JumpViewSize < IMapFactory.m_Partitionsize)
                {
                    this.m_JumpViewSize = IMapFactory.m_Partitionsize;
                }
            }
        }

        /// <summary>
        /// The view is unmapped (and flushed) before the base resize and remapped afterwards at the
        /// same index, so the new view's length is computed against the new file size rather than
        /// the old one.
        /// </summary>
        public override bool SetLength(long size)
        {
            var rt = false;
            if (true)
            {
                // 先关闭视图
                CloseDataView();
            }

            rt = base.SetLength(size);

            if (true)
            {
                // 映射视图
                OpenDataView(out this.m_FileView);
            }

            return rt;
        }

        public override bool SetJumpLength(long size)
        {
            var rt = false;
            if (true)
            {
                // 先关闭视图
                CloseJumpView();
            }

            rt = base.SetJumpLength(size);

            if (true)
            {
                // Remaps the jump view at the current jump index, so its length is recomputed
                // against the new jump file size.
                OpenJumpView(out this.m_JumpView);
            }

            return rt;
        }

        public override int ReadData(bool isJumpData, long seekPos, byte[] data, int dataOffset, int readByteSize)
        {
            // Each branch passes its file's size, window size, index field (by ref) and open
            // callback, so one Read routine serves both files.
            return isJumpData
                ? Read(seekPos, data, dataOffset, readByteSize, this.oMapParam.JumpDataSize, m_JumpViewSize, ref this.m_CurrentJumpViewIndex, this.m_JumpView, this.OpenJumpView)
                : Read(seekPos, data, dataOffset, readByteSize, this.oMapParam.DataSize, m_FileViewSize, ref this.m_CurrentFileViewIndex, this.m_FileView, this.OpenDataView);
        }

        /// <summary>
        /// Callback that maps the window selected by the index field and returns its pointer; it is
        /// expected to read that index itself, which is why callers must store the new index before
        /// invoking it.
        /// </summary>
        public delegate bool OpenView(out IntPtr ptr);

        /// <summary>
        /// Returns the number of bytes copied into data: 0 for a negative start, an empty request,
        /// a start at or past dataSize, or a view that cannot be opened; a partial count if a later
        /// view fails to open or an exception is traced.
        /// </summary>
        static int Read(long seekPos, byte[] data, int dataOffset, int readByteSize,
                        long dataSize, uint viewSize,
                        ref long currentViewIndex, IntPtr intPtr, OpenView openView)
        {
            if (seekPos < 0 || readByteSize == 0)
            {
                return 0; // 越界
            }

            if (seekPos >= dataSize)
            {
                return 0;
            }

            long readFilePosEnd = (seekPos + readByteSize);

            // 最大读取不能超过文件大小
            if (readFilePosEnd > dataSize)
            {
                // Clamps the request to the end of the file, e.g. dataSize 10000, seekPos 9000,
                // readByteSize 4000 gives 1000 bytes.
                readByteSize = (int)(dataSize - seekPos);
                readFilePosEnd = dataSize;
            }

            try
            {
                // 分段读入
                var startView = seekPos / viewSize;
                // Offset inside the first window; with viewSize 4096 and seekPos 5000, startView
                // is 1 and internalPos is 904.
                var internalPos = (int)(seekPos - startView * viewSize);

                if (currentViewIndex >= 0 && intPtr != IntPtr.Zero)
                {
                    // 读取第一块数据，非第一块的时候，数据起始点 读取 视图下标
                    if (startView == currentViewIndex)
                    {
                        // 表示已经读入指针，直接读取数据
                    }
                    else
                    {
                        // 保存新视图下标
                        currentViewIndex = startView;

                        // 重新载入新的视图
                        if (openView(out intPtr) == false)
                        {
                            // 不存在的文件
                            return 0;
                        }
                    }
                }
                else
                {
                    // 保存新视图下标
                    currentViewIndex = startView;

                    // 重新载入新的视图
                    if (openView(out intPtr) == false)
                    {
                        // 不存在的文件
                        return (0);
                    }
                }

                // Fast path: the whole range ends inside the current window, so a single copy from
                // internalPos is enough.
                if (readFilePosEnd <= (currentViewIndex + 1) * viewSize)
                {
                    // 一次性读完指定大小的数据
                    ProcessStoreData.ReadBytesFromPointer(intPtr, internalPos,
                                                          data, dataOffset,
                                                          readByteSize);
                    return readByteSize;
                }

                // From here the return value counts only the bytes actually copied.
                readByteSize = 0;

                var filePosEnd = readFilePosEnd / viewSize;
                // Number of windows the range touches, counting the first. For seekPos 5000,
                // readFilePosEnd 13000 and viewSize 4096: 13000/4096 is 3, minus index 1 gives 2,
                // and the remainder adds 1, so 3 windows.
                var viewIndexCount = (int)(filePosEnd - currentViewIndex);

                if (readFilePosEnd % viewSize != 0)
                {
                    viewIndexCount++;
                }

                // 先读取第一块
                // 视图长度-内部页文件指针位置，为剩余未读的值
                var copyByteSize = (int)(viewSize - internalPos);

                // 读取数据拷贝到数据流数据当中
                ProcessStoreData.ReadBytesFromPointer(intPtr, internalPos,
                                                      data, dataOffset,
                                                      copyByteSize);

                dataOffset += copyByteSize;
                viewIndexCount--;

                // 移动pos
                readByteSize += copyByteSize;

                var blockSize = (int)viewSize;
                var loopIndex = 0;

                // 从第二块开始,重新设定视图
                while (loopIndex < viewIndexCount)
                {
                    // Advances the shared index before opening, so the callback maps the next
                    // consecutive window.
                    currentViewIndex++;

                    if (openView(out intPtr) == false)
                    {
                        // Stops quietly if the next window cannot be mapped, so the caller
                        // receives only the bytes read so far.
                        break;
                    }

                    if (loopIndex == (viewIndexCount - 1))
                    {
                        // 最后一块数据，计算剩余未读取的数据大小
                        blockSize = (int)(readFilePosEnd - (currentViewIndex * viewSize));
                    }

                    // 每次都从视图偏移 0 开始读取数据
                    ProcessStoreData.ReadBytesFromPointer(intPtr, 0,
                                                          data, dataOffset,
                                                          blockSize);

                    dataOffset += blockSize;
                    readByteSize += blockSize;

                    loopIndex++;
                }
            }
            catch (Exception ex) {
                // Failures inside the copy are traced and not rethrown, so the method still
                // returns the count copied so far.
                Trace.WriteLine("readdata error :" + ex.Message);
            }

            return readByteSize;
        }

        public override bool WriteData(bool isJumpData, long seekPos, byte[] data, int dataOffset,
                                       int saveByteSize)
        {
            if (isJumpData)
            {
                // The jump file's length must be checked and possibly changed before any view is
                // mapped over the target range; a false result throws an exception naming the jump
                // file path.
                if (CheckAndChangeJumpFileLength(seekPos, saveByteSize) == false)
                {
                    throw new Exception(this.oMapParam.JumpFilePath + " 重新设置文件大小失败。");
                }

                return Write(seekPos, data, dataOffset, saveByteSize
                           , this.m_JumpViewSize
                           , ref this.m_CurrentJumpViewIndex, this.m_JumpView
                           , this.OpenJumpView);
            }

            // Same precondition for the data file, which also receives the data window size.
            if (CheckAndChangeFileLength(seekPos, saveByteSize, this.m_FileViewSize) == false)
            {
                throw new Exception(this.oMapParam.FilePath + " 重新设置文件大小失败。");
            }

            return Write(seekPos, data, dataOffset, saveByteSize
                       , this.m_FileViewSize
                       , ref this.m_CurrentFileViewIndex, this.m_FileView
                       , this.OpenDataView);
        }

        public override bool WriteData(bool isJumpData, long seekPos, IntPtr source, int dataOffset,
                                       int saveByteSize)
        {
            // Writing from a raw pointer is only handled for the data file; a jump write returns
            // false and nothing is written.
            if (isJumpData)
            {
                return false;
            }

            if (CheckAndChangeFileLength(seekPos, saveByteSize, this.m_FileViewSize) == false)
            {
                throw new Exception(this.oMapParam.FilePath + " 重新设置文件大小失败。");
            }

            return Write(seekPos, source, dataOffset, saveByteSize
                       , this.m_FileViewSize
                       , ref this.m_CurrentFileViewIndex, this.m_FileView
                       , this.OpenDataView);
        }

        /// <summary>
        /// Copies saveByteSize bytes from source into the mapped file, using the same window split
        /// as Read. It returns false if a needed view cannot be opened. Windows already written
        /// before that failure keep their bytes.
        /// </summary>
        protected static bool Write(long seekPos, IntPtr source, int dataOffset,
                                    int saveByteSize, uint viewSize, ref long currentViewIndex, IntPtr intPtr,
                                    OpenView openView)
        {
            var startView = seekPos / viewSize;
            var internalPos = (int)(seekPos - startView * viewSize);

            // Reuses the mapped view when it already covers startView; otherwise the index is
            // stored before openView, because the callback reads it.
            if (currentViewIndex >= 0 && intPtr != IntPtr.Zero)
            {
                if (currentViewIndex != startView)
                {
                    currentViewIndex = startView;

                    if (openView(out intPtr) == false)
                    {
                        // 不存在的文件
                        return (false);
                    }
                }
            }
            else
            {
                // 保存新视图下标
                currentViewIndex = startView;

                // 重新载入新的视图
                if (openView(out intPtr) == false)
                {
                    // 不存在的文件
                    return (false);
                }
            }

            if (intPtr == IntPtr.Zero)
            {
                return (false);
            }

            var filePosEnd = seekPos + saveByteSize;

            // Fast path: the write ends within the current window, so it is done in one copy.
            if (filePosEnd <= (currentViewIndex + 1) * viewSize)
            {
                // 数据在当前视图内，一次写完
                ProcessStoreData.WritePointerToPointer(source, dataOffset, intPtr, internalPos, saveByteSize);

                return (true);
            }

            var filePosViewEnd = filePosEnd / viewSize;
            // Counts the windows touched by the write: the end window index minus startView, plus
            // one when the end is not on a window boundary.
            var viewIndexCount = (int)(filePosViewEnd - startView);

            if (filePosEnd % viewSize != 0)
            {
                viewIndexCount++;
            }

            // 先写入第一块
            var copyByteSize = (int)(viewSize - internalPos);
            // Fills the first window from internalPos to its end before moving on to the following
            // windows.
            ProcessStoreData.WritePointerToPointer(source, dataOffset, intPtr, internalPos, copyByteSize);

            dataOffset += copyByteSize;
            viewIndexCount--;

            var blockSize = (int)viewSize;

            for (var i = 0; i < viewIndexCount; i++)
            {
                currentViewIndex++;

                if (openView(out intPtr) == false)
                {
                    return (false);
                }

                if (i == (viewIndexCount - 1))
                {
                    // 最后一块
                    blockSize = (int)(filePosEnd - (currentViewIndex * viewSize));
                }

                // 每次都从视图偏移 0 开始写入数据
                ProcessStoreData.WritePointerToPointer(source, dataOffset, intPtr, 0, blockSize);

                dataOffset += blockSize;
            }

            return (true);
        }

        /// <summary>
        /// Byte-array counterpart of the pointer Write above. It splits the range over views in the
        /// same way and stops with false when a window cannot be mapped.
        /// </summary>
        protected static bool Write(long seekPos, byte[] data, int dataOffset,
                                    int saveByteSize, uint viewSize, ref long currentViewIndex, IntPtr intPtr,
                                    OpenView openView)
        {
            var startView = seekPos / viewSize;
            var internalPos = (int)(seekPos - startView * viewSize);

            if (currentViewIndex >= 0 && intPtr != IntPtr.Zero)
            {
                if (currentViewIndex != startView)
                {
                    currentViewIndex = startView;

                    if (openView(out intPtr) == false)
                    {
                        // 不存在的文件
                        return (false);
                    }
                }
            }
            else
            {
                // 保存新视图下标
                currentViewIndex = startView;

                // 重新载入新的视图
                if (openView(out intPtr) == false)
                {
                    // 不存在的文件
                    return (false);
                }
            }

            if (intPtr == IntPtr.Zero)
            {
                return (false);
            }

            var filePosEnd = seekPos + saveByteSize;

            // With viewSize 4096 and index 1, the current window ends at 8192, so a write from
            // 5000 of up to 3192 bytes is done here.
            if (filePosEnd <= (currentViewIndex + 1) * viewSize)
            {
                // 数据在当前视图内，一次写完
                ProcessStoreData.WriteBytesToPointer(data, dataOffset,
                                                     intPtr, internalPos,
                                                     saveByteSize);

                return (true);
            }

            var filePosViewEnd = filePosEnd / viewSize;
            var viewIndexCount = (int)(filePosViewEnd - startView);

            if (filePosEnd % viewSize != 0)
            {
                viewIndexCount++;
            }

            // 先写入第一块
            // 视图长度-内部页文件指针位置，为剩余可写的值
            var copyByteSize = (int)(viewSize - internalPos);
            ProcessStoreData.WriteBytesToPointer(data, dataOffset,
                                                 intPtr, internalPos,
                                                 copyByteSize);

            dataOffset += copyByteSize;
            viewIndexCount--;

            var blockSize = (int)viewSize;

            for (var i = 0; i < viewIndexCount; i++)
            {
                // 存储在后续的视图当中
                currentViewIndex++;

                if (openView(out intPtr) == false)
                {
                    return (false);
                }

                if (i == (viewIndexCount - 1))
                {
                    // 最后一块
                    blockSize = (int)(filePosEnd - (currentViewIndex * viewSize));
                }

                // 每次都从视图偏移 0 开始写入数据
                ProcessStoreData.WriteBytesToPointer(data, dataOffset,
                                                     intPtr, 0,
                                                     blockSize);

                dataOffset += blockSize;
            }

            return (true);
        }

        /// <summary>
        /// Unmaps both views; each close is a no-op when its pointer is already zero.
        /// </summary>
        public void CloseView()
        {
            CloseDataView();
            CloseJumpView();
        }

        private void CloseDataView()
        {
            if (this.m_FileView != IntPtr.Zero)
            {
                if (true)
                {
                    // Flushes only the mapped length recorded when the view was opened, which is
                    // less than FileViewSize for the last window.
                    FileMappingHelper.FlushViewOfFile(this.m_FileView, this.m_BytesFileToFlush);
                }

                FileMappingHelper.UnmapViewOfFile(this.m_FileView);

                // Clearing the pointer makes a repeated close harmless and tells Read/Write that a
                // remap is needed.
                this.m_FileView = IntPtr.Zero;
            }
        }

        private void CloseJumpView()
        {
            if (this.m_JumpView != IntPtr.Zero)
            {
                if (true)
                {
                    FileMappingHelper.FlushViewOfFile(this.m_JumpView, this.m_BytesJumpToFlush);
                }

                if (this.m_JumpView != IntPtr.Zero)
                {
                    FileMappingHelper.UnmapViewOfFile(this.m_JumpView);
                }

                this.m_JumpView = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The length is adjusted first, then the views are unmapped, and only then does the base
        /// class close the file.
        /// </summary>
        public override void CloseFile()
        {
            // 修正文件尺寸后为指定尺寸
            ModifyFileLength();

            CloseView();

            base.CloseFile();
        }

        /// <summary>
        /// Maps the jump window at m_CurrentJumpViewIndex, after unmapping and flushing any current
        /// jump view. It returns false without mapping if there is no index or no mapping handle,
        /// and throws if the mapping call itself fails.
        /// </summary>
        private bool OpenJumpView(out IntPtr ptr)
        {
            ptr = IntPtr.Zero;

            // 关闭旧的视图
            CloseJumpView();

            if (this.m_CurrentJumpViewIndex < 0 || this.oMapParam.oJumpMemory == IntPtr.Zero)
            {
                return false;
            }

            var pos = this.m_CurrentJumpViewIndex * this.m_JumpViewSize;

            // A window starting past the end of the jump file is refused and the index is reset to
            // -1, so the next access remaps from scratch.
            if (pos > this.oMapParam.JumpFileSize)
            {
                this.m_CurrentJumpViewIndex = -1;

                return false;
            }

            uint nHigh = 0;
            uint nLow = 0;
            // Splits the 64-bit offset into the high and low 32-bit parts passed to MapViewOfFile.
            FileMappingHelper.GetHighLow(pos, ref nHigh, ref nLow);

            var length = this.m_JumpViewSize;

            var viewEnd = pos + length;

            if (viewEnd > this.oMapParam.JumpFileSize)
            {
                // The last window is shortened to the file end, e.g. file size 10000, window 4096,
                // index 2: pos 8192 and length 1808.
                length = (uint)(this.oMapParam.JumpFileSize - pos);
            }

            this.m_JumpView = FileMappingHelper.MapViewOfFile(this.oMapParam.oJumpMemory, nHigh, nLow, length);

            // Stores the mapped length so CloseJumpView flushes the same number of bytes.
            this.m_BytesJumpToFlush = length;

            if (this.m_JumpView == IntPtr.Zero)
            {
                this.m_CurrentJumpViewIndex = -1;

                throw new Exception(this.oMapParam.JumpFilePath + " 映射文件失败。");
            }

            ptr = this.m_JumpView;

            return true;
        }

        /// <summary>
        /// Data-file counterpart of OpenJumpView: it unmaps the old view and maps the window at
        /// m_CurrentFileViewIndex, shortened to the file end. Its failure exception carries the
        /// path, offsets, length, file size and system error text.
        /// </summary>
        private bool OpenDataView(out IntPtr ptr)
        {
            ptr = IntPtr.Zero;

            // 关闭旧的视图
            CloseDataView();

            if (this.m_CurrentFileViewIndex < 0 || this.oMapParam.oFileMemory == IntPtr.Zero)
            {
                return false;
            }

            // Because m_FileViewSize is a multiple of the partition size, this offset always lands
            // on a partition boundary.
            var pos = this.m_CurrentFileViewIndex * this.m_FileViewSize;

            // 源文件总长度
            var filesize = this.oMapParam.FileSize;

            if (pos > filesize)
            {
                this.m_CurrentFileViewIndex = -1;

                return false;
            }

            uint nHigh = 0;
            uint nLow = 0;
            FileMappingHelper.GetHighLow(pos, ref nHigh, ref nLow);

            var length = this.m_FileViewSize;

            var viewEnd = pos + length;

            if (viewEnd > filesize)
            {
                length = (uint)(filesize - pos);
            }

            this.m_FileView = FileMappingHelper.MapViewOfFile(this.oMapParam.oFileMemory, nHigh, nLow, length);

            this.m_BytesFileToFlush = length;

            if (this.m_FileView == IntPtr.Zero)
            {
                this.m_CurrentFileViewIndex = -1;

                // The error code is read right after the failed mapping call, before any other
                // call can change it.
                var lastError = FileMappingHelper.GetLastError();

                throw new Exception("文件路径：" + this.oMapParam.FilePath
                                    + "\r\n文件映射：" + this.oMapParam.oFileMemory
                                    + "\r\npos：" + pos
                                    + " \r\n高位/低位：" + nHigh + "/" + nLow
                                    + "\r\n映射长度：" + length
                                    + "\r\n文件大小：" + this.oMapParam.FileSize
                                    + "\r\n创建视图失败：错误码：" + lastError
                                    + "\r\n错误描述：" + LastErrorExtension.GetLastErrorDescription(lastError));
            }

            ptr = this.m_FileView;

            return true;
        }
    }
}
