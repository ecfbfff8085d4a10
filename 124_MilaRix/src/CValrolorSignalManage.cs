/*
 * Three layers of managers look up signals in acquisition files: a top-level list of run managers,
 * each holding per-file managers that own a data file operator and a time file operator. Every
 * lookup on the top layer scans all runs and files for an entry whose find parameter matches, then
 * delegates to that file manager. The file manager creates signals on first request from the
 * header list chosen by its file type. It caches them and attaches its shared data operator, time
 * operator and sample collection to each one. Dispose cascades downward, dropping cached signals
 * and closing both files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// 包含所有MOOG相关文件的管理器
    /// 包括分速号管理器，以及信号管理器
    /// 分速号管理器：关联该分速号下的所有MOOG采集文件
    /// </summary>
    public class CValrolorSignalManage
    {
        /// <summary>
        /// Filled from outside; lookups scan it in order, so when two file entries match the same
        /// parameter, the earliest one answers every lookup except CloseFile and GetFindParam.
        /// </summary>
        public List<CRunFileManage> m_RunManage = new List<CRunFileManage>();

        /// <summary>
        /// Returned by GetDataOffset only when no file entry matches; a matching entry that lacks
        /// the signal name gives 0 instead.
        /// </summary>
        public const int InValidOffset = -1;
        /// <summary>
        /// Returned by GetDataFilePath when no file entry matches the parameter.
        /// </summary>
        public const string InValidFilePath = "";
        public CValrolorSignalManage()
        {
        }

        /// <summary>
        /// 打开文件
        /// </summary>
        public bool OpenFile(CValrolorFindParam param)
        {
            // Stops at the first match, so only that entry is opened; returns false when nothing
            // matches.
            foreach (CRunFileManage FileManage in m_RunManage)
            {
                foreach (CValrolorFileManage ValrolorManage in FileManage.m_lstValrolorFileManage)
                {
                    if (ValrolorManage.m_ValrolorParam.IsSame(param))
                    {
                        return ValrolorManage.OpenFile();
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        public void CloseFile(CValrolorFindParam param)
        {
            // Unlike OpenFile this does not stop at a match, so every entry whose parameter
            // matches is closed.
            foreach (CRunFileManage FileManage in m_RunManage)
            {
                foreach (CValrolorFileManage ValrolorManage in FileManage.m_lstValrolorFileManage)
                {
                    if (ValrolorManage.m_ValrolorParam.IsSame(param))
                    {
                        ValrolorManage.CloseFile();
                    }
                }
            }
        }

        /// <summary>
        /// 获取信号
        /// </summary>
        public CFileSerialSignal GetSignal(CValrolorFindParam param, String signalName)
        {
            foreach (CRunFileManage FileManage in m_RunManage)
            {
                foreach (CValrolorFileManage ValrolorManage in FileManage.m_lstValrolorFileManage)
                {
                    if (ValrolorManage.m_ValrolorParam.IsSame(param))
                    {
                        // Returns a cached signal or creates one; null both when no entry matches
                        // and when the entry has no header of that name.
                        return ValrolorManage.FindSignal(signalName, param.IsFastSignal);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 获取信号的数据偏移量
        /// </summary>
        public Int64 GetDataOffset(CValrolorFindParam param, String signalName)
        {
            foreach (CRunFileManage FileManage in m_RunManage)
            {
                foreach (CValrolorFileManage ValrolorManage in FileManage.m_lstValrolorFileManage)
                {
                    if (ValrolorManage.m_ValrolorParam.IsSame(param))
                    {
                        // Delegated result is 0, not InValidOffset, when the entry exists but the
                        // signal name is unknown.
                        return ValrolorManage.GetDataOffset(signalName);
                    }
                }
            }

            return InValidOffset;
        }

        /// <summary>
        /// 获取数据文件路径
        /// </summary>
        public string GetDataFilePath(CValrolorFindParam param)
        {
            foreach (CRunFileManage FileManage in m_RunManage)
            {
                foreach (CValrolorFileManage ValrolorManage in FileManage.m_lstValrolorFileManage)
                {
                    if (ValrolorManage.m_ValrolorParam.IsSame(param))
                    {
                        return ValrolorManage.GetDataFilePath();
                    }
                }
            }

            return InValidFilePath;
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        public CValrolorFindParam GetFindParam(String runName, String runSerial,
                            ValrolorFileType valrolorFileType, String fileName)
        {
            // Stays null when no entry in any run matches the four values.
            CValrolorFindParam findParam = null;
            foreach (CRunFileManage FileManage in m_RunManage)
            {
                foreach (CValrolorFileManage ValrolorManage in FileManage.m_lstValrolorFileManage)
                {
                    if (ValrolorManage.m_ValrolorParam.IsSame(runName, runSerial, valrolorFileType, fileName))
                    {
                        findParam = ValrolorManage.m_ValrolorParam;
                        // This break leaves only the inner loop, so the scan goes on through later
                        // runs and a match there overwrites the result; the last run with a match
                        // wins.
                        break;
                    }
                }
            }

            return findParam;
        }

        /// <summary>
        /// 获取信号头
        /// </summary>
        public List<ValrolorSignalHeader> GetSignalHeader(ValrolorFileType fileType, String runName)
        {
            // A new list is filled, so callers may change it without touching the run's stored
            // headers.
            List<ValrolorSignalHeader> lstCommonHeader = new List<ValrolorSignalHeader>();
            foreach (CRunFileManage FileManage in m_RunManage)
            {
                // A run with no file entries is skipped even when its name matches, and the result
                // is then empty.
                if (FileManage.m_lstValrolorFileManage.Count > 0)
                {
                    String name = FileManage.m_RunName;
                    if (runName == name)
                    {
                        lstCommonHeader.AddRange(FileManage.GetSignalHeader(fileType));
                        break;
                    }
                }
            }

            return lstCommonHeader;
        }

        /// <summary>
        /// 释放信号
        /// </summary>
        public void ReleaseSignal()
        {
            // Each file entry removes the cached signals for which IsExistFireDataChangedEvent
            // returns false; the others stay cached.
            foreach (CRunFileManage FileManage in m_RunManage)
            {
                FileManage.ReleaseSignal();
            }
        }

        /// <summary>
        /// 目标很明确：关闭文件，释放内存，清除关联
        /// </summary>
        public void Dispose()
        {
            foreach (CRunFileManage FileManage in m_RunManage)
            {
                FileManage.Dispose();
            }
            // Cleared after every run is disposed, so later lookups find nothing and return their
            // not-found values.
            m_RunManage.Clear();
        }
    }

    /// <summary>
    /// 分速度的MOOG管理器
    /// 哪一个分速度的数据
    /// </summary>
    public class CRunFileManage
    {
        public String m_RunSerial;
        /// <summary>
        /// 分速度的名称
        /// </summary>
        public String m_RunName;
        /// <summary>
        /// Starts null and is not assigned anywhere in this class.
        /// </summary>
        public ValrolorFileHeadInfo m_ValrolorFileHeadInfo;

        /// <summary>
        /// 普通信号头信息
        /// 包括长期趋势文件头 和 低速文件头信息
        /// </summary>
        private List<ValrolorSignalHeader> m_lstCommonSignalHeader;
        /// <summary>
        /// 高速文件头信息
        /// 包括 REC文件头信息 NVH文件头信息 LNVH文件头信息
        /// </summary>
        private List<ValrolorSignalHeader> m_lstHighSpeedSignalHeader;
        /// <summary>
        /// Public and filled from outside; the top-level manager iterates it directly for every
        /// lookup.
        /// </summary>
        public List<CValrolorFileManage> m_lstValrolorFileManage;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CRunFileManage()
        {
            m_ValrolorFileHeadInfo = null;
            m_lstCommonSignalHeader = new List<ValrolorSignalHeader>();
            m_lstHighSpeedSignalHeader = new List<ValrolorSignalHeader>();
            m_lstValrolorFileManage = new List<CValrolorFileManage>();
        }

        /// <summary>
        /// 获取信号头 普通 高速
        /// </summary>
        public List<ValrolorSignalHeader> GetSignalHeader(ValrolorFileType fileType)
        {
            // Only FastData selects the high-speed list; every other file type gets the common
            // list. The stored list itself is returned, so changes by the caller alter this run's
            // headers.
            if (fileType == ValrolorFileType.FastData)
            {
                return m_lstHighSpeedSignalHeader;
            }
            else
            {
                return m_lstCommonSignalHeader;
            }
        }

        /// <summary>
        /// 获取文件数
        /// </summary>
        public Int32 GetFileCount()
        {
            // Sums the per-file counts; with one FastData file using two distinct rates and one
            // other file, the result is 2 + 1 = 3.
            Int32 count = 0;
            foreach (CValrolorFileManage FileManage in m_lstValrolorFileManage)
            {
                count += FileManage.GetFileCount();
            }

            return count;
        }

        /// <summary>
        /// 获取文件头 长期文件 低速文件 
        /// </summary>
        public List<ValrolorSignalHeader> GetCommonSignalHeader()
        {
            return m_lstCommonSignalHeader;
        }

        /// <summary>
        /// 获取文件头 高速文件
        /// </summary>
        public List<ValrolorSignalHeader> GetHighSpeedSignalHeader()
        {
            return m_lstHighSpeedSignalHeader;
        }

        /// <summary>
        /// 获取文件信号名称
        /// </summary>
        public List<String> GetCommonSignalNameList()
        {
            // Names follow the order of the common header list and may repeat if headers repeat.
            return m_lstCommonSignalHeader.Select(s => s.GetSignalName()).ToList();
        }

        /// <summary>
        /// 释放现有信号
        /// </summary>
        public void ReleaseSignal()
        {
            foreach (CValrolorFileManage FileManage in m_lstValrolorFileManage)
            {
                FileManage.ReleaseSignal();
            }
        }

        /// <summary>
        /// 目标很明确：关闭文件，释放内存，清除关联
        /// </summary>
        public void Dispose()
        {
            foreach (CValrolorFileManage FileManage in m_lstValrolorFileManage)
            {
                FileManage.Dispose();
            }
        }
    }

    /// <summary>
    /// MOOG文件管理器，Sigma,NVH,REC,ELE
    /// </summary>
    public class CValrolorFileManage
    {
        /// <summary>
        /// 普通信号头信息
        /// 包括长期趋势文件头 和 低速文件头信息
        /// </summary>
        private List<ValrolorSignalHeader> m_lstCommonSignalHeader;
        /// <summary>
        /// 高速文件头信息
        /// 包括 REC文件头信息 NVH文件头信息 LNVH文件头信息
        /// </summary>
        private List<ValrolorSignalHeader> m_lstHighSpeedSignalHeader;

        /// <summary>
        /// Identity used by every IsSame comparison in the top-level lookups.
        /// </summary>
        public CValrolorFindParam m_ValrolorParam;
        public ValrolorFileType m_ValrolorFileType;

        /// <summary>
        /// Cache of signals already created by FindSignal, searched by name before a new one is
        /// built.
        /// </summary>
        protected List<CFileSerialSignal> m_lstSignal;
        /// <summary>
        /// Parallel to the header list returned by GetHeader: the offset at index i belongs to
        /// header i, so both lists must keep the same order and length.
        /// </summary>
        protected List<Int64> m_lstSignalOffset;
        private String m_FilePath;
        private String m_TimePath;

        private SourceDataOperator m_FileOperator;
        private ValrolorTimeFileOperator m_TimeOperator;
        private CDataCollect m_SampleDataCollect;//采样率集合

        /// <summary>
        /// 构造方法
        /// </summary>
        public CValrolorFileManage(CValrolorFindParam findParam,
                            List<ValrolorSignalHeader> commonHeader,
                            List<ValrolorSignalHeader> highSpeedHeader,
                            String filePath,
                            String timePath,
                            ValrolorFileType valrolorFileType,
                            List<Int64> lstSignalOffset)
        {
            // The lists are kept by reference, not copied, so they can be shared with the owning
            // run's header lists.
            m_lstCommonSignalHeader = commonHeader;
            m_lstHighSpeedSignalHeader = highSpeedHeader;
            m_ValrolorParam = findParam;
            m_FilePath = filePath;
            m_TimePath = timePath;
            m_ValrolorFileType = valrolorFileType;
            m_lstSignalOffset = lstSignalOffset;

            m_lstSignal = new List<CFileSerialSignal>();
            m_FileOperator = new SourceDataOperator();
            m_TimeOperator = new ValrolorTimeFileOperator();
            m_SampleDataCollect = new CDataCollect();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(List<float> freqs, List<Int64> counts)
        {
            // Reads element 0 of both lists, so empty lists throw; freqs and counts are paired by
            // index.
            m_SampleDataCollect.SetTotalDataCount(freqs[0], counts[0]);
            m_SampleDataCollect.SetTotalCounts(freqs, counts);
            m_FileOperator.SetParam(m_SampleDataCollect, 8, 1024, 100f,
                                    1, 0);
            m_FileOperator.ChangeSaveMode(1);
        }

        /// <summary>
        /// 释放信号
        /// </summary>
        public bool ReleaseSignal()
        {
            // Signals to drop are collected first and removed afterwards, so the indexed scan over
            // the cache is not disturbed by removals.
            List<CFileSerialSignal> lstRemove = new List<CFileSerialSignal>();
            for (int i = 0;i<m_lstSignal.Count;i++)
            {
                CFileSerialSignal cS = m_lstSignal[i];
                if (!cS.IsExistFireDataChangedEvent())
                {
                    lstRemove.Add(cS);
                }
            }

            foreach (CFileSerialSignal cS in lstRemove)
            {
                m_lstSignal.Remove(cS);
            }

            // True only when no signal remains cached after the sweep.
            return m_lstSignal.Count == 0;
        }

        /// <summary>
        /// 打开文件
        /// </summary>
        public bool OpenFile()
        {
            // Both opens are attempted whatever the first result is, so the time file can end up
            // open even when the data file failed.
            bool bS = m_FileOperator.OpenFile(m_FilePath, false);
            // FastData files open their time file in mode 1 and all other types in mode 0.
            Int32 timeMode = m_ValrolorFileType == ValrolorFileType.FastData ? 1 : 0;
            bool bS2 = m_TimeOperator.OpenTime(m_TimePath, timeMode);

            // Success requires both files to open; a data failure returns false whatever the time
            // result was.
            if (bS)
            {
                return bS2;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        public void CloseFile()
        {
            m_FileOperator.CloseFile();
            m_TimeOperator.CloseFile();
        }

        /// <summary>
        /// 生命周期结束
        /// </summary>
        public bool Dispose()
        {
            // Signals that IsExistFireDataChangedEvent keeps are not dropped here, yet both files
            // are closed beneath them; the return value is always true.
            ReleaseSignal();
            CloseFile();
            return true;
        }

        /// <summary>
        /// 获取信号的偏移量
        /// </summary>
        public Int64 GetDataOffset(String name)
        {
            // Stays 0 when FindHeader finds no header by that name.
            Int64 offsetValue = 0;
            int index;
            ValrolorSignalHeader header = FindHeader(name, out index);
            if (header != null)//找到信号头
            {
                offsetValue = m_lstSignalOffset[index];
            }

            return offsetValue;
        }

        /// <summary>
        /// 获取数据文件的路径
        /// </summary>
        public String GetDataFilePath()
        {
            return m_FilePath;
        }

        /// <summary>
        /// 查找信号
        /// 如果没有，生成一个
        /// </summary>
        public CFileSerialSignal FindSignal(String name, bool isFastSignal)
        {
            //先查找信号
            for (int i = 0; i < m_lstSignal.Count; i++)
            {
                // A cached signal is returned by name alone, so isFastSignal is ignored for it and
                // the kind chosen on first creation stays.
                if (m_lstSignal[i].GetName() == name)
                {
                    return m_lstSignal[i];
                }
            }

            //没有找到，生成信号
            int index;
            // index is the header's position, used to pick its offset from the parallel offset
            // list.
            ValrolorSignalHeader header = FindHeader(name, out index);
            if (header == null)
            {
                return null;
            }

            // Every signal created here shares this entry's one data operator, time operator and
            // sample collection, so closing the files affects them all.
            CFileSerialSignal signal = header.CreateSignal(isFastSignal);
            signal.SetDataOperator(m_FileOperator);
            signal.m_Time = m_TimeOperator;
            signal.SetCollect(m_SampleDataCollect, null);

            // Needs the offset list to be at least as long as the header list, or this index
            // throws.
            signal.SetDataOffset(m_lstSignalOffset[index]);

            // Cached so a later request for the same name returns this same instance.
            m_lstSignal.Add(signal);

            return signal;
        }

        /// <summary>
        /// 查找头
        /// </summary>
        private ValrolorSignalHeader FindHeader(String name, out int index)
        {
            // Stays -1 whenever null is returned.
            index = -1;
            List<ValrolorSignalHeader> lstHeader = GetHeader();
            if (lstHeader == null)
            {
                return null;
            }

            ValrolorSignalHeader headerResult = null;
            // No break, so with duplicate names the last matching header and its index win.
            for (int i = 0; i < lstHeader.Count; i++)
            {
                if (lstHeader[i].GetSignalName() == name)
                {
                    index = i;
                    headerResult = lstHeader[i];
                }
            }

            return headerResult;
        }

        /// <summary>
        /// 获取信号头
        /// </summary>
        public List<ValrolorSignalHeader> GetHeader()
        {
            // Same rule as the run manager: only FastData uses the high-speed headers.
            if (m_ValrolorFileType == ValrolorFileType.FastData)
            {
                return m_lstHighSpeedSignalHeader;
            }
            else
            {
                return m_lstCommonSignalHeader;
            }
        }

        /// <summary>
        /// 获取文件数目
        /// </summary>
        public Int32 GetFileCount()
        {
            Int32 count = 0;
            if (m_ValrolorFileType == ValrolorFileType.FastData)
            {//如果是高速数据 计算采样率的情况
                List<float> freqs = new List<float>();
                foreach (ValrolorSignalHeader sigHeader in m_lstHighSpeedSignalHeader)
                {
                    float freq = sigHeader.GetSampleFreq();
                    if (!freqs.Contains(freq))
                    {
                        freqs.Add(freq);
                    }
                }
                count = freqs.Count;
            }
            else
            {
                // Every non-FastData entry counts as a single file.
                count = 1;
            }

            return count;
        }
    }
}
