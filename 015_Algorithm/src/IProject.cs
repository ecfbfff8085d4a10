using System;
using System.Collections.Generic;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// Project-level contract; it also exposes online queries, signal lookup and IFindSignal, so
    /// implementers must supply all of them.
    /// </summary>
    public interface IProject : IOnLineQuery,ILookupSignal, IFindSignal
    {
        /// <summary>
        /// 通知客户端当前激活的历程被改变了
        /// </summary>
        event EventHandler<EventActiveRunArgs> ActiveRunChanged;
        /// <summary>
        /// 通知客户端创建了新历程
        /// </summary>
        event EventHandler<EventPrj> EventNewRun;
        /// <summary>
        /// 通知客户端从文件中加载了新历程
        /// </summary>
        event EventHandler<EventPrj> EventOpenRun;
        /// <summary>
        /// 当删除了历程时
        /// </summary>
        event EventHandler<EventPrj> EventRunRemoved;

        /// <summary>
        /// 通知客户端创建了新工程
        /// </summary>
        event EventHandler<EventArgs> EventProjectNew;
        /// <summary>
        /// 此事件可用来检查当前工程中的数据是否被修改，通过接收此事件来判断当前工程是否需要保存
        /// </summary>
        event EventHandler<EventArgs> EventProjectClosing;
        /// <summary>
        /// EventProjectOpen
        /// </summary>
        event EventHandler<EventArgs> EventProjectOpen;
        /// <summary>
        /// 完成回放事件
        /// </summary>
        event System.EventHandler<EventPrj> RebackDataEnd;
        /// <summary>
        /// 通知客户端分段标记转换
        /// </summary>
        event System.EventHandler<EventPrj> EventRunNoDataRangeStatusChange;
        /// <summary>
        /// 位号信息保存
        /// </summary>
        event EventHandler<EventArgs> EventStoreRule;

        /// <summary>
        /// EventBeginCalc
        /// </summary>
        event EventHandler<CalEventArgs> EventBeginCalc;
        /// <summary>
        /// 完成计算事件
        /// </summary>
        event EventHandler<CalEventArgs> EventFinishCalc;
        /// <summary>
        /// 通知客户端数据层数据已发生变化
        /// </summary>
        event EventHandler<CalSchedule> EventChangeSchedule;
        /// <summary>
        /// 重新启动
        /// </summary>
        event EventHandler<EventArgs> ReStartevent;
        /// <summary>
        /// updata
        /// </summary>
        event EventHandler<EventArgs> EventDataChange;

        #region 属性
        /// <summary>
        /// 获取工程名称
        /// </summary>
        /// <returns></returns>
        string GetProjectName();

        /// <summary>
        /// 获取工程布局
        /// </summary>
        /// <returns></returns>
        XmlNode GetProjectLayout();

        /// <summary>
        /// 存储工程布局属性
        /// </summary>
        /// <param name="doc">XML文件</param>
        /// <param name="iRun">Run</param>
        void SaveProjectLayOut(XmlDocument doc, IRun iRun);

        /// <summary>
        /// 是否成功打开了工程
        /// </summary>
        /// <returns>true：成功；False：失败</returns>
        bool IsOpen();

        /// <summary>
        /// 是否打开了工程,无论是直接打开历程还是打开工程
        /// </summary>
        /// <returns></returns>
        bool IsOpenProject();

        /// <summary>
        /// 是否直接打开的历程
        /// </summary>
        /// <returns></returns>
        bool IsDirectOpenRun();
        #endregion

        #region 工程操作
        /// <summary>
        /// 新建工程
        /// </summary>
        /// <param name="prjPath">工程路径</param>
        /// <returns>true：成功；False：失败</returns>
        bool NewProject(string prjPath);

        /// <summary>
        /// 新建工程，但不关闭工程
        /// </summary>
        /// <param name="prjPath">工程路径</param>
        /// <returns>true：成功；False：失败</returns>
        bool NewProjectNotClosePrj(string prjPath);
        /// <summary>
        /// 打开工程
        /// </summary>
        /// <param name="path">工程路径</param>
        /// <returns>true：成功；False：失败</returns>
        bool Open(string path);

        /// <summary>
        /// 打开工程
        /// </summary>
        /// <param name="prjPath">工程路径</param>
        /// <returns>true：成功；False：失败</returns>
        bool OpenProject(string prjPath);

        /// <summary>
        /// 打开历程
        /// </summary>
        /// <param name="runPath">历程头文件</param>
        /// <returns>true：成功；False：失败</returns>
        bool OpenRun(string runPath);

        /// <summary>
        /// 打开历程
        /// </summary>
        /// <param name="runPaths">历程头文件</param>
        /// <returns>true：成功；False：失败</returns>
        bool OpenRun(List<string> runPaths);

        /// <summary>
        /// 关闭工程
        /// </summary>
        /// <returns>true：成功；False：失败</returns>
        bool CloseProject();

        /// <summary>
        /// 获取上一次打开的工程的路径
        /// </summary>
        /// <param name="projectDir">工程文件夹</param>
        /// <returns>上一次打开的工程的路径</returns>
        string GetUseSelectProjectPath(string projectDir);

        /// <summary>
        /// 获取工程路径
        /// </summary>
        /// <returns>工程路径</returns>
        string GetProjectDir();

        /// <summary>
        /// 获取工程信息
        /// </summary>
        /// <returns>工程信息</returns>
        ProjectInfo GetProjectInfo();
        #endregion

        #region 运行实例管理
        /// <summary>
        /// 获取所有运行实例的信息
        /// </summary>
        /// <returns>所有运行实例的信息</returns>
        List<RunInfo> GetRunInfo();

        /// <summary>
        /// 获取到激活的运行实例信息
        /// </summary>
        /// <returns>运行信息</returns>
        RunInfo GetActiveRunInfo();


        /// <summary>
        /// 查找运行实例
        /// </summary>
        /// <param name="runSerialNumber">序列号</param>
        /// <returns>运行实例的序列化接口</returns>
        IRun GetIRun(string runSerialNumber);

        /// <summary>
        /// 获取激活的运行实例的序列化接口
        /// </summary>
        /// <returns>激活的运行实例</returns>
        IRun GetActiveIRun();

        /// <summary>
        /// 获取实例序列化
        /// </summary>
        /// <param name="strRunPath">实例路径</param>
        /// <returns>存在的实例序列化</returns>
        IRun GetIRunFromPath(string strRunPath);

        /// <summary>
        /// 查找Run中的对应分析结果
        /// </summary>
        /// <param name="runSerialNumber">Run序列号</param>
        /// <param name="analysisType">分析类型</param>
        /// <returns>分析结果</returns>
        Analysis GetAnalysis(string runSerialNumber, string analysisType);

        /// <summary>
        /// 新建运行实例
        /// </summary>
        /// <param name="runPath">新建实例路径</param>
        /// <param name="bBackup">是否备份采样信息</param>
        /// <returns>true：成功；False：失败</returns>
        bool NewRun(string runPath, bool bBackup = true);

        /// <summary>
        /// 增加一个已经存在的运行实例
        /// </summary>
        /// <param name="runPath">已经存在的实例路径</param>
        /// <param name="isHand">是否属于手动</param>
        /// <param name="nIndex">位置</param>
        /// <returns>true：成功；False：失败</returns>
        bool AddRun(string runPath, bool isHand, int nIndex = -1);
        /// <summary>
        /// 加载一个旧工程的历程加载
        /// </summary>
        /// <param name="oldRunPath"></param>
        /// <returns></returns>
        bool AddOldRun(string oldRunPath);

        /// <summary>
        /// 重命名历程
        /// </summary>
        /// <param name="runSerialNumber">序列号</param>
        /// <param name="newRunName">新的历程名称</param>
        /// <returns></returns>
        bool ReNameRun(string runSerialNumber, string newRunName);

        /// <summary>
        /// 移除运行实例
        /// </summary>
        /// <param name="runSerialNumber">序列号</param>
        /// <returns>true：成功；False：失败</returns>
        bool RemoveRun(string runSerialNumber);

        /// <summary>
        /// 激活运行实例
        /// </summary>
        /// <param name="runSerialNumber">要激活的运行实例序列号</param>
        /// <returns>true：成功；False：失败</returns>
        bool ActiveRun(string runSerialNumber);

        /// <summary>
        /// 查询运行实例的采样频率
        /// </summary>
        /// <param name="runSerialNumber">运行实例序列号</param>
        /// <returns>采样频率</returns>
        Single GetSampleFreq(string runSerialNumber);

        /// <summary>
        /// 回放运行实例中的数据
        /// </summary>
        /// <param name="runSerialNumber">运行实例序列号</param>
        /// <returns>true：成功；False：失败</returns>
        bool RebackData(string runSerialNumber);

        /// <summary>
        /// 回放运行实例中的数据
        /// </summary>
        /// <param name="runSerialNumber">运行实例序列号</param>
        /// <param name="lstSignalInfo">信号信息</param>
        /// <returns>true：成功；False：失败</returns>
        bool RebackData(string runSerialNumber, List<SignalInfo> lstSignalInfo);

        /// <summary>
        /// 获取历程点信息接口
        /// </summary>
        /// <param name="runSerialNumber">整个运行实例序列号</param>
        /// <returns>历程查询接口</returns>
        ILookupSignal GetRunLookupSignal(string runSerialNumber);
        
        /// <summary>
        /// 截取指定的历程数据
        /// </summary>
        /// <param name="strRunPath">历程路径，若为null则只判断此瞬态</param>
        /// <param name="instantIndex">瞬态号（历程路径为null时此参数有效）</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间>=0有效</param>
        /// <param name="isInner">外部截取传InFile还是OutFile</param>
        /// <returns>True：成功；False：失败</returns>
        bool IntercepteRun(string strRunPath, int instantIndex, double startTime, double endTime, bool isInner);


        /// <summary>
        /// Intercepts the run with the given serial number keeping only the listed data position
        /// ranges.
        /// </summary>
        bool IntercepteRunOwnData(string runSerialNum, List<DATAPOS> lstTime);

        /// <summary>
        /// 删除指定的历程数据
        /// </summary>
        /// <param name="dbStart">开始删除时间，从0开始</param>
        /// <param name="dbEnd">结束删除时间，>=0  0表示只删除SartTime时的数据,以删除SartTime、StartTime+1/SampelFreq EndTime</param>
        /// <returns>True：成功；False：失败</returns>
        bool DeleteRunData(double dbStart, double dbEnd);

        /// <summary>
        /// Run-specific form of DeleteRunData, acting on the run named by runSerialNum instead of
        /// the active one.
        /// </summary>
        bool DeleteRunOwnData(string runSerialNum, double dbStart, double dbEnd);

        /// <summary>
        /// 删除指定的历程数据
        /// </summary>
        /// <param name="lstStartEnd">开始删除时间，>=0 和 结束删除时间，>=0  0表示只删除SartTime时的数据,以删除SartTime、StartTime+1/SampelFreq EndTime</param>
        /// <returns>True：成功；False：失败</returns>
        bool DeleteRunData(List<Start_End> lstStartEnd);

        /// <summary>
        /// 重采样指定的历程数据
        /// </summary>
        /// <param name="fltNewSampleFreq">重采样后的采样频率,所有的采样频率最好都是5 2.5 1 0.5的整数倍,如果不是则重采样后的数据后面会补0直到能被间隔整除</param>
        /// <param name="instantIndex">瞬态号</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间>=0有效</param>
        /// <param name="isAllInstant">是否作用于文件中所有瞬态</param>
        /// <returns>True：成功；False：失败</returns>
        bool ResampleRun(float fltNewSampleFreq, int instantIndex,
            double startTime, double endTime, bool isAllInstant);

        /// <summary>
        /// 将多个历程的数据合并
        /// </summary>
        /// <param name="lstRunSerial">历程序列号</param>
        /// <returns>True：成功；False：失败</returns>
        bool CombineRunData(List<string> lstRunSerial);

        /// <summary>
        /// Combines the listed runs into the run named by runSerialNum.
        /// </summary>
        bool CombineRun(string runSerialNum, List<string> lstRunSerial);

        #endregion


        /// <summary>
        /// 是否正在计算
        /// </summary>
        /// <returns>True：是；False：否</returns>
        bool IsComputing();

        /// <summary>
        /// 重新计算运行实列中的分析数据
        /// </summary>
        /// <param name="runSerialNumber">序列号</param>
        /// <param name="instantIndex">瞬态索引</param>
        /// <param name="isIgnoreRange">是否忽略范围标记</param>
        /// <returns>True：成功；False：失败</returns>
        bool RecomputeRunAllData(string runSerialNumber, int instantIndex, bool isIgnoreRange);

        /// <summary>
        /// 重新计算运行实列中的分析数据
        /// </summary>
        void RecomputeActiveRunData(Int32 nInstantIndex, Double starttime,
            Double EndTime, Boolean bAllInstant);

        /// <summary>
        /// Stops any analysis recomputation in progress; IsComputing tells whether one is running.
        /// </summary>
        void StopCalData();
        #region 查找信号

        /// <summary>
        /// 查找序列中的信号
        /// </summary>
        /// <param name="lstSignalID">查询信号ID</param>
        /// <param name="lstSignal">查找结果</param>
        /// <param name="isFindInside">是否查内部信号</param>
        void FindActiveRunSignal(List<Int32> lstSignalID,
            ref List<Signal> lstSignal,
            bool isIncludePrjSignal = true, bool isFindInside = false);

        /// <summary>
        /// 查找序列中的信号
        /// </summary>
        /// <param name="runSerialNumber">Run序列号</param>
        /// <param name="lstSignalID">查询信号ID</param>
        /// <param name="lstSignal">查找结果</param>
        /// <param name="isFindInside">是否查内部信号</param>
        void FindRunSignal(string runSerialNumber, List<Int32> lstSignalID,
            ref List<Signal> lstSignal,
            bool isIncludePrjSignal = true, bool isFindInside = false);
        #endregion

        /// <summary>
        /// 判断是否保存了无数据区间
        /// </summary>
        /// <param name="runSerialNumber">序号</param>
        /// <returns>True：有；False：没有</returns>
        bool IsExistNoDataRange(string runSerialNumber);

        /// <summary>
        /// 是否忽略无数据区间
        /// </summary>
        /// <param name="runSerialNumber">序号</param>
        /// <returns>True：忽略；False：没有</returns>
        bool IsIgnoreNoDataRange(string runSerialNumber);

        /// <summary>
        /// 改变无数据区间忽略状态
        /// </summary>
        /// <param name="runSerialNumber">序号</param>
        /// <param name="isIgnore">忽略状态</param>
        /// <returns>True：成功；False：失败</returns>
        bool ChangeIgnoreNoDataRange(string runSerialNumber, bool isIgnore);

        /// <summary>
        /// 应用某一仪器的参数到当前工程的采集界面上(手动同步方式时调用)
        /// </summary>
        void UpdateShowData();
        /// <summary>
        /// 回放断电前数据
        /// </summary>
        /// <returns></returns>
        bool RebackLostData();
        /// <summary>
        /// Three-state result: true or false for success or failure, or null for an outcome that is
        /// neither.
        /// </summary>
        Nullable<Boolean> CreateRunReback(String strRebackName, String strRunParentDir,
            String strRunName, List<RebackMacInfo> lstMacInfo);
        /// <summary>
        /// 在硬件未连接时回放文件
        /// </summary>
        /// <param name="nInstrumentType"></param>
        /// <param name="nInterface"></param>
        /// <param name="strRebackName"></param>
        /// <param name="strRunParentDir"></param>
        /// <param name="strRunName"></param>
        /// <param name="lstMacInfo"></param>
        /// <returns></returns>
        Nullable<Boolean> CreateRunReback(Int32 nInstrumentType, Int32 nInterface, String strRebackName,
            String strRunParentDir, String strRunName, List<RebackMacInfo> lstMacInfo);
        /// <summary>
        /// Creates a run set up for high speed sampling lasting sampleTime.
        /// </summary>
        bool CreateHighSampleRun(string strRunPath, long sampleTime);
        /// <summary>
        /// Opens a run without adding it to the project; bPrjExist reports whether its project
        /// exists.
        /// </summary>
        IRun OpenRunWithoutAddToProject(string strRunPath, out bool bPrjExist);

        /// <summary>
        /// 获取MTS查询接口
        /// </summary>
        /// <returns></returns>
        IMTS GetMTSQuery();

        /// <summary>
        /// Online form of IRun.ModifyParam; bSethard also chooses whether the value is sent to the
        /// hardware.
        /// </summary>
        void ModifyOnlineParam(string ip, int groupchannelID, int channelID, int cellID,
                                 int channelStyle, int paramID, string paramvalue, bool bSethard);

        /// <summary>
        /// Online form of IRun.IsChnBalance, checked against the connected instrument.
        /// </summary>
        bool IsOnlineChnBalance(string ip, int groupchannelID, int channelID);

        //判断某通道是否支持平衡修正
        bool IsSupportBalanceReresultDisplay(int instrumentType);
        /// <summary>
        /// Returns the current mode as an integer code.
        /// </summary>
        int GetCSMode();
        /// <summary>
        /// Reads one online channel parameter as text, addressed the same way as ModifyOnlineParam.
        /// </summary>
        string GetOnlineChnParamValue(string ip, int groupchannelID, int channelID, int cellID,
                                 int channelStyle, int paramID);


        /// <summary>
        /// 获取当前工程的所有模拟通道的零位状态
        /// </summary>
        List<Analog_Key> GetAllChannelZeroValue();

        //获取模块内使用的菜单名称
        String GetMenuName();

        //获取模块名称
        String GetModuleName();

        /// <summary>
        /// Changes the sampling time of a playback run.
        /// </summary>
        bool ChangeRebackRunSampleTime(long time);

        //暂停功能
        void ChangePauseState();

        /// <summary>
        /// Toggles the trigger state, as ChangePauseState does for pause.
        /// </summary>
        void ChangeTriggerState();

        /// <returns>是否能继续采集</returns>
        bool IsAllowKeepSample();

        /// <summary>
        /// Copies the analysis to every run in the project.
        /// </summary>
        bool CloneAnalysisToAllRun(string serialNumber, Analysis analysis);

        /// <summary>
        /// True while acquisition is running.
        /// </summary>
        bool IsSampling();
        /// <summary>
        /// Lists full paths of all runs in the project at strPrjPath; bNeedRunName selects whether
        /// the run name is included.
        /// </summary>
        List<string> GetAllRunFullPath(string strPrjPath,bool bNeedRunName);
        /// <summary>
        /// 设置工程的采样开始时间（DateTime.ToBinary）
        /// </summary>
        void SetStartTime(long lStartTime);
        /// <summary>
        /// 服务器通知自动开始采样
        /// </summary>
        void AutoStartSample();
        /// <summary>
        /// 加入快速存储的数据文件（文件时间为 DateTime.ToBinary）
        /// </summary>
        void AddFastStoreData(string strFileName, long lFileTime);
    }
}
