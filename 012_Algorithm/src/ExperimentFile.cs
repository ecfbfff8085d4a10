/*
 * Wraps one FileStream at a time for positioned binary writes. OpenFile builds the path and opens
 * or reopens the stream, and WriteData seeks to an absolute offset and writes. Flush, GetLength,
 * CloseFile and DelFile act on whatever stream is open, and each of them tolerates a closed one.
 */
using System;
using System.IO;

namespace Algorithm
{
    public class ExperimentFile
    {
        // 文件对象。
        private string m_strFilePath;
        private FileStream m_File;

        // 构造函数。
        public ExperimentFile()
        {
            m_File = null;
        }

        // 打开文件。
        public bool OpenFile(string strDir, string name, string postfix, bool bCreate)
        {
            // A backslash is appended when missing, so dir "D:\1", name "a" and postfix ".dat"
            // give "D:\1\a.dat".
            if (!strDir.EndsWith("\\")) { strDir = string.Format("{0}\\", strDir); }
            m_strFilePath = strDir + name + postfix;

            // Any stream left from an earlier OpenFile is closed first, so the handle is not
            // leaked when the object is reused for another path.
            if (m_File != null) // 首先关闭文件。
            {
                m_File.Close();
                m_File = null;
            }

            bool bOk = true;

            try
            {
                if (bCreate)
                {
                    m_File = new FileStream(m_strFilePath, FileMode.Create);
                }
                else
                {
                    // Without bCreate an existing file is opened and its contents are kept. If
                    // that open fails for any reason, the file is created (or truncated) instead.
                    try
                    {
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
                if (m_File != null)
                {
                    m_File.Close();
                }
                m_File = null;
                bOk = false;
            }

            return bOk;
        }

        // 文件（是否打开）。
        public bool IsOpen()
        {
            if (m_File == null) { return false; }
            return true;
        }

        // 定位并写入数据。
        public bool WriteData(long nSeekPos, byte[] aData, int nDataOffset, int nSaveByteSize)
        {
            if (m_File == null) { return false; }
            // The position counts from the start of the file, so writes can land anywhere. A
            // position past the end extends the file when written.
            m_File.Seek(nSeekPos, SeekOrigin.Begin);
            m_File.Write(aData, nDataOffset, nSaveByteSize);
            return true;
        }

        // 刷新缓冲区。
        public void Flush()
        {
            if(m_File != null)
            {
                m_File.Flush();
            }
        }

        /// <summary>
        /// 关闭协议包文件
        /// </summary>
        public void CloseFile()
        {
            if (m_File != null)
            {
                m_File.Close();
                m_File = null;
            }
        }

        // 删除文件。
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
                    System.IO.File.Delete(m_strFilePath);
                    m_strFilePath = "";
                }
            }
            catch (System.Exception)
            {

            }
            return true;
        }

        // 获取长度。
        public long GetLength()
        {
            long nFileLength = 0;
            if (m_File != null) { nFileLength = m_File.Length; }
            return nFileLength;
        }

    }
}
