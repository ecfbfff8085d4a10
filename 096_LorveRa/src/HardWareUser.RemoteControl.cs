/*
 * Serves a remote-control and hardware-query surface by forwarding each call to m_HardWareControl,
 * which reports its results through out parameters and integer status codes. List arguments go to
 * it as XML strings built by the Channel converters, and XML replies are parsed back into lists.
 * Status codes become bools, mostly by testing for exactly 1, though some methods accept any
 * nonzero value or any value other than 0. Output selection is delegated to m_DataOutToValrolor
 * and m_RealTimeOut, and status is read from the sample-status object. Team info is cached in
 * m_bGetTeamInfo/m_lstTeamInfo, and GetPlaneTrigCondition stores the MTS file path that
 * GetAllMTSStatus later sends.
 */
using System;
using System.Collections.Generic;
using Algorithm;

namespace LorveRa
{
    public partial class HardWareUser : Common.IHardWareCtrl, Algorithm.IMTS,Algorithm.IWriteIO
    {
        #region 对Moog的远程控制支持
        /// <summary>
        /// 设置Moog协议
        /// </summary>
        /// <param name="lstDAStoLCS">Das->LCS协议</param>
        /// <param name="lstLCStoDAS">LCS->Das协议</param>
        public bool SetValrolorIOProtocol(List<Channel.Channel_Key_Value> lstDAStoLCS, List<Channel.Channel_Key_Value> lstLCStoDAS)
        {	
            // Both direction lists are serialized to XML before the call, because
            // m_HardWareControl takes strings rather than lists, and both protocols are set
            // together in one call.
            string strDasToLCSXML = Channel.Channel_Key_Value.ConvertListToXML(lstDAStoLCS);
            string strLCStoDasXML = Channel.Channel_Key_Value.ConvertListToXML(lstLCStoDAS);
            int nOut;
            m_HardWareControl.SetValrolorIOProtocol(strDasToLCSXML, strLCStoDasXML, out nOut);
            // Success means nOut is exactly 1, so any other code, such as 0 or 2, gives false.
            return (nOut == 1);
        }
        /// <summary>
        /// 当前数据输出是否透传
        /// </summary>
        public bool IsDataOutTrans()
        {
            // Reads the pass-through state that ChangeDataOutTransStatus sets on the same
            // m_DataOutToValrolor object.
            return m_DataOutToValrolor.IsOutTrans();
        }
        /// <summary>
        /// 改变数据输出的透传状态
        /// </summary>
        /// <param name="bTrans">需要设置的透传状态</param>
        public void ChangeDataOutTransStatus(bool bTrans)
        {
            // The change goes through the ValrolorSetOutTrans helper with m_DataOutToValrolor as
            // its target, and IsDataOutTrans reads the result back.
            ValrolorSetOutTrans(m_DataOutToValrolor, bTrans);
        }
        /// <summary>
        /// 获取当前数据输出信息
        /// </summary>
        /// <returns>当前数据输出列表</returns>
        public List<Signal> GetOutputSignal()
        {
            // Returns whatever list m_DataOutToValrolor holds, which is the list last set through
            // ChangeOutputSignal if that object keeps it.
            return m_DataOutToValrolor.GetOutputSignal();
        }
        /// <summary>
        /// 改变当前数据输出
        /// </summary>
        /// <param name="lstSignal">当前需要输出数据</param>
        public void ChangeOutputSignal(List<Signal> lstSignal)
        {
            m_DataOutToValrolor.ChangeOutSignal(lstSignal);
        }
        /// <summary>
        /// 获取可以被选择的标准实时数据输出
        /// </summary>
        /// <param name="nType">选择标准实时数据输出类型：标准输出、高精度输出等</param>
        /// <returns>可以被选择的标准实时数据输出列表</returns>
        public List<Signal> GetCanStandardOutputSignal(int nType)
        {
            // nType selects the output kind, so the same nType must be passed to
            // GetStandardOutputSignal and ChangeStandardOutputSignal to work on the same
            // selection.
            return m_RealTimeOut.GetCanOutSignal(nType);
        }
        /// <summary>
        /// 获取当前标准实时数据输出
        /// </summary>
        /// <param name="nType">选择标准实时数据输出类型：标准输出、高精度输出等</param>
        /// <returns>返回当前标准实时数据输出</returns>
        public List<Signal> GetStandardOutputSignal(int nType)
        {
            return m_RealTimeOut.GetOutputSignal(nType);
        }
        /// <summary>
        /// 改变标准的实时数据输出
        /// </summary>
        /// <param name="nType">选择标准实时数据输出类型：标准输出、高精度输出等</param>
        /// <param name="lstSignal">选择的数据列表，主要用于Moog矩阵切换</param>
        public void ChangeStandardOutputSignal(int nType, List<Signal> lstSignal)
        {
            // Replaces the selection for this nType only; other output types are passed no data.
            m_RealTimeOut.ChangeSelOutputSignal(nType, lstSignal);
        }
        /// <summary>
        /// 判断是否已经连接数据输出源
        /// </summary>
        /// <param name="nOutDataType">测试采集需要输出的数据的 数据输出源 类型</param>
        /// <returns>已经连接返回真，否则返回假</returns>
        public bool IsConnectOutDataSource(int nOutDataType)
        {
            int nOut;
            // nOutDataType goes through unchanged, and only a reply of 1 means connected.
            m_HardWareControl.IsConnectOutDataSource(nOutDataType, out nOut);
            return (nOut == 1);
        }
        #endregion

        /// <summary>
        /// 判断是否可以自动识别通道
        /// </summary>
        /// <returns>可以则返回真，否则返回假</returns>
        public bool IsSupportEID()
        {
            int nOut;
            // Only a reply of exactly 1 counts as support; for example, 2 gives false.
            m_HardWareControl.IsSupportEID(out nOut);
            return (nOut == 1);
        }
        /// <summary>
        /// 清除DSC/CS/测试采集硬件子系统
        /// </summary>
        /// <returns>成功返回真,失败返回假</returns>
        public bool ClearInstrumentData(string strMachineIP, int nMachineID)
        {
            // ClearInstrumentFS returns its code directly rather than through an out parameter,
            // and it takes the machine ID first and the IP second, the reverse of this method's
            // parameters.
            int nOut = m_HardWareControl.ClearInstrumentFS(nMachineID, strMachineIP);
            return (nOut == 1);
        }


        /// <summary>
        /// 获取Agilent 设备输出的值
        /// </summary>
        public float GetAgilentOutValue()
        {
            float fOut;
            int nEnable;
            // nEnable is fetched but not used, so fOut is returned whatever the enable flag
            // reports.
            m_HardWareControl.GetAgilentOutValue(out fOut, out nEnable);
            return fOut;
        }


        /// <summary>
        /// 获取软件状态
        /// </summary>
        /// <param name="nStatusType">需要获取的状态类型</param>
        /// <returns>返回对应的状态值</returns>
        public SAMPLE_STATUS GetStatus(int nStatusType)
        {
            // Starts as null, so any nStatusType that no case matches returns null rather than a
            // default status.
            SAMPLE_STATUS nOut = null;
            switch (nStatusType)
            {
                case StatusEnumType.AnalysisRuning:
                    // Each case calls GetCheckSampleStatus afresh and returns one of its fields,
                    // so every call reads the current status object.
                    nOut = GetCheckSampleStatus().m_SampleStatus;
                    break;
                case StatusEnumType.StopSample:
                    nOut = GetCheckSampleStatus().m_PauseStatus;
                    break;
                case StatusEnumType.TrigWaiting:       //当前阈值触发检测状态--是否再触发中
                    nOut = GetCheckSampleStatus().m_TrigStatus;  //判断是否已经启动触发检测，如果有则显示触发中。
                    break;
                case StatusEnumType.CanStop:     //当前是否可以停止采集。
                    nOut = GetCheckSampleStatus().m_StopStatus;
                    break;
                case StatusEnumType.ValrolorSaveHighFile:   //Moog存储采集的高速文件
                    nOut = GetCheckSampleStatus().m_ValrolorSnapStatus;
                    break;
                case StatusEnumType.ValrolorSurveyRunFile:
                    nOut = GetCheckSampleStatus().m_ValrolorContinueStatus;
                    break;
                case StatusEnumType.ValrolorSaveHighEvent:
                    nOut = GetCheckSampleStatus().m_ValrolorHighStoreStatus;
                    break;
                // The status type names and the fields they read do not pair by name
                // (ValrolorSaveRunFile reads m_ValrolorSurveyStatus, ValrolorSurveyRunFile reads
                // m_ValrolorContinueStatus); change this mapping only with the StatusEnumType meanings
                // in hand.
                case StatusEnumType.ValrolorSaveRunFile:
                    // Reads m_ValrolorSurveyStatus even though the case is the save-run-file type.
                    nOut = GetCheckSampleStatus().m_ValrolorSurveyStatus;
                    break;
                case StatusEnumType.ValrolorSaveGPSFile:
                    nOut = GetCheckSampleStatus().m_ValrolorStoreStatus;
                    break;
                case StatusEnumType.ValrolorClearData:
                    // The clear-data type maps to the clear-zero status field.
                    nOut = GetCheckSampleStatus().m_ValrolorClearZeroStatus;
                    break;
                default:
                    break;
            }
            return nOut;
        }




        /// <summary>
        /// 获取与各个子系统时间同步的错误值
        /// </summary>
        /// <returns>错误值</returns>
        public List<Channel.Channel_Key_Value> GetServerNTPError()
        {
            string strXML;
            int nOut;
            // nOut is received but not checked, so strXML is parsed whatever code comes back.
            m_HardWareControl.GetMachineToNTPServerError(out strXML, out nOut);
            List<Channel.Channel_Key_Value> lstOut;
            // Parses the XML reply into lstOut through the out parameter; the parsed list is
            // returned as is.
            Channel.Channel_Key_Value.ConvertXMLToString(strXML, out lstOut);
            return lstOut;
        }
        /// <summary>
        /// 判断是否有控制网络存在
        /// </summary>
        /// <returns>存在上湖网络返回真,否则返回假</returns>
        public bool IsExistClientControl()
        {
            int nOut;
            m_HardWareControl.IsExistClientControl(out nOut);
            // Unlike the exact-1 tests elsewhere, any nonzero reply counts as present, so 2 gives
            // true.
            return nOut != 0;
        }
        /// <summary>
        /// 获取TeamID
        /// </summary>
        /// <returns>TeamID映射表</returns>
        public List<Channel.MapTeam> GetMapTeamID()
        {
            // Once the flag is set, the cached list is returned without querying the hardware, so
            // later changes on the hardware side are not seen and every caller shares one list
            // instance.
            if (m_bGetTeamInfo == true)
                return m_lstTeamInfo;
            string strXML;
            int nOut;
            m_HardWareControl.GetTeamInfo(out strXML, out nOut);
            List<Channel.MapTeam> lstOut;
            Channel.MapTeam.ConvertXMLToC(strXML, out lstOut);
            // The flag is set only after GetTeamInfo and the conversion finish, so an exception in
            // either leaves the cache empty and the next call queries again.
            m_bGetTeamInfo = true;
            m_lstTeamInfo = lstOut;
            return lstOut;
        }
        /// <summary>
        /// 上传本地磁盘空间给测控
        /// </summary>
        /// <param name="freeSpace">测试采集可用磁盘空间</param>
        public void SendToCliengFreeSpace(long freeSpace)
        {
            // The byte count is forwarded as a long with no conversion and no status returned.
            m_HardWareControl.SendFreeSpaceToClient(freeSpace);
        }

        /// <summary>      
        /// 发送到控制是否存在同名文件
        /// </summary>
        /// <param name="bExist">同名返回真,不存在返回假</param>
        public void SendToClientExistRunName(bool bExist)
        {
            // Maps the bool to the integer flag the control call expects: true becomes 1 and false
            // becomes 0.
            m_HardWareControl.SendToControlExistRunName((bExist == true) ? 1 : 0);
        }
        /// <summary>
        /// 控制端是否存在同名文件
        /// </summary>
        /// <param name="runName">采集需要检测的文件名</param>
        /// <returns>同名返回真,否则返回假</returns>
        public bool IsControlExistRunName(string runName)
        {
            int nOut;
            m_HardWareControl.IsControlExistRunName(runName, out nOut);
            // True only for a reply of exactly 1.
            return (nOut == 1);
        }

        /// <summary>
        /// 获取控制所有机器磁盘大小
        /// </summary>
        /// <returns>控制磁盘使用情况表</returns>
        public List<Channel.Channel_Key_Value> GetCSControlFreeSpace()
        {
            string strXML;
            int nOut;
            // As with GetServerNTPError, nOut is not checked before the XML is parsed.
            m_HardWareControl.GetAllControlFreeSpace(out strXML, out nOut);
            List<Channel.Channel_Key_Value> lstOut;
            Channel.Channel_Key_Value.ConvertXMLToString(strXML, out lstOut);
            return lstOut;
        }

         /// <summary>
        /// 发送文件信息给客户端
        /// </summary>
        /// <param name="nStatus">主要表示后续的行为</param>
        /// <param name="fileInfo">文件信息</param>
        /// <returns>true:发送成功;false:发送失败</returns>
        public bool SendDataToClient(int nStatus ,List<Channel.Channel_Key_Value> fileInfo)
        {
            // The file info list is serialized first, and nStatus goes with it unchanged.
            string strXML =Channel.Channel_Key_Value.ConvertListToXML(fileInfo);
            int nOut;
            m_HardWareControl.SendRunDataToClient(nStatus,strXML, out nOut);
            return (nOut == 1);
        }

    
        /// <summary>
        /// 改变Mac的需要收敛的系数
        /// </summary>
        /// <param name="lstChangeMac">能源控前需要改变的能源控列表，对应的前为能源控序列号，后为收敛的系数</param>
        /// <returns>成功则返回真,否则返回假</returns>
        public bool ChangeConvergentCoeff(List<Channel.Channel_Key_Value> lstChangeMac)
        {
            // A null or empty list returns false without contacting the hardware.
            if (lstChangeMac == null || lstChangeMac.Count == 0)
                return false;
            string strChangeXML = Channel.Channel_Key_Value.ConvertListToXML(lstChangeMac);
            int nOut;
            m_HardWareControl.ChangeConvergentCoeff(strChangeXML, out nOut);
            return (nOut == 1);                
        }
        /// <summary>
        /// 获取Mac的机箱类型和接口类型
        /// </summary>
        /// <param name="key">需要获取的通道信息</param>
        /// <param name="defInstrumentType">定义的机箱类型</param>
        /// <param name="defInterfaceType">定义的接口类型</param>
        /// <returns>成功返回否则返回假</returns>
        public bool GetMacFromDefInstrumentType(Channel.Channel_Key key, out int defInstrumentType, out int defInterfaceType)
        {
            List<Channel.Channel_Key> lstKey = new List<Channel.Channel_Key>();
            // The single key is wrapped in a one-element list because ConvertToXML takes a list.
            lstKey.Add(key);
            string strKey = Channel.Channel_Key.ConvertToXML(lstKey);
            int nOut;
            // The two type out parameters are filled directly by the hardware call, so they are
            // assigned even when nOut is not 1 and false is returned.
            m_HardWareControl.GetMacFromDefInstrumentType(strKey, out defInstrumentType, out defInterfaceType, out nOut);
            return (nOut == 1);
        }
        /// <summary>
        /// 获取硬件连接信息
        /// </summary>
        /// <param name="defInstrumentType">硬件机箱类型：InstrumentEnumType</param>
        /// <param name="defInterfaceType">硬件连接对象</param>
        /// <returns>返回该类型下可以控制的设备列表</returns>
        public List<Channel.Channel_Key> GetHardWareManageMac(int defInstrumentType, int defInterfaceType)
        {
            string strKeyXML;
            // No status code is given here, so whatever XML comes back is parsed into the returned
            // list.
            m_HardWareControl.GetHardWareManageLinkInfo(defInstrumentType, defInterfaceType, out strKeyXML);
            List<Channel.Channel_Key> lstOut;
            Channel.Channel_Key.ConvertXMLToC(strKeyXML, out lstOut);
            return lstOut;
        }
        /// <summary>
        /// 设置高速历史文件
        /// </summary>
        public void SetHLHighSampleFilePath(List<Channel.Channel_Key_Value> vecPath)
        {
            string strMacFile = Channel.Channel_Key_Value.ConvertListToXML(vecPath);
            int nOut;
            // The nOut result is received but not passed back, since the method returns nothing.
            m_HardWareControl.SetHLHighSampleFilePath(strMacFile, out nOut);
        }
      
        /// <summary>
        /// 根据Moog的要求获取采集的状态
        /// </summary>
        /// <returns>返回Moog功能状态</returns>
        public Channel.ValrolorFunStatus GetValrolorFunStatus()
        {
            // Reads the stored m_CheckSampleStatus field directly instead of calling
            // GetCheckSampleStatus as GetStatus does, so it returns the status as last stored
            // there.
            return m_CheckSampleStatus.m_ValrolorStatus;
        }

        /// <summary>
        /// 改变Moog功能状态
        /// </summary>
        /// <param name="type">功能类型</param>
        /// <param name="bUse">改变的状态</param>
        public void ChangeValrolorStatus(int type, bool bUse)
        {
            // The bool becomes 1 or 0 for the call, and the nOut reply is discarded.
            int nStatus = (bUse == true) ? 1 : 0;
            int nOut;
            m_HardWareControl.ChangeValrolorStatus(type, nStatus, out nOut);
        }

        /// <summary>
        /// 获取Moog数据状态
        /// </summary>
        /// <param name="type">状态类别</param>
        /// <returns>状态值</returns>
        public int GetValrolorDataStatus(int type)
        {
            int nOut;
            m_HardWareControl.GetValrolorDataStatus(type, out nOut);
            // The raw status code is returned with no translation.
            return nOut;
        }
        /// <summary>
        /// 是否为Allegro DIO设备
        /// </summary>
        /// <returns>是则返回真,否则返回假</returns>
        public bool IsAllegroDIO()
        {
            int nOut;
            m_HardWareControl.IsAllegroDIO(out nOut);
            return (nOut == 1);
        }

        public List<Channel.CANMessageParam> GetCanDBCMessageInfo(string strDBCFile)
        {
            // Starts as an empty string, then is overwritten by the out parameter.
            string strValue = "";
            int nOut;
            m_HardWareControl.GetCanDBCMessageInfo(strDBCFile, out strValue, out nOut);
            // A code of 0 gives an empty list rather than null, and any other code goes on to
            // parsing.
            if (nOut == 0)
                return new List<Channel.CANMessageParam>();
            Channel.CANMessageManage cp = new Channel.CANMessageManage();
            // CANMessageManage parses the XML, and its m_lstCANMessageParam field is returned.
            cp.SetCANMessageXML(strValue);
            return cp.m_lstCANMessageParam;
        }

        /// <summary>
        /// 重设数据输出源为文件的数据状态为重头计算
        /// </summary>
        public void ResetOutDataFromFileStatus()
        {
            // Resets the file-source read status on m_RealTimeOut so that file-based output starts
            // again from the beginning.
            m_RealTimeOut.ResetReadFromFileStatus();
        }

        public bool Get8301_3SignalSourceInfo(out bool isOutType, 
            out int outType,
            out float signalValue)
        {
            int nEnable;
            int nOutValue;
            // outType and signalValue are filled directly by the call, while the two flags are
            // translated below.
            m_HardWareControl.Get8301SignalInfo(out nEnable, out outType, out signalValue, out nOutValue);
            // isOutType is true only when nEnable is exactly 1.
            isOutType = (nEnable == 1);
            // The return value comes from nOutValue, separate from isOutType.
            return (nOutValue == 1);
        }

        public bool Change8301_3SignalSourceInfo(bool isOutType,
            int outType,
            float signalValue)
        {
            int nEnable;
            // Mirrors the getter: the bool goes as 1 or 0, and the reply in nEnable becomes the
            // result.
            int nIsTreadWare = (isOutType == true) ? 1 : 0;
            m_HardWareControl.Switch8301Signal(nIsTreadWare, outType, signalValue, out nEnable);
            return (nEnable == 1);
        }

        /// <summary>
        /// 发送CAN数据
        /// </summary>
        public bool SendCANDataEx(Channel.Channel_Key key,
          bool bAssicate,
          int nSize,
          IntPtr point)
        {
            // Preset to 0, so the result stays false unless the call writes 1.
            int nIsSucc = 0;
            bool bRet = false;
            // The byte count sent is the constant 1, never nSize; nIsSucc gives the result.
            m_HardWareControl.SendCANDataContainOut(key.m_nChannelGroupID,
                key.m_strIP,
                key.m_nChannelID,
                key.m_nCellID,
                (bAssicate == true) ? 1 : 0,
                1,
                point.ToInt32(), out nIsSucc);
            // True only when the call reports exactly 1.
            bRet = (nIsSucc == 1);
            return bRet;
        }

        /// <summary>
        /// 获取触发控制计划相关参数是否完整
        /// </summary>
        /// <param name="lstChn">触发控制计划相关参数关联的通道</param>
        /// <returns>通道对应能源控ID，及能源控对应相关参数设置是否正确</returns>
        public List<Channel.Channel_Key_Value> GetChnParamSetStatus(List<Channel.Channel_Key> lstChn)
        {
            string strChn = "";
            // The channel keys are serialized for the query, and the reply in strChn is parsed
            // into key/value pairs.
            string strChnXML = Channel.Channel_Key.ConvertToXML(lstChn);
            m_HardWareControl.GetAllChnParamSetStatus(strChnXML, out  strChn);
            List<Channel.Channel_Key_Value> lstChnParamSetStatus;
            Channel.Channel_Key_Value.ConvertXMLToString(strChn, out lstChnParamSetStatus);
            return lstChnParamSetStatus;
        }


        /// <summary>
        /// 音频回放
        /// </summary>
        /// <param name="samplePerSec">采样率</param>
        /// <param name="wBitsPerSample">采样精度</param>
        public bool PrepareAudioPlay(int samplePerSec, int wBitsPerSample)
        {
            int nOut;

            // The sample rate and bit depth are passed through unchanged.
            m_HardWareControl.PrepareAudioPlay(samplePerSec, wBitsPerSample, out nOut);
            // Only a reply of 0 means failure, so any other value, such as 2, returns true.
            if (nOut == 0)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 音频回放
        /// </summary>
        /// <param name="audioData">音频数据</param>
        /// <param name="bytes">音频数据大小</param>
        public bool PlayAudio(byte[] audioData, int bytes)
        {
            int nOut;
            // As with PrepareAudioPlay, only 0 is failure, and bytes is passed with the buffer
            // unchecked.
            m_HardWareControl.PlayAudio(audioData, bytes, out nOut);
            if (nOut == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 停止音频回放
        /// </summary>
        public void StopAudioPlay()
        {
             // Nothing is returned, so the caller cannot tell whether stopping succeeded.
             m_HardWareControl.StopAudioPlay();
        }

        public bool IsExistMacSampling()
        {
            int nIsExist;
            m_HardWareControl.IsExistMacSampling(out nIsExist);
            // Any nonzero value means a device is sampling.
            return nIsExist != 0;
        }

        public bool IsSupportBalance()
        {
            int nSupport;
            m_HardWareControl.IsSupportBalance(out nSupport);
            // Any nonzero value means balance is supported.
            return nSupport != 0;
        }

        public bool IsSupportSwitchGPSSystem()
        {
            int nSupport;
            // Fixed arguments 0 and an empty string are passed, and support is true only for a
            // reply of exactly 1.
            m_HardWareControl.IsSupportSwitchGPSSystem(0, "", out nSupport);
            bool bGPSDB = false;
            if (nSupport == 1)
                bGPSDB = true;
            return bGPSDB;
        }

        public int GetGPSSystemType()
        {
            int nSupport;
            string strMac;
            int nSupportPTFC;
            strMac = "";
            // nSupportPTFC is discarded, and nSupport is returned as the system type code rather
            // than as a bool.
            m_HardWareControl.GetGPSSystem(0, strMac, out nSupport, out nSupportPTFC);
            return nSupport;
        }

        public bool SwitchGPSSystem(int type)
        {
            int nSupport;
            string strMac;
            strMac = "";
            // Uses the same fixed 0 and empty-string arguments as the support query, and true
            // requires a reply of exactly 1.
            m_HardWareControl.SwitchGPSSystem(0, strMac, type, out nSupport);
            if (nSupport == 1)
                return true;
            return false;
        }
        /// <summary>
        /// 下载离线参数信息是否支持
        /// </summary>
        /// <remarks>
        /// true:离线参数下载支持，false:仪器箱离线参数下载不支持
        /// </remarks>
        public bool IsSupportDownParam()
        {
            int nSupport;
            m_HardWareControl.IsSupportDownOfflineParam(out nSupport);
            // True only for exactly 1.
            return (nSupport == 1);
        }

        /// <summary>
        /// 下载离线参数文件
        /// </summary>
        /// <remarks>采集开始前的命令，将离线参数文件下载到所有仪器箱</remarks>
        /// <returns>true:下载成功，false:下载失败</returns>
        public bool DownLoadParam()
        {
            int nOut;
            // True only when the download reports exactly 1.
            m_HardWareControl.DownOfflineParamFile(out nOut);
            return (nOut == 1);
        }

        public bool IsSupportFormatDisk()
        {
            int nSupport;
            // This is the support check for FormatDisk, which calls the same ClearInstrumentFS as
            // ClearInstrumentData.
            m_HardWareControl.IsSupportClearInstrumentFS(out nSupport);
            return (nSupport == 1);
        }

        public bool FormatDisk(string ip, int macID)
        {
            // The same call as ClearInstrumentData: the machine ID goes first, and only 1 counts
            // as success.
            int nOut = m_HardWareControl.ClearInstrumentFS(macID, ip);
            return (nOut == 1);
        }
        public void GetPlaneTrigCondition()
        {
            string strMTSFilePath = "";
            int nSupport = 0;
            // Without an MTS analysis object, the method returns before querying the hardware.
            if (m_AnalysisMTS == null)
                return;
            m_HardWareControl.GetPlaneTrigCondition(out strMTSFilePath, out nSupport);
            // The path is stored only when nSupport is 1; otherwise the previous m_MTSFilePath
            // stays, and that is the path GetAllMTSStatus later sends.
            if (nSupport == 1)
            {
                m_AnalysisMTS.GetTrigCondition().m_MTSFilePath = strMTSFilePath;
            }
        }


        public List<Algorithm.MTSChn> GetAllMTSStatus()
        {
            // Returns null when there is no analysis or no trigger condition, which is different
            // from the empty list returned when the query is unsupported.
            if (m_AnalysisMTS == null ||
                m_AnalysisMTS.GetTrigCondition() == null)
                return null;
            string strMTSStatus = "";
            int nSupport = 0;
            m_HardWareControl.GetAllMTSStatus(m_AnalysisMTS.GetTrigCondition().m_MTSFilePath,out strMTSStatus, out nSupport);
            List<Algorithm.MTSChn> lstOut = null;
            if (nSupport == 1)
            {
                // lstOut starts as null and is filled by the converter through the ref parameter.
                Algorithm.MTSChn.ConvertXMLToC(strMTSStatus, ref lstOut);
                return lstOut;
            }
            return new List<Algorithm.MTSChn>();
        }
        

        public bool IsCanHandTrig()
        {
            int nIsCan = 0;
            m_HardWareControl.IsCanHandTrig(out nIsCan);
            // Any nonzero reply means manual triggering is allowed.
            return nIsCan != 0;
        }
    }
}
