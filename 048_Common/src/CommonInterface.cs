/*
 * Declares the contracts between a main sampling controller and its modules, parameter handling,
 * trigger logic and instrument controls, plus START_SAMPLE_PARAM, a value bundle holding one
 * sampling start's settings. IMainController is the hub. It extends IFindSignal, raises the
 * sampling lifecycle and lock events, and hands out the other interfaces, such as IParamOperator,
 * IQuery, IHardWareCtrl, IRemoteStorage and the chat-event sources, so callers can reach most
 * services through it. IModule gives loadable UI modules an init/show/close/dispose set plus a
 * string-command entry point. ITrig, IVAControl, INIControl and IPFIControl declare per-position
 * trigger decisions and instrument-specific operations.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using Channel;
using Common;
using Algorithm;
using System.Windows.Controls;


namespace Common
{
    /*事件参数*/
    /*1.窗口事件*/

    public struct START_SAMPLE_PARAM
    {
        public bool m_bScope; //true 缓存采样  否则 为 采样存盘  
        public string m_strRunName;  //用户采样存盘时 选择的 run 名称 
        public string m_strRunDir; //run目录
        public int m_nBlockSize; // 数据块大小 
        public EventCollect m_EventCollect;  //当前采样结束后的需要存储事件 指引, 由事件处理模块绝对 靠谱的 事件存储类型  
        public SampleDataCollect m_datacollect; //mac 板采集的数据
        /// <summary>
        /// Trigger logic for this sampling run; the ITrig contract below decides, for each data
        /// position, how much to store and whether a new run is needed.
        /// </summary>
        public ITrig m_Trig;
        public GroupChannelManage m_ActiveGroupChnManage;//活动通道组
        public Analysis m_ActiveAnalysisTime;//活动分析时间段
        /// <summary>
        /// Because default(DateTime) is DateTime.MinValue, a START_SAMPLE_PARAM made with
        /// default(...) or new() already means "no start time given".
        /// </summary>
        public DateTime m_StartSampleTime; //指定的开始采样时间，未指定为 DateTime.MinValue
    }


    /// <summary>
    /// Extends IFindSignal, so any implementation must also provide signal lookup, and one
    /// controller reference serves both roles.
    /// </summary>
    public interface IMainController : IFindSignal
    {
        /*1.事件*/

        event EventHandler<EventArgs> SignalChanged;
        /// <summary>
        /// This is the only start-related event with its own argument type (PrePareEventArgs). Data
        /// handed to subscribers before a start travels here, while EventSampleStart and
        /// EventSampleStop carry plain EventArgs.
        /// </summary>
        event EventHandler<PrePareEventArgs> EventPrepareSampleStart;
        event EventHandler<EventArgs> EventSampleStart;
        event EventHandler<EventArgs> EventSampleStop;
        /// <summary>
        /// Carries an EventPrj argument rather than EventArgs, so handlers of a stored-sampling
        /// stop receive project data that a plain stop does not.
        /// </summary>
        event EventHandler<EventPrj> EventStoreSampleStop;
        /// <summary>
        /// Both instant-sample events share TrigSampleEndEventArgs, so one handler signature can
        /// serve the end-of-calculation and the prepare-next-sample steps.
        /// </summary>
        event EventHandler<TrigSampleEndEventArgs> EventInstantSampleEndCal;
        event EventHandler<TrigSampleEndEventArgs> EventInstantSamplePrepareNextSample;
        event EventHandler<EventArgs> EventAnalysisStatusChange;
        /// <summary>
        /// ChannelLock and RuleLock are Action&lt;bool&gt;, not EventHandler. Handlers get only the
        /// new lock flag, with no sender, and are invoked as ChannelLock(true) rather than with a
        /// sender and args.
        /// </summary>
        event Action<bool> ChannelLock;
        event Action<bool> RuleLock;

        /*2.函数*/
        bool IsChannelLock();
        bool IsRuleLock();
        /// <summary>
        /// Setters pair with IsChannelLock and IsRuleLock above; the bool is the same flag that the
        /// ChannelLock and RuleLock events pass to handlers.
        /// </summary>
        void SetChannelLock(bool bLock);
        void SetRuleLock(bool bLock);
        // (1) 系统状态查询

        bool IsCfgAllowScope();
        bool IsAllowScope();
        bool IsScopeSample();
        bool IsSampling();

        bool OveragainSampleStore();

        // (2) 控制条采样按钮触发  
        bool SampleStore(string runPath, bool showMessageBox = true,bool bCheckMacLink = true);  //传入名称
        bool SampleStore(bool showMessageBox = true, bool bCheckMacLink = true);  //不传入名称时  --> 开始采样存盘
        bool ScopSample();   // 开始菜单 上端采样键 原为缓存采样  

        /// <summary>
        /// autoStop defaults to false, so a plain StopSample() call is the manual form; the same
        /// method serves both scope and store sampling.
        /// </summary>
        void StopSample(bool autoStop = false);   //停止采样 无论缓存采样还是 存盘采样都是这接口 ; autoStop  在自动触发结束后  为真 

        // (2)MAC 板采样中触发 1.MAC板设置采样状态 
        void Freeze();   //冻结批处理


        // (8) 采样中 调用 分析 
        bool IsAnalysisStatus();  // 采样中调用分析  方便客户端使用
        void ChangeAnalysisStatus(bool bAnalysis);

        // (3)获取系统配置等信息
        DHSystemParam GetSystemParam();  // 获取系统配置文件
        ProjectRunParam GetProjectRunParam(); // 获取工程参数文件
        ExportParam GetExportParam();   // 导出参数文件

        GroupChannelManage GetOnLineGroupChannelManage();       // 获取系统当前有缓存的最长的 在线组通道管理
        Analysis GetOnlineAnalysisTime(); //获取活动在线分析时间段
        Analysis GetOnlineAnalysis(string strType);
        IQuery GetQuery();   // 获取 query
        IMTS GetMTSQuery();  //获取 MTS
        IParamOperator GetParamOperator();      // 获取参数操作接口
        /// <summary>
        /// Both values come back through out parameters, which C# requires the implementation to
        /// assign on every return path.
        /// </summary>
        void GetDefaultInstrumentInfo(out int nInstrumentType, out int nInterfaceType);     // 获取仪器类型和接口类型
        int GetGroupMacCount();
        bool IsAllowPause();
        bool IsAllowOverload();
        int GetProcessDataCount();
        int GetChatMaxLineCount();
        double GetAutoScaleCoief();
        bool IsUseVideo();
        void ShowTip(string strText, bool bInstrumentShow = false);
        void HideTip();
        ChartStyleParamSet GetChartStyle();
        bool IsShowGroup();
        bool ClearZero();
        void Balance();
        /// <summary>
        /// 支持双工MCM以及其他模块的单通道平衡功能;
        /// </summary>
        /// <param name="keyBalanceChns">需要进行平衡的通道;</param>
        void SingleBalance(List<Channel_Key> keyBalanceChns);
        void ChangeLockViewStatus(bool bLock);
        bool IsLockView();
        bool IsAmpSecond();
        bool WriteDebugLog(string strInfo);
        /// <summary>
        /// Try-style signature. The bool reports success and nTime is always assigned under C# out
        /// rules, so callers should check the return value before using nTime.
        /// </summary>
        bool GetSampleTime(out int nTime);
        bool ForceScopeSample();
        IProject GetIProject();
        IOnLineQuery GetOnlineQuery();
        IHardWareCtrl GetHardWareCtrl();

        // 串口查询当前是否使用无线
        bool IsUseWireless();
        // 设置无线状态
        void ChangeWireLess(bool bWireless);

        void UpdateQueryInfoFile();

        void UpdateMaterialFile();

        SoftPackageInfo GetSoftPackageInfo();
        string GetPacketType();
        void SetSoftType(string type, string name);
        void SetPacketType(string type, string name);

        string GetModuleName();
        string GetMenuName();
        void SwitchModule(string type, string name);
        void SwitchMenu(string menuName);

        bool IsPlayback();
        void SetPlayback(bool isPlayback);

        bool IsTrig();
        void SetTrig(bool bTrig);

        void SetPause(bool bPause);

        PluginInfo GetPlugInfo(string pluginType, string plugguid);
        string MakeAbsolutePath(string strParent, string strChild);
        string MakeRelativePath(string strParent, string strChild);

        bool IsDealSamplingOrStoping();

        /// <summary>
        /// The online and analysis sides each expose their own IProcessChatEvent, so subscribers
        /// must pick the source that matches the view they serve.
        /// </summary>
        IProcessChatEvent GetOnLineProcessChatEvent();
        IProcessChatEvent GetAnalysisProcessChatEvent();

        //获取测量誜面与分析界面的布局信皯
        MeasureLayoutForAnalysisLayout GetMeasureLayoutInfo();

        bool IsMultiClientServer();
        //获取C/S模式下客户端的控制模启
        int GetCSControlMode();

        bool IsExistLostData();

        //为客户端发过来的请求命令提供处理接可
        bool DealClientRequest(int cmdID, string info);

        //判断（主机为服务器,客户端和混合模式下服务器）是否有权限改变工程参数 
        bool IsCSCanModifyParam();

        //判断是否有多仪器的功能
        bool IsMultiHardWareManage();

        //系统配置文件中是否存在对应的仪器信皯
        bool IsExistDefInstrumentType(int instrumentType);
        bool IsExistDefInterfaceType(int interfaceType);

        //获取系统配置文件中的仪器类垯
        void GetDefInstrumentTypeAndInterfaceType(out List<int> defInstrumentType, out List<int> defInterfaceType);


        bool IsDefInstrumentExistRebackData();

        //仪器是否为兄齻minux系统的采集拘
        bool IsDefInstrumentLinuxSystemMac();

        //改变当前运行环境是否允许停止采样
        void ChangeAllowStopSampleStatus(bool bAllow);

        void ResetAutoCreateRun();

        //锂电系统需要的清零和平衡之后重新拉一遍梯度到零位显示
        bool BalanceAndClearZero(bool bGND);

        //判断是否支持快照功能
        bool IsSupportSnapShot();

        //判断是否支持工作界面保存勾选状忯
        bool IsSaveSelectValue();

        //判断采集拘发送数据类型是否为Channel64 或 ChannelSEpp3
        bool GetIsCSSendDataType();

        bool IsSupportHLSample();

        //判断是否为锂电测试界囯
        bool IsVATest();
        string GetOnlineDir();
        //判断是否有隐藏的选择通道
        bool IsMisaLiaScrew();
        bool IsScrollIntoView();

        //是否存在可以配置的采样率参数
        bool IsUseSample();
        void ChangeSampleStatus(bool bSample);

        void PowerOffSystem();

        //判断是否支持分组多选框的显礯
        bool IsManySampleSelChnShow();

        //判断是否支持调零和平衡的频玝
        bool IsZeroOrBalanceFreqSupport();

        //分组参数是否使用允许立即置零功能 (可以给单个通道信号量开启交流以及直接置零功能)
        bool IsUseGroupAllowInstantSample();

        /// <summary>
        /// 用于判断窗口间的切换问题是否存物理压力;
        /// </summary>
        /// <returns></returns>
        bool IsWaitAutoCreatFile();
        void SetIsWaitAutoCreatFile(bool isWait);

        /// <summary>
        /// 是否支持NI卡（NI/PFI输出数据源）
        /// </summary>
        bool SupportNICard { get; }
        /// <summary>
        /// 当前运行方式（LorveRa.RUNMODE）
        /// </summary>
        int GetCurrRunMode();
        /// <summary>
        /// 服务器通知新建工程
        /// </summary>
        void NewProject();
        /// <summary>
        /// 服务器通知打开工程
        /// </summary>
        void OpenProject(string strPrjPath, bool bShowTip);
        /// <summary>
        /// 是否在本地分析（采样数据不需等待服务器）
        /// </summary>
        bool IsLocalAnalysis();
        /// <summary>
        /// 是否支持外部输出数据源
        /// </summary>
        bool IsSupportOutData();
        /// <summary>
        /// 新建运行后为其nWfmCount个信号添加波形（通知信号改变）
        /// </summary>
        void AddWfm(int nWfmCount);
        /// <summary>
        /// 运行是否存到远程存储（GetRemoteStorage）
        /// </summary>
        bool IsRemoteStorage();
        /// <summary>
        /// Returns the IRemoteStorage contract declared below; IsRemoteStorage is the matching
        /// query.
        /// </summary>
        IRemoteStorage GetRemoteStorage();
    }

    /// <summary>
    /// 运行的远程存储：新建运行前准备其目录
    /// </summary>
    public interface IRemoteStorage
    {
        /// <summary>
        /// Takes a run directory path and returns a bool, letting the caller abandon run creation
        /// when preparation fails.
        /// </summary>
        bool PrepareRunDir(string strRunDir);
    }

    /// <summary>
    /// Process is the untyped command path: a string cmdID, an object input that may be null, and
    /// two object outputs. Because both outputs are out parameters, every implementation must
    /// assign them, even for commands with nothing to return. InitModule receives the host Control
    /// and the menu XmlNode list it should build from.
    /// </summary>
    public interface IModule
    {
        /*1 方法*/
        string GetModuleType();

        //2011-11-14
        //模块初始化时传入通过配置文件路径计算得到的功能菜单资源路径
        bool InitModule(Control control, List<XmlNode> menuNodes, ModuleMode mode);

        bool ShowModule();

        bool CloseModule();

        void DisposeModule();

        //加入通过进程通讯执行模块的方式
        //1.cmdID 为命令的描述 ，
        //2. param 为命令执行的输入参数  应该是按照统一顺序组织的  如果没有则为NULL 
        //3. obj  如果命令执行返回有另一个对象时  则为该对象数据 返回   如果保持省略么 
        //4. obj2 保留
        //返回值 该命令为真是否执行成贯
        //应为 命令可能比较多 或 为了兼籚 ,输入 obj 类型 命令无法限制 无法全部前缀告知命令细节 默认输入 输出 config节点 和菜单节 殁樵 demand 
        //应新增命令的执行基本满足使用  ， 新增活动的命令方式方便进一步命令支持 完成能组获取 命令调用 附带输入参数 与 返回参数 
        bool Process(string cmdID, object param, out object obj, out object obj2);

        /// <summary>
        /// Declared separately from DisposeModule, so a module that owns child modules can release
        /// them without disposing itself.
        /// </summary>
        void ReleaseAllChildModule();

        //判断控件是否存在某结点
        bool IsExistNode(string nodeCmdID);
    }

    public interface IParamOperator
    {
        /// <summary>
        /// The load and save events carry their own argument types (ParamEvent, ParamSaveEvent),
        /// while EventParamNew uses plain EventArgs.
        /// </summary>
        event EventHandler<ParamEvent> EventParamLoad;   //加载参数 
        event EventHandler<ParamSaveEvent> EventParamSave;
        event EventHandler<EventArgs> EventParamNew;

        //导出参数
        void SaveSecondAmpAllParamExcel(bool isShowTip);

        //第二放大
        bool LoadSecondAmp();

        /// <summary>
        /// The change flag pairs with SetChannelParamChange, so callers can clear it after saving
        /// or raise it after editing.
        /// </summary>
        bool IsChannelParamChange();    //判读通道参数是否发生改变
        void SetChannelParamChange(bool bChange);

        /// <summary>
        /// bScopeSample defaults to true, so SaveAllParam(path) saves in scope mode unless false is
        /// passed.
        /// </summary>
        void SaveAllParam(string path, bool bScopeSample = true); //路径通过不允许为空  一定要配置默认值 
        /// <summary>
        /// Returns success as a bool and a message through error; as an out parameter, error must
        /// be assigned even on success.
        /// </summary>
        bool LoadAllParam(string path, out string error);  //路径可以为空 

        bool UseDefaultChannelParam();    //从MAC卡读取EEPRom  和 从数据库读取并设置默认参赿
        string GetAllParamBaseInfo(string path);  //path没有验证

        /// <summary>
        /// Returns a list of key-value pairs, one entry per channel the check reports; callers
        /// should treat an empty list as nothing to report.
        /// </summary>
        List<Channel_Key_Value> CheckChannelStatus();   //判断是否有些通道处于不可用状态

        void SetUseVideo(bool bVideo);
        void SetAllowScopeStatus(bool bStatus);

        //方便二次运行直接查看的规则库
        void SaveOnlineParamToRun(string strDir);

        //删除288文件
        bool Delete288File(string strDir);
    }

    /*扩展 IRun 提供 测量模块使用*/
    public interface IRunEx : Algorithm.IRun, ILookupSignal
    {
        /*1.方法*/
        GroupChannelManage GetChannelGroupManage();
    };

    /// <summary>
    /// CheckSaveCount takes nPerChnCount by ref, so it reads the caller's per-channel count and may
    /// overwrite it with the count to store at lPos. JudgeNewRun takes the same position and count
    /// pair by value.
    /// </summary>
    public interface ITrig
    {
        //检查当前的位置是否需要存储  及存存储的数据个数
        bool CheckSaveCount(long lPos, ref int nPerChnCount); //nPerChnCount是指每个通道需要存贮的数据个数 
        //判断当前是否需要新建Run
        bool JudgeNewRun(long lPos, int nPerChnCount);    //判断是否触发总Run存贮
        //存储采样数据
        void PutInSampleData(SampleData sampledata);  // 调用存储类 入盘  ；仅当入盘采样时调用
        /// <summary>
        /// Takes a long total data count, matching the long positions used above, so counts beyond
        /// int range are allowed.
        /// </summary>
        void DealSampleDataPos(long nTotalDataCount); //处理触发条件存贮数据
        void SaveEventData();
        bool IsSetStop();
        bool IsNeedJudgeTrig();
        void ChangePauseState();
        void ChangeTriggerState();
        /// <summary>
        /// State getters pair with ChangePauseState and ChangeTriggerState, which take no argument,
        /// so callers read the state back after each change.
        /// </summary>
        bool GetTriggerState();
        bool GetPauseState();
        bool GetLastIsStopState();
        /// <summary>
        /// 采样开始（瞬态开始）时重置触发状态
        /// </summary>
        void Initialize();
    }

    public interface IVAControl
    {
        /// <summary>
        /// All four events are Action delegates with no sender. The segment events pass
        /// collections: a list of DrateZa.SegmentInfo, or a dictionary mapping an int index to a
        /// bool.
        /// </summary>
        event Action FinishExperimentEvent;
        event Action<DrateZa.TrigType, DrateZa.TrigResult> TrigStopEvent;
        event Action<List<DrateZa.SegmentInfo>> FinishSegmentEvent; //thread
        event Action<Dictionary<int, bool>> CancelSegmentEvent;//thread

        void StartExperiment();
        void PrepareCurrentSample();
        void StartCurrentSample();
        void StopCurrentSample();
        void SetSelectStatus(bool isSelect);
        /// <summary>
        /// 流程下某个实验下有哪些流程段
        /// </summary>
        /// <param name="experimentIndex"></param>
        /// <returns></returns>
        List<int> GetExperimentSegmentIndex(int experimentIndex);/// <summary>
        /// 获取每个流程段信息（用于构造每个session的某个state的分段）
        /// </summary>
        /// <returns></returns>
        List<DrateZa.SegmentInfo> GetAllSection();
        /// <summary>
        /// 改变分段
        /// </summary>
        /// <param name="lstNotSelectIndex"></param>
        void ChangeNotSelectSection(List<int> lstNotSelectIndex);
        /// <summary>
        /// 保存的xml不使用控制器的参数
        /// </summary>
        /// <returns></returns>
        string GetOnlineParam();
        /// <summary>
        /// 改变当前使用的xml为指定xml
        /// </summary>
        /// <param name="xml"></param>
        void ChangeOnlineParam(string xml);
        /// <summary>
        /// 是否存在数据
        /// </summary>
        /// <returns></returns>
        bool IsExistData();
        /// <summary>
        /// Returns the begin and end times for one Signal through two out doubles; both must be
        /// assigned by the implementation.
        /// </summary>
        void GetStartEndTime(Signal signal, out double useBeginTime, out double userEndTime);
    }
    /// <summary>
    /// INIControl and IPFIControl both extend I29BaseControl, so code written against that base
    /// type can hold either control.
    /// </summary>
    public interface INIControl : I29BaseControl
    {
        HardwareSampleInfo GetHardwareSampleInfo();
        void GetNIOutDataChannelParam();
        void SetNIOutDataChannelParam();
    }
    public interface IPFIControl : I29BaseControl
    {
        List<Channel_Key_Value> TestInintVltAndResist();
        /// <summary>
        /// Applies one parameter, given by paramID with its value as a string, to every channel key
        /// in the list, and returns a bool result.
        /// </summary>
        bool ModifyParam(List<Channel_Key> channels, int paramID, string paramValue);
        GroupChannel28000 GetGroupChannel();
        GroupParamList28000 GetChannelParamList();
        void GetPFIOutDataChannelsInfo();
        void GetPFIOutDataSelectedList(out string strSelectedListXML);
        /// <summary>
        /// Channels are passed twice, as nChnCount and as the string strChnIDList, so the two must
        /// agree. The outcome comes back as an int result plus XML text, through out parameters.
        /// </summary>
        void SetPFIOutDataChannelParam(int showParamID, string strParamValue, int nChnCount, string strChnIDList, out int result, out string strXML);
        void CheckNIBindPFIIsCorrect(out int returnValue);
        void GetInitialVolAndRes(out string strXML);
        /// <summary>
        /// 锂电恒流
        /// </summary>
        void PFIConstCurrentRegulate(out int returnValue);
        /// <summary>
        /// print balance
        /// </summary>
        void PFIAmpBalance(out int returnValue);
    }
}
