using System;
using System.IO;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 一段录音文件：文件序号、文件名、开始时间（秒）、所在目录和显示名称；
    /// 采集时把收到的字节原样追加到文件
    /// </summary>
    public class AudioFile
    {
        private const string XML_INDEX = "FileIndex";
        private const string XML_NAME = "FileName";
        private const string XML_STARTTIME = "StartTime";
        private const string XML_FOLDER = "FileFolder";
        private const string XML_DEFAULTNAME = "DefaultName";

        private int m_nFileIndex;
        private string m_strFileName = "";
        private double m_dbStartTime;
        private string m_strFolder = "";
        private string m_strDefaultName = "";
        private FileStream m_Stream;

        public void SetFileParam(int index, string fileName, double startTime)
        {
            m_nFileIndex = index;
            m_strFileName = fileName;
            m_dbStartTime = startTime;
            if (string.IsNullOrEmpty(m_strDefaultName))
            {
                m_strDefaultName = fileName;
            }
        }

        public int GetFileIndex() { return m_nFileIndex; }
        public string GetFileName() { return m_strFileName; }
        public double GetStartTime() { return m_dbStartTime; }
        public string GetFileFolder() { return m_strFolder; }
        public string GetDefaultName() { return m_strDefaultName; }
        public void SetDefaultName(string name) { m_strDefaultName = name; }
        public void SetFileFloder(string folder) { m_strFolder = folder ?? ""; }

        public string GetFilePath()
        {
            return Path.Combine(m_strFolder, m_strFileName);
        }

        /// <summary>
        /// 新建（覆盖）文件准备写入
        /// </summary>
        public void CreateFile()
        {
            CloseFile();
            if (!string.IsNullOrEmpty(m_strFolder))
            {
                Directory.CreateDirectory(m_strFolder);
            }
            m_Stream = new FileStream(GetFilePath(), FileMode.Create, FileAccess.Write, FileShare.Read);
        }

        /// <summary>
        /// 打开已有文件，在文件尾继续写入
        /// </summary>
        public void Open()
        {
            CloseFile();
            m_Stream = new FileStream(GetFilePath(), FileMode.Append, FileAccess.Write, FileShare.Read);
        }

        public void Write(byte[] buffer, int nBytesCount)
        {
            if (m_Stream == null)
            {
                return;
            }
            m_Stream.Write(buffer, 0, nBytesCount);
        }

        public void CloseFile()
        {
            if (m_Stream != null)
            {
                m_Stream.Close();
                m_Stream = null;
            }
        }

        /// <summary>
        /// 清空已写入的内容，文件保持打开
        /// </summary>
        public void ResetFile()
        {
            if (m_Stream != null)
            {
                m_Stream.SetLength(0);
            }
        }

        public void SaveFileAttri(XmlElement node)
        {
            ExtFun.AddChild(node, XML_INDEX, m_nFileIndex);
            ExtFun.AddChild(node, XML_NAME, m_strFileName);
            ExtFun.AddChild(node, XML_STARTTIME, m_dbStartTime);
            ExtFun.AddChild(node, XML_FOLDER, m_strFolder);
            ExtFun.AddChild(node, XML_DEFAULTNAME, m_strDefaultName);
        }

        public void LoadFileAttri(XmlNode node)
        {
            ExtFun.GetValue(node, XML_INDEX, ref m_nFileIndex);
            ExtFun.GetValue(node, XML_NAME, ref m_strFileName);
            ExtFun.GetValue(node, XML_STARTTIME, ref m_dbStartTime);
            ExtFun.GetValue(node, XML_FOLDER, ref m_strFolder);
            ExtFun.GetValue(node, XML_DEFAULTNAME, ref m_strDefaultName);
        }
    }
}
