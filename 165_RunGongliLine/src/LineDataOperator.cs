/*
 * Serializes access to a LineDataFile proxy behind one lock and treats the file as a fixed head
 * region followed by records appended at the end. WriteHeadData only writes inside the head
 * region, while SaveFileData always writes at the current file length, first growing a short file
 * to the head size, so records start right after the head. Callers open with OpenFile, then read
 * or write, then CloseFile; OpenFile itself runs outside the lock. The head size starts at 4096
 * and is read on every header write and append.
 */
namespace RunGongliLine
{
    public class LineDataOperator
    {
        private LineDataFile m_FileProxy = new LineDataFile();
        private object m_lock = new object();
        /// <summary>
        /// Also passed to ClearData, so changing it changes what the proxy is told.
        /// </summary>
        protected int m_nFileHeadSize = 4096;//bin path file head size
        
        public string DataFilePath
        {
            get { return m_FileProxy.m_strFilePath; }
        }
        public bool OpenFile(string strDir, string name, string postfix, bool bCreate)
        {
            return m_FileProxy.OpenFile(strDir, name, postfix, bCreate);
        }
        public long FileLength()
        {
            long size = 0;
            lock (m_lock)
            {
                m_FileProxy.GetFileSize(out size);
            }
            return size;
        }
        public bool ClearData()
        {
            bool ret = false;
            lock (m_lock)
            {
                ret = m_FileProxy.ClearData(m_nFileHeadSize);
            }
            return ret;
        }
        public bool DelFile()
        {
            bool ret = false;
            lock (m_lock)
            {
                ret = m_FileProxy.DelFile();
            }
            return ret;
        }
        public void CloseFile()
        {
            lock (m_lock)
            {
                m_FileProxy.CloseFile();
            }
        }
        public void Flush()
        {
            lock (m_lock)
            {
                m_FileProxy.Flush();
            }
        }
        public void ModifyFileLength()
        {
            lock (m_lock)
            {
                m_FileProxy.ModifyFileLength();
            }
        }
        public void SetFileHeadSize(int nHeadSize)
        {
            m_nFileHeadSize = nHeadSize;
        }
        public int GetFileHeadSize()
        {
            return m_nFileHeadSize;
        }
        //[fileoffset , fileoffset+count]
        public int ReadHeadData(byte[] array, int nFileoffset, int count)
        {
            int nRead = 0;
            lock (m_lock)
            {
                nRead = m_FileProxy.ReadData(nFileoffset, array, 0, count);
            }
            return nRead;
        }

        /// <summary>
        /// Returns false without writing when the range would pass the head region, e.g. 60 bytes
        /// at offset 10 with a 64-byte head.
        /// </summary>
        public bool WriteHeadData(int fileoffset, byte[] array, int arrayoffset, int count)
        {
            if (count + fileoffset > m_nFileHeadSize)
            {
                return false;
            }
            bool bOk = false;
            lock (m_lock)
            {
                bOk = m_FileProxy.WriteData(fileoffset, array, arrayoffset, count);
            }
            return bOk;
        }

        /// <summary>
        /// Reads in 1 MB pieces followed by one remainder read. For example, 2.5 MB gives two full
        /// reads and one 0.5 MB read. This method holds the lock for all reads, and it returns the total
        /// byte count the proxy reports, which can be less than requested.
        /// </summary>
        public int ReadFileData(long nSeekPos, int nReadByteSize, byte[] aData, int nOffset)
        {
            int buffer = 1 * 1024 * 1024;
            int times = nReadByteSize / buffer;
            int nReadBytes = 0;

            lock (m_lock)
            {
                int i;
                for (i = 0; i < times; i++)
                {
                    int theSize = m_FileProxy.ReadData(nSeekPos + (i * buffer), aData, nOffset + (i * buffer), buffer);
                    nReadBytes += theSize;
                }

                int mod = nReadByteSize % buffer;
                if (0 != mod)
                {
                    // The remainder read starts where the full pieces ended, in both the file and
                    // the array, so the data lands contiguously.
                    int theSize = m_FileProxy.ReadData(nSeekPos + times * buffer, aData, nOffset + times * buffer, mod);
                    nReadBytes += theSize;
                }
            }
            return nReadBytes;
        }

        /// <summary>
        /// Returns false for a null buffer, a closed file or a non-positive length; otherwise
        /// returns true whether or not the proxy's write succeeded.
        /// </summary>
        public bool SaveFileData(int nSaveLen, byte[] buffer)
        {
            if (buffer == null || !m_FileProxy.IsOpen() || nSaveLen <= 0)
            {
                return false;
            }
            bool ret = false;
            
            lock (m_lock)
            {

                /// (1) 获取当前数据文件中的文件长度，并根据文件长度确定写入起始位置
                long nSeekPos = 0;
                // If the size cannot be read or is below the head size, the file is extended to
                // the head size first: with a 64-byte head an empty file gets its first record at
                // 64, and the next one directly after it.
                if (!m_FileProxy.GetFileSize(out nSeekPos))
                {
                    m_FileProxy.SetLength(m_nFileHeadSize);
                    nSeekPos = m_nFileHeadSize;
                }
                else if (nSeekPos < m_nFileHeadSize)
                {
                    m_FileProxy.SetLength(m_nFileHeadSize);
                    nSeekPos = m_nFileHeadSize;
                }
                /// (2) 执行写入操作
                m_FileProxy.WriteData(nSeekPos, buffer, 0, nSaveLen); //提请请注意：写入定宽文件时不严格要求每次写入数据的大小总是与定宽单元的大小一致。

                ret = true;
            }


            return ret;
        }
        /// <summary>
        /// 通过执行打开操作后，获取文件长度，保证文件始终关闭状态。
        /// </summary>
        /// <param name="strDir"> 关心文件对应的文件目录</param>
        /// <param name="name"> 关心文件名</param>
        /// <param name="postfix"> 关心文件的后缀名</param>
        /// <returns></returns>
        public long GetFileLength(string strDir, string name, string postfix)
        {
            if (!this.OpenFile(strDir, name, postfix, false))
            {
                return 0;
            }

            long nSize = 0;
            lock (m_lock)
            {
                m_FileProxy.GetFileSize(out nSize);
            }
            this.CloseFile();
            return nSize;
        }
    }
}
