/*
 * Stores data in a main file on disk, optionally continued by extension files named like
 * "name(digit).tm" beside a ".tm" main file, plus an optional separate ".jump" file that is read
 * and written on its own. Reads enter through ReadData, which either goes straight to ReadAllData
 * or serves them from a window of at least 5 MB that ReadAllData refills on a miss. ReadAllData
 * and GetDataFileIndex treat the main file followed by the extension files as one address space,
 * while writes go to the main file only. One of the OpenFile overloads must run first: each closes
 * earlier handles, and extension files are found only when an existing main file is opened.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace Algorithm
{
    /// <summary>
    /// 用于处理数据文件存储
    /// </summary>
    public class FileProxy : IFile
    {
        #region 成员变量
        /// <summary>
        /// The main data file; its bytes occupy logical positions 0 up to its length, and IsOpen,
        /// ReadData and WriteData all key off whether it is null.
        /// </summary>
        protected FileStream m_File = null;
        /// <summary>
        /// Extension files opened by OpenExtraFile, in the order Directory.GetFiles listed them;
        /// ReadAllData, GetDataFileIndex and GetFileSize treat them as following the main file end
        /// to end in this list order.
        /// </summary>
        protected List<FileStream> m_lstExtraFile = new List<FileStream>();      //用于支持超出2G或4G的场景
        /// <summary>
        /// Separate jump file with its own positions, reached only through ReadJumpData and
        /// WriteJumpData and never through the read window or the extension files.
        /// </summary>
        protected FileStream m_JumpFile;
        /// <summary>
        /// 是否需要跳转文件,64位的操作系统使用大页面技术提高速度，所以多数情况下不需要跳转文件。如果跳转文件相关访问有问题，则再启用
        /// </summary>
        public static bool m_NeedJump = true;

        public static int m_MaxBufferSize = 1024 * 1024 * 5;

        //使用缓存
        protected bool m_bUseBuffer = false;
        /// <summary>
        /// Logical position that m_Buffer[0] holds, so a request at nSeekPos is found at
        /// m_Buffer[nSeekPos - m_BufferPos].
        /// </summary>
        protected long m_BufferPos = 0;
        /// <summary>
        /// Count of valid bytes from the last refill; it can be smaller than m_Buffer.Length when
        /// the data ended early, and the hit test in ReadData uses this count, not the array
        /// length.
        /// </summary>
        protected int m_BufferSize = 0;
        protected byte[] m_Buffer;
        #endregion

        #region 缓存相关
        /// <summary>
        /// 设置使用缓存或者不使用
        /// </summary>
        /// <param name="bUse"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetUseBuffer(bool bUse)
        {
            // Turning the window on allocates nothing; the first ReadData miss does. Turning it
            // off drops the array, so after a later re-enable m_Buffer is null and the first read
            // refills instead of serving old bytes.
            m_bUseBuffer = bUse;
            if (bUse == false)
            {
                m_Buffer = null;
            }
        }
        #endregion

        #region 文件基本操作
        /// <summary>
        /// 文件句柄是否打开
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsOpen()
        {
            // Reports only the main handle; the jump handle is checked by IsJumpOpen and extension
            // handles are not checked here.
            if (m_File == null)
                return false;
            return true;
        }

        /// <summary>
        /// 文件跳转句柄是否打开
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsJumpOpen()
        {
            if (m_JumpFile == null)
                return false;
            return true;
        }

        /// <summary>
        /// 修改文件长度
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ModifyFileLength()
        {
        }
        #endregion

        #region 文件读写操作
        /// <summary>
        /// 读取某指定位置指定长度的跳转文件数据到指定数据的指定位置，直接使用这个函数可以保证读取正确
        /// </summary>
        /// <param name="nSeekPos"></param>
        /// <param name="aData"></param>
        /// <param name="nDataOffset"></param>
        /// <param name="nReadByteSize"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int ReadJumpData(Int64 nSeekPos, byte[] aData, int nDataOffset, int nReadByteSize)
        {
            //判断文件是否存在
            if (this.m_JumpFile == null)
                return 0;

            // Reads straight from the jump file with no window; the count may be below
            // nReadByteSize near its end, as FileStream.Read allows, and 0 comes back when no jump
            // file is open.
            this.m_JumpFile.Seek(nSeekPos, SeekOrigin.Begin);
            int nRead = m_JumpFile.Read(aData, nDataOffset, nReadByteSize);
            return nRead;
        }

        /// <summary>
        /// 把某一指定位置的数据存储到扩展存储文件中，直接使用这个函数可以保证存储正确
        /// </summary>
        /// <param name="nSeekPos"></param>
        /// <param name="aData"></param>
        /// <param name="nDataOffset"></param>
        /// <param name="nSaveByteSize"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool WriteJumpData(Int64 nSeekPos, byte[] aData, int nDataOffset, int nSaveByteSize)
        {
            if (this.m_JumpFile == null)
                return false;

            // A position past the end of the jump file grows it; the method returns false only
            // when no jump file is open.
            this.m_JumpFile.Seek(nSeekPos, SeekOrigin.Begin);

            this.m_JumpFile.Write(aData, nDataOffset, nSaveByteSize);
            return true;
        }

        /// <summary>
        /// 读取某指定位置指定长度的数据到指定数据的指定位置，直接使用这个函数可以保证读取正确
        /// </summary>
        /// <param name="nSeekPos"></param>
        /// <param name="aData"></param>
        /// <param name="nDataOffset"></param>
        /// <param name="nReadByteSize"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int ReadData(Int64 nSeekPos, byte[] aData, int nDataOffset, int nReadByteSize)
        {
            if (this.m_File == null)
            {
                return 0;
            }

            //判断数据是否在缓存中
            bool bNeedReadData = false;
            int nTempReadByteSize;
            int nBufferLen = nReadByteSize;

            // Window mode. A request is a hit only if its whole range lies inside the window; e.g.
            // with the window at 1000 holding 5242880 bytes, a read at 2000 of 100 bytes copies
            // from m_Buffer[1000] without touching the file.
            if (m_bUseBuffer)
            {
                //缓存未创建或者所需数据不在缓存中
                if (m_Buffer == null || nSeekPos < m_BufferPos || nSeekPos + nReadByteSize > (m_BufferPos + m_BufferSize))
                    bNeedReadData = true;

                if (bNeedReadData)
                {
                    m_File.Seek(nSeekPos, SeekOrigin.Begin);
                    // On a miss the window restarts at the requested position, so later reads
                    // moving forward keep hitting until they pass its end.
                    m_BufferPos = nSeekPos;

                    //缓存最小为5M
                    if (nBufferLen < 1024 * 1024 * 5)
                        nBufferLen = 1024 * 1024 * 5;

                    //缓存未创建或者创建长度不够
                    if (m_Buffer == null || m_Buffer.Length < nBufferLen)
                        m_Buffer = new byte[nBufferLen];

                    // The window is 5 MB or the request size when that is larger, and the existing
                    // array is reused when big enough; filling through ReadAllData lets the window
                    // span the main and extension files, and m_BufferSize gets the bytes actually
                    // read.
                    m_BufferSize = ReadAllData(nSeekPos, m_Buffer, 0, nBufferLen);
                }

                nTempReadByteSize = nReadByteSize;
                // When the window holds fewer bytes than asked, only what it has is copied: with a
                // 3000-byte file, a missed read at 2900 of 200 bytes refills from 2900, gets 100
                // and returns 100; a miss at or past the end gives m_BufferSize 0 and returns 0.
                if (nSeekPos + nReadByteSize > (m_BufferPos + m_BufferSize))
                    nTempReadByteSize = (int)(m_BufferPos + m_BufferSize - nSeekPos);
                Buffer.BlockCopy(m_Buffer, (int)(nSeekPos - m_BufferPos), aData, nDataOffset, nTempReadByteSize);
                return nTempReadByteSize;
            }
            // Without the window each call reads the files directly, with no copy kept.
            return ReadAllData(nSeekPos, aData, nDataOffset, nReadByteSize);
        }

        /// <summary>
        /// 根据所需读取的位置，计算得到存储于哪一个数据文件中。假如数据位于主文件中时，返回index=-1,表明使用主文件
        /// </summary>
        /// <param name="nSeekPos"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int GetDataFileIndex(Int64 nSeekPos)
        {
            // Maps a logical position to a file: with a main file of 100 bytes and extensions of
            // 50 and 30, position 99 gives -1, 120 gives 0 and 160 gives 1. A position at or past
            // 180, beyond every file, also gives -1.
            Int64 nLength = 0;
            int i = 0;
            FileStream tmpFile = null;
            //判断所读数据是否在当前文件存储数据内
            if (m_File.Length - nSeekPos > 0)
            {
                return -1;
            }
            // nLength holds the logical start of each extension file in turn, growing by each
            // file's length.
            nLength = m_File.Length;
            while (i < m_lstExtraFile.Count)
            {
                tmpFile = m_lstExtraFile[i];
                // The lower bound is inclusive, so a position exactly at the start of an extension
                // file (nSeekPos == nLength) belongs to that file.
                if (nSeekPos >= nLength && nSeekPos < nLength + tmpFile.Length)
                {
                    return i;
                }
                nLength += tmpFile.Length;
                i++;
            }
            return -1;
        }

        /// <summary>
        /// 把某一指定位置的数据跨文件读取，直接使用这个函数可以保证读取正确
        /// </summary>
        /// <param name="nSeekPos"></param>
        /// <param name="aData"></param>
        /// <param name="nDataOffset"></param>
        /// <param name="nReadByteSize"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int ReadAllData(Int64 nSeekPos, byte[] aData, int nDataOffset, int nReadByteSize)
        {
            int nIndex = 0;
            int nLenRead = 0;
            int nLenToRead = 0;
            byte[] tmpData = null;
            Int64 nFileOffset = 0;

            //无扩展文件或数据未超出主文件时，直接调用底层读取函数
            if (m_lstExtraFile.Count == 0 || nSeekPos + nReadByteSize <= m_File.Length)
            {
                // With no extension files, or a range ending inside the main file, one plain read
                // suffices; it may return less than asked at the end of the main file.
                m_File.Seek(nSeekPos, SeekOrigin.Begin);
                return m_File.Read(aData, nDataOffset, nReadByteSize);
            }

            // Otherwise the range crosses files. With a main file of 100 bytes and extensions of
            // 50 and 30, a read at 90 for 70 gets index -1, so 10 bytes come from the main file,
            // 50 from extension 0 and the last 10 from extension 1, 70 in all.
            nIndex = GetDataFileIndex(nSeekPos);
            if (nIndex == -1)
            {
                //底层文件
                nLenToRead = (int)(m_File.Length - nSeekPos);
                // The main file supplies only its tail from nSeekPos; the rest continues from
                // offset 0 of the first extension file.
                tmpData = new byte[nLenToRead];
                m_File.Seek(nSeekPos, SeekOrigin.Begin);
                nLenRead = m_File.Read(tmpData, 0, nLenToRead);
                Buffer.BlockCopy(tmpData, 0, aData, nDataOffset, nLenRead);
                //开始初始化为扩展文件
                nIndex = 0;
            }
            else
            {
                // Starting inside an extension file, its offset is the position minus every length
                // before it: at 160 with a main file of 100 and extensions of 50 and 30, 160 - 100
                // - 50 gives offset 10 in extension 1.
                nFileOffset = nSeekPos - m_File.Length;
                for (int i = 0; i < nIndex; i++)
                    nFileOffset -= m_lstExtraFile[i].Length;
            }

            // What remains after any main-file part; nLenRead also serves as the write offset into
            // aData.
            nLenToRead = nReadByteSize - nLenRead;
            // The first extension file read starts at nFileOffset and each later one is read from
            // its start, so the data stays contiguous.
            for (int nFileId = nIndex; nFileId < this.m_lstExtraFile.Count; nFileId++)
            {
                if (nLenToRead <= 0)
                    break;

                FileStream tmpFile = m_lstExtraFile[nFileId];
                int nRead;
                // Reads at most what is still needed, or the rest of the extension file when it is
                // shorter; each file's length is cast to int, so one extension file must stay
                // below 2 GB.
                if (nLenToRead < tmpFile.Length - nFileOffset)
                {
                    tmpData = new byte[nLenToRead];
                    tmpFile.Seek(nFileOffset, SeekOrigin.Begin);
                    nRead = tmpFile.Read(tmpData, 0, nLenToRead);
                }
                else
                {
                    tmpData = new byte[tmpFile.Length - nFileOffset];
                    tmpFile.Seek(nFileOffset, SeekOrigin.Begin);
                    nRead = tmpFile.Read(tmpData, 0, (int)(tmpFile.Length - nFileOffset));
                }
                // Copying at nDataOffset + nLenRead keeps the pieces from each file back to back
                // in aData.
                Buffer.BlockCopy(tmpData, 0, aData, nDataOffset + nLenRead, nRead);
                nLenRead += nRead;
                nLenToRead -= nRead;
                nFileOffset = 0;
            }
            // The total falls short of nReadByteSize when the extension files run out before the
            // request is met.
            return nLenRead;
        }

        /// <summary>
        /// 把某一指定位置的数据存储到文件中，直接使用这个函数可以保证存储正确
        /// </summary>
        /// <param name="nSeekPos"></param>
        /// <param name="aData"></param>
        /// <param name="nDataOffset"></param>
        /// <param name="nSaveByteSize"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool WriteData(Int64 nSeekPos, byte[] aData, int nDataOffset, int nSaveByteSize)
        {
            if (this.m_File == null)
                return false;

            // Writes go to the main file only: a position past its end grows it, extension files
            // are not consulted, and the read window in m_Buffer is not refreshed here.
            this.m_File.Seek(nSeekPos, SeekOrigin.Begin);

            this.m_File.Write(aData, nDataOffset, nSaveByteSize);
            return true;
        }

        /// <summary>
        /// 从指定内存往文件中写数据
        /// </summary>
        /// <param name="nSeekPos">文件数据偏移</param>
        /// <param name="point">内存数据地址</param>
        /// <param name="nDataOffset">内存数据偏移</param>
        /// <param name="nSaveByteSize">写入数据长度</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool WriteData(Int64 nSeekPos, IntPtr point, int nDataOffset, int nSaveByteSize)
        {
            if (this.m_File == null)
                return false;

            this.m_File.Seek(nSeekPos, SeekOrigin.Begin);
            // Copies from unmanaged memory in chunks of at most 64 KB through one reused array;
            // e.g. 150000 bytes go as 65536, 65536 and 18928, with nDataOffset advancing by each
            // chunk. Each Write moves the file position on, so the chunks land contiguously from
            // nSeekPos, and a size of 0 writes nothing and returns true.
            int nTempSize = nSaveByteSize;
            int nReadSize = 1024 * 64;
            byte[] aData = null;
            if (nTempSize > nReadSize)
            {
                nTempSize = nReadSize;
            }
            aData = new byte[nTempSize];

            while (nSaveByteSize > 0)
            {
                if (nTempSize > nSaveByteSize)
                {
                    nTempSize = nSaveByteSize;
                }

                //读取数据
                ProcessStoreData.ReadBytesFromPointer(point, nDataOffset, aData, 0, nTempSize);

                //往文件里写数据
                m_File.Write(aData, 0, nTempSize);
                nSaveByteSize -= nTempSize;
                nDataOffset += nTempSize;
            }
            aData = null;

            return true;
        }
        #endregion

        #region 文件扩展操作
        /// <summary>
        /// 打开一个数据存储文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="bCreate"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool OpenFile(string filePath, bool bCreate)
        {
            bool bRes = true;

            //保存文件名称
            this.m_strFilePath = filePath;

            //不使用跳转文件
            this.m_strJumpFilePath = "";
            //先关闭上一个打开的文件句柄
            if(m_File != null)
            {
                // Every earlier handle, including extension and jump files, is closed first, and
                // this overload never reopens a jump file, so afterwards ReadJumpData returns 0
                // and WriteJumpData returns false.
                this.m_File.Close();
                this.m_File = null;
            }
            DelExtraFile();
            if (m_JumpFile != null)
            {
                this.m_JumpFile.Close();
                this.m_JumpFile = null;
            }

            try
            {
                // bCreate truncates or creates the main file and looks for no extension files;
                // only the open-existing path calls OpenExtraFile.
                if (bCreate == true)
                    m_File = new FileStream(m_strFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                else
                {
                    // An existing file is opened shared, as another handle (a live writer, a second
                    // reader) may hold it; only a missing file is created, an existing one never emptied.
                    try
                    {
                        m_File = new FileStream(m_strFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                        OpenExtraFile(filePath);
                    }
                    catch (Exception)
                    {
                        // Reached when opening fails; CreateNew throws if the file already exists,
                        // and that exception goes to the outer catch.
                        m_File = new FileStream(m_strFilePath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite);
                    }
                }
            }
            catch (Exception e) //创建文件或者打开文件有问题，说明出现故障
            {
                // Any failure leaves m_File null and returns false; the cause goes only to the
                // trace output.
                if (this.m_File != null)
                    this.m_File.Close();

                this.m_File = null;
                bRes = false;
                System.Diagnostics.Trace.WriteLine("CreateDataFile Error " + m_strFilePath + e.Message + e.StackTrace);
            }

            return bRes;
        }

        /// <summary>
        /// 打开一个数据存储文件
        /// </summary>
        /// <param name="strDir"></param>
        /// <param name="name"></param>
        /// <param name="postfix"></param>
        /// <param name="bCreate"></param>
        /// <param name="bNeedJumpFile"></param>
        /// <param name="bNeedOpenOrCreateFile"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool OpenFile(string strDir, string name, string postfix, bool bCreate,bool bNeedJumpFile, bool bNeedOpenOrCreateFile)
        {
            // A backslash is appended when missing, so "dir", "data" and ".tm" give "dir\data.tm",
            // and the jump path becomes "dir\data.jump".
            bool bRes = true;
            //判断路径参数后面是否有\\
            if (!strDir.EndsWith("\\"))
                strDir = string.Format("{0}\\", strDir);

            //保存文件名称
            m_strFilePath = strDir + name + postfix;

            //不使用跳转文件
            m_strJumpFilePath = "";
            // With bNeedOpenOrCreateFile false only the paths are recorded; handles already open
            // stay open and the call returns true.
            if (bNeedOpenOrCreateFile == false) return true;

            if(m_File != null)
                this.m_File.Close();//不在后面new之前直接关闭，这样避免new时内存不足的问题
            this.m_File = null;

            if (m_JumpFile != null)
                this.m_JumpFile.Close();
            this.m_JumpFile = null;

            //创建跳转文件
            if (bNeedJumpFile == true && m_NeedJump)
            {
                //优先使用跳转文件存储调整小的数据
                m_strJumpFilePath = strDir + name + ".jump";
                // The jump file is made only when both the argument and the static m_NeedJump,
                // shared by all instances, are true. A failure here is only traced: m_JumpFile
                // stays null and the result still depends on the main file alone.
                try
                {
                    if (bCreate == true)
                        m_JumpFile = new FileStream(m_strJumpFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                    else
                    {
                        try
                        {
                            m_JumpFile = new FileStream(m_strJumpFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                        }
                        catch (Exception)
                        {
                            m_JumpFile = new FileStream(m_strJumpFilePath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite);
                        }
                    }
                }
                catch (Exception)//创建文件或者打开文件有问题，说明出现故障
                {
                    if (this.m_JumpFile != null)
                        this.m_JumpFile.Close();
                    m_JumpFile = null;
                    System.Diagnostics.Trace.WriteLine("CreateJumpFile Error " + m_strFilePath);
                }
            }
            //创建数据文件
            try
            {
                // Same open-or-create rules as the two-argument overload; extension files are
                // discovered only when an existing main file opens.
                if (bCreate == true)
                    m_File = new FileStream(m_strFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                else
                {
                    try
                    {
                        m_File = new FileStream(m_strFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                        OpenExtraFile(m_strFilePath);
                    }
                    catch (Exception)
                    {
                        m_File = new FileStream(m_strFilePath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite);
                    }
                }
            }
            catch (Exception e) //创建文件或者打开文件有问题，说明出现故障
            {
                if (this.m_File != null)
                    this.m_File.Close();

                m_File = null; 
                bRes = false;
                System.Diagnostics.Trace.WriteLine("CreateDataFile Error " + m_strFilePath + e.Message + e.StackTrace);
            }
            return bRes;
        }

        /// <summary>
        /// 每个主文件可以拓展存储空间，比如大文件的拓展文件
        /// </summary>
        /// <param name="strFilePath"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OpenExtraFile(string strFilePath)
        {
            // Any exception, such as a path with no '\\' or '.' making a Substring call throw, or
            // a failed open of one extension file, closes every extension file opened so far and
            // is only traced.
            try
            {
                //删除上一次可能已打开拓展文件
                DelExtraFile();

                //判断否存在相应的拓展文件
                //拓展文件命名规则：主文件名(index).tm
                string mainFileName= strFilePath.Substring(strFilePath.LastIndexOf('\\')+1, strFilePath.LastIndexOf('.') - strFilePath.LastIndexOf('\\')-1);
                string filePathDir = strFilePath.Substring(0, strFilePath.LastIndexOf('\\'));
                // The path splits into directory, name and suffix: "dir\data.tm" gives "dir",
                // "data" and ".tm". Only a ".tm" main file can have extension files.
                string postFix = strFilePath.Substring(strFilePath.LastIndexOf('.'), strFilePath.Length - strFilePath.LastIndexOf('.'));
                if(postFix != ".tm")//非.tm文件直接返回
                {
                    return;
                }

                // The pattern matches a path containing "\data(" plus one digit plus ").tm", e.g.
                // "dir\data(3).tm", but not "data(12).tm" or the main file itself; each match is
                // opened shared for reading and writing.
                string pattern = @"\\" + Regex.Escape(mainFileName) + @"\(\d\)" + Regex.Escape(postFix);
                string extraFilePath="";
                bool isExtraFileFind = false;
                Regex regex = new Regex(pattern);
                foreach(string one in Directory.GetFiles(filePathDir, "*.tm"))
                {
                    extraFilePath = one;
                    isExtraFileFind = regex.IsMatch(extraFilePath, 0);
                    if(isExtraFileFind == true)
                    {
                        FileStream tmpDataFile = new FileStream(extraFilePath,FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                        this.m_lstExtraFile.Add(tmpDataFile);
                    }
                }

            }
            catch (Exception e) //创建文件或者打开文件有问题，说明出现故障
            {
                DelExtraFile();
                System.Diagnostics.Trace.WriteLine("OpenExtraFile Error " + this.m_strFilePath + e.Message + e.StackTrace);
            }
            return;
        }

        /// <summary>
        /// 删除拓展文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DelExtraFile()
        {
            int nExtreFileIndex = 0;
            FileStream tempFile = null;
            // Only closes and forgets the extension handles; the files stay on disk.
            for (nExtreFileIndex = 0; nExtreFileIndex < m_lstExtraFile.Count; nExtreFileIndex++)
            {
                tempFile = m_lstExtraFile[nExtreFileIndex];
                tempFile.Close();
            }
            m_lstExtraFile.Clear();
            tempFile = null;
        }
        #endregion

        #region 文件扩展处理及资源释放
        /// <summary>
        /// 将缓存数据写入文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Flush()
        {
            // Flushes the main and jump files; extension files are not flushed here.
            if (m_File != null)
                this.m_File.Flush();

            if (m_JumpFile != null)
                this.m_JumpFile.Flush();
        }

        /// <summary>
        /// 关闭一个文件
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CloseFile()
        {
            // Closes the main, extension and jump handles but keeps the recorded paths, so DelFile
            // can still delete the files afterwards.
            if (m_File != null)
            {
                m_File.Close();
                m_File = null;
            }

            //关闭拓展文件
            DelExtraFile();

            if (m_JumpFile != null)
            {
                m_JumpFile.Close();
                m_JumpFile = null;
            }
        }
        #endregion

        #region 文件操作
        /// <summary>
        /// 获取数据文件的长度
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetFileSize(out Int64 nSize)
        {
            nSize = 0;
            if (this.m_File == null)
                return false;
            // Total logical size, the same address space ReadAllData reads: a main file of 100
            // bytes with extensions of 50 and 30 gives 180. Returns false with nSize 0 when no
            // main file is open.
            nSize = this.m_File.Length;
            foreach (FileStream extraFile in m_lstExtraFile)
                nSize += extraFile.Length;

            return true;
        }

        /// <summary>
        /// 设置文件大小
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetLength(long nSize)
        {
            if (m_File == null) return;
            // Only the main file changes length; since extension data starts right after the main
            // file's end, a new main length shifts the logical position of every extension byte.
            m_File.SetLength(nSize);
        }

        /// <summary>
        /// 删除数据文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool DelFile()
        {
            try
            {
                if (this.m_File != null)
                    this.m_File.Close();

                this.m_File = null;

                //强制关闭文件句柄
                DelExtraFile();
                // The main and jump files are deleted from disk, extension files only closed. The
                // result is true even when a delete throws, as the exception is only traced; the
                // jump file is deleted only when a path for it was recorded, which the
                // six-argument overload does when jump files are enabled.
                if (this.m_strFilePath != "")
                {
                    System.IO.File.Delete(this.m_strFilePath);
                }
                this.m_strFilePath = "";

                if (this.m_JumpFile != null)
                    this.m_JumpFile.Close();

                this.m_JumpFile = null;

                //删除跳转文件
                if (this.m_strJumpFilePath != "")
                {
                    System.IO.File.Delete(this.m_strJumpFilePath);
                }
                this.m_strJumpFilePath = "";
            }
            catch(Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
            }
            return true;
        }

        /// <summary>
        /// 清除所有数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ClearData(int nDataFileHeadSize)
        {
            // The jump file is emptied and the main file cut to nDataFileHeadSize bytes, keeping
            // its header; extension files keep their length and contents.
            if (m_JumpFile != null)
                this.m_JumpFile.SetLength(0);
            if (m_File != null)
                this.m_File.SetLength(nDataFileHeadSize);
            return true;
        }
        #endregion

        //准备传输数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetFastDealStatus(bool bFast, int dwNumberOfBytesToMap)
        {
            Int64 nCounts = 0;
            GetFileSize(out nCounts);
        }
    }
}
