using System;
using System.Collections.Generic;
using System.IO;
using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// Valrolor文件基类：一个运行的一种文件类型(存盘/抓拍/静态应变/零点/高速)。
    /// written from its subclasses and ValrolorFileCreater: no file of the part held it.
    /// 数据文件 = ValrolorFileHeadInfo 文件头 + 每个信号连续的double数据 (SourceDataOperator按8字节读)；
    /// 时间文件 = 64字节文件头 + 每个数据点8字节 DateTime.ToBinary (Algorithm.ValrolorTimeFileOperator读)。
    /// </summary>
    abstract class IValrolorFile
    {
        public const string ValrolorFolderName = NodeDefine.ValrolorNodeName;
        public const string ValrolorHandFolderName = NodeDefine.HandNodeName;
        public const string FastFolderName = NodeDefine.FastDataNodeName;
        // chosen: no file records the data/time suffixes
        public const string FileSuffix = ".dat";
        public const string TimeFileSuffix = ".time";
        public const string RunSuffix = "." + ProjectRunParam.RUN_SUFFIX;
        public const int TimeFileHeadSize = 64;
        private const int ReadBlockCount = 8192;

        protected string m_DataPath;
        protected List<SampleEvent> m_lstSampleEvent;
        protected bool m_IsCancle;

        public event Action<PercentItem> ShowTipEvent;
        public event Action<IValrolorFile> DataFileFinishEvent;
        public event Action<IValrolorFile> TimeFileFinishEvent;

        protected IValrolorFile(string rootPath)
        {
            m_lstSampleEvent = new List<SampleEvent>();
            m_DataPath = GetDataPath(rootPath);
        }

        public abstract ValrolorFileType ValrolorFileType { get; }
        protected abstract string GetDataPath(string rootPath);
        protected abstract int GetPairCount(int eventType);
        public abstract void CraeteDataFileHeader(List<Signal> lstSignal, ref PercentItem wpfPercent);
        public abstract void AddSignalData(bool isExist, Signal signal, string filePath, long dataOffset);
        public abstract void CreateTimeFile(List<TimeValue> lstTimeValue, ref PercentItem wpfPercent);

        public void SetIsCancle(bool isCancle)
        {
            m_IsCancle = isCancle;
        }

        /// <summary>
        /// 只保留本文件类型关心的事件(配对数不为0)，顺序不变
        /// </summary>
        public void SetSampleEvent(List<SampleEvent> lstSampleEvent)
        {
            m_lstSampleEvent = new List<SampleEvent>();
            foreach (SampleEvent sampleEvent in lstSampleEvent)
            {
                if (GetPairCount(sampleEvent.m_nEventType) > 0)
                {
                    m_lstSampleEvent.Add(sampleEvent);
                }
            }
        }

        /// <summary>
        /// 要处理的文件个数：有事件时一个文件
        /// </summary>
        public virtual int GetDealFileCount()
        {
            return m_lstSampleEvent.Count > 0 ? 1 : 0;
        }

        /// <summary>
        /// 已生成的数据文件
        /// </summary>
        public List<string> GetDataFiles()
        {
            List<string> lstFile = new List<string>();
            if (Directory.Exists(m_DataPath))
            {
                lstFile.AddRange(Directory.GetFiles(m_DataPath, "*" + FileSuffix));
                lstFile.Sort();
            }
            return lstFile;
        }

        public static string GetTimeFilePath(string dataFilePath)
        {
            return Path.ChangeExtension(dataFilePath, TimeFileSuffix);
        }

        /// <summary>
        /// 事件对应的数据点数：单点1个，区间(起点到下一事件)end-start+1个
        /// </summary>
        protected long GetEventDataCount(List<SampleEvent> lstSampleEvent)
        {
            long count = 0;
            int i = 0;
            while (i < lstSampleEvent.Count)
            {
                if (GetPairCount(lstSampleEvent[i].m_nEventType) == 1)
                {
                    count += 1;
                    i += 1;
                }
                else
                {
                    if (i + 1 >= lstSampleEvent.Count)
                    {
                        break;
                    }
                    count += Math.Max(0, lstSampleEvent[i + 1].m_nEventPos - lstSampleEvent[i].m_nEventPos + 1);
                    i += 2;
                }
            }
            return count;
        }

        /// <summary>
        /// 每个采样率的数据个数
        /// </summary>
        protected virtual Dictionary<float, long> GetDicSampleFreqAndDataCount(List<Signal> lstSignal, List<SampleEvent> lstSampleEvent)
        {
            Dictionary<float, long> dicSampleFreqAndDataCount = new Dictionary<float, long>();
            long count = GetEventDataCount(lstSampleEvent);
            foreach (Signal signal in lstSignal)
            {
                float freq = signal.GetSampleFreq();
                if (!dicSampleFreqAndDataCount.ContainsKey(freq))
                {
                    dicSampleFreqAndDataCount.Add(freq, count);
                }
            }
            return dicSampleFreqAndDataCount;
        }

        /// <summary>
        /// 生成数据文件：写文件头并为每个信号留出数据区
        /// </summary>
        protected FileStream CreateDataFileStream(string filePath, List<SampleEvent> lstSampleEvent, List<Signal> lstSignal)
        {
            Dictionary<float, long> dicCount = GetDicSampleFreqAndDataCount(lstSignal, lstSampleEvent);
            List<ValrolorSignalHeader> lstHeader = new List<ValrolorSignalHeader>();
            foreach (Signal signal in lstSignal)
            {
                float freq = signal.GetSampleFreq();
                lstHeader.Add(new ValrolorSignalHeader(signal.GetName(), signal.GetSignalType(), signal.GetMachineID(), freq, dicCount[freq]));
            }
            ValrolorFileHeadInfo headInfo = new ValrolorFileHeadInfo(ValrolorFileType, lstHeader);
            FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            headInfo.Write(fs);
            fs.SetLength(headInfo.GetFileLength());
            return fs;
        }

        /// <summary>
        /// 在当前位置写信号pos处的一个点
        /// </summary>
        protected void WritePointData(Signal signal, FileStream fs, long pos)
        {
            WriteAreaData(signal, fs, pos, pos);
        }

        /// <summary>
        /// 在当前位置写信号[start,end]的数据
        /// </summary>
        protected void WriteAreaData(Signal signal, FileStream fs, long start, long end)
        {
            long pos = start;
            while (pos <= end)
            {
                long count = Math.Min(ReadBlockCount, end - pos + 1);
                double[] yData = new double[count];
                double[] xData = null;
                long readCount = signal.ReadSerialDataFromFile(0, pos, count, ref yData, ref xData, false);
                byte[] buf = new byte[count * sizeof(double)];
                for (long i = 0; i < count; i++)
                {
                    double value = i < readCount && yData != null && i < yData.Length ? yData[i] : 0;
                    BitConverter.GetBytes(value).CopyTo(buf, i * sizeof(double));
                }
                fs.Write(buf, 0, buf.Length);
                pos += count;
            }
        }

        protected void CalPercentAndFireShowTip(PercentItem wpfPercent)
        {
            wpfPercent.CalPercent();
            if (ShowTipEvent != null)
            {
                ShowTipEvent(wpfPercent);
            }
        }

        protected void FireDataFileFinishEvent()
        {
            if (DataFileFinishEvent != null)
            {
                DataFileFinishEvent(this);
            }
        }

        protected void FireTimeFileFinishEvent()
        {
            if (TimeFileFinishEvent != null)
            {
                TimeFileFinishEvent(this);
            }
        }

        /// <summary>
        /// 打开已有文件写数据，失败返回null
        /// </summary>
        public static FileStream OpenFile(string filePath)
        {
            try
            {
                return new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
            }
            catch
            {
                return null;
            }
        }

        public static void DisposeFileStream(FileStream fs)
        {
            if (fs != null)
            {
                fs.Flush();
                fs.Close();
                fs.Dispose();
            }
        }

        /// <summary>
        /// 生成时间文件并写64字节文件头(全0)
        /// </summary>
        public static FileStream CreateTimeFile(string timeFilePath)
        {
            FileStream fs = new FileStream(timeFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            byte[] head = new byte[TimeFileHeadSize];
            fs.Write(head, 0, head.Length);
            return fs;
        }

        public static void WritePointTimeData(long pos, FileStream fs, List<TimeValue> lstTimeValue)
        {
            WriteAreaTimeData(pos, pos, fs, lstTimeValue);
        }

        public static void WriteAreaTimeData(long start, long end, FileStream fs, List<TimeValue> lstTimeValue)
        {
            for (long pos = start; pos <= end; pos++)
            {
                byte[] data = BitConverter.GetBytes(TimeValue.GetTime(lstTimeValue, pos).ToBinary());
                fs.Write(data, 0, data.Length);
            }
        }
    }
}
