/*
 * Holds one data-collection run: its file path and name parts, an active flag, and the event and
 * sample collections that a trigger controller works on. The constructor links the event
 * collection to the sample collection and gives the trigger controller no channel manager or time
 * analysis; SetAnalysisManage later re-initialises it with the online group manager and the time
 * analysis. PrePareSample resets the collections and the trigger state before sampling, and
 * StopSample stops the trigger and then calls SaveEventAndDataInfo. Signal lookups ask the run's
 * analysis manager first and the project analysis second. SetRunPath splits a backslash path into
 * directory, name and suffix.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Common;
using Algorithm;

namespace Project
{
    public partial class Run : IRunEx, IRun, ILookupSignal
    {
        public const string RUN = "Run";
        protected const string RUNNAME = "RunName";

        protected const string SHOWNAME = "ShowName";

        protected const string REBACKNAME = "RebackName";
        protected const string RUNSERIALNUMBER = "SerialNumber";
        protected const string ACTIVE = "Active";

        public event EventHandler<EventArgs> ActiveChange;
        
        protected IAnalysisManage m_AnalysisManage;       //分析管理器
        protected Channel.GroupChannelManage m_InstruementManage;       //设备通道管理
        public Channel.GroupChannelManage m_OnlineGroupManange;           //在线设备通道管理

        public TrigController m_TrigController;
   
        private string m_RunPath; //运行的数据路径

        private string m_RunDirectory;    //运行的文件目录
        
        private string m_ShowName;//显示的试管号
        private string m_RunName;//运行的试管号
        private string m_RebackName;  //引导采集的试管号
        /// <summary>
        /// Set from the text after the last dot by SetRunPath; the constructor's default stays only
        /// until a path is parsed.
        /// </summary>
        private string m_RunSuffix;  //文件后辍
        /// <summary>
        /// A fresh GUID string for each Run instance, so two runs with the same name still get
        /// different identifiers.
        /// </summary>
        public string m_RunSerialNumber;//针对每次运行的标识
       
        protected bool m_IsValid; // 是否为有效运行
        protected bool m_IsActive;  // 当前是否激活,是否采集数据为激活状态，未激活，则无法采样
        
        public EventCollect m_EventCollect;
        public SampleDataCollect m_SampleDataCollect;

        public Analysis m_ProjectAnalysis;    //工程分析管理器
        
        /// <summary>
        /// These two counters are reset to zero by every PrePareSample call.
        /// </summary>
        protected int m_CheckEventCount;
        protected int m_CheckNoDataCount;
        private long m_LastSaveParamTime;
        protected object m_lock;
       
        private XmlDocument m_Document;
        /// <summary>
        /// Set by SetRunPath when the run file's parent folder has the same name as the run file
        /// without its suffix.
        /// </summary>
        private bool m_bDirAndRunNameSame;

        public bool Active
        {
            get
            {
                return m_IsActive;
            }
            set
            {
                // The event is raised only when the flag is set to true, and again on each
                // repeated true; setting false notifies no one.
                m_IsActive = value;               
                if (m_IsActive && ActiveChange != null)
                {
                    ActiveChange(this, new EventArgs());
                }
            }
        }


        public string RunPath
        {
            get
            {
                return m_RunPath;
            }
        }

        public string RunDir
        {
            get
            {
                return m_RunDirectory;
            }
        }

        public string RunName
        {
            get
            {
                return m_RunName;
            }
        }

        //构造函数
        public Run()
        {
            m_IsValid = true;
            m_InstruementManage = new Channel.GroupChannelManage(); 
            m_TrigController = new TrigController();
            m_EventCollect = new EventCollect();
            m_SampleDataCollect = new SampleDataCollect();
            m_RunSerialNumber = Guid.NewGuid().ToString();
            m_EventCollect.m_SampleDataCollect = m_SampleDataCollect;
            // The controller starts with no channel manager and no time analysis;
            // SetAnalysisManage supplies them later.
            m_TrigController.Init(m_EventCollect, m_SampleDataCollect, null, null);
            m_IsActive = false;
            m_RunName = "";
            m_ShowName = "";
            m_RunSuffix = "dhprj";
            m_CheckEventCount = 0;
            m_CheckNoDataCount = 0;
            m_lock = new object();
        }
        public string GetRunPath()
        {
            return m_RunPath;
        }

        public SampleDataCollect GetSampleDataCollect()
        {
            return m_SampleDataCollect;
        }

        public EventCollect GetEventCollect()
        {
            return m_EventCollect;
        }

        //实验运行的实际起始时间
        public DateTime GetStartSampleTime(int instantIndex = 0)
        {
            Int64 timeBinary = m_SampleDataCollect.GetStartSample(0);
            // The stored start value is read as DateTime binary form, so it must have come from
            // DateTime.ToBinary to decode correctly.
            DateTime tTime = DateTime.FromBinary(timeBinary);
            return tTime;
        }

        // 实验运行的实际结束时间，由开始时间与采样总点数，采样时间间隔计算得到
        public DateTime GetStopSampleTime(int instantIndex = 0)
        {
            DateTime tstartTime = GetStartSampleTime(0);
            Int64 tSampleCount = m_SampleDataCollect.GetTotalDataCount(m_InstruementManage.GetSampleFreq(), -1);
            // The stop time is the start time plus points divided by rate; for example 5000 points
            // at 1000 per second adds 5 seconds.
            double timeLeft = tSampleCount / m_InstruementManage.GetSampleFreq();
            tstartTime = tstartTime.AddSeconds(timeLeft);
            return tstartTime;
        }

        // 初始化采样点，事件区段。
        public void Init()
        {
            // 清空分析历史事件原始数据 
            if (m_AnalysisManage != null)
                m_AnalysisManage.ClearData();
            // Old analysis data is cleared before the total count is checked again.
            CheckTotalDataCount();
        }

        // 确定分析项目中总数等于 采样的总样本数
        public void CheckTotalDataCount()
        {
            AnalysisTime timeAnalysis = GetTimeAnalysis();
            float totalSecond = 0;
            Int64 timeCount = 0;
            // If the time analysis or either collection is missing, the method returns without
            // changing any totals.
            if (timeAnalysis == null || m_SampleDataCollect == null || m_EventCollect == null)
            {
                return;
            }

            // When the time analysis reports failure, the sample collection keeps its previous
            // totals.
            if (!timeAnalysis.CheckTotalDataCount(m_InstruementManage, out totalSecond, out timeCount))
            {
                return;
            }
            m_SampleDataCollect.SetTotalDataCount(totalSecond, timeCount);

            // 检测为实时采样，且无无效采样区段 更新到无效区段中
            if (m_InstruementManage.IsContinueSample() && !m_SampleDataCollect.IsExistInvalidDataRange())
            {
                // Only a continuous run with no invalid range gets its stop-store event moved to
                // the new total.
                m_EventCollect.ChangeStopStoreEvent(totalSecond, timeCount);
            }
        }

        // 设置采用数据的分析对象 
        public void SetAnalysisManage(IAnalysisManage analysismanage)
        {
            this.m_AnalysisManage = analysismanage;
            // m_OnlineGroupManange is a public field, so the controller receives whatever it holds
            // at this moment, null if it has not been set.
            m_TrigController.Init(m_EventCollect, m_SampleDataCollect, m_OnlineGroupManange, GetTimeAnalysis());
        }

        public void SetRebackID(int id)
        {
            this.m_SampleDataCollect.m_RebackID = id;
            // The new reback ID is saved at once instead of waiting for the next save.
            SaveEventAndDataInfo(false, true);
        }
        public string GetShowName()
        {
            // A null or empty show name falls back to the run name.
            if (String.IsNullOrEmpty(m_ShowName))
            {
                return m_RunName;
            }
            return m_ShowName;
        }

        public string GetRebackName()
        {
            // A null or empty reback name falls back to the run name, the same way GetShowName
            // does.
            if (String.IsNullOrEmpty(m_RebackName))
            {
                return m_RunName;
            }
            return m_RebackName;
        }

        public void SetRebackName(string strName)
        {
            this.m_RebackName = strName;
        }
        public Channel.GroupChannelManage GetChannelGroupManage()
        {
            return m_InstruementManage;
        }

        public bool GetInstrumentInfo(out int instrumentType, out int interfaceType)
        {
            List<Channel.ChannelGroup> lstGroup = m_InstruementManage.GetAllChannelGroup();

            // With no channel groups both outputs are zero and the result is false; otherwise the
            // first group alone supplies both types.
            if(lstGroup.Count == 0)
            {
                instrumentType = 0;
                interfaceType = 0;
                return false;
            }
           
            instrumentType = lstGroup[0].GetInstrumentType();
            interfaceType = lstGroup[0].GetInterfaceType();
            return true;
        }
        
        public IAnalysisManage GetAnalysisManage()
        {
           return this.m_AnalysisManage;
        }
       
        // 在采样之前准备，清零各个 采集数据缓存 ，在线状态的运行，缓存在 EventCollect 中，  
        // Trigger 的状态机转换,清除 触发状态 
        // bKeepSample是否对m_SampleDataCollect删除sample点 在回溯采集的时候会用掉
        public void PrePareSample(SAMPLE_STATUS pausestatus = null, SAMPLE_STATUS trigstatus = null, bool newRun = false, bool bKeepSample = false, long lastSaveCount = 0)
        {
            //计算总点数，如果为在线采集，由当前通道配置决定     
            //计算控制状态，如果已经设置，则会采集到实时总点数       
            m_InstruementManage.GetTotalInstantSize();
           
            // 如果是在线或者是实时在线分析
            if (m_SampleDataCollect.IsContinueSample())
            {
                // For real-time data the count is recomputed and the run saved first. The
                // collections are then reset, the trigger state is paused, the check counters are
                // cleared, and the cached document is dropped, in that order.
                CheckTotalDataCount();
                SaveRun(false);
            }
            m_EventCollect.PrepareSample();
            // The continuous flag is copied from the instrument manager only here, so the
            // check-and-save branch above follows the mode of the previous preparation.
            m_SampleDataCollect.SetIsContinueSample(m_InstruementManage.IsContinueSample());  //初始化数据缓冲。
            // bKeepSample decides whether existing sample points are kept, and lastSaveCount goes
            // both to the sample collection and to the trigger controller.
            m_SampleDataCollect.PrepareSample(bKeepSample, lastSaveCount);
            m_TrigController.PrePareStartCheckTrig(pausestatus, trigstatus, newRun, lastSaveCount);
            m_CheckEventCount = 0;            
            m_CheckNoDataCount = 0;
            m_Document = null;      
        }

        // 取得当前有效数据的总样本数
        public int GetExistSampleInstantCount()
        {
            AnalysisTime tANalysis = GetTimeAnalysis();
            // Throws if no time analysis is available.
            return tANalysis.GetInstantCount();
        }
        
        // 结束采样
        public void StopSample()
        {
            // The trigger is stopped only when a controller exists, but event and data info is
            // saved in every case.
            if (m_TrigController != null)
            {
                m_TrigController.StopSample();
            }
            SaveEventAndDataInfo(false, false);
        }

       
        // 判断是否存在某个ID的Signal
        public Signal FindSignal(string strSerialNumber)
        {
            // Stays null when neither analysis source has the serial number.
            Signal signal = null;

            //查看实验信号管理
            if (m_AnalysisManage != null)
            {
                signal = m_AnalysisManage.FindSignal(strSerialNumber);
                if (signal != null)
                    return signal;
            }

            //查看工程信号管理
            if (m_ProjectAnalysis != null)
            {
                // The project analysis is asked only when the run's analysis manager is missing or
                // found nothing.
                signal = m_ProjectAnalysis.FindSignal(strSerialNumber);
                if (signal != null)
                    return signal;
            }
            return signal;
        }

        // 查询与SignalType类型相等的所有信号，分为实验设置和工程设置两块
        public Signal FindSignal(int SignalType, string strSerialNumber)
        {
            Signal signal = null;

            //查看实验信号管理
            if (m_AnalysisManage != null)
            {
                // Same order as the serial-number lookup: the run's analysis manager first, the
                // project analysis only when the first gives null.
                signal = m_AnalysisManage.FindSignal(SignalType, strSerialNumber);
                if (signal != null)
                    return signal;
            }

            //查看工程信号管理
            if (m_ProjectAnalysis != null)
            {
                signal = m_ProjectAnalysis.FindSignal(SignalType, strSerialNumber);
                if (signal != null)
                    return signal;
            }
            return signal;
        }

        /// <summary>
        /// Both sources add into the same lstSignal; isIncludePrjSignal decides whether the project
        /// analysis is asked here and is also passed on to both calls.
        /// </summary>
        public void FindSignal(List<int> lstSignalID, ref List<Signal> lstSignal, bool isIncludePrjSignal = true, bool bFindInside = false)
        {
            
            //查看实验信号管理
            
            if (m_AnalysisManage != null)
                m_AnalysisManage.FindSignal(lstSignalID, ref lstSignal, isIncludePrjSignal, bFindInside);
            
          
            //查看工程信号管理
            if (isIncludePrjSignal && m_ProjectAnalysis != null)
                m_ProjectAnalysis.FindSignal(lstSignalID, ref lstSignal, isIncludePrjSignal,bFindInside);     
        }
           
        //设置运行路径
        public bool SetRunPath(string strRunPath)
        {
            int pos = 0;
            string strDir;

            if (String.IsNullOrEmpty(strRunPath))
            {
                // The first two failure exits clear the path and directory but leave m_RunName as
                // it was.
                this.m_RunPath = "";
                this.m_RunDirectory = "";
                return false;
            }
            // Only backslash separators are recognised, so a path that uses only forward slashes
            // fails here.
            pos = strRunPath.LastIndexOf("\\");
            if (pos == -1)
            {
                this.m_RunPath = "";
                this.m_RunDirectory = "";
                return false;
            }
            this.m_RunPath = strRunPath;
            // For "D:\\Data\\Test1\\Test1.x" this gives directory "D:\\Data\\Test1\\" with its
            // trailing backslash, name "Test1.x" and strDir "D:\\Data\\Test1".
            this.m_RunDirectory = strRunPath.Substring(0, pos + 1);
            this.m_RunName = strRunPath.Substring(pos + 1, strRunPath.Length - pos - 1);
            strDir = strRunPath.Substring(0, pos);
            pos = this.m_RunName.LastIndexOf(".");
            // A file name with no dot has no suffix, so the whole parse is rejected and all three
            // parts are cleared.
            if (pos == -1)
            {
                this.m_RunName = "";
                this.m_RunDirectory = "";
                this.m_RunPath = "";
                return false;
            }
            this.m_RunSuffix = this.m_RunName.Substring(pos + 1, this.m_RunName.Length - pos - 1);
            // Continuing the example, the suffix becomes "x" and the name becomes "Test1".
            this.m_RunName = this.m_RunName.Substring(0, pos);
            pos = strDir.LastIndexOf("\\");
            // Keeps only the last folder name, "Test1" in the example, which matches the run name
            // and sets the flag to true.
            strDir = strDir.Substring(pos + 1, strDir.Length - pos - 1);
            if (strDir == this.m_RunName)
            {
                m_bDirAndRunNameSame = true;
            }
            else
            {
                m_bDirAndRunNameSame = false;
            }
            // A path such as "C:\\.x" passes the earlier checks but leaves an empty name, so it is
            // rejected here; m_RunSuffix keeps the value set above.
            if (String.IsNullOrEmpty(this.m_RunName) || String.IsNullOrEmpty(this.m_RunSuffix) || String.IsNullOrEmpty(this.m_RunDirectory))
            {
                this.m_RunName = "";
                this.m_RunDirectory = "";
                this.m_RunPath = "";
                return false;
            }
            return true;
        }

        //运行文件明显小于备份文件时，用备份文件恢复
        private void CheckFileAndCopy(string path)
        {
            // The backup sits next to the run file with ".bak" appended to the full file name.
            string tbakPath = path + ".bak";
            if (File.Exists(path))
            {
                if (File.Exists(tbakPath))
                {
                    FileInfo ret = new FileInfo(path);
                    long fileLength = ret.Length;
                    FileInfo retbak = new FileInfo(tbakPath);
                    long fileLengthbak = retbak.Length;
                    // For example, a 40 KB run file against a 100 KB backup gives 0.4 and is
                    // restored, while 60 KB gives 0.6 and is kept. A zero-length backup makes the
                    // float ratio Infinity or NaN, and neither is less than 0.5.
                    if (fileLength / (float)fileLengthbak < 0.5f)
                    {
                        FileInfo TempFi = new FileInfo(path);
                        string errPath = path + "error";
                        if (File.Exists(errPath))
                        {
                            File.Delete(errPath);
                        }
                        // The small file is moved aside to path plus "error", after any older file
                        // with that name has been deleted so the move cannot collide.
                        TempFi.MoveTo(errPath);
                        // After the move the path no longer exists, and File.Delete does not throw
                        // for a missing file.
                        File.Delete(path);
                        // The backup itself stays in place, so it can be used to restore the file
                        // again later.
                        File.Copy(tbakPath, path);
                    }
                }
                else
                {
                    // With no backup yet, the current file becomes the backup; an existing backup
                    // is never refreshed here, and nothing happens if the run file is missing.
                    File.Copy(path, tbakPath);
                }
            }
        }
        
    }//class Run
}
