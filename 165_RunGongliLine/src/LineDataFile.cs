/*
 * Wraps a single FileStream for a data file addressed by directory, name and suffix, offering open
 * or create, reads and writes at absolute offsets, length queries, truncation and deletion. Each
 * operation checks for an open stream and falls back to 0, false or doing nothing when there is
 * none. OpenFile closes any earlier stream first, so one instance holds at most one open file at a
 * time.
 */
using System;
using System.IO;
using System.Diagnostics; 

namespace RunGongliLine
{
    /// <summary>
    /// 数据文件类
    /// </summary>
    class LineDataFile
    {
        /// <summary>
        /// 文件路径(文件所在目录+文件名+文件后缀名)
        /// </summary>
        public string m_strFilePath;
        /// <summary>
        /// 文件流
        /// </summary>
        protected FileStream m_File;
        /// <summary>
        /// 构造函数
        /// </summary>
        public LineDataFile()
        {
            m_strFilePath = "";
        }

        /// <summary>
        /// 打开/新建数据文件
        /// </summary>
        /// <param name="strDir">文件目录</param>
        /// <param name="name">文件名</param>
        /// <param name="postfix">文件后缀名</param>
        /// <param name="bCreate">true-覆盖;false-正常打开,不覆盖</param>
        /// <returns>true-成功;false-失败</returns>
        public bool OpenFile(string strDir, string name, string postfix, bool bCreate)
        {
            // Name and suffix are joined as they are, so name "a" with suffix ".mil" gives a.mil
            // inside strDir.
            m_strFilePath = Path.Combine(strDir, name + postfix);
            if (m_File != null)
            {
                m_File.Close();
                m_File = null;
            }
            bool bRet = true;
            try
            {
                if (bCreate)
                {
                    // FileMode.Create truncates an existing file to zero length or creates a new
                    // one.
                    m_File = new FileStream(m_strFilePath, FileMode.Create);
                }
                else
                {
                    try
                    {
                        // When opening throws, for example because the file does not exist, a new
                        // empty file is created instead, so bCreate false still yields an open
                        // stream in that case.
                        m_File = new FileStream(m_strFilePath, FileMode.Open);
                    }
                    catch (System.Exception)
                    {
                        m_File = new FileStream(m_strFilePath, FileMode.Create);
                    }
                }
            }
            catch (System.Exception)
            {
                // Any failure, including one in the fallback create, leaves no stream and returns
                // false after a trace message.
                if (m_File != null)
                {
                    m_File.Close();
                }
                m_File = null;
                bRet = false;
                Trace.WriteLine("CreateDataFile Error " + m_strFilePath);
            }
            return bRet;
        }
        /// <summary>
        /// 判断文件是否打开
        /// </summary>
        /// <returns>文件是否打开</returns>
        public bool IsOpen()
        {
            if (m_File == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 文件刷新
        /// </summary>
        public void Flush()
        {
            if (m_File != null)
            {
                // Flush(true) also asks the operating system to write its buffers to disk, not
                // just the stream's own buffer.
                m_File.Flush(true);
            }
        }
        /// <summary>
        /// 关闭数据文件
        /// </summary>
        public void CloseFile()
        {
            if (m_File != null)
            {
                m_File.Close();
                m_File = null;
            }
        }
        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="nSize">文件大小(长度)</param>
        /// <returns>true-成功;false-失败</returns>
        public bool GetFileSize(out long nSize)
        {
            nSize = 0;
            if (m_File == null)
            {
                return false;
            }
            nSize = m_File.Length;
            return true;
        }

        /// <summary>
        /// 设置文件大小
        /// </summary>
        /// <param name="nSize">文件大小(长度)</param>
        public void SetLength(long nSize)
        {
            if (m_File == null)
            {
                return;
            }
            m_File.SetLength(nSize);
        }
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <returns>true-成功;false-失败</returns>
        public bool DelFile()
        {
            try
            {
                if (m_File != null)
                {
                    m_File.Close();
                    m_File = null;
                }
                if (m_strFilePath != "")
                {
                    // Returns true even when the delete throws; the exception is only traced.
                    File.Delete(m_strFilePath);
                    m_strFilePath = "";
                }
            }
            catch (System.Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
            return true;
        }
        /// <summary>
        /// 清空数据
        /// </summary>
        /// <param name="nDataFileHeadSize">文件头大小</param>
        /// <returns>true-成功;false-失败</returns>
        public bool ClearData(int nDataFileHeadSize)
        {
            if (m_File != null)
            {
                // Truncates to the header size, keeping the header bytes and dropping all data
                // after them; with no open file nothing happens, yet true is returned.
                m_File.SetLength(nDataFileHeadSize);
            }
            return true;
        }
        public void ModifyFileLength()
        {
        }
        /// <summary>
        /// 数据读取
        /// </summary>
        /// <param name="nSeekPos">文件指针位置</param>
        /// <param name="aData">保存数据的buffer</param>
        /// <param name="nDataOffset">数据偏移位置</param>
        /// <param name="nReadByteSize">读取大小(单位：字节)</param>
        /// <returns>read数据大小</returns>
        public int ReadData(long nSeekPos, byte[] aData, int nDataOffset, int nReadByteSize)
        {
            if (m_File == null)
            {
                return 0;
            }
            // Seeks to an absolute offset on every call, so calls do not depend on earlier
            // positions; a single Read may return fewer bytes than asked for, and 0 at end of
            // file.
            m_File.Seek(nSeekPos, SeekOrigin.Begin);
            return m_File.Read(aData, nDataOffset, nReadByteSize);
        }
        /// <summary>
        /// 数据写入
        /// </summary>
        /// <param name="nSeekPos">文件指针位置</param>
        /// <param name="aData">保存数据的数组</param>
        /// <param name="nDataOffset">偏移</param>
        /// <param name="nSaveByteSize">保存数据大小(单位：字节)</param>
        /// <returns>true-成功;false-失败</returns>
        public bool WriteData(long nSeekPos, byte[] aData, int nDataOffset, int nSaveByteSize)
        {
            if (m_File == null)
            {
                return false;
            }
            // Writing past the current end extends the file, and existing bytes at the offset are
            // overwritten.
            m_File.Seek(nSeekPos, SeekOrigin.Begin);
            m_File.Write(aData, nDataOffset, nSaveByteSize);
            return true;
        }
    }
}
