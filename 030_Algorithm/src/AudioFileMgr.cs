/*
 * Keeps an ordered list of audio file entries, each identified by an integer index, and forwards
 * per-file work (create, open, write, name and path lookups) to the first entry whose index
 * matches. Requests for an unknown index do nothing or return an empty string. The list is filled
 * either by AddFileParam or by LoadParamNode, which rebuilds it from an "AudioFiles" XML element.
 * SaveParamNode writes the same structure back, so a save followed by a load restores the entries
 * in the same order. Bulk calls such as CloseFile, ResetFile and the list getters walk every entry
 * in insertion order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Algorithm
{
    class AudioFileMgr
    {
        /// <summary>
        /// Name of the XML element that wraps every saved entry, shared by SaveParamNode and
        /// LoadParamNode.
        /// </summary>
        public const string AUDIOFILES = "AudioFiles";
        /// <summary>
        /// Entries may share an index when their name, start time or folder differ; index lookups
        /// then always hit the earliest added one.
        /// </summary>
        private List<AudioFile> m_lstFile;
        public AudioFileMgr()
        {
            m_lstFile = new List<AudioFile>();
        }
        public void CreateFile(int index)
        {
            AudioFile audioFile = GetAudioFile(index);
            if (null == audioFile)
            {
                return;
            }
            audioFile.CreateFile();
        }
        public void Open(int index)
        {
            AudioFile audioFile = GetAudioFile(index);
            if (null == audioFile)
            {
                return;
            }
            audioFile.Open();
        }
        /// <summary>
        /// Closes every entry, not just one index.
        /// </summary>
        public void CloseFile()
        {
            foreach (AudioFile audioFile in m_lstFile)
            {
                audioFile.CloseFile();
            }
        }
        /// <summary>
        /// Drops the entries without closing them; call CloseFile first if files may be open.
        /// </summary>
        public void ClearInfos()
        {
            m_lstFile.Clear();
        }
        public void ResetFile()
        {
            foreach (AudioFile audioFile in m_lstFile)
            {
                audioFile.ResetFile();
            }
        }
        /// <summary>
        /// Bytes for an unknown index are silently discarded.
        /// </summary>
        public void Write(byte[] buffer, int nBytesCount, int fileIndex)
        {
            AudioFile audioFile = GetAudioFile(fileIndex);
            if (null == audioFile)
            {
                return;
            }
            audioFile.Write(buffer, nBytesCount);
        }
        public void AddFileParam(int index, string fileName, double startTime, string strDirectory)
        {
            // Appends a trailing backslash so the duplicate check compares folders consistently,
            // e.g. "D:\rec" and "D:\rec\" both become "D:\rec\"; an empty or null folder is left
            // as is.
            if (!string.IsNullOrEmpty(strDirectory) && !strDirectory.EndsWith("\\"))
            {
                strDirectory = strDirectory + "\\";

            }
            // A new entry is added only when no existing one matches all four values; an exact
            // repeat is ignored.
            AudioFile file = GetAudioFile(index, fileName, startTime,strDirectory);
            if (null == file)
            {
                AudioFile audioFile = new AudioFile();
                audioFile.SetFileParam(index, fileName, startTime);
                audioFile.SetFileFloder(strDirectory);
                m_lstFile.Add(audioFile);
            }
        }
        public string GetFileName(int index)
        {
            string strFileName = "";
            AudioFile audioFile = GetAudioFile(index);
            if (null != audioFile)
            {
                strFileName = audioFile.GetFileName();
            }
            return strFileName;
        }
        public string GetFilePath(int index)
        {
            string strPath = "";
            AudioFile audioFile = GetAudioFile(index);
            if (null != audioFile)
            {
                strPath = audioFile.GetFilePath();
            }
            return strPath;
        }
        /// <summary>
        /// This and the next three getters return lists that line up position by position with the
        /// entry order, so element i of each describes the same file.
        /// </summary>
        public List<string> GetDefaultNames()
        {
            List<string> defaultNames = new List<string>();
            foreach (AudioFile audioFile in m_lstFile)
            {
                defaultNames.Add(audioFile.GetDefaultName());
            }
            return defaultNames;
        }
        public List<string> GetFilePaths()
        {
            List<string> strPaths = new List<string>();
            foreach (AudioFile audioFile in m_lstFile)
            {
                strPaths.Add(audioFile.GetFilePath());
            }
            return strPaths;
        }
        public List<double> GetStartTimes()
        {
            List<double> startTimes = new List<double>();
            foreach (AudioFile audioFile in m_lstFile)
            {
                startTimes.Add(audioFile.GetStartTime());
            }
            return startTimes;
        }
        public List<int> GetFileIndexs()
        {
            List<int> indexs = new List<int>();
            foreach (AudioFile audioFile in m_lstFile)
            {
                indexs.Add(audioFile.GetFileIndex());
            }
            return indexs;
        }
        public void SetDefaultFileName(string defaultName, int index)
        {
            AudioFile audioFile = GetAudioFile(index);
            if (null == audioFile)
            {
                return;
            }
            audioFile.SetDefaultName(defaultName);
        }
        public void SetFileFloder(string strFileFloder)
        {
            foreach (AudioFile file in m_lstFile)
            {
                if (null != file)
                {
                    file.SetFileFloder(strFileFloder);
                }
            }
        }
        /// <summary>
        /// Returns null when nothing matches, which every caller checks before use.
        /// </summary>
        private AudioFile GetAudioFile(int index)
        {
            return m_lstFile.Where(s => s.GetFileIndex() == index).FirstOrDefault();
        }
        private AudioFile GetAudioFile(int index, string fileName, double startTime, string strDirectory)
        {
            return m_lstFile.Where(s => s.GetFileIndex() == index && s.GetFileName() == fileName && s.GetStartTime() == startTime && s.GetFileFolder() == strDirectory).FirstOrDefault();
        }
        /// <summary>
        /// Writes one "AudioFile" child per entry under a new "AudioFiles" element appended to the
        /// given node; null entries are skipped.
        /// </summary>
        public void SaveParamNode(XmlElement node)
        {
            XmlElement fileRootNode = node.OwnerDocument.CreateElement(AUDIOFILES);
            XmlElement fileNode;
            foreach (AudioFile file in m_lstFile)
            {
                if (null == file)
                {
                    continue;
                }

                fileNode = node.OwnerDocument.CreateElement("AudioFile");
                file.SaveFileAttri(fileNode);
                fileRootNode.AppendChild(fileNode);
            }

            node.AppendChild(fileRootNode);
        }
        public void LoadParamNode(XmlNode node)
        {
            // Clearing first means a missing or empty "AudioFiles" element leaves the manager with
            // no entries.
            m_lstFile.Clear();
            XmlNode rootNode = node.SelectSingleNode(AUDIOFILES);
            if (null == rootNode)
            {
                return;
            }
            XmlNodeList lstNodes = rootNode.SelectNodes("AudioFile");
            if (lstNodes == null || lstNodes.Count == 0)
            {
                return;
            }
            for (int i = 0; i < lstNodes.Count; i++)
            {
                AudioFile file = new AudioFile();
                file.LoadFileAttri(lstNodes[i]);
                m_lstFile.Add(file);
            }
        }
    }
}
