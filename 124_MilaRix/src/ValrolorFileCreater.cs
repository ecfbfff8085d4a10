using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Algorithm;
using AlgorithmEnumer;

namespace AlgorithmEnumer
{
    /// <summary>
    /// Valrolor考虑的信号类型。No file records the values, they are chosen
    /// here (beyond the SIGNAL_TYPE constants of Algorithm).
    /// </summary>
    public enum SIGTYP
    {
        RUNCHA = 240,
        ECTWAVE = 241,
        BENDING = 242,
        MACHTEMP = 243,
        REVCHA = 244,
        WEIGHTCHA = 245,
    }
}

namespace MilaRix
{
    /// <summary>
    /// 一个数据点段的起始时间：pos之后的点按采样率推算时间。written from its callers.
    /// </summary>
    public class TimeValue
    {
        public long m_StartPos;
        public DateTime m_StartTime;
        public float m_SampleFreq;

        public TimeValue(long startPos, DateTime startTime, float sampleFreq)
        {
            m_StartPos = startPos;
            m_StartTime = startTime;
            m_SampleFreq = sampleFreq;
        }

        /// <summary>
        /// pos点的时间：取起点不大于pos的最后一段 (列表按起点排序)
        /// </summary>
        public static DateTime GetTime(List<TimeValue> lstTimeValue, long pos)
        {
            TimeValue timeValue = null;
            foreach (TimeValue value in lstTimeValue)
            {
                if (value.m_StartPos <= pos)
                {
                    timeValue = value;
                }
            }
            if (timeValue == null)
            {
                if (lstTimeValue.Count == 0)
                {
                    return DateTime.MinValue;
                }
                timeValue = lstTimeValue[0];
            }
            if (timeValue.m_SampleFreq <= 0)
            {
                return timeValue.m_StartTime;
            }
            return timeValue.m_StartTime.AddSeconds((pos - timeValue.m_StartPos) / (double)timeValue.m_SampleFreq);
        }
    }

    /// <summary>
    /// 一个运行的Valrolor文件生成器：生成各类型的数据/时间文件、读文件头、保存树布局。
    /// written from ValrolorProject, HighSpeedFile and SignalTreeData.
    /// </summary>
    class ValrolorFileCreater
    {
        private const string LayOutFileName = "LayOut.xml";
        private RunInfo m_RunInfo;
        private IProject m_Project;
        private string m_RootPath;
        private PercentItem m_PercentItem;
        private Action m_ShowTip;
        private List<IValrolorFile> m_lstValrolorFile;
        private HighSpeedFile m_HighSpeedFile;
        private bool m_IsEventLoaded;

        public ValrolorFileCreater(RunInfo runInfo, IProject iProject, string rootPath, PercentItem percentItem, Action showTip)
        {
            m_RunInfo = runInfo;
            m_Project = iProject;
            m_RootPath = rootPath;
            m_PercentItem = percentItem;
            m_ShowTip = showTip;
            m_HighSpeedFile = new HighSpeedFile(rootPath, runInfo.RunDir, iProject);
            m_lstValrolorFile = new List<IValrolorFile>()
            {
                new StoreFile(rootPath), new SnapFile(rootPath), new StrainSurveyFile(rootPath), new ZeroFile(rootPath),
                new HandStoreFile(rootPath), new HandSnapFile(rootPath), new HandStrainSurveyFile(rootPath), new HandZeroFile(rootPath),
                m_HighSpeedFile
            };
            foreach (IValrolorFile file in m_lstValrolorFile)
            {
                file.ShowTipEvent += File_ShowTipEvent;
            }
        }

        private void File_ShowTipEvent(PercentItem percentItem)
        {
            ShowTip();
        }

        /// <summary>
        /// 考虑的信号类型，顺序固定 (SignalTreeData按序号3、4取机器名格式)
        /// </summary>
        public static List<int> GetConsiderSignalTypeList()
        {
            return new List<int>()
            {
                (int)SIGTYP.RUNCHA, (int)SIGTYP.ECTWAVE, (int)SIGTYP.BENDING,
                (int)SIGTYP.REVCHA, (int)SIGTYP.WEIGHTCHA, (int)SIGTYP.MACHTEMP
            };
        }

        /// <summary>
        /// 运行中考虑类型的信号
        /// </summary>
        public static List<Signal> GetConsiderSignal(IRun iRun)
        {
            List<Signal> lstSignal = new List<Signal>();
            Analysis analysis = iRun == null ? null : iRun.GetITimeAnalysis();
            if (analysis != null)
            {
                analysis.FindSignal(GetConsiderSignalTypeList(), ref lstSignal);
            }
            return lstSignal;
        }

        public PercentItem GetPercentItem()
        {
            return m_PercentItem;
        }

        public string GetRunPath()
        {
            return m_RunInfo.RunPath;
        }

        /// <summary>
        /// 数据文件所属的运行：高速数据属子运行，其余属本运行
        /// </summary>
        public string GetRunPath(string dataFilePath, ValrolorFileType fileType)
        {
            if (fileType == ValrolorFileType.FastData)
            {
                LoadSampleEvent();
                return m_HighSpeedFile.GetRunPath(dataFilePath);
            }
            return m_RunInfo.RunPath;
        }

        /// <summary>
        /// 运行序列号；目录中找到的运行没有序列号时以运行路径区分 (chosen)
        /// </summary>
        public string GetRunSerial()
        {
            return string.IsNullOrEmpty(m_RunInfo.RunSerialNumber) ? m_RunInfo.RunPath : m_RunInfo.RunSerialNumber;
        }

        public void SetIsCancle(bool isCancle)
        {
            foreach (IValrolorFile file in m_lstValrolorFile)
            {
                file.SetIsCancle(isCancle);
            }
        }

        /// <summary>
        /// 打开运行，按其事件生成各类型的数据文件头和时间文件
        /// </summary>
        public void CreateValrolorFile()
        {
            if (m_PercentItem.IsCancle)
            {
                return;
            }
            SetIsCancle(false);
            bool isOpen;
            IRun iRun = m_Project.OpenRunWithoutAddToProject(m_RunInfo.RunPath, out isOpen);
            if (iRun == null)
            {
                m_PercentItem.SetComplete(true);
                ShowTip();
                return;
            }
            try
            {
                List<SampleEvent> lstSampleEvent = SetSampleEvent(iRun);
                List<Signal> lstSignal = GetConsiderSignal(iRun);
                int dealFileCount = 0;
                foreach (IValrolorFile file in m_lstValrolorFile)
                {
                    dealFileCount += file.GetDealFileCount();
                }
                m_PercentItem.m_DealFileCount = Math.Max(dealFileCount, 1);
                List<TimeValue> lstTimeValue = GetTimeValue(iRun, lstSignal, lstSampleEvent);
                PercentItem percentItem = m_PercentItem;
                foreach (IValrolorFile file in m_lstValrolorFile)
                {
                    if (m_PercentItem.IsCancle)
                    {
                        break;
                    }
                    file.CraeteDataFileHeader(lstSignal, ref percentItem);
                    file.CreateTimeFile(lstTimeValue, ref percentItem);
                }
            }
            finally
            {
                HighSpeedFile.CloseRun(isOpen, iRun);
            }
            m_PercentItem.SetComplete(true);
            ShowTip();
        }

        /// <summary>
        /// 时间段：运行的开始采样时间，及各起始事件的时间
        /// </summary>
        private static List<TimeValue> GetTimeValue(IRun iRun, List<Signal> lstSignal, List<SampleEvent> lstSampleEvent)
        {
            float freq = lstSignal.Count > 0 ? lstSignal[0].GetSampleFreq() : 0f;
            List<TimeValue> lstTimeValue = new List<TimeValue>();
            lstTimeValue.Add(new TimeValue(0, iRun.GetStartSampleTime(0), freq));
            List<SampleEvent> lstStart = new List<SampleEvent>();
            foreach (SampleEvent sampleEvent in lstSampleEvent)
            {
                if (sampleEvent.m_bStart && sampleEvent.m_DateTime != default(DateTime) && sampleEvent.m_nEventPos > 0)
                {
                    lstStart.Add(sampleEvent);
                }
            }
            lstStart.Sort((a, b) => a.m_nEventPos.CompareTo(b.m_nEventPos));
            foreach (SampleEvent sampleEvent in lstStart)
            {
                lstTimeValue.Add(new TimeValue(sampleEvent.m_nEventPos, sampleEvent.m_DateTime, freq));
            }
            return lstTimeValue;
        }

        private void ShowTip()
        {
            if (m_ShowTip != null)
            {
                m_ShowTip();
            }
        }

        /// <summary>
        /// 向数据文件写入信号数据
        /// </summary>
        public void AddSignalData(ValrolorFileType fileType, bool isExist, Signal signal, string dataFilePath, long dataOffset)
        {
            LoadSampleEvent();
            foreach (IValrolorFile file in m_lstValrolorFile)
            {
                if (file.ValrolorFileType == fileType)
                {
                    file.AddSignalData(isExist, signal, dataFilePath, dataOffset);
                }
            }
        }

        /// <summary>
        /// 文件生成后再打开时，从运行读一次事件列表交给各文件
        /// </summary>
        private void LoadSampleEvent()
        {
            if (m_IsEventLoaded)
            {
                return;
            }
            bool isOpen;
            IRun iRun = m_Project.OpenRunWithoutAddToProject(m_RunInfo.RunPath, out isOpen);
            if (iRun == null)
            {
                return;
            }
            SetSampleEvent(iRun);
            HighSpeedFile.CloseRun(isOpen, iRun);
        }

        private List<SampleEvent> SetSampleEvent(IRun iRun)
        {
            List<SampleEvent> lstSampleEvent = new List<SampleEvent>();
            EventCollect eventCollect = iRun.GetEventCollect();
            if (eventCollect != null && eventCollect.GetSampleEvent() != null)
            {
                lstSampleEvent.AddRange(eventCollect.GetSampleEvent());
            }
            foreach (IValrolorFile file in m_lstValrolorFile)
            {
                file.SetSampleEvent(lstSampleEvent);
            }
            m_IsEventLoaded = true;
            return lstSampleEvent;
        }

        /// <summary>
        /// 读本运行所有数据文件的文件头
        /// </summary>
        public CRunFileManage LoadHeaderFile()
        {
            CRunFileManage runFileManage = new CRunFileManage();
            runFileManage.m_RunName = m_RunInfo.Name;
            runFileManage.m_RunSerial = GetRunSerial();
            foreach (IValrolorFile file in m_lstValrolorFile)
            {
                foreach (string dataFilePath in file.GetDataFiles())
                {
                    ValrolorFileHeadInfo headInfo = ValrolorFileHeadInfo.Read(dataFilePath);
                    if (headInfo == null || headInfo.m_lstSignalHeader.Count == 0)
                    {
                        continue;
                    }
                    if (runFileManage.m_ValrolorFileHeadInfo == null)
                    {
                        runFileManage.m_ValrolorFileHeadInfo = headInfo;
                    }
                    bool isFast = file.ValrolorFileType == ValrolorFileType.FastData;
                    List<ValrolorSignalHeader> lstRunHeader = runFileManage.GetSignalHeader(file.ValrolorFileType);
                    foreach (ValrolorSignalHeader header in headInfo.m_lstSignalHeader)
                    {
                        if (!lstRunHeader.Exists(h => h.GetSignalName() == header.GetSignalName()))
                        {
                            lstRunHeader.Add(header);
                        }
                    }
                    CValrolorFindParam findParam = new CValrolorFindParam(m_RunInfo.Name, GetRunSerial(), file.ValrolorFileType,
                        Path.GetFileName(dataFilePath), GetNodeType(file.ValrolorFileType));
                    CValrolorFileManage fileManage = new CValrolorFileManage(findParam,
                        isFast ? new List<ValrolorSignalHeader>() : headInfo.m_lstSignalHeader,
                        isFast ? headInfo.m_lstSignalHeader : new List<ValrolorSignalHeader>(),
                        dataFilePath, IValrolorFile.GetTimeFilePath(dataFilePath), file.ValrolorFileType, headInfo.m_lstDataOffset);
                    List<float> freqs = new List<float>();
                    List<long> counts = new List<long>();
                    foreach (ValrolorSignalHeader header in headInfo.m_lstSignalHeader)
                    {
                        if (!freqs.Contains(header.GetSampleFreq()))
                        {
                            freqs.Add(header.GetSampleFreq());
                            counts.Add(header.GetDataCount());
                        }
                    }
                    fileManage.Init(freqs, counts);
                    runFileManage.m_lstValrolorFileManage.Add(fileManage);
                }
            }
            return runFileManage.m_lstValrolorFileManage.Count > 0 ? runFileManage : null;
        }

        public static string GetNodeType(ValrolorFileType fileType)
        {
            switch (fileType)
            {
                case ValrolorFileType.HandStore:
                case ValrolorFileType.HandSnap:
                case ValrolorFileType.HandStrainSurvey:
                case ValrolorFileType.HandZero:
                    return NodeDefine.HandNodeName;
                case ValrolorFileType.FastData:
                    return NodeDefine.FastNodeName;
                default:
                    return NodeDefine.ValrolorNodeName;
            }
        }

        private string GetLayOutPath()
        {
            return Path.Combine(m_RootPath, LayOutFileName);
        }

        /// <summary>
        /// 保存本运行已生成的数据文件 (类型与路径)
        /// </summary>
        public void SaveLayOut()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Test");
            root.SetAttribute("Name", m_RunInfo.Name);
            root.SetAttribute("RunSerial", GetRunSerial());
            root.SetAttribute("Path", m_RunInfo.RunPath);
            doc.AppendChild(root);
            bool hasFile = false;
            foreach (IValrolorFile file in m_lstValrolorFile)
            {
                List<string> lstFile = file.GetDataFiles();
                if (lstFile.Count == 0)
                {
                    continue;
                }
                XmlElement eventNode = doc.CreateElement("Event");
                eventNode.SetAttribute("Type", file.ValrolorFileType.ToString());
                foreach (string filePath in lstFile)
                {
                    XmlElement fileNode = doc.CreateElement("File");
                    fileNode.SetAttribute("Path", filePath);
                    eventNode.AppendChild(fileNode);
                    hasFile = true;
                }
                root.AppendChild(eventNode);
            }
            if (!hasFile)
            {
                return;
            }
            if (!Directory.Exists(m_RootPath))
            {
                Directory.CreateDirectory(m_RootPath);
            }
            doc.Save(GetLayOutPath());
        }

        /// <summary>
        /// 读保存的布局，没有布局或没有文件时返回null
        /// </summary>
        public TestItem LoadLayOut()
        {
            string layOutPath = GetLayOutPath();
            if (!File.Exists(layOutPath))
            {
                return null;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(layOutPath);
                XmlElement root = doc.DocumentElement;
                TestItem testItem = new TestItem();
                testItem.m_TestName = root.GetAttribute("Name");
                testItem.m_RunSerial = root.GetAttribute("RunSerial");
                testItem.m_TestPath = root.GetAttribute("Path");
                foreach (XmlElement eventNode in root.GetElementsByTagName("Event"))
                {
                    EventItem eventItem = new EventItem();
                    eventItem.m_ValrolorFileType = (ValrolorFileType)Enum.Parse(typeof(ValrolorFileType), eventNode.GetAttribute("Type"));
                    foreach (XmlElement fileNode in eventNode.GetElementsByTagName("File"))
                    {
                        string filePath = fileNode.GetAttribute("Path");
                        if (File.Exists(filePath))
                        {
                            eventItem.m_lstFileInfo.Add(new FileInfo(filePath));
                        }
                    }
                    if (eventItem.m_lstFileInfo.Count == 0)
                    {
                        continue;
                    }
                    string nodeType = GetNodeType(eventItem.m_ValrolorFileType);
                    if (nodeType == NodeDefine.FastNodeName)
                    {
                        testItem.m_FastDataItem.m_FastDataEventItem = eventItem;
                    }
                    else if (nodeType == NodeDefine.HandNodeName)
                    {
                        testItem.m_HandItem.m_lstEventItem.Add(eventItem);
                    }
                    else
                    {
                        testItem.m_ValrolorItem.m_lstEventItem.Add(eventItem);
                    }
                }
                return testItem;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void Dispose()
        {
            foreach (IValrolorFile file in m_lstValrolorFile)
            {
                file.ShowTipEvent -= File_ShowTipEvent;
            }
            m_lstValrolorFile.Clear();
        }
    }
}
