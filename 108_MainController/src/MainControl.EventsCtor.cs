/*
 * Exposes the main controller's public events, plugin lookup, online-folder and
 * sampling-capability queries, and builds the controller's object graph. Each public event only
 * adds or removes handlers on a delegate field of the class, so subscribers run wherever that
 * field is raised. The constructor creates every collaborator first, then cross-links them with
 * references back to this controller and to shared project, hardware and option objects. Finally
 * it subscribes controller handlers to project, query and instrument events. Plugin lookups
 * dispatch on a type string to one of three plugin managers.
 */
using System;
using Project;
using LorveRa;
using Algorithm;
using ParamSetup;
using Common;
using ViewControl;


namespace MainController
{
    /// <summary>
    /// 主控工程控制
    /// </summary>
    public partial class MainControl : ICreateManage, IMainController, IFindSignal
    {
        /// <summary>
        /// 通道锁定事件
        /// </summary>
        public event Action<bool> ChannelLock
        {
            // Subscribers are stored on ChannelLockChanged; the event has no storage of its own,
            // so removing a handler needs the same delegate instance that was added.
            add { ChannelLockChanged += value; }
            remove { ChannelLockChanged -= value; }
        }
        public event Action<bool> RuleLock
        {
            // Same pattern as ChannelLock, but stored on RuleLockChanged.
            add { RuleLockChanged += value; }
            remove { RuleLockChanged -= value; }
        }
        /// <summary>
        /// 设置信号显示时间事件
        /// </summary>
        public event EventHandler<EventArgs> SignalChanged
        {
            // Handlers for SignalChanged land on DataReadyHandler, so they run whenever that
            // delegate is raised, whatever the public event name suggests.
            add { DataReadyHandler += value; }
            remove { DataReadyHandler -= value; }
        }
        /// <summary>
        /// 冻结图形事件
        /// </summary>
        public event EventHandler<EventArgs> FreezeChanged
        {
            add { freezeChangedHandler += value; }
            remove { freezeChangedHandler -= value; }
        }
        /// <summary>
        /// 采样准备启动事件
        /// </summary>
        public event EventHandler<PrePareEventArgs> EventPrepareSampleStart
        {
            add { PrepareHandler += value; }
            remove { PrepareHandler -= value; }
        }
        /// <summary>
        /// 采样发送开始事件
        /// </summary>
        public event EventHandler<EventArgs> EventSampleStart
        {
            // EventSampleStart stores its subscribers on SampleStartFailed, so anything raising
            // SampleStartFailed reaches them.
            add { SampleStartFailed += value; }
            remove { SampleStartFailed -= value; }
        }
        /// <summary>
        /// 停止采样事件
        /// </summary>
        public event EventHandler<EventArgs> EventSampleStop
        {
            add { SampleStopped += value; }
            remove { SampleStopped -= value; }
        }
        /// <summary>
        /// 存储数据停止事件
        /// </summary>
        public event EventHandler<Algorithm.EventPrj> EventStoreSampleStop
        {
            // Subscribers are stored on ProjectEventHandler and receive Algorithm.EventPrj
            // arguments.
            add { ProjectEventHandler += value; }
            remove { ProjectEventHandler -= value; }
        }
        /// <summary>
        /// 瞬态采样结束时计算事件
        /// </summary>
        public event EventHandler<TrigSampleEndEventArgs> EventInstantSampleEndCal
        {
            add { TrigSampleEndHandler += value; }
            remove { TrigSampleEndHandler -= value; }
        }
        /// <summary>
        /// 开始预加载文件
        /// </summary>
        public event EventHandler<TrigSampleEndEventArgs> EventInstantSamplePrepareNextSample
        {
            // Stored on TrigSampleFinishedHandler, a different delegate from TrigSampleEndHandler
            // used by EventInstantSampleEndCal, though both carry TrigSampleEndEventArgs.
            add { TrigSampleFinishedHandler += value; }
            remove { TrigSampleFinishedHandler -= value; }
        }
        /// <summary>
        /// 分析状态改变事件
        /// </summary>
        public event EventHandler<EventArgs> EventAnalysisStatusChange
        {
            add { AnalysisStatusChanged += value; }
            remove { AnalysisStatusChanged -= value; }
        }
        #region 获得插件信息
        /// <summary>
        /// 获得插件信息
        /// </summary>
        public Algorithm.PluginInfo GetPlugInfo(string pluginType, string plugguid)
        {
            Algorithm.PluginInfo oPluginInfo;
            // Matching is exact and case-sensitive; an unrecognised or null pluginType falls to
            // default and yields null, so callers must check the result.
            switch (pluginType)
            {
                case "PluginMathSetupType":
                    AnalysisMainForm mainform = null;
                    // The ref overload is handed a null form only to satisfy its signature;
                    // whatever it writes back is discarded and only the returned info is kept.
                    oPluginInfo = m_AnalysisPluginManage.GetPluginInfo(plugguid, ref mainform, true, "");
                    break;
                case "PluginParamSetupType":
                    IParamSetup paramSetup = null;
                    oPluginInfo = m_ParamPluginManage.GetPluginInfo(plugguid, ref paramSetup, true);
                    break;
                // Both chart plugin types query the same chat plugin manager with only the GUID,
                // so a given GUID gives the same info under either type.
                case "PluginChatType":
                    oPluginInfo = m_ChatPluginManage.GetPluginInfo(plugguid);
                    break;
                case "PluginPrjChatType":
                    oPluginInfo = m_ChatPluginManage.GetPluginInfo(plugguid);
                    break;
                default:
                    oPluginInfo = null;
                    break;
            }
            return oPluginInfo;
        } 
        #endregion
        #region 获得在线数据文件夹
        /// <summary>
        /// 获得在线数据文件夹
        /// </summary>
        public string GetOnlineDir()
        {
            // Plain concatenation adds no separator before OnLine, so m_AppPath must already end
            // with one; for example App\ becomes App\OnLine\.
            return m_AppPath + "OnLine\\";
        } 
        #endregion
        #region 是否多次采样显示选中测点
        public bool IsManySampleSelChnShow()
        {
            return m_bManySampleSelChnShow;
        } 
        #endregion
        #region 是否是零中频或平衡支持
        public bool IsZeroOrBalanceFreqSupport()
        {
            // Compares the instrument's maximum continuous sample rate with the highest rate
            // configured across the online channel groups.
            float maxFreq = m_SearchInstrument.GetMaxContinueSampleFreq();
            float sampleFreqMax = m_OnlineGroupChannelManage.GetMaxSampleFreq();
            // Only a strictly higher group rate fails. With a limit of 100000, a group at 128000
            // returns false, while exactly 100000 returns true.
            if (sampleFreqMax > maxFreq)
            {
                return false;
            }
            return true;
        } 
        #endregion
        #region 是否使用组瞬时采样
        public bool IsUseGroupAllowInstantSample()
        {
            return m_bUseGroupAllowInstant;
        } 
        #endregion
        #region 初始化
        /// <summary>
        /// 初始化
        /// </summary>
        public MainControl()
        {
            // Default flags and counters are set before any collaborator exists, so the wiring
            // below already sees these values.
            m_ChartStyleSet = new Common.ChartStyleParamSet();
            m_MeasureLayoutInfo = new MeasureLayoutForAnalysisLayout();
            m_IsOneGroupMacCount = 1;
            m_IsAllowOverload = true;
            m_bCfgAllowScopeStatus = true;
            m_bAllowStopSample = true;

            // All collaborators are created before any cross-reference is assigned, because the
            // wiring below dereferences each of them.
            m_Project = new DHProject();
            m_SearchInstrument = new HardWareUser();
            m_OnLineController = new DHOnLineController();
            m_RealTimeTaskCenter = new TaskCenter();
            m_AfterWardsTaskCenter = new TaskCenter();
            m_Query = new AnalysisQuery();
            m_AnalysisPluginManage = new AnalysisPluginManage();
            m_ParamPluginManage = new ParamSetupPluginManage();
            m_ChatPluginManage = new ChatPluginManage();
            m_ParamOperator = new ParamOperator();
            m_OnlineGroupChannelManage = new Channel.GroupChannelManage();
            m_SoftInfo = new SoftPackageInfo();

            m_CSProcess = new CSCmdProcess();
            m_AutoCreateRunProcess = new AutoCreateRunProcess();

            m_CSControlType = 1;
            m_bSendAllData = true;
            m_NetMBytes = 12;
            m_NeedSampleTime = 1800;
            m_bUseClock = true;
            m_bCheckMacSampleStatus = true;
            m_OnlineDataCollect = new SampleDataCollect_Online();

            // Language loading is given this instance once the collaborators exist; the wait
            // window is then created and initialised.
            LocalLanguage.GetLanguage(this);
            m_Wait = new LorveRa.WaitWindowThread();
            InitWaitWindow(m_Wait);
            // The online data collector and the parameter operator receive the same group channel
            // manager instance, so channel changes made through one are seen by the other.
            m_OnlineDataCollect.m_GroupManage = m_OnlineGroupChannelManage;
            m_AutoCreateRunProcess.m_MainControl = this;
            // HardWareMessageArgs.m_HardWare is assigned through the type name, so it is static.
            // Every instance shares it, and the most recently constructed controller's instrument
            // wins.
            Common.HardWareMessageArgs.m_HardWare = m_SearchInstrument;

            m_ParamOperator.m_MainConroller = this;
            m_ParamOperator.m_HardwareUser = m_SearchInstrument;
            m_ParamOperator.m_OnlineGroupChannelManage = m_OnlineGroupChannelManage;
            SetSoftType2(m_SoftInfo, "OldCommonSoft");
            SetPackageType(m_SoftInfo, "CommonTestPackage");

            // Query and project take their global option from m_ParamOperator, which must already
            // be constructed; project and query are also given references to each other here.
            m_Query.m_GlobalOption = m_ParamOperator.m_GlobalOption;
            m_Query.m_MainControl = this;
            m_Query.m_Project = m_Project;
            AssignMainControl(m_Project, this);
            m_Project.m_Query = m_Query;

            m_Project.m_CreateManage = this;
            m_Project.SetGlobalOption(m_ParamOperator.m_GlobalOption);
            m_CSProcess.m_HardWareCtrl = m_SearchInstrument;
            m_CSProcess.m_Project = m_Project;
            m_CSProcess.m_MainControl = this;

            // Project events are routed to this controller's handlers, except ReStartevent, which
            // goes to the auto-run process.
            m_Project.RebackDataEnd += new EventHandler<EventPrj>(MainWindow_RebackDataEnd);
            m_Project.ReStartevent += new System.EventHandler<System.EventArgs>(m_AutoCreateRunProcess.m_AutoNewRunController_ReStartevent);
            m_Project.PrepareCalc += new EventHandler<PrepareCalEventArgs>(m_Project_PrepareCalc);
            m_Project.EventBeginCalc += new EventHandler<CalEventArgs>(project_EventBeginCalc);
            m_Project.EventFinishCalc += new EventHandler<CalEventArgs>(project_EventFinishCalc);

            m_Query.FreezeChanged += new System.EventHandler<System.EventArgs>(RealTimeTaskCenter_FreezeChanged);
            // The instrument's reback-end events are forwarded straight to the project's RebackEnd
            // and RebackLostEnd handlers rather than through this controller.
            m_SearchInstrument.EventRebackEnd += new System.EventHandler<System.EventArgs>(m_Project.RebackEnd);
            m_SearchInstrument.EventRebackLostDataEnd += new System.EventHandler<System.EventArgs>(m_Project.RebackLostEnd);
            m_SearchInstrument.m_MainController = this;

            // The instrument receives only the system section of the global options, not the whole
            // option set.
            m_SearchInstrument.m_GlobalOption = m_ParamOperator.m_GlobalOption.m_SystemOption;
            m_SearchInstrument.m_RealTimeOut.m_OnlineQuery = m_OnLineController;
            m_SearchInstrument.ChangeSampleParam += new EventHandler<EventArgs>(m_SearchInstrument_ChangeSampleParam);
            m_SearchInstrument.EventTrigEnd += new EventHandler<Common.TrigSampleEndEventArgs>(MainWindow_EventTrigEnd);
            m_IsAnalysisStatus = false;

            m_PerProcessCount = 512;
            m_ChatMaxLineCount = 16;
            m_AutoScaleCoief = 0d;

            m_ParamPluginManage.m_AnalysisTime = m_OnlineAnalysisTime;
            // GetHardWareCtrl and GetOnLineProcessChatEvent are called last, after the instrument
            // and other collaborators exist and are linked, so their results come from the fully
            // built graph.
            m_ParamPluginManage.m_HardWareCtrl = GetHardWareCtrl();
            m_ParamPluginManage.m_MainController = this;
            m_ParamPluginManage.m_ProcessChatEvent = GetOnLineProcessChatEvent();
            m_bIsWaitAutoCreatFile = false;
        } 
        #endregion
    }
}
