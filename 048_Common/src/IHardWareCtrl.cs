using System;
using System.Collections.Generic;
using Algorithm;
using Channel;
namespace Common
{
    /// <summary>
    /// Contract for one hardware backend, combining the IMTS and IWriteIO members with chassis
    /// linking, sampling, balancing, signal source, recorder recovery and output data members. Many
    /// members come both plain and as an overload taking instrumentType and interfaceType, which
    /// routes the call to the backend handling that hardware type, so a change to one form usually
    /// needs the matching change in the other.
    /// </summary>
    public interface IHardWareCtrl:IMTS,IWriteIO
    {
        #region 事件
      
         //MAC连接状态发生变化的事件
        event EventHandler<EventArgs> MacLinkChanged;
        /// <summary>
        /// 连接发生变化的事件（完成）
        /// </summary>
        event EventHandler<EventArgs> NewMacLink;
        /// <summary>
        /// 发送已经采集数据时间的事件
        /// </summary>
        event EventHandler<ReconnectEventArgs> EventRecSampleSample;
        /// <summary>
        /// tooltip发送改变的事件
        /// </summary>
        event EventHandler<HardWareMessageArgs> ToolTipChange;
        /// <summary>
        /// 采样开始发生的事件
        /// </summary>
        event EventHandler<ReconnectEventArgs> EventStartSample;
        /// <summary>
        /// 采样结束发生的事件
        /// </summary>
        event EventHandler<StopSampleEventArgs> EventEndSample;
        /// <summary>
        /// 采样停止触发事件（完成）
        /// </summary>
        event EventHandler<TrigSampleEndEventArgs> EventTrigEnd;
        /// <summary>
        /// 平衡操作触发事件（完成）
        /// </summary>
        event EventHandler<EventArgs> EventAllBanace;
        /// <summary>
        /// 单通道平衡发送的事件（完成）
        /// </summary>
        event EventHandler<BalanceEventArgs> EventSingleBalance;
        /// <summary>
        /// 清零触发事件（完成）
        /// </summary>
        event EventHandler<EventArgs> EventClearZero;
        /// <summary>
        /// 采样频率发生改变 由MSDSCviewer发起的采样频率修改需要全局调用修改机器的采样频率
        /// 且硬件内部主动调用修改的采样频率不会发送该事件
        /// </summary>
        event EventHandler<SampleFreqEventArgs> EventSampleFreqChange;
        /// <summary>
        /// 参数校准
        /// </summary>
        event EventHandler<EventArgs> EventParamChange;
        /// <summary>
        /// 参数生效
        /// </summary>
        event EventHandler<EventArgs> EventParamChanged;
        /// <summary>
        /// 采样的开始、运行状态发生改变
        /// </summary>
        event EventHandler<EventArgs> SampleStatusChanged;
       /// <summary>
        /// 告知外界数据采集已停止事件
       /// </summary>
        event EventHandler<EventArgs> NeedStopSample;
        /// <summary>
        /// 主动发送连接上客户端的事件将客户端连接它的频率与客户端连接的通道关联起来，主客户端需要关心
        /// 采样频率发生变化的事件，这样可以进行从客户端连接
        /// </summary>
        event EventHandler<EventArgs> ClientConnected;
        /// <summary>
        /// 断电重采数据之后结束重采数据
        /// </summary>
        event EventHandler<EventArgs> EventRebackLostDataEnd;
        /// <summary>
        /// 零点数值改变
        /// </summary>
        event EventHandler<EventArgs> ZeroValueChange;
        #endregion
        /// <summary>
        /// 返回基本量调理器NI控件对象（用于加载子界面）
        /// </summary>
        /// <returns></returns>
        INIControl GetNIControl();
        /// <summary>
        ///返回声脉冲型调理器控件对象（用于加载子界面）
        /// </summary>
        /// <returns></returns>
        IPFIControl GetPFIControl();
        /// <summary>
        ///获取NI及PFI的参数实体（包含可窗口界面修改和不可修改派生类）
        /// </summary>
        void GetNIAndPFIParam();
        /// <summary>
        ///获取已连接MAC的信息
        /// </summary>
        /// <returns></returns>
        List<Channel_Key> GetCanLinkMacInfo();
        /// <summary>
        /// 获取在仪器文件中存在的已配置未使用Mac信息
        /// </summary>
        /// <returns></returns>
        List<Channel_Key_Value> GetExistLinkMacInfo();
        /// <summary>
        ///修改采样使用调理器的Mac信息
        /// </summary>
        /// <param name="lstMacInfo"></param>
        /// <param name="lstSpaceNotEnough"></param>
        /// <returns></returns>
        bool ModifyLinkMacInfo(List<Channel_Key> lstMacInfo, out List<Channel_Key> lstSpaceNotEnough);
        /// <summary>
        ///获取全局扫描到的调理器Mac信息（MAC硬件、连接状态和客户端连接主客户端）
        /// </summary>
        /// <returns></returns>
        List<Channel_Key> GetAllFindMacInfo();
        /// <summary>
        ///删除已选择的调理器Mac信息（彻底从当前配置文件删除）
        /// </summary>
        /// <param name="lstMacInfo"></param>
        /// <param name="strDelIP"></param>
        /// <param name="nDelChannelGroupID"></param>
        /// <returns></returns>
        bool DelLinkMac(List<Channel_Key> lstMacInfo, string strDelIP, int nDelChannelGroupID);
        /// <summary>
        ///删除已选择的调理器Mac信息（彻底从当前配置文件删除）
        /// </summary>
        /// <param name="lstMacInfo"></param>
        /// <param name="lstDelMacInfo"></param>
        /// <returns></returns>
        bool DelLinkMac(List<Channel_Key> lstMacInfo, List<Channel_Key> lstDelMacInfo);
        /// <summary>
        ///重新加载重连配置文件所有设备SAC
        /// </summary>
        /// <returns></returns>
        bool ReConnectAllMac();

        /// <summary>
        ///重新加载某台设备（输入IP和机箱ID）
        /// </summary>
        /// <param name="strIP"></param>
        /// <param name="nMachineID"></param>
        /// <returns></returns>
        bool ReLinkMac(string strIP, int nMachineID);
        /// <summary>
        /// 获取某台机器的剩余空间和总空间，返回值为K
        /// </summary>
        /// <param name="strIP"></param>
        /// <param name="nMachineID"></param>
        /// <param name="nFreeSpace"></param>
        /// <param name="nTotalSpace"></param>
        void GetInstrumentFreeSpace(string strIP, int nMachineID, out int nFreeSpace, out int nTotalSpace);
        /// <summary>
        /// 获取空间不足的MAC
        /// </summary>
        /// <param name="lstSpaceNotEnough"></param>
        void GetInstrumentSpaceNotEnough(out List<Channel_Key> lstSpaceNotEnough);
        /// <summary>
        /// 获取记录仪记录的项目信息
        /// </summary>
        /// <param name="strIP"></param>
        /// <param name="nMachineID"></param>
        /// <returns></returns>
        List<RebackPrjInfo> GetInstrumentPrjInfo(string strIP, int nMachineID);
        /// <summary>
        /// 删除记录仪的项目信息
        /// </summary>
        /// <param name="strMachineIP"></param>
        /// <param name="nMachineID"></param>
        /// <param name="lstPrjName"></param>
        /// <returns></returns>
        bool DeleteInstrumentInfo(string strMachineIP, int nMachineID, List<string> lstPrjName);
        /// <summary>
        /// 删除所有记录仪所有机器记录项目
        /// </summary>
        /// <param name="strPrjName"></param>
        /// <returns></returns>
        bool DeleteAllInstrumentInfo(string strPrjName);
        /// <summary>
        /// 删除记录仪数据
        /// </summary>
        /// <param name="nSaveDay"></param>
        /// <returns></returns>
        bool DeleteInstrumentData(int nSaveDay);
        /// <summary>
        /// 清空MAC机器的记录仪数据
        /// </summary>
        /// <param name="strMachineIP"></param>
        /// <param name="nMachineID"></param>
        /// <returns></returns>
        bool ClearInstrumentData(string strMachineIP, int nMachineID);
        /// <summary>
        /// 获取指定名称的记录仪的分组信息
        /// </summary>
        /// <param name="strTestName"></param>
        /// <param name="lstChnKey"></param>
        /// <param name="strGroupInfo"></param>
        /// <returns></returns> 
        bool GetRebackPrjGroupInfo(string strTestName, List<Channel_Key> lstChnKey, out string strGroupInfo, out Int64 nSampleTime, out int nTotalDataCount);
        /// <summary>
        /// 修改通道的组合
        /// </summary>
        /// <param name="nOldChannelGroupID"></param>
        /// <param name="strIP"></param>
        /// <param name="nNewChannelGroupID"></param>
        /// <returns></returns>
        bool ChangeChannelGroupID(int nOldChannelGroupID, string strIP, int nNewChannelGroupID);
        /// <summary>
        /// 修改多个通道的组合
        /// </summary>
        /// <param name="lstKeyValue"></param>
        /// <returns></returns>
        bool ChangeChannelGroupID(List<Channel_Key_Value> lstKeyValue);
        #region 获取传感器类型相关的界面显示属性
        /// <summary>
        /// 获取当然通道的显示窗口上特有属性列表
        /// </summary>
        /// <param name="nInstrumentType"></param>
        /// <param name="nInterfaceType"></param>
        /// <param name="nMeasureType"></param>
        /// <returns></returns>
        List<ShowParamInfo> GetShowParamList(int nInstrumentType, int nInterfaceType, int nMeasureType);
        /// <summary>
        /// 是否需要进行显示独有特征
        /// </summary>
        /// <param name="nInstrumentType"></param>
        /// <param name="nInterfaceType"></param>
        /// <param name="nMeasureType"></param>
        /// <param name="nShowParamID"></param>
        /// <returns></returns>
        bool IsShowParamList(int nInstrumentType, int nInterfaceType, int nMeasureType, int nShowParamID);
        /// <summary>
        /// 返回需要进行拷贝的参数信息
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        List<ShowParamInfo> GetCopyShowParamInfo(HardChannel channel);
        /// <summary>
        /// 返回EID需要修改的参数信息
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        List<ShowParamInfo> GetEIDShowParamInfo(HardChannel channel);
        #endregion
        /// <summary>
        /// 判断系统是否连接上调理器
        /// </summary>
        /// <returns></returns>
        bool IsConnectMachine();
        /// <summary>
        /// 是否存在额外触发端口（完成）
        /// </summary>
        /// <returns></returns>
        bool IsExistExtraTrigInstant();
        /// <summary>
        /// 判断是否存在额外的触发（完成）
        /// </summary>
        /// <returns></returns>
        bool IsExistExtraTrig();
        /// <summary>
        /// 是否支持软额外触发（完成）
        /// </summary>
        /// <returns></returns>
        bool IsSupportSoftExtraTrigInstant();
        /// <summary>
        /// 是否允许手动结束采样，射线源大于0，并且默认为负脉冲是允许
        /// </summary>
        /// <returns></returns>
        bool IsAllowEndHandTrig();
        /// <summary>
        /// 是否支持正脉冲（完成）
        /// </summary>
        /// <returns></returns>
        bool IsSupportPositive();
        /// <summary>
        /// 是否存在硬件触发（完成）
        /// </summary>
        /// <returns></returns>
        bool IsExistHardTrig();
        /// <summary>
        /// 是否存在自动校准通道（完成）
        /// </summary>
        /// <returns></returns>
        bool IsExistAutoCheckChn();
        /// <summary>
        /// 是否存在连续采样（完成）
        /// </summary>
        /// <returns></returns>
        bool IsExistContinueSample();
        /// <summary>
        /// 返回全局通道采样频率模式
        /// </summary>
        /// <returns></returns>
        int GetAllowFreqMode();
        /// <summary>
        /// 获取某个组合采样模式下的采样频率模式，【1公用；2独享】
        /// </summary>
        /// <param name="nTeamID"></param>
        /// <returns></returns>
        int GetTeamAllowFreqMode(int nTeamID);
        /// <summary>
        /// 获取全局采样频率列表
        /// </summary>
        /// <returns></returns>
        float[] GetSampleFreqList();
        /// <summary>
        /// 获取全局采样频率
        /// </summary>
        /// <param name="nSampleMode"></param>
        /// <returns></returns>
        float[] GetSampleFreqList(int nSampleMode);
        /// <summary>
        /// 修改同步规则
        /// </summary>
        /// <param name="nEditParamType">0为连续采样，1为触发采样</param>
        /// <returns></returns>
        List<int> ChangeStartStopRule(int nEditParamType = 0);
        #region 获取端口和波特率列表
        /// <summary>
        /// 返回兼容的端口和波特率，单端口模式下指定通道指定参数ID
        /// </summary>
        /// <param name="nPort"></param>
        /// <param name="nBoundrate"></param>
        /// <returns></returns>
        void GetPortAndBoundrate(out int nPort, out int nBoundrate);

        /// <summary>
        /// 设置端口和波特率
        /// </summary>
        /// <param name="nPort"></param>
        /// <param name="nBoundrate"></param>
        /// <returns></returns>
        bool SetPortAndBoundrate(int nPort, int nBoundrate);
        /// <summary>
        /// 多端口下返回指定通道指定参数ID
        /// </summary>
        /// <param name="portBoundrates"></param>
        void GetPortAndBoundrate(out List<Channel_Key_Value> portBoundrates);

        /// <summary>
        /// 多端口下设置指定通道指定参数端口和波特率
        /// </summary>
        /// <param name="portBoundrates"></param>
        /// <returns></returns>
        bool SetPortAndBoundrate(List<Channel_Key_Value> portBoundrates);
        /// <summary>
        /// 获取显示的端口列表
        /// </summary>
        /// <returns></returns>
        List<int> GetShowPortList();
        #endregion
        /// <summary>
        /// 单通道电阻测试（完成）
        /// </summary>
        /// <param name="channelinfo"></param>
        /// <param name="nStatus"></param>
        /// <param name="fltValue"></param>
        /// <returns></returns>
        bool SingleResistanceTest(Channel_Key channelinfo,out int nStatus,out float fltValue);
        /// <summary>
        /// 全部通道电阻测试
        /// </summary>
        /// <param name="lstValue"></param>
        /// <returns></returns>
        bool AllChannelResistanceTest(out List<Channel_Key_Value> lstValue);
        /// <summary>
        /// 主动发送通道自动检测，
        /// </summary>
        /// <returns></returns>
        bool MacAutoCheck(out List<Channel_Key_Value> lstValue);
        /// <summary>
        /// 单通道平衡（所有通道都发送）
        /// </summary>
        /// <param name="channelkey"></param>
        /// <returns></returns>
        bool SingleBalanceOperate(Channel_Key channelkey);
        /// <summary>
        /// 可以批量发送通道的平衡
        /// </summary>
        /// <param name="lstchannelkey"></param>
        /// <returns></returns>
        bool SingleBalanceOperate(List<Channel_Key> lstchannelkey);
        /// <summary>
        /// List form of the GND balance, parallel to SingleBalanceOperate(List&lt;Channel_Key&gt;).
        /// One bool covers the whole batch, so a caller cannot tell from it which channel failed.
        /// </summary>
        bool SingleGNDBalanceOperate(List<Channel_Key> lstchannelkey);

 

        /// <summary>
        ///单通道清零（所有通道）
        /// </summary>
        /// <param name="channelkey"></param>
        /// <returns></returns>
        bool SingleClearZero(Channel_Key channelkey);

        /// <summary>
        /// List form of SingleClearZero. As with the single-key form, the result is one bool for
        /// every key passed in.
        /// </summary>
        bool SingleClearZero(List<Channel_Key> lstchannelkey);
        /// <summary>
        /// 全部通道启动平衡（ALL、AmpA那个）完成
        /// </summary>
        /// <returns></returns>
        bool AllChnBalance();

        /// <summary>
        /// GND counterpart of AllChnBalance. It takes no channel list, so it acts on every channel
        /// this backend manages.
        /// </summary>
        bool AllChnGNDBalance();

        /// <summary>
        /// 全部通道清零（ALL、AmpA那个分开）
        /// </summary>
        /// <returns></returns>
        bool AllChnClearZero( bool bGND = false);

        /// <summary>
        /// 更改通道的使用属性
        /// </summary>
        /// <param name="channelinfo"></param>
        /// <param name="bUse"></param>
        void ChangeChannelUsedFlag(List<Channel_Key> channelinfo, bool bUse);
        /// <summary>
        /// Unlike ChangeChannelUsedFlag, this overload takes Channel_Key_Value items and no shared
        /// bUse. The use state travels with each entry, so one call can enable some channels and
        /// disable others.
        /// </summary>
        void ChangeChannelUseFlag(List<Channel_Key_Value> lstchannelinfo);
        /// <summary>
        /// 改变未勾选出数据通道的值
        /// </summary>
        /// <param name="lstchannelinfo"></param>
        /// <param name="bUse"></param>
        void ChangeNotAssicateChannelUsedFlag(List<Channel_Key>lstchannelinfo,bool bUse);

        /// <summary>
        /// 改变选中的输出数据通道
        /// </summary>
        /// <param name="lstchannelinfo"></param>
        /// <param name="bUse"></param>
        void ChangeOutDataChannelUsedFlag(List<Channel_Key> lstchannelinfo, bool bUse);
        /// <summary>
        ///下载可用通道列表和激励状态
        /// </summary>
        /// <param name="lstkey"></param>
        /// <returns></returns>
        bool SetupHardWare(List<Channel_Key> lstkey);
        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="nParamShowID"></param>
        /// <returns></returns>
        string GetParamValue(HardChannel channel, int nParamShowID);
        /// <summary>
        ///获取指定下拉列表框的可行选择值
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="nParamShowID"></param>
        /// <returns></returns>
        List<string> GetParamSelectValue(HardChannel channel, int nParamShowID);

        /// <summary>
        /// 改变通道参数（全局参数可能调用）
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        List<HardChannel> ChangeChannelInfo(HardChannel channel);
        /// <summary>
        /// Batch form of ChangeChannelInfo. The returned list holds HardChannel objects, so callers
        /// should refresh from it rather than assume only the passed channels changed.
        /// </summary>
        List<HardChannel> ChangeChannelInfo(List<HardChannel> lstChn);

        /// <summary>
        /// 改变输出通道信息
        /// </summary>
        /// <param name="channel"></param>
        void ChangeOutChannelInfo(HardChannel channel);
        /// <summary>
        /// Batch form of ChangeOutChannelInfo for output channels. It returns nothing, so failures
        /// are not reported to the caller.
        /// </summary>
        void ChangeOutChannelInfo(List<HardChannel> lstChn);
        /// <summary>
        /// 改变通道参数
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="ShowParamID"></param>
        /// <param name="strParamValue"></param>
        /// <param name="bSetHard">是否需要下发到硬件</param>
        /// <param name="bAssicateChn">是否需要捆绑</param>
        /// <returns></returns>
        List<HardChannel> ModifyParam(HardChannel channel, int ShowParamID, string strParamValue, bool bSetHard,bool bAssicateChn = true);
        /// <summary>
        /// 根据指定的通道修改通道参数
        /// </summary>
        /// <param name="channelinfo"></param>
        /// <param name="nParamShowID"></param>
        /// <param name="strParamValue"></param>
        /// <param name="bSetHard"></param>
        /// <returns></returns>
        List<HardChannel> ModifyParam(Channel_Key channelinfo, int nParamShowID, string strParamValue, bool bSetHard, bool bAssicateChn = true);
        /// <summary>
        /// List form of ModifyParam that applies the same ShowParamID value to every key. bSetHard
        /// and bAssicateChn have the same meaning as in the single-channel overloads, and
        /// bAssicateChn defaults to true here as well.
        /// </summary>
        List<HardChannel> ModifyParam(List<Channel_Key> lstchannelinfo, int nParamShowID, string strParamValue, bool bSetHard, bool bAssicateChn = true);
        /// <summary>
        /// 粘贴通道参数
        /// </summary>
        /// <param name="desChannels"></param>
        /// <param name="pasteParams"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        List<HardChannel> PasteParam(Channel.HardChannel channel, List<HardChannel> desChannels, List<int> pasteParams, Action<string> action = null);
        /// <summary>
        /// 电压校准
        /// </summary>
        /// <param name="channelinfo"></param>
        /// <param name="calibrateparam"></param>
        /// <param name="lstValue"></param>
        /// <returns></returns>
        List<HardChannel> ModifyParam(Channel_Key channelinfo, CalibrateParam calibrateparam, List<CalibrateValue> lstValue);

        /// <summary>
        /// ModifyParam overload taking a CalibrateCoief. It shares its name with the
        /// voltage-calibration overload above, so overload resolution depends only on the second
        /// argument's type.
        /// </summary>
        List<HardChannel> ModifyParam(Channel_Key channelinfo, CalibrateCoief calibratecoief);
        /// <summary>
        /// 获取信号源的操作句柄是否有效
        /// -1     无信号源
        /// 1      信号源操作句柄是否有效
        /// 0      信号源操作句柄无效
        /// </summary>
        /// <param name="returnValue"></param>
        void IsSignalSourceHandle(out int returnValue);
        /// <summary>
        /// 获取信号源是否已经启动
        /// -1   无信号源
        /// 1    信号源已经启动
        /// 0    信号源未启动
        /// </summary>
        /// <param name="returnValue"></param>
        void IsSignalSourceStart(out int returnValue);

        /// <summary>
        /// 设置信号源操作句柄
        /// </summary>
        /// <param name="bHandle"></param>
        void SetSignalSourceHandle(int bHandle);

        /// <summary>
        /// 启动信号源
        /// </summary>
        void StartSignalSource();

        /// <summary>
        /// 停止信号源
        /// </summary>
        void StopSignalSource();

        /// <summary>
        /// 是否使用GPS同步
        /// </summary>
        /// <returns></returns>
        bool IsUseGPSSync();

        /// <summary>
        /// 设置是否使用GPS同步
        /// </summary>
        /// <param name="bUseSync"></param>
        /// <returns></returns>
        bool SetGPSSync(bool bUseSync);
        /// <summary>
        /// 更新摄像头AD配置信息
        /// </summary>
        /// <returns></returns>
        bool UpdateCameraInfo();

        /// <summary>
        /// 写IO通道
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        bool WriteIOChnOutputValue(HardChannel channel, int value);

        #region 信号源电压输出和应变信号输出接口
        /// <summary>
        /// 获取信号源端口和波特率
        /// </summary>
        /// <param name="nType">0：应变信号源通信端口；1：信号源端口；2：滤波器端口</param>
        /// <param name="nPort"></param>
        /// <param name="nBoundRate"></param>
        /// <returns></returns>
        bool GetSignalPortAndBoundRate(int nType, out int nPort, out int nBoundRate);

        /// <summary>
        ///设置信号源端口和波特率
        /// </summary>
        /// <param name="nType"></param>
        /// <param name="nPort"></param>
        /// <param name="nBoundRate"></param>
        /// <returns></returns>
        int SetSignalPortAndBoundRate(int nType, int nPort, int nBoundRate);

        /// <summary>
        /// 选择使用信号源
        /// </summary>
        /// <param name="nType">0:应变信号源；1：Agilent传用信号源；2：标准电压源</param>
        /// <returns></returns>
        bool SelectSinalSouceType(int nType);

        /// <summary>
        /// 获取已配置的信号源类型
        /// </summary>
        /// <returns></returns>
        int GetSignalSourceType();

        /// <summary>
        /// 获取信号源通道数
        /// </summary>
        /// <returns></returns>
        int GetSignalChannelNumber();

        /// <summary>
        /// 获取信号源对应的软件版本
        /// </summary>
        /// <returns></returns>
        int GetSignalVersion();

        /// <summary>
        /// 是否使用安捷伦电源
        /// </summary>
        /// <returns></returns>
        bool IsUseAgilent();
        /// <summary>
        /// 设置安捷伦使用状态
        /// </summary>
        /// <param name="bUse"></param>
        void SetUseAgilentStatus(bool bUse);

        /// <summary>
        /// 是否使用数字电压表
        /// </summary>
        /// <returns></returns>
        bool IsUseMultimeter();
        /// <summary>
        /// 设置使用数字电压表
        /// </summary>
        /// <param name="bUseMultimeter"></param>
        void SetUseMultimeter(bool bUseMultimeter);
        /// <summary>
        /// 给Agilent信号源发送信号，同时返回输出的实际值
        /// </summary>
        /// <param name="nWaveForm"></param>
        /// <param name="fltFreq"></param>
        /// <param name="fltVoltage"></param>
        /// <param name="fltResult"></param>
        int SendAgilentSignalSourceVoltage(int nWaveForm, float fltFreq, float fltVoltage, float fltDelta, out float fltResult);

        /// <summary>
        /// 给应变信号源发送应变值
        /// </summary>
        /// <param name="nPort"></param>
        /// <param name="nChannelID"></param>
        /// <param name="nMeaType"></param>
        /// <param name="nBridgeType"></param>
        /// <param name="nStrainValue">应变值，单位u(10E-6)</param>
        int SendStrainSignalSourceValue(int nPort, int nChannelID, int nMeaType, int nBridgeType, int nStrainValue);

        /// <summary>
        /// 获取Angilent信号源输出值
        /// </summary>
        /// <returns></returns>
        float GetAgilentOutValue();

        /// <summary>
        /// 获取应变信号源的机箱ID
        /// </summary>
        /// <param name="nPort"></param>
        /// <param name="machineID"></param>
        bool GetStrainSignalMachineID(int nPort, out int machineID);

        /// <summary>
        /// 获取应变信号源机箱的电池余量
        /// </summary>
        /// <param name="nPort"></param>
        /// <param name="battery"></param>
        bool GetStrainSignalBattery(int nPort, out int battery);

        /// <summary>
        /// 获取应变信号源机箱的通道数
        /// </summary>
        /// <param name="nPort"></param>
        /// <param name="channelcount"></param>
        bool GetStrainSignalChnNumber(int nPort, out int channelcount);

        /// <summary>
        /// Multi-port form of GetSignalPortAndBoundRate. It returns one baud rate for the whole
        /// port list, so every port of one nType shares a single rate.
        /// </summary>
        bool GetSignalPortAndBoundRate(int nType, out List<int> lstport, out int nBoundRate);
        /// <summary>
        /// Multi-port setter matching the overload above. Unlike the single-port setter, which
        /// returns an int code, this one returns a bool.
        /// </summary>
        bool SetSignalPortAndBoundRate(int nType, List<int> lstport, int nBoundRate);
        #endregion

        /// <summary>
        /// 获取组合采样频率功能状态（返回开关状态）
        /// 0:未开启；1：开启
        /// 对外暴露修改采样频率通过组号，是否做此限制？？？ 不需要限制，只有通道类型为截止频率的采样频率通过通道id修改
        /// 因为无法知道2组的采样频率是多少，采样频率第一组切换到第4组采样频率对于2组是必须的，所以不需要限制组重新下发
        /// </summary>
        /// <returns></returns>
        bool IsUseGrouping();
        /// <summary>
        /// 设置低速模式采样频率功能状态（返回开启和关闭）
        /// </summary>
        /// <param name="bUseGrouping"></param>
        /// <returns></returns>
        List<int> SetUseGrouping(bool bUseGrouping);
        /// <summary>
        /// 返回组合采样使用的采样频率
        /// </summary>
        /// <param name="nTeamID"></param>
        /// <returns></returns>
        float GetTeamSampleFreq(int nTeamID);
        /// <summary>
        /// 改变组合采样使用的采样频率
        /// </summary>
        /// <param name="nTeamID"></param>
        /// <param name="fltSampleFreq"></param>
        /// <returns></returns>
        List<int> ChangeTeamSampleFreq(int nTeamID, float fltSampleFreq);
        /// <summary>
        /// 返回某个联动组的采样频率列表
        /// </summary>
        /// <param name="nTeamID"></param>
        float[] GetTeamSampleFreqList(int nTeamID);
        /// <summary>
        /// 获取当前的采样频率类型（0为连续，1为触发）
        /// </summary>
        /// <returns></returns>
        int GetSampleMode();
        /// <summary>
        /// 获取系统采样频率模式
        /// </summary>
        /// <returns></returns>
        int GetFrequencyMode();

        /// <summary>
        /// Setter paired with GetFrequencyMode. It returns nothing, so a caller must read the mode
        /// back to confirm it was applied.
        /// </summary>
        void SetFrequencyMode(int nFreqMode);
        /// <summary>
        /// 获取组合采样模式下的系统采样频率模式
        /// </summary>
        /// <param name="nTeamID"></param>
        /// <returns></returns>
        int GetTeamFrequencyMode(int nTeamID);
        /// <summary>
        /// Per-team setter paired with GetTeamFrequencyMode(nTeamID). GetTeamAllowFreqMode
        /// documents the team modes as 1 for shared and 2 for exclusive.
        /// </summary>
        void SetTeamFrequencyMode(int nTeamID, int nFreqMode);
        /// <summary>
        /// 返回全局基础通道采样频率
        /// </summary>
        /// <returns></returns>
        float GetSampleFreq();
        /// <summary>
        /// 警告！！！该修改直接修改本系统采样频率，然后通知mac的时钟或者是ad的速率，而不修改采样频率的列表
        /// 该函数为什么这样设计？？？
        /// </summary>
        /// <param name="fltSampleFreq"></param>
        List<int> ChangeSampleFreq(float fltSampleFreq);
        /// <summary>
        /// Sets the sampling parameters from one SampleParam. Like ChangeSampleFreq, it returns a
        /// List&lt;int&gt; rather than a bool.
        /// </summary>
        List<int> ChangeSampleparam(SampleParam param);
        /// <summary>
        /// 获取系统是否使能时钟模块进行同步
        /// </summary>
        /// <returns></returns>
        int GetClockMode();
        /// <summary>
        /// 改变同步时钟状态 0为连续 1为触发
        /// </summary>
        /// <param name="clockMode"></param>
        void ChangeClockMode(int clockMode);
        /// <summary>
        /// 是否支持切换核心模式
        /// </summary>
        /// <returns></returns>
        bool IsSupportSwitchClockMode();
        /// <summary>
        /// 下发并获取所有通道
        /// </summary>
        /// <returns></returns>
        bool DownAndGetAllChannel();
        /// <summary>
        /// 选择自动检测类型
        /// </summary>
        /// <param name="bCalibrate"></param>
        /// <param name="nLevel"></param>
        /// <returns></returns>
        bool SelectAutoCheckType(bool bCalibrate, int nLevel = 0, List<Channel_Key> lstChn = null);
        /// <summary>
        /// 是否支持平衡数据查看
        /// </summary>
        /// <returns></returns>
        bool IsSupportGetBalanceData();
        /// <summary>
        /// 获取当前调理器平衡值数据
        /// </summary>
        /// <returns></returns>
        bool GetBalanceData(out List<Channel_Key_Value> lstBalanceData);
        /// <summary>
        /// 下发平衡数据到调理器
        /// </summary>
        /// <param name="lstBalanceData"></param>
        /// <returns></returns>
        bool DownBalanceData(List<Channel_Key_Value> lstBalanceData);
        /// <summary>
        /// 发送激励电压和激励电阻平衡
        /// </summary>
        /// <returns></returns>
        bool AmpBalance();

        /// <summary>
        /// 初始化激励电压和激励电阻
        /// </summary>
        /// <param name="lstVltResistance"></param>
        /// <returns></returns>
        bool InitVltAndResistance(out List<Channel_Key_Value> lstVltResistance);

        /// <summary>
        /// 获取校准箱电池剩余信息，包括电池状态，0缺省，1正常，2不亮，3低电压，4充电，5异常 还有电池余量
        /// </summary>
        /// <param name="nBattery"></param>
        /// <returns></returns>
        bool GetCalibrateBattery(out int nBattery);
        /// <summary>
        /// 透传方式设置NTP时钟同步参数
        /// </summary>
        void SetNetSyncClkParam();
        /// <summary>
        /// 获取当前Demo波形系数
        /// </summary>
        /// <returns></returns>
        List<DemoWaveParam> GetDemoWaveParam();
        /// <summary>
        /// 下发Demo波形配色
        /// </summary>
        /// <param name="lstDemo"></param>
        /// <returns></returns>
        bool SetDemoWaveParam(List<DemoWaveParam> lstDemo);
        /// <summary>
        /// 是否存在新信号源
        /// </summary>
        /// <returns></returns>
        bool IsExistNewSignalSource();
        /// <summary>
        /// 是否删除数据,true为采样后发送末尾3个包，false为采样后发送末尾三个包加剩余的LINUX端缓存的包
        /// </summary>
        /// <returns></returns>
        bool IsDelLinuxData();
        /// <summary>
        /// 设置为采样后发送末尾3个包，false为采样后发送末尾三个包加剩余的LINUX端缓存的包
        /// </summary>
        /// <param name="bDel"></param>
        void SetDelLinuxData(bool bDel);
        /// <summary>
        /// 发送获取MAC上各机型的充电电量百分比的命令
        /// </summary>
        void SendGetPower();
        /// <summary>
        /// 通过Get_Power指令得到的主基类的充电电量百分比值
        /// </summary>
        /// <returns></returns>
        List<Channel_Key_Value> GetPower();

        /// <summary>
        /// 是否支持单通道多采样频率
        /// </summary>
        /// <returns></returns>
        bool IsSupportChnMultiFreq();

        /// <summary>
        /// 是否存在数据回收文件
        /// </summary>
        /// <param name="strRunName"></param>
        /// <returns></returns>
        bool IsExistAudioData(String strRunName);
        /// <summary>
        /// 从MAC机器开始数据回收
        /// </summary>
        /// <returns></returns>
        bool RebackAudioData(string strRunName);
        /// <summary>
        /// 返回最后一次获取到数据的时间
        /// </summary>
        /// <param name="lastdatatime"></param>
        /// <returns></returns>
        bool CheckGetAudioDataEnd(out DateTime lastdatatime);
        /// <summary>
        /// 获取额外触发端口信息
        /// </summary>
        /// <param name="lstTrigInfo"></param>
        /// <returns></returns>
        bool GetSupportExtraTrigInfo(out List<ExtraTrigInfo> lstTrigInfo);
        /// <summary>
        /// Per-team form of GetSupportExtraTrigInfo for combined sampling. The teamID is the same
        /// team numbering used by GetTeamSampleFreq and ChangeTeamSampleFreq.
        /// </summary>
        bool GetTeamSupportExtraTrigInfo(int teamID, out List<ExtraTrigInfo> lstTrigInfo);
        /// <summary>
        /// 下发信号源数据前获取长度
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        int PrePareDownSignalData(Channel_Key_Value key);
        /// <summary>
        /// 下发信号源数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        bool DownSignalData(Channel_Key key, float[] data);
        /// <summary>
        ///主动刷新通道EID数据
        /// </summary>
        /// <returns></returns>
        bool RefreshTEDSChn(List<Channel_Key> lstChn);
        /// <summary>
        /// 判断硬件是否支持TED
        /// </summary>
        /// <returns></returns>
        bool IsSupportTEDS();
        /// <summary>
        /// 获得指定类型传感器的电容系数
        /// </summary>
        /// <param name="nInstrumentType"></param>
        /// <param name="nInterfaceType"></param>
        /// <param name="nChannelType"></param>
        /// <returns></returns>
        float GetCapacitorTypeCoief(int nInstrumentType, int nInterfaceType, int nChannelType);

        /// <summary>
        /// 是否支持任务启动错误接口
        /// </summary>
        /// <returns></returns>
        bool IsSupportSetupInterface();
        /// <summary>
        /// 打开任务启动接口界面
        /// </summary>
        void SetupInterface();
        /// <summary>
        /// 是否支持显示电池剩余电量
        /// </summary>
        /// <returns></returns>
        bool IsSupportShowBatteryElec();
        /// <summary>
        /// 打开数字化量仪界面
        /// </summary>
        void SetupDigital();
        /// <summary>
        /// 是否支持机箱关机操作
        /// </summary>
        /// <returns></returns>
        bool IsSupportPowerOff();
        /// <summary>
        /// 机箱关机操作
        /// </summary>
        /// <returns></returns>
        bool PowerOff();
        /// <summary>
        /// 是否支持离线采样
        /// </summary>
        /// <returns></returns>
        bool IsSupportOffLineSample();
        /// <summary>
        /// 获取当前是否离线采样状态
        /// </summary>
        /// <returns></returns>
        bool IsOffLineSampleStatus();
        /// <summary>
        /// 改变离线采样状态
        /// </summary>
        /// <param name="bOfflineSample"></param>
        /// <returns></returns>
        bool ChangeOfflineSampleStatus(bool bOfflineSample);
        /// <summary>
        /// 是否支持高速采样
        /// </summary>
        /// <returns></returns>
        bool IsSupportHighSpeedSample();
        /// <summary>
        /// 当前是否为高速采样（1M以上）
        /// </summary>
        /// <returns></returns>
        bool IsHighSpeedSample();
        /// <summary>
        /// 修改高速采样状态
        /// </summary>
        /// <param name="bHighSpeedSample"></param>
        /// <returns></returns>
        List<int> ChangeHighSpeedSample(bool bHighSpeedSample);
        /// <summary>
        /// 是否支持浮动采样
        /// </summary>
        /// <returns></returns>
        bool IsSupportNormalSample();
        /// <summary>
        /// 是否支持线阻抗测量
        /// </summary>
        /// <param name="lstChangeChn"></param>
        /// <returns></returns>
        bool IsSupportLeadResistant(List<Channel_Key> lstChangeChn);
        /// <summary>
        /// 设置机箱增益值
        /// </summary>
        /// <param name="nGainValue"></param>
        /// <returns></returns>
        bool SetMacGainValue(int nGainValue);
        /// <summary>
        /// 获取机箱增益值
        /// </summary>
        /// <returns></returns>
        int GetMacGainValue();
        /// <summary>
        /// Writes full-scale coefficients for the listed channels, and the bool reports the call's
        /// outcome.
        /// </summary>
        bool ChangeAcqFullCoief(List<Channel_Key_Value> lstChangeChn);
        /// <summary>
        /// The channel list is passed in and nothing is returned through out, so any values read
        /// back must be written into the passed Channel_Key_Value items.
        /// </summary>
        bool GetAcqFullCoief(List<Channel_Key_Value> lstGetChn);
        /// <summary>
        /// 获取本机的MAC地址
        /// </summary>
        /// <param name="lstMacAddress"></param>
        /// <returns></returns>
        bool GetComputerMacAddress(out List<string> lstMacAddress);
        /// <summary>
        /// 是否支持修改物理参数
        /// </summary>
        /// <returns></returns>
        bool IsSupportModifyCoief();
        /// <summary>
        /// 获取硬件通道修改的物理参数
        /// </summary>
        /// <returns></returns>
        List<Channel_Key_Value> GetChnModifyCoiefInfo(Channel_Key key, int nParamType);
        /// <summary>
        /// 设置通道帮定的物理参数
        /// </summary>
        /// <param name="lstCoief"></param>
        /// <param name="nParamType"></param>
        /// <returns></returns>
        bool SetChnModifyCoiefInfo(List<Channel_Key_Value> lstCoief, int nParamType);
        /// <summary>
        /// 是否支持波形电压在线修改
        /// </summary>
        /// <returns></returns>
        bool IsSupportWaveFormVltOnlineChange();
        /// <summary>
        /// 设置波形发生类的最大电压值 lstVlt[0]为工程单位类型，lstVlt[1]为激励电压类，lstVlt[2]为传感器灵敏度类 lstVlt[3]为偏置电压类
        /// </summary>
        /// <param name="lstVlt"></param>
        /// <returns></returns>
        bool ChangeWaveFormVlt(List<Channel_Key_Value> lstVlt);
        /// <summary>
        /// 获取GPS同步功能是否打开
        /// </summary>
        /// <returns></returns>
        bool IsGPSOutput();
        /// <summary>
        /// 设置GPS同步功能状态
        /// </summary>
        /// <returns></returns>
        void SetGPSOutputStatus(bool bOutput);
        /// <summary>
        /// 获取GPS输出的端口和波特率
        /// </summary>
        /// <param name="nPort"></param>
        /// <param name="nBoundRate"></param>
        void GetGPSOutputPortAndBoundRate(out int nPort, out int nBoundRate);
        /// <summary>
        /// 设置GPS输出的端口和波特率
        /// </summary>
        /// <param name="nPort"></param>
        /// <param name="nBoundRate"></param>
        bool SetGPSOutputPortAndBoundRate(int nPort, int nBoundRate);
        /// <summary>
        /// 输出GPS数据包
        /// </summary>
        /// <param name="btdata"></param>
        /// <param name="nOffset"></param>
        /// <param name="nCount"></param>
        /// <returns></returns>
        bool OutputGPSData(byte[] btdata, int nOffset, int nCount);
        /// <summary>
        /// 连接外部输出数据源
        /// </summary>
        /// <param name="nOutDataType"></param>
        /// <returns></returns>
        bool IsConnectOutDataSource(int nOutDataType);
        /// <summary>
        /// 莫格输出是否使用
        /// </summary>
        /// <returns></returns>
        bool IsUseValrolorOutData();
        /// <summary>
        /// 是否存在莫格协议
        /// </summary>
        /// <returns></returns>
        bool IsSupportValrolorOutData();
        /// <summary>
        /// 获取外部输出数据源
        /// </summary>
        /// <param name="nOutDataType"></param>
        /// <param name="bUseOutDataSource"></param>
        /// <param name="strServerIP"></param>
        /// <param name="nPort"></param>
        void GetOutDataSource(int nOutDataType, out bool bUseOutDataSource, out string strServerIP, out int nPort);
        /// <summary>
        /// 设置外部输出数据
        /// </summary>
        /// <param name="nOutDataType"></param>
        /// <param name="bUseOutDataSource"></param>
        /// <param name="strServerIP"></param>
        /// <param name="nPort"></param>
        /// <returns></returns>
        bool SetOutDataSource(int nOutDataType, bool bUseOutDataSource, string strServerIP, int nPort);
        /// <summary>
        /// 获取莫格输出协议
        /// </summary>
        /// <param name="lstDAStoLCS"></param>
        /// <param name="lstLCStoDAS"></param>
        void GetValrolorIOProtocol(out List<Channel_Key_Value> lstDAStoLCS, out List<Channel_Key_Value> lstLCStoDAS);
        /// <summary>
        /// 设置莫格输出协议
        /// </summary>
        /// <param name="lstDAStoLCS"></param>
        /// <param name="lstLCStoDAS"></param>
        /// <returns></returns>
        bool SetValrolorIOProtocol(List<Channel_Key_Value> lstDAStoLCS, List<Channel_Key_Value> lstLCStoDAS);
        /// <summary>
        /// 是否使用数据透传
        /// </summary>
        /// <returns></returns>
        bool IsDataOutTrans();
        /// <summary>
        /// 设置数据透传状态
        /// </summary>
        /// <param name="bTrans"></param>
        void ChangeDataOutTransStatus(bool bTrans);
        /// <summary>
        /// 获取当前硬件所有输出信号项
        /// </summary>
        /// <returns></returns>
        List<Signal> GetOutputSignal();
        /// <summary>
        /// 改变数据输出数字量
        /// </summary>
        /// <param name="lstSignal"></param>
        void ChangeOutputSignal(List<Signal> lstSignal);
        /// <summary>
        /// 提供标准输出能使用的项目
        /// </summary>
        /// <returns></returns>
        List<Signal> GetCanStandardOutputSignal(int nType);
        /// <summary>
        /// 获取数字量标准输出
        /// </summary>
        /// <param name="nType"></param>
        /// <returns></returns>
        List<Signal> GetStandardOutputSignal(int nType);
        /// <summary>
        /// 改变数字量标准输出
        /// </summary>
        /// <param name="nType"></param>
        /// <param name="lstSignal"></param>
        void ChangeStandardOutputSignal(int nType, List<Signal> lstSignal);

        /// <summary>
        /// 是否支持EID
        /// </summary>
        /// <returns></returns>
        bool IsSupportEID();
        /// <summary>
        ///刷新EID对应通道
        /// </summary>
        /// <param name="lstChn"></param>
        /// <returns></returns>
        bool RefreshEIDChn(List<Channel_Key> lstChn);
        /// <summary>
        /// 对已跟EID相符合的传感器通道进行EID信息修改
        /// </summary>
        /// <returns></returns>
        bool ChangeChnEID(List<Channel_Key_Value> lstEid);
        #region 更新EID和通道信息
        /// <summary>
        /// 根据硬件通道信息更新EID信息
        /// </summary>
        /// <param name="lstKey"></param>
        void UpdateEIDInfoFromChn(List<Channel_Key> lstKey);
       /// <summary>
        /// 根据EID信息更新硬件通道信息
       /// </summary>
       /// <param name="lstKey"></param>
        Dictionary<string, List<string>> UpdateChnInfoFromEID(List<Channel_Key> lstKey);
        #endregion

        /// <summary>
        /// 触发全局参数生效的事件
        /// </summary>
        void FireParamPreChange();
        /// <summary>
        /// 触发全局需要发送的事件
        /// </summary>
        void FireParamChanged();
        /// <summary>
        /// 系统初始化的时候，将全局参数生效事件的标志重置为true
        /// </summary>
        void ResetParamChangeStatus();
        #region 数据回收接口
        /// <summary>
        /// 是否过滤指定通道数据，true为过滤，false为保留
        /// </summary>
        /// <param name="bFilter"></param>
        /// <param name="keyValue"></param>
        void SetRebackFilter(bool bFilter, Channel_Key_Value keyValue);
        /// <summary>
        /// 总线数据回收
        /// </summary>
        /// <returns></returns>
        bool RebackLostData();
        /// <summary>
        /// 获取老版本上线项目信息
        /// </summary>
        /// <param name="strGroupInfo"></param>
        /// <param name="tmSample"></param>
        /// <returns></returns>
        bool GetOldRunInfo(string strDapFilePath, out String strGroupInfo, out Int64 tmSample);
        /// <summary>
        /// Converts recorder data from the older layout that GetOldRunInfo reads into the newer
        /// file form, for the channels listed.
        /// </summary>
        bool ConvertOldDataToNewFile(List<Channel_Key_Value> lstKeyInfo);
        /// <summary>
        ///按照状态类型返回记录的状态
        /// </summary>
        /// <param name="nStatusType"></param>
        /// <returns></returns>
        SAMPLE_STATUS GetStatus(int nStatusType);
        /// <summary>
        ///返回所有硬件的状态
        /// </summary>
        /// <returns></returns>
        Dictionary<int, DateTime> GetNoDataInfo();
        /// <summary>
        ///最后一个数据包接收到的时间
        /// </summary>
        /// <returns></returns>
        DateTime GetLastReceiveDataTime();

        #endregion

        /// <summary>
        /// Reconnects the one server given by IP. ReConnectAllServer below does the same for all
        /// servers.
        /// </summary>
        bool ReConnectServer(string serverIP);
        bool ReConnectAllServer();

        /// <summary>
        /// Drops the connection to the server with this IP. It is the inverse of
        /// ReConnectServer(serverIP).
        /// </summary>
        bool DisConnectServer(string serverIP);
        /// <summary>
        /// 获取服务器NTP时间大于10s的ChnID
        /// </summary>
        /// <returns></returns>
        List<Channel_Key_Value> GetServerNTPError();
        /// <summary>
        /// Reports whether a client-control link exists. This matters for the server-IP overloads
        /// of GetCanLinkMacInfo, GetExistLinkMacInfo and ModifyLinkMacInfo that follow.
        /// </summary>
        bool IsExistClientControl();
        /// <summary>
        /// Returns the current team mappings as MapTeam entries. ChangeMapTeamID writes back a list
        /// of the same type.
        /// </summary>
        List<MapTeam> GetMapTeamID();
        void ChangeMapTeamID(List<MapTeam> mapTeamID);
        /// <summary>
        ///获取已连接MAC的信息
        /// </summary>
        /// <returns></returns>
        List<Channel_Key> GetCanLinkMacInfo(string serverIP);
        /// <summary>
        /// 获取在仪器文件中存在的已配置未使用Mac信息
        /// </summary>
        /// <returns></returns>
        List<Channel_Key_Value> GetExistLinkMacInfo(string serverIP);
        /// <summary>
        ///修改采样使用调理器的Mac信息
        /// </summary>
        /// <param name="serverIP"></param>
        /// <param name="lstMacInfo"></param>
        /// <returns></returns>
        bool ModifyLinkMacInfo(string serverIP, List<Channel_Key> lstMacInfo);
        /// <summary>
        /// Sends zero values per channel to the hardware. It is the zero-point counterpart of
        /// DownBalanceData.
        /// </summary>
        bool DownZeroData(List<Channel_Key_Value> lstZeroData);
        /// <summary>
        /// Pushes a status code together with file information to the connected client. Both
        /// argument meanings are defined by the implementation.
        /// </summary>
        bool SendDataToClient(int nStatus, List<Channel_Key_Value> fileInfo);
        /// <summary>
        /// Changes a coefficient per chassis. The list is keyed by chassis entries, not by single
        /// channels.
        /// </summary>
        bool ChangeConvergentCoeff(List<Channel_Key_Value> lstChangeMac);
        #region 判断硬件平台类型，截取数据显示平台以及不同终端的数据信息
        /// <summary>
        ///获取已连接MAC的信息
        /// </summary>
        /// <returns></returns>
        List<Channel_Key> GetCanLinkMacInfo(int instrumentType, int interfaceType);
        /// <summary>
        /// 获取在仪器文件中存在的已配置未使用Mac信息
        /// </summary>
        /// <returns></returns>
        List<Channel_Key_Value> GetExistLinkMacInfo(int instrumentType, int interfaceType);
        /// <summary>
        ///修改采样使用调理器的Mac信息
        /// </summary>
        /// <param name="instrumentType"></param>
        /// <param name="interfaceType"></param>
        /// <param name="lstMacInfo"></param>
        /// <param name="lstSpaceNotEnough"></param>
        /// <returns></returns>
        bool ModifyLinkMacInfo(int instrumentType, int interfaceType, List<Channel_Key> lstMacInfo, out List<Channel_Key> lstSpaceNotEnough);
        /// <summary>
        ///删除已选择的调理器Mac信息（彻底从当前配置文件删除）
        /// </summary>
        /// <param name="instrumentType"></param>
        /// <param name="interfaceType"></param>
        /// <param name="lstMacInfo"></param>
        /// <param name="strDelIP"></param>
        /// <param name="nDelChannelGroupID"></param>
        /// <returns></returns>
        bool DelLinkMac(int instrumentType, int interfaceType, List<Channel_Key> lstMacInfo, string strDelIP, int nDelChannelGroupID);
        /// <summary>
        ///删除已选择的调理器Mac信息（彻底从当前配置文件删除）
        /// </summary>
        /// <param name="instrumentType"></param>
        /// <param name="interfaceType"></param>
        /// <param name="lstMacInfo"></param>
        /// <param name="lstDelMacInfo"></param>
        /// <returns></returns>
        bool DelLinkMac(int instrumentType, int interfaceType, List<Channel_Key> lstMacInfo, List<Channel_Key> lstDelMacInfo);
        /// <summary>
        /// 是否支持启动错误接口
        /// </summary>
        /// <param name="instrumentType"></param>
        /// <param name="interfaceType"></param>
        /// <returns></returns>
        bool IsSupportSetupInterface(int instrumentType, int interfaceType);
        /// <summary>
        /// 启动错误接口
        /// </summary>
        /// <param name="instrumentType"></param>
        /// <param name="interfaceType"></param>
        void SetupInterface(int instrumentType, int interfaceType);
        /// <summary>
        /// 获取时钟使用状态
        /// </summary>
        /// <returns></returns>
        bool IsUseClock();
        /// <summary>
        /// 改变时钟使用状态
        /// </summary>
        /// <param name="useClock"></param>
        void ChangeUseClock(bool useClock);
        /// <summary>
        /// 获取MAC状态
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defInstrumentType"></param>
        /// <param name="defInterfaceType"></param>
        /// <returns></returns>
        bool GetMacFromDefInstrumentType(Channel_Key key, out int defInstrumentType, out int defInterfaceType);
        /// <summary>
        /// 获取指定类型硬件管理的MAC
        /// </summary>
        /// <param name="defInstrumentType"></param>
        /// <param name="defInterfaceType"></param>
        /// <returns></returns>
        List<Channel_Key> GetHardWareManageMac(int defInstrumentType, int defInterfaceType);
        /// <summary>
        ///重新加载指定类型的所有设备
        /// </summary>
        /// <param name="instrumentType"></param>
        /// <param name="interfaceType"></param>
        /// <returns></returns>
        bool ReConnectAllMac(int instrumentType, int interfaceType);
        /// <summary>
        /// 判断是否支持机箱掉电操作
        /// </summary>
        /// <param name="instrumentType"></param>
        /// <param name="interfaceType"></param>
        /// <returns></returns>
        bool IsSupportPowerOff(int instrumentType, int interfaceType);
        /// <summary>
        /// 机箱掉电操作
        /// </summary>
        /// <param name="instrumentType"></param>
        /// <param name="interfaceType"></param>
        /// <returns></returns>
        bool PowerOff(int instrumentType, int interfaceType);
        #region 数据回收接口
        /// <summary>
        /// 获取指定名称的记录仪的分组信息
        /// </summary>
        /// <param name="strTestName"></param>
        /// <param name="lstChnKey"></param>
        /// <param name="strGroupInfo"></param>
        /// <returns></returns> 
        bool GetRebackPrjGroupInfo(int instrumentType, int interfaceType, string strTestName, List<Channel_Key> lstChnKey, out string strGroupInfo, out Int64 nSampleTime, out int nTotalDataCount);
        /// <summary>
        /// 数据回收指定名称的记录仪
        /// </summary>
        /// <param name="run"></param>
        /// <param name="strRunName"></param>
        bool RebackData(int instrumentType, int interfaceType, IRun run, String strRunName, Channel.GroupChannelManage rebackgroupmanage, List<Channel_Key_Value> lstkey);
        /// <summary>
        /// 删除所有记录仪所有机器记录项目
        /// </summary>
        /// <param name="instrumentType"></param>
        /// <param name="interfaceType"></param>
        /// <param name="strPrjName"></param>
        /// <returns></returns>
        bool DeleteAllInstrumentInfo(int instrumentType, int interfaceType, string strPrjName);
        #endregion
        #endregion
        #region 2014-07-12更新 增加动态加载下载路径接口
        /// <summary>
        /// Checks the global sampling rate against the per-channel rates and changes them when they
        /// disagree. Its bool reports the result.
        /// </summary>
        bool CheckAndChangeSampleFreqAndChnFreqSampleRate();
        /// <summary>
        /// 下载整个Run.Dir文件夹下的所有文件
        /// </summary>
        /// <param name="runDir"></param>
        void DownRunDir(string runDir);
        /// <summary>
        /// Sets the file paths used for high-rate sample data, with one Channel_Key_Value per
        /// entry.
        /// </summary>
        void SetHLHighSampleFilePath(List<Channel_Key_Value> vecPath);
        #endregion
        #region 2014-07-15  新增默认通道
        /// <summary>
        /// Returns the overall Valrolor function state. ChangeValrolorStatus and GetValrolorDataStatus work on
        /// it per type.
        /// </summary>
        ValrolorFunStatus GetValrolorFunStatus();
        /// <summary>
        /// Turns the Valrolor function given by type on or off. The type values are the same ones
        /// GetValrolorDataStatus takes.
        /// </summary>
        void ChangeValrolorStatus(int type, bool bUse);
        int GetValrolorDataStatus(int type);
        /// <summary>
        /// Returns the client/server control type as an int code.
        /// </summary>
        int GetCSControlType();
        /// <summary>
        /// Reads the Valrolor debug channel flag that ChangeUseValrolorDebugChn sets.
        /// </summary>
        bool IsUseValrolorDebugChn();
        void ChangeUseValrolorDebugChn(bool bUseDebugChn);
        #endregion	
        /// <summary>
        /// 是否是allegro的数字量输入输出测试（相当于继电器的断开和闭合）
        /// </summary>
        /// <returns></returns>
        bool IsAllegroDIO();
        /// <summary>
        /// 获取本通道在这样的DBC中对应的CAN格式
        /// </summary>
        /// <param name="strDBCFile"></param>
        /// <returns></returns>
        List<CANMessageParam> GetCanDBCMessageInfo(string strDBCFile);
        /// <summary>
        /// Returns the zero values of all channels as Channel_Key items, not as key/value pairs.
        /// </summary>
        List<Channel_Key> GetAllChannelZeroValue();
        /// <summary>
        /// Adjusts channel zero points, with the outcome returned through returnValue rather than
        /// the method's return value, in the same style as ElecChemAdjustAD.
        /// </summary>
        void ChannelAdjustZero(out int returnValue);
        /// <summary>
        /// 电化学的全局AD校准
        /// </summary>
        /// <param name="returnValue"></param>
        void ElecChemAdjustAD(out int returnValue);
        /// <summary>
        /// 设置全局电化学参数
        /// </summary>
        /// <param name="paramId"></param>
        /// <param name="paramValue"></param>
        /// <returns></returns>
        bool ECModifyParam(int paramId, object paramValue);
        /// <summary>
        /// 发送状态标志位，清空缓存数据
        /// </summary>
        void ResetOutDataFromFileStatus();
        /// <summary>
        /// 是否支持ShafTing
        /// </summary>
        /// <returns></returns>
        bool IsSupportShafting();
        /// <summary>
        /// 下发Excel或者双击文件保存文件
        /// </summary>
        /// <param name="strChnXML"></param>
        /// <returns></returns>
        bool SetShaftingParam(string strChnXML);
        /// <summary>
        /// SAVE保存到现有工程
        /// </summary>
        /// <param name="strChnXML"></param>
        /// <returns></returns>
        bool GetShaftingParam(out string strChnXML);
        #region 8301-3专有接口
        /// <summary>
        /// Reads the 8301-3 signal source state into three out values. Change8301_3SignalSourceInfo
        /// takes the same three values in the same order.
        /// </summary>
        bool Get8301_3SignalSourceInfo(out bool isOutType, out int outType , out float signalValue); 

        /// <summary>
        /// Writes the three values that Get8301_3SignalSourceInfo reads.
        /// </summary>
        bool Change8301_3SignalSourceInfo(bool isOutType, int outType , float signalValue);
        #endregion
        /// <summary>
        /// 发送CAN文件，文件类型在参数块中
        /// </summary>
        /// <param name="bAssicate"></param>
        /// <param name="key"></param>
        /// <param name="nSize"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        bool SendCANDataEx(Channel_Key key, bool bAssicate, int nSize, IntPtr point);

        /// <summary>
        /// Output-channel counterpart of ChangeSampleparam. It takes the same SampleParam type and
        /// also returns a List&lt;int&gt;.
        /// </summary>
        List<int> ChangeOutSampleparam(SampleParam param);
        #region 上下工艺使用通道参数属性是否已经设置的接口
        /// <summary>
        /// Returns, per key, whether that channel's parameters have already been set. The result is
        /// one Channel_Key_Value per queried Channel_Key.
        /// </summary>
        List<Channel_Key_Value> GetChnParamSetStatus(List<Channel_Key> lstkey);
        #endregion

        #region 播放音频
        /// <summary>
        /// Must be called before PlayAudio. samplePerSec and wBitsPerSample set the PCM format that
        /// later buffers are assumed to be in.
        /// </summary>
        bool PrepareAudioPlay(int samplePerSec, int wBitsPerSample);
        /// <summary>
        /// bytes gives how much of audioData to play, so the array may be longer than the data it
        /// carries.
        /// </summary>
        bool PlayAudio(byte[] audioData,int bytes);
        /// <summary>
        /// Ends the playback started by PrepareAudioPlay.
        /// </summary>
        void StopAudioPlay();
        #endregion
        /// <summary>
        /// 是否支持电路平衡操作
        /// </summary>
        /// <returns></returns>
        bool IsSupportBalance();
        /// <summary>
        /// 是否支持切换GPS
        /// </summary>
        /// <returns></returns>
        bool IsSupportSwitchGPSSystem();
        /// <summary>
        /// 获取GPS同步类型
        /// </summary>
        /// <returns></returns>
        int GetGPSSystemType();
        /// <summary>
        /// 切换GPS系统
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool SwitchGPSSystem(int type);
        /// <summary>
        /// 是否支持参数下发
        /// </summary>
        /// <returns></returns>
        bool IsSupportDownParam();
        /// <summary>
        /// 下发参数
        /// </summary>
        /// <returns></returns>
        bool DownLoadParam();
        /// <summary>
        /// 是否支持格式化磁盘
        /// </summary>
        /// <returns></returns>
        bool IsSupportFormatDisk();
        /// <summary>
        /// 格式化磁盘
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="macID"></param>
        /// <returns></returns>
        bool FormatDisk(string ip, int macID);
        /// <summary>
        /// 判读后台是否支持通道加密状态锁定
        /// </summary>
        /// <param name="lstMachine"></param>
        /// <param name="lstResult"></param>
        /// <returns></returns>
        bool GetDeviceLockStatus(List<Channel_Key> lstMachine, out List<Channel_Key_Value> lstResult);
        /// <summary>
        /// 锁定通道加密状态
        /// </summary>
        /// <param name="lstMachine"></param>
        /// <param name="bLock"></param>
        /// <returns></returns>
        bool SetDeviceLockStatus(List<Channel_Key> lstMachine, int bLock);
        /// <summary>
        /// 获取传感器测量数据
        /// </summary>
        /// <param name="measureType"></param>
        /// <returns></returns>
        string GetRS422ShowData(int measureType);
        #region 下面是电解池使用的函数
        /// <summary>
        /// 下发电解池电阻测试信号
        /// 返回的是一个通道对应的发送完成情况，其中成功为1，失败为-1
        /// </summary>
        /// <param name="lstResistanceResult"></param>
        /// <returns></returns>
        bool ECSolutionResistanceTest(out List<Channel_Key_Value> lstResistanceResult);
        /// <summary>
        /// 下发电解池的电阻值每个通道对应一个电阻值
        /// </summary>
        /// <param name="lstValue"></param>
        /// <returns></returns>
        bool DownECSolutionResistance(List<Channel_Key_Value> lstValue);
        /// <summary>
        /// 发送触发源控制字
        /// </summary>
        /// <returns></returns>
        bool ECSendTrigSampleFlag();
        /// <summary>
        /// 控制激励旋钮调小
        /// </summary>
        /// <param name="channelkey"></param>
        /// <returns></returns>
        bool ComAutoControllInstrument(Channel_Key channelkey);
        /// <summary>
        /// 下发选中的通道
        /// </summary>
        /// <param name="selChns"></param>
        /// <returns></returns>
        void DownSelectChnID(List<Channel_Key> selChns);
        #endregion

        /// <summary>
        /// 获取传感器连接状态
        /// </summary>
        /// <param name="lstChnKey"></param>
        /// <returns></returns>
        bool GetSensorLinkStatus(out List<Channel_Key_Value> lstChnKey);

        /// <summary>
        /// Counter of received data. It is a long, so a long-running acquisition does not reach the
        /// int range limit.
        /// </summary>
        long GetReceiveCount();

        /// <summary>
        /// 所有的MAC机箱是否已经发送回采集到的数据包
        /// </summary>
        /// <returns></returns>
        bool IsAllMacReceiveData();

        /// <summary>
        /// 获取数字量输入状态（返回1或0状态）
        /// </summary>
        /// <param name="groupID"></param>
        /// <param name="ip"></param>
        /// <param name="channelID"></param>
        /// <param name="iovalue"></param>
        /// <returns></returns>
        bool GetCurIOValue(int groupID, string ip, int channelID, out int iovalue);
        /// <summary>
        /// 控制485
        /// </summary>
        /// <param name="cmdId"></param>
        /// <param name="channelkey"></param>
        /// <param name="strValue"></param>
        /// <param name="ptr"></param>
        /// <returns></returns>
        bool RS485AutoControl(int cmdId, Channel_Key channelkey, string strValue, IntPtr ptr);
        /// <summary>
        /// Raised for RS485 auto-control, alongside RS485AutoControl. It carries plain EventArgs,
        /// so any details must come from separate queries.
        /// </summary>
        event EventHandler<EventArgs> EventRS485AutoControl;

        /// <summary>
        /// Reports the link state of the sync clock module. It returns only a bool, with no
        /// per-chassis detail.
        /// </summary>
        bool Get5916SyncClockLinkStatus();

        /// <summary>
        /// 改变外触发保持时间
        /// </summary>
        /// <param name="keepTime"></param>
        void ChangeExtTrigKeepTime(int keepTime);
        /// <summary>
        /// 电解池停止的时候，需要先进入停止状态，执行ic回去，然后进入启动状态，继续采样
        /// </summary>
        /// <param name="nReset"></param>
        /// <returns></returns>
        bool ECSetSampleStopResetFlag(bool nReset);
        /// <summary>
        /// 设置通道自动增益状态
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        bool ECSendChnAutoGainFlag(List<Channel_Key_Value> lst);
        /// <summary>
        /// 开始停止无采样控制
        /// </summary>
        /// <returns></returns>
        bool ECSetMultiSampleFlag(int nFlag);

        /// <summary>
        /// 是否支持AMPA
        /// </summary>
        /// <returns></returns>
        bool IsSupportAmpA(int groupID, string ip, int channelID);

        /// <summary>
        /// Capability check. Callers should test it before calling ChangeMultiRebackDataStatus.
        /// </summary>
        bool IsSupportMultiRebackData();

        /// <summary>
        /// Turns the multi-recovery state on or off. It is only meaningful when
        /// IsSupportMultiRebackData is true.
        /// </summary>
        void ChangeMultiRebackDataStatus(bool bRebackData);

        /// <summary>
        /// Capability check for sending CAN data on the chassis given by group ID and IP.
        /// </summary>
        bool IsSupportCANSendData(int groupID,string ip);

        /// <summary>
        /// 高频存储规则是否有效
        /// </summary>
        /// <returns></returns>
        bool IsHighStoreRuleValid();

        /// <summary>
        /// 改变高频存储规则的状态
        /// </summary>
        /// <param name="bUseRule"></param>
        void ChangeHighStoreRuleStatus(bool bUseRule);
        /// <summary>
        /// Lets a caller raise the MAC link change notification; see the MacLinkChanged event.
        /// </summary>
        void FireMacLinkChange();
        /// <summary>
        /// Resets channel parameters to defaults. It takes no channel list, so it acts on every
        /// channel.
        /// </summary>
        void UseDefaultChannelParam();

        /// <summary>
        /// Per-instrument-type capability check for showing the balance result.
        /// </summary>
        bool IsSupportBalanceResultDisplay(int nInstrumentType);

        /// <summary>
        /// Returns the channel count of one card for the given instrument type.
        /// </summary>
        int GetMacCardChnCount(int nInstrumentType);

        /// <summary>
        /// Per-instrument-type capability check for editing sensor coefficients.
        /// </summary>
        bool IsSupportEditSensorCoief(int nInstrumentType);

        /// <summary>
        /// 设置PFIOutData的数据源状态
        /// </summary>
        /// <param name="bUseOutDataSource"></param>
        /// <param name="strServerIP"></param>
        /// <param name="serverPort"></param>
        /// <param name="returnValue"></param>
        void SetPFIOutDataSourceStatus(int bUseOutDataSource, string strServerIP, int serverPort, out int returnValue);

        /// <summary>
        /// 获取部分参数（输出数据源状态）
        /// </summary>
        /// <param name="bUseOutDataSource"></param>
        /// <param name="strServerIP"></param>
        /// <param name="serverPort"></param>
        void GetPFIOutDataSourceStatus(out int bUseOutDataSource, out string strServerIP, out int serverPort);
        /// <summary>
        ///获取通道信息
        /// </summary>
        /// <param name="strChannelInfoXML"></param>
        void GetPFIOutDataChannelsInfo(out string strChannelInfoXML);

        /// <summary>
        /// 获取选择列表信息
        /// </summary>
        /// <param name="strSelectedListXML"></param>
        void GetPFIOutDataSelectedList(out string strSelectedListXML);

        /// <summary>
        /// 设置通道参数
        /// </summary>
        /// <param name="showParamID"></param>
        /// <param name="strParamValue"></param>
        /// <param name="nChnCount"></param>
        /// <param name="strChnIDList">通道列表参数</param>
        /// <param name="result"></param>
        /// <param name="strChannelInfoXML"></param>
        void SetPFIOutDataChannelParam(int showParamID, string strParamValue, int nChnCount, string strChnIDList, out int result, out string strChannelInfoXML);

        /// <summary>
        /// 检测声脉冲绑定关系和标志是否正确
        /// </summary>
        /// <param name="returnValue"></param>
        void CheckNIBindPFIIsCorrect(out int returnValue);

        /// <summary>
        /// 获取NI基本量激励电压和激励电阻
        /// </summary>
        /// <param name="strXML"></param>
        void GetInitialVolAndRes(out string strXML);

        /// <summary>
        /// Takes the NI output channel parameters as XML. GetNIOutDataChannelParam returns the same
        /// form.
        /// </summary>
        void SetNIOutDataChannelParam(string strXML);

        /// <summary>
        /// Returns the NI output channel parameters as XML, the same form SetNIOutDataChannelParam
        /// accepts.
        /// </summary>
        void GetNIOutDataChannelParam(out string strXML);


        /// <summary>
        /// Runs the amplifier balance for the PFI conditioner, with the outcome in returnValue. It
        /// is the PFI counterpart of AmpBalance.
        /// </summary>
        void PFIAmpBalance(out int returnValue);


        /// <summary>
        /// Runs constant-current regulation for the PFI conditioner, with the outcome in
        /// returnValue.
        /// </summary>
        void PFIConstCurrentRegulate(out int returnValue);

        /// <summary>
        /// Reports two GPS clock sources at once: the first three out values are for the main clock
        /// and the b5953/n5953 set is for the second. In each set the values are got-flag, count
        /// and ready-flag.
        /// </summary>
        bool GetGPSClockStatus(out bool bGet, out int count, out bool bReady, out bool b5953Get, out int n5953count, out bool b5953Ready);

        /// <summary>
        /// Returns the trigger information used for display.
        /// </summary>
        List<Channel_Key_Value> GetTrigInfoShow();
        /// <summary>
        /// 获取linux的工程信息
        /// </summary>
        /// <param name="strDapFilePath"></param>
        /// <param name="strXMLGroupInfo"></param>
        /// <param name="sampleTime"></param>
        /// <param name="headerSize"></param>
        /// <returns></returns>
        bool GetLinuxProjectInfo(string strDapFilePath, out string strXMLGroupInfo, out int sampleTime, out int headerSize);

        /// <summary>
        /// Returns the TE1012 header information as a string.
        /// </summary>
        string GetTE1012HeadInfo();

        /// <summary>
        /// Returns the serial number of every chassis. ChangeAllMacSerialNo takes a list of the
        /// same form.
        /// </summary>
        List<Channel_Key_Value> GetAllMacSerialNo();

        /// <summary>
        /// Writes the serial numbers given in the list, using the same form GetAllMacSerialNo
        /// returns.
        /// </summary>
        bool ChangeAllMacSerialNo(List<Channel_Key_Value> lstKey);

        /// <summary>
        /// Switches multi-instrument use.
        /// </summary>
        void ChangeKiloUseMultiInstr(bool bMulti);

        /// <summary>
        /// Reports whether a chassis reconnect has been received.
        /// </summary>
        bool IsReceiveMacReconnect();

        //2013/12/30 增加是否预留机箱
        void SetIsUseWithOtherMachine(int bIsUseWithOtherMachine);

        /// <summary>
        /// Reads back the flag written by SetIsUseWithOtherMachine. That setter takes an int while
        /// this getter returns a bool.
        /// </summary>
        bool GetIsUseWithOtherMachine();
    }
}
