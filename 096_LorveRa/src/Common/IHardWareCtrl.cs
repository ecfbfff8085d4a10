using System.Collections.Generic;
using Channel;

namespace Common
{
    /// <summary>
    /// This is the hardware-control contract used by the acquisition UI. Bool-returning members
    /// report whether the device returned its success code.
    /// </summary>
    public interface IHardWareCtrl
    {
        #region 采集控制
        /// <summary>
        /// 查询当前的采集状态 
        /// 候选值 Undefine = 0, NotPrepared = 1, Ready = 2, WavePrepared = 3, Trigged = 4,Tail = 5, 
        ///        SampleCountReached = 6, OutDataSuddenEnded = 7, UserStoped = 8, CanNotStartSample = 9
        /// </summary>
        string GetSampleStatusIndex();

        /// <summary>
        /// 根据采样索引上载新的采样状态 
        /// </summary>
        /// <param name="strSampleStatus"></param>
        void ChangeSampleStatus(string strSampleStatus);

        /// <summary>
        /// 强制停止并保存 在线分析中使用
        /// </summary>
        void HandleTrig();

        /// <summary>
        /// 下载通道组件信息 
        /// </summary>
        /// <param name="MTSInfo"></param>
        void DownLoadMTSParam(string MTSInfo);

        /// <summary>
        /// 上载新的采样状态(采样时间以及备注) 
        /// </summary>
        /// <param name="strSampleStatusList"></param>
        void ModifySampleStatusList(string strSampleStatusList);

        /// <summary>
        /// 获取传感器连接状态
        /// </summary>
        /// <returns></returns>
        bool GetSensorLinkStatus(out List<Channel_Key_Value> lstChnKey);
        #endregion

        #region DC控制
        /// <summary>
        /// 写DC通道DA值
        /// </summary>
        /// <param name="groupID"></param>
        /// <param name="ip"></param>
        /// <param name="channelID"></param>
        /// <param name="fltValue"></param>
        /// <returns></returns>
        bool WritePWMChnDutyValue(int groupID, string ip, int channelID, float fltValue);

        /// <summary>
        /// 获取DC通道DA值
        /// </summary>
        /// <param name="groupID"></param>
        /// <param name="ip"></param>
        /// <param name="channelID"></param>
        /// <param name="fltValue"></param>
        /// <returns></returns>
        bool GetPWMChnDutyValue(int groupID, string ip, int channelID, out float fltValue);

        /// <summary>
        /// 设置外触发保持时间(针对等效相机)
        /// </summary>
        /// <param name="keepTime"></param>
        void ChangeExtTrigKeepTime(int keepTime);

        /// <summary>
        /// 设置是否支持自定义振幅
        /// </summary>
        /// <param name="groupID"></param>
        /// <param name="ip"></param>
        /// <param name="channelID"></param>
        /// <returns></returns>
        bool IsSupportAmpA(int groupID, string ip, int channelID);
        #endregion

        #region 回块
        /// <summary>
        /// 是否支持回无损
        /// </summary>
        /// <returns></returns>
        bool IsSupportMultiRebackData();
        /// <summary>
        /// 设置是否回无损
        /// </summary>
        /// <param name="bRebackData"></param>
        void ChangeMultiRebackDataStatus(bool bRebackData);

        #endregion

        #region CAN发送

        /// <summary>
        /// This returns true when the device at this group and IP supports sending CAN data.
        /// </summary>
        bool IsSupportCANSendData(int groupID, string ip);

        #endregion

        #region 高速存储规则
        /// <summary>
        /// 高速存储规则是否有效
        /// </summary>
        /// <returns></returns>
        bool IsHighStoreRuleValid();
        /// <summary>
        /// 是否允许高速存储规则
        /// </summary>
        /// <returns></returns>
        void ChangeHighStoreRuleStatus(bool bUseRule);

        #endregion

        #region 电压校准
        /// <summary>
        /// 获取MAC通道状态
        /// </summary>
        /// <param name="bValidata"></param>
        /// <param name="bAdjutVoltage"></param>
        /// <param name="nGainMark"></param>
        /// <param name="nOffsetMark"></param>
        /// <param name="nQuickOffset"></param>
        /// <param name="nSlowOffset"></param>
        void GetReMacCurChnStatus(out bool bValidata, out bool bAdjutVoltage, out int nGainMark, out int nOffsetMark, out int nQuickOffset, out int nSlowOffset);

        #endregion

        #region NI/PFI控制
        /// <summary>
        /// 获取NI控制器
        /// </summary>
        /// <returns></returns>
        INIControl GetNIControl();
        /// <summary>
        /// 获取PFI控制器
        /// </summary>
        /// <returns></returns>
        IPFIControl GetPFIControl();

        #region 外输出
        /// <summary>
        /// 设置PFI外输出源状态
        /// </summary>
        /// <param name="bUseOutDataSource"></param>
        /// <param name="strServerIP"></param>
        /// <param name="serverPort"></param>
        /// <param name="returnValue"></param>
        void SetPFIOutDataSourceStatus(int bUseOutDataSource, string strServerIP, int serverPort, out int returnValue);
        /// <summary>
        /// 获取PFI外输出源状态
        /// </summary>
        /// <param name="bUseOutDataSource"></param>
        /// <param name="strServerIP"></param>
        /// <param name="serverPort"></param>
        void GetPFIOutDataSourceStatus(out int bUseOutDataSource, out string strServerIP, out int serverPort); 
        /// <summary>
        /// 获取PFI外输出通道信息
        /// </summary>
        /// <param name="strChannelInfoXML"></param>
        void GetPFIOutDataChannelsInfo(out string strChannelInfoXML);
        /// <summary>
        /// 获取输出源选择列表
        /// </summary>
        /// <param name="strSelectedListXML"></param>
        void GetPFIOutDataSelectedList(out string strSelectedListXML);
        /// <summary>
        /// 设置通道参数
        /// </summary>
        /// <param name="showParamID"></param>
        /// <param name="strParamValue"></param>
        /// <param name="nChnCount"></param>
        /// <param name="strChnIDList"></param>
        /// <param name="result"></param>
        /// <param name="strChannelInfoXML"></param>
        void SetPFIOutDataChannelParam(int showParamID, string strParamValue, int nChnCount, string strChnIDList, out int result, out string strChannelInfoXML);
        #endregion
        #region 其他
        /// <summary>
        /// 检查NI绑定的PFI是否匹配
        /// </summary>
        /// <param name="returnValue"></param>
        void CheckNIBindPFIIsCorrect(out int returnValue);
        /// <summary>
        /// 获取初始化电压和电阻
        /// </summary>
        /// <param name="strXML"></param>
        void GetInitialVolAndRes(out string strXML);
        #endregion
        #region NIControl
        /// <summary>
        /// 设置外输出通道参数
        /// </summary>
        /// <param name="strChannelInfoXML"></param>
        void SetNIOutDataChannelParam(string strChannelInfoXML);
        /// <summary>
        /// 获取外输出通道参数
        /// </summary>
        /// <param name="strChannelInfoXML"></param>
        void GetNIOutDataChannelParam(out string strChannelInfoXML);
        #endregion
        #region PFIControl
        /// <summary>
        /// PFI幅值平衡操作
        /// </summary>
        /// <param name="returnValue"></param>
        void PFIAmpBalance(out int returnValue);
        /// <summary>
        /// PFI恒流速调节操作
        /// </summary>
        /// <param name="returnValue"></param>
        void PFIConstCurrentRegulate(out int returnValue);
        #endregion
        #endregion

        #region 获取时钟状态
        /// <summary>
        /// MAC卡GPS状态获取
        /// </summary>
        /// <param name="bGet"></param>       获取状态标识
        /// <param name="count"></param>      卫星个数
        /// <param name="bReady"></param>     收星状态标识
        /// <param name="b5953Get"></param>     5953获取状态标识
        /// <param name="n5953count"></param>   5953卫星个数
        /// <param name="b5953Ready"></param>   5953收星状态标识
        /// <returns></returns>
        bool GetGPSClockStatus(out bool bGet, out int count, out bool bReady, out bool b5953Get, out int n5953count, out bool b5953Ready);
        #endregion

        #region 获取MAC的SN
        /// <summary>
        /// 获取所有MAC的SN
        /// </summary>
        /// <returns></returns>
        List<Channel_Key_Value> GetAllMacSerialNo();
        /// <summary>
        /// 修改所有MAC的SN
        /// </summary>
        /// <param name="lstKey"></param>
        /// <returns></returns>
        bool ChangeAllMacSerialNo(List<Channel_Key_Value> lstKey);

        // 是否收到重启Mac数据
        bool IsReceiveMacReconnect();
        #endregion
    }
}
