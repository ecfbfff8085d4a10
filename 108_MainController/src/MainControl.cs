/*
 * Exposes the controller's project, hardware, parameter, analysis and plugin objects to callers
 * through interface getters, and answers state questions about sampling, locking and client/server
 * mode. Many answers are cached fields returned as they are. Others are read live from the
 * check-sample status of m_SearchInstrument on every call, so they follow the hardware without any
 * refresh step. The default-instrument queries all build on GetDefInstrumentTypeAndInterfaceType,
 * which prefers the hardware user's lists and falls back to one configured pair. Getters
 * dereference m_SearchInstrument, m_ParamOperator, m_OnLineController and m_SoftInfo directly, so
 * those members must be assigned before the getters are called.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Common;
using Project;
using Channel;
using LorveRa;
using Algorithm;
using ViewControl;
using ParamSetup;
using Display;


namespace MainController
{
    public partial class MainControl : ICreateManage,IMainController,IFindSignal
    {
        private ChartStyleParamSet m_ChartStyleSet;
        private bool m_IsSecondAmp;
        private bool m_bValrolorSnapShot;
        private bool m_bSupportHLSample;
        private bool m_IsMisaLiaScrew;
        private bool m_IsScrollIntoView;
        /// <summary>
        /// Together with m_DefaultInterface, this forms the single fallback pair used when the
        /// hardware user reports no default instrument types; GetDefaultInstrumentInfo also returns
        /// it unchanged.
        /// </summary>
        private int m_DefaultInstrument;
        private int m_DefaultInterface;
        private int m_IsOneGroupMacCount;
        private bool m_IsAllowOverload;
        private bool m_IsWireless;
        private int m_PerProcessCount;
        private int m_ChatMaxLineCount;
        private double m_AutoScaleCoief;
        private bool m_IsChannelLock;
        private bool m_RuleLock;
        private bool m_ShowTeam;
        private bool m_IsDebug;
        /// <summary>
        /// Result of the last hardware read in GetSampleTime. It is not refreshed while a non-scope
        /// sample is running, because that branch returns before the read.
        /// </summary>
        private bool m_IsGetSampleTime;
        /// <summary>
        /// Sample time from the last hardware read; during non-scope sampling, GetSampleTime hands
        /// out this value instead of asking the hardware again.
        /// </summary>
        private int m_SampleTime;
        private bool m_IsLockView;
        private bool m_IsPlayback;
        protected bool m_bEVLENORCustom;
        /// <summary>
        /// GetIsCSSendDataType is true only when this equals 1; 0 and any other value give false.
        /// </summary>
        private int m_CSSendDataType;
        private bool m_bCfgAllowScopeStatus;
        private bool m_bAllowStopSample;
        private Action<bool> ChannelLockChanged;
        private Action<bool> RuleLockChanged;
        private EventHandler<EventArgs> DataReadyHandler;
        private EventHandler<EventArgs> freezeChangedHandler;
        private EventHandler<PrePareEventArgs> PrepareHandler;
        private EventHandler<EventArgs> SampleStartFailed;
        private EventHandler<EventArgs> SampleStopped;
        private EventHandler<EventPrj> ProjectEventHandler;
        private EventHandler<TrigSampleEndEventArgs> TrigSampleEndHandler;
        private EventHandler<TrigSampleEndEventArgs> TrigSampleFinishedHandler;
        private EventHandler<EventArgs> AnalysisStatusChanged;
        public DHProject m_Project;
        /// <summary>
        /// One object behind three roles: GetMTSQuery, GetHardWareCtrl and GetHardWareUser all
        /// return this same reference, and sampling, trigger, pause and scope queries read its
        /// check-sample status live.
        /// </summary>
        protected HardWareUser m_SearchInstrument;
        /// <summary>
        /// Its m_AnalysisManage backs GetOnlineAnalysisManage, GetOnlineAnalysisTime and
        /// GetOnlineAnalysis, so it must be set before any of them is called.
        /// </summary>
        protected DHOnLineController m_OnLineController;
        /// <summary>
        /// Returned as IProcessChatEvent by GetOnLineProcessChatEvent, while m_AfterWardsTaskCenter
        /// serves the analysis side through GetAnalysisProcessChatEvent.
        /// </summary>
        protected TaskCenter m_RealTimeTaskCenter;
        protected TaskCenter m_AfterWardsTaskCenter;
        protected AnalysisQuery m_Query;
        protected AnalysisPluginManage m_AnalysisPluginManage;
        protected ParamSetupPluginManage m_ParamPluginManage;
        private ChatPluginManage m_ChatPluginManage;
        /// <summary>
        /// Reached through m_GlobalOption by GetSystemParam, GetProjectRunParam, GetExportParam,
        /// IsUseVideo and IsAllowScope; a null value makes each of them throw
        /// NullReferenceException.
        /// </summary>
        private ParamOperator m_ParamOperator;
        protected AnalysisTime m_OnlineAnalysisTime;
        protected GroupChannelManage m_OnlineGroupChannelManage;
        /// <summary>
        /// Source for GetPacketType, GetModuleName and GetMenuName; GetModuleName reads ModuleName
        /// from it directly.
        /// </summary>
        private SoftPackageInfo m_SoftInfo;
        private CSCmdProcess m_CSProcess;
        private AutoCreateRunProcess m_AutoCreateRunProcess;
        private System.Windows.Controls.Control m_FrameWindow;
        protected bool m_IsAnalysisStatus;
        private bool m_Assicate;
        /// <summary>
        /// Only read here, through IsDealSamplingOrStoping.
        /// </summary>
        private bool m_IsSamplingOrStoping;
        private int m_EnterStopSampleCount;
        public bool m_bProcessData;
        /// <summary>
        /// Mode value: 1 makes IsMultiClientServer true, and both 1 and 2 make IsCSCanModifyParam
        /// check whether the hardware has client control.
        /// </summary>
        public int m_CSControlType;
        protected bool m_bSendAllData;
        protected int m_NetMBytes;
        protected int m_NeedSampleTime;
        protected bool m_bUseClock;
        protected bool m_bManySampleSelChnShow;
        protected bool m_bUseGroupAllowInstant;
        private bool m_bCheckMacSampleStatus;
        private bool m_bIsWaitAutoCreatFile;
        private int m_nAppointedBlockSizeSec;
        private string m_AppPath;
        protected SampleDataCollect_Online m_OnlineDataCollect;
        private WaitWindowThread m_Wait;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IMTS GetMTSQuery()
        {
            return m_SearchInstrument;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IParamOperator GetParamOperator()
        {
            return m_ParamOperator;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IOnLineQuery GetOnlineQuery()
        {
            return m_OnLineController;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IHardWareCtrl GetHardWareCtrl()
        {
            return m_SearchInstrument;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DHProject GetProject()
        {
            return m_Project;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IQuery GetQuery()
        {
            return m_Query;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsAllowOverload()
        {
            return m_IsAllowOverload;
        }
        /// <summary>
        /// Each call reads m_GlobalOption again, so if m_GlobalOption is reassigned, later calls
        /// see the new option; references already returned are not updated.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DHSystemParam GetSystemParam()
        {
            return m_ParamOperator.m_GlobalOption.m_SystemOption;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ProjectRunParam GetProjectRunParam()
        {
            return m_ParamOperator.m_GlobalOption.m_ProjectRunParam;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ExportParam GetExportParam()
        {
            return m_ParamOperator.m_GlobalOption.m_ExportParam;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public GroupChannelManage GetOnLineGroupChannelManage()
        {
            return m_OnlineGroupChannelManage;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IAnalysisManage GetOnlineAnalysisManage()
        {
            return m_OnLineController.m_AnalysisManage;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Analysis GetOnlineAnalysisTime()
        {
            // Returns the time analysis held by the online analysis manager rather than
            // m_OnlineAnalysisTime.
            return m_OnLineController.m_AnalysisManage.FindAnalysis(SystemGlobalOption.TIME_ANALYSIS_GUID);
        }
        /// <summary>
        /// Example: if strType is "S1" and the analysis whose MethodType is "M" lists a group with
        /// serial number "S1", the result is FindAnalysis("M"). If no analysis lists "S1", strType
        /// itself is used as the method type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Analysis GetOnlineAnalysis(string strType)
        {
            // A group's serial number (AnalysisCfg.xml) finds the analysis that lists that group.
            IAnalysisManage manage = m_OnLineController.m_AnalysisManage;
            // Each listed analysis is looked up by its MethodType and its groups are checked;
            // List.Find returns the first match in list order, or null if none matches.
            AnalysisInfo owner = manage.GetAnalysisInfo().Find(I => manage.FindAnalysis(I.MethodType).m_AlgorithmQuery.GetGroupInfo().Exists(G => G.m_strSerialNumber == strType));
            // A null owner means no group matched, so strType is treated as an analysis type.
            return manage.FindAnalysis(owner == null ? strType : owner.MethodType);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AnalysisPluginManage GetPluginManage()
        {
            return m_AnalysisPluginManage;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ChatPluginManage GetChatPluginManage()
        {
            return m_ChatPluginManage;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ParamSetupPluginManage GetParamSetupPluginManage()
        {
            return m_ParamPluginManage;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public HardWareUser GetHardWareUser()
        {
            return m_SearchInstrument;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IProcessChatEvent GetOnLineProcessChatEvent()
        {
            return m_RealTimeTaskCenter;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IProcessChatEvent GetAnalysisProcessChatEvent()
        {
            return m_AfterWardsTaskCenter;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IProject GetIProject()
        {
            return m_Project;
        }
        public MeasureLayoutForAnalysisLayout m_MeasureLayoutInfo;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MeasureLayoutForAnalysisLayout GetMeasureLayoutInfo()
        {
            return m_MeasureLayoutInfo;
        }
        /// <summary>
        /// Only mode 1 counts here; mode 2 still takes part in IsCSCanModifyParam.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsMultiClientServer()
        {
            return m_CSControlType == 1;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetCSControlMode()
        {
            return m_CSControlType;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected bool IsExistSameRunName()
        {
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsExistLostData()
        {
            // While a sample is running this always reports no lost data, and the hardware is not
            // asked at all.
            if (IsSampling())
                return false;

            return HasLostDataNeedingReback(m_SearchInstrument);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsPlayback()
        {
            return m_IsPlayback;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsUseWireless()
        {
            return m_IsWireless;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsClientSNCorrect()
        {
            return IsClientSerialNumberValid(m_OnlineGroupChannelManage);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsDealSamplingOrStoping()
        {
            return m_IsSamplingOrStoping;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsAnalysisStatus()
        {
            return m_IsAnalysisStatus;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsUseVideo()
        {
            return IsVideoEnabled(m_ParamOperator.m_GlobalOption.m_SystemOption);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ChartStyleParamSet GetChartStyle()
        {
            return m_ChartStyleSet;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsShowGroup()
        {
            return m_ShowTeam;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsAllowScope()
        {
            return IsScopeSampleAllowed(m_ParamOperator.m_GlobalOption.m_SystemOption);
        }
        /// <summary>
        /// Reads m_bUser from a fresh GetCheckSampleStatus call, so the answer follows the current
        /// hardware state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsUseSample()
        {
            return m_SearchInstrument.GetCheckSampleStatus().m_bUser;
        }
        /// <summary>
        /// Returns false with the cached m_SampleTime while a non-scope sample runs. Otherwise it
        /// reads the time from the hardware, stores both the value and the success flag, and
        /// returns that flag. Example: when idle and the read succeeds with 120, nTime is 120 and
        /// the result is true. If a non-scope sample then starts, calls give 120 and false until
        /// sampling stops or switches to scope mode.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetSampleTime(out int nTime)
        {
            if (IsSampling() && !IsScopeSample())
            {
                //非扫描模式下逻辑
                nTime = m_SampleTime;
                return false;
            }
            // The out argument writes straight into m_SampleTime, so a failed read still replaces
            // the cached value with whatever GetMacSampleTime assigned.
            m_IsGetSampleTime = m_SearchInstrument.GetMacSampleTime(out m_SampleTime);
            nTime = m_SampleTime;
            return m_IsGetSampleTime;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsLockView()
        {
            return m_IsLockView;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsAmpSecond()
        {
            return m_IsSecondAmp;
        }   
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsCfgAllowScope()
        {
            return m_bCfgAllowScopeStatus;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetGroupMacCount()
        {
            return m_IsOneGroupMacCount;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetChatMaxLineCount()
        {
            return m_ChatMaxLineCount;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double GetAutoScaleCoief()
        {
            return m_AutoScaleCoief;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetProcessDataCount()
        {
            return m_PerProcessCount;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsAllowPause()
        {
            return m_SearchInstrument.GetCheckSampleStatus().m_bAllowPause;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsChannelLock()
        {
            return m_IsChannelLock;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsRuleLock()
        {
            return m_RuleLock;
        }
        /// <summary>
        /// IsTrig and IsSampling both take the status through FetchCheckSampleStatus, whereas
        /// IsUseSample, IsAllowPause and IsScopeSample call GetCheckSampleStatus directly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsTrig()
        {
            return IsSampleTriggered(FetchCheckSampleStatus(m_SearchInstrument));
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsFreeze()
        {
            return IsAnalysisFrozen(m_Query);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsScopeSample()
        {
            return m_SearchInstrument.GetCheckSampleStatus().IsScopeSample();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsSampling()
        {
            return IsSamplingActive(FetchCheckSampleStatus(m_SearchInstrument));
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string MakeAbsolutePath(string strParent, string strChild)
        {
            return m_SearchInstrument._MakeAbsolutePath(strParent, strChild);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string MakeRelativePath(string strParent, string strChild)
        {
            return m_SearchInstrument._MakeRelativePath(strParent, strChild);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetDefaultInstrumentInfo(out int nInstrumentType, out int nInterfaceType)
        {
            nInstrumentType = m_DefaultInstrument;
            nInterfaceType = m_DefaultInterface;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SoftPackageInfo GetSoftPackageInfo()
        {
            return m_SoftInfo;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetPacketType()
        {
            return (string)GetPackageType(m_SoftInfo);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetModuleName()
        {
            return m_SoftInfo.ModuleName;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetMenuName()
        {
            return (string)GetMenuName2(m_SoftInfo);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsSupportSnapShot()
        {
            return m_bValrolorSnapShot;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsSaveSelectValue()
        {
            return m_ParamOperator.m_bSaveSelectValue;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetIsCSSendDataType()
        {
            return m_CSSendDataType == 1;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsSupportHLSample()
        {
            return m_bSupportHLSample;
        }
        /// <summary>
        /// Reads a static flag on MiddleData, so the value is shared by every MainControl instance
        /// rather than stored per controller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsVATest()
        {
            return MiddleData.m_bVATest;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsMisaLiaScrew()
        {
            return m_IsMisaLiaScrew;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsScrollIntoView()
        {
            return m_IsScrollIntoView;
        }
        /// <summary>
        /// True only when the mode is 1 or 2, the hardware reports no client control, and the
        /// channels are not locked. Example: mode 2 with no client control and no channel lock
        /// gives true. Mode 2 with the channel locked gives false. Mode 0 gives false in every
        /// case, because bIsOnlyR stays false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsCSCanModifyParam()
        {
            int CSControlType = GetCSControlMode();
            bool bIsOnlyR = false;
            // For any mode other than 1 or 2, HasClientControl is never called.
            if (1 == CSControlType || 2 == CSControlType)
                bIsOnlyR = !HasClientControl(GetHardWareCtrl());
            if (!IsChannelLock() && bIsOnlyR)
            {
                return true;
            }
            return false;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsMultiHardWareManage()
        {
            return m_SearchInstrument.m_IsMultiHardWareManage;
        }
        /// <summary>
        /// Always returns new lists, so callers can change them without touching the hardware
        /// user's lists. Example: if m_SearchInstrument.m_DefInstrumentType is empty and the
        /// defaults are 3 and 1, the results are [3] and [1]. Both hardware lists must be non-null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetDefInstrumentTypeAndInterfaceType(out List<int> defInstrumentType, out List<int> defInterfaceType)
        {
            defInstrumentType = new List<int>();
            defInterfaceType = new List<int>();
            // Only the instrument list's count decides the branch; the interface list is copied at
            // whatever length it has, and it may differ from the instrument list.
            if (m_SearchInstrument.m_DefInstrumentType.Count > 0)
            {
                defInstrumentType.AddRange(m_SearchInstrument.m_DefInstrumentType);
                defInterfaceType.AddRange(m_SearchInstrument.m_DefInterfaceType);
            }
            else
            {
                defInstrumentType.Add(m_DefaultInstrument);
                defInterfaceType.Add(m_DefaultInterface);
            }
        }
        /// <summary>
        /// Linear scan over the combined default list, so with no hardware defaults it only matches
        /// m_DefaultInstrument. Example: for [5, 7], an input of 7 returns true on the second item
        /// and 4 returns false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsExistDefInstrumentType(int instrumentType)
        {
            List<int> defInstrumentType = null;
            List<int> defInterfaceType = null;
            GetDefInstrumentTypeAndInterfaceType(out defInstrumentType, out defInterfaceType);
            for (int i = 0; i < defInstrumentType.Count; i++)
            {
                if (defInstrumentType[i] == instrumentType)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Same scan as IsExistDefInstrumentType, but over the interface list; its length can
        /// differ from the instrument list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsExistDefInterfaceType(int interfaceType)
        {
            List<int> defInstrumentType = null;
            List<int> defInterfaceType = null;
            GetDefInstrumentTypeAndInterfaceType(out defInstrumentType, out defInterfaceType);
            for (int i = 0; i < defInterfaceType.Count; i++)
            {
                if (defInterfaceType[i] == interfaceType)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Pairs the two lists by index and stops at the first pair with reback data. The interface
        /// list must have at least as many items as the instrument list, or indexing it throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsDefInstrumentExistRebackData()
        {
            List<int> defInstrumentType = null;
            List<int> defInterfaceType = null;
            GetDefInstrumentTypeAndInterfaceType(out defInstrumentType, out defInterfaceType);
            for (int i = 0; i < defInstrumentType.Count; i++)
            {
                if (HasRebackData(defInstrumentType[i], defInterfaceType[i]))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Both checks apply to the same index pair, and &amp;&amp; short-circuits, so
        /// HasRebackData runs only for pairs that pass IsLinuxMacSystem. The result is true at the
        /// first pair that passes both. The interface list must be at least as long as the
        /// instrument list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsDefInstrumentLinuxSystemMac()
        {
            List<int> defInstrumentType = null;
            List<int> defInterfaceType = null;
            GetDefInstrumentTypeAndInterfaceType(out defInstrumentType, out defInterfaceType);
            for (int i = 0; i < defInstrumentType.Count; i++)
            {
                if (IsLinuxMacSystem(defInstrumentType[i], defInterfaceType[i]) && HasRebackData(defInstrumentType[i], defInterfaceType[i]))
                    return true;
            }
            return false;
        }
    }
}
