/*
 * Wraps the hardware controller (`m_HardWareControl`) for sampling, balance, calibrator,
 * signal-source and IO calls. Most methods read an integer status from the controller and treat
 * exactly 1 as true, and pass booleans down as 1 or 0. Lists go to and from the controller as XML
 * through `Channel_Key` and `Channel_Key_Value`, and port lists as comma-separated strings.
 * `StopSample` has an order that matters: it stops transmissions, then the hardware, then waits on
 * the save and trigger events before it stops the online sensor and closes the tip window.
 */
using System;
using Common;
using System.Collections.Generic;
using Channel;
using Algorithm;
namespace LorveRa
{
    public partial class HardWareUser : Common.IHardWareCtrl, Algorithm.IMTS, Algorithm.IWriteIO
    {
        /// <summary>
        /// 停止执行
        /// </summary>
        public void StopSample()
        {
            // The stop flag is read here, before it is cleared below, so the later wait depends on
            // whether a stop was already pending when this call began.
            bool bSampleStop = m_CheckSampleStatus.IsSampleStop;
            // Output to the Valrolor stream and the real-time stream is stopped before the
            // hardware is told to stop sampling; the return code from the hardware stop is not
            // checked.
            ValrolorStopTrans(m_DataOutToValrolor);
            OutputStopTrans(m_RealTimeOut);
            int nRetValue;
            this.m_HardWareControl.StopSample(out nRetValue);
            // Resetting both flags here means a second call to `StopSample` finds `IsSampleStop`
            // false and skips the event waits.
            m_CheckSampleStatus.IsSampleStop = false;
            m_CheckSampleStatus.m_ValrolorStatus.m_IsEnable = false;
            if (bSampleStop)
            {
                // Each `WaitOne` gives up after 4000 ms and its boolean result is not checked, so
                // with triggering enabled the stop can block for up to about eight seconds and
                // then continue.
                try
                {
                    m_SaveSourceDataEvent.WaitOne(4000);
                    if (m_bJudgeTrig)
                        m_TrigEvent.WaitOne(4000);
                }
                catch (System.Exception ex)
                {
                    // Exceptions from the waits, such as a disposed wait handle, are logged at
                    // error level and not rethrown, so the sensor stop and tip closing below still
                    // run.
                    ObdeVio.Utility.WriteLog(ex.ToString(), ObdeVio.Utility.LogLevel.Error);
                }
            }
            // The online sensor and the tip window are shut down whether or not the waits above
            // ran or timed out.
            this.m_OnlineSensor.Stop();
            m_TipWindow.CloseTip();
        }

        /// <summary>
        /// 设备准备测试
        /// </summary>
        /// <param name="showText">返回提示信息</param>
        /// <returns>true 能进入测试状态， false不能进入测试状态</returns>
        public bool IsPrepareSample(out string showText)
        {
            // Only a controller status of 1 means the device can enter the test state; 0, the
            // initial value, or any other code gives false, and `showText` carries the
            // controller's message either way.
            int iRet = 0;
            this.m_HardWareControl.IsPrepareSample("", out iRet, out showText);
            if (iRet == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 判断是否支持平衡结果显示
        /// </summary>
        public bool IsSupportBalanceResultDisplay(int nInstrumentType)
        {
            int retValue;
            // Same 1-means-true mapping as the other capability queries; the instrument type is
            // passed through unchanged.
            this.m_HardWareControl.IsSupportBalanceResultDisplay(nInstrumentType, out retValue);
            if (retValue == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取设备MAC采集卡通道数
        /// </summary>
        public int GetMacCardChnCount(int nInstrumentType)
        {
            int nChnCount;
            // The channel count is returned exactly as the controller reports it, with no range
            // check.
            this.m_HardWareControl.GetMacCardChnCount(nInstrumentType, out nChnCount);
            return nChnCount;
        }

        /// <summary>
        /// 判断是否支持修改传感器系数
        /// </summary>
        public bool IsSupportEditSensorCoief(int nInstrumentType)
        {
            int retValue;
            this.m_HardWareControl.IsSupportEditSensorCoief(nInstrumentType, out retValue);
            if (retValue == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 是否存在新的信号源
        /// </summary>
        public bool IsExistNewSignalSource()
        {
            int retValue;
            // The controller method spelled `IsExistNewSignalSouce` is the one called; a status of
            // 1 reports a new signal source.
            this.m_HardWareControl.IsExistNewSignalSouce(out retValue);
            if (retValue == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取初始化搜索到的MAC信息
        /// </summary>
        public List<Channel_Key> GetAllFindMacInfo()
        {
            string retListXML;
            List<Channel_Key> lstInfo;
            // The controller returns the discovered MAC entries as one XML string, and
            // `Channel_Key.ConvertXMLToC` turns it into the returned list.
            this.m_HardWareControl.GetAllFindMac(out retListXML);
            Channel_Key.ConvertXMLToC(retListXML, out lstInfo);
            return lstInfo;
        }

        /// <summary>
        /// 是否采集完成后删除Linux目录下的数据
        /// </summary>
        public bool IsDelLinuxData()
        {
            int retValue;
            this.m_HardWareControl.IsDelLinuxData(out retValue);
            if (retValue == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void SetDelLinuxData(bool bDel)
        {
            // The boolean is mapped to 1 for true and 0 for false before it goes to the
            // controller.
            int nDel = 0;
            if(bDel == true)
            {
                nDel = 1;
            }
            else
            {
                nDel = 0;
            }
            this.m_HardWareControl.SetDelLinuxData(nDel);
        }

        public void SendGetPower()
        {
            // Only issues the power request; nothing is read back here.
            this.m_HardWareControl.SendGetPower();            
        }

        public List<Channel_Key_Value> GetPower()
        {
            string retListXML;
            List<Channel_Key_Value> lstBalanceInfo;
            // Reads whatever power XML the controller returns at the time of the call; this method
            // does not send a request through `SendGetPower` itself.
            this.m_HardWareControl.GetPower(out retListXML);
            Channel_Key_Value.ConvertXMLToString(retListXML, out lstBalanceInfo);
            return lstBalanceInfo;
        }

        /// <summary>
        /// 是否支持通道多个采样率
        /// </summary>
        public bool IsSupportChnMultiFreq()
        {
            int retValue = 0;
            this.m_HardWareControl.IsSupportChnMultiFreq(out retValue);
            if (retValue == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <param name="nLevel">0 高  1 中  2  低</param>
        public bool SelectAutoCheckType(bool bCalibrate, int nLevel, List<Channel_Key> lstChn)
        {
            // The channel list is serialized to XML before the call; the calibrate flag becomes 1
            // or 0, and `nLevel` (0 high, 1 medium, 2 low) is passed unchanged.
            string retListXML = Channel_Key.ConvertToXML(lstChn);

            int nRetValue = 0;
            // The auto-check change succeeded only when the controller reports 1.
            this.m_HardWareControl.ChangeAutoCheckType(bCalibrate ?1 : 0, nLevel, retListXML, out nRetValue);
            if (nRetValue == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 是否支持获取平衡参数
        /// </summary>
        public bool IsSupportGetBalanceData()
        {
            int retValue;
            // Backed by the controller's `IsSupportBalanceDataDown` query.
            this.m_HardWareControl.IsSupportBalanceDataDown(out retValue);
            if (retValue == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取平衡设置数据
        /// </summary>
        public bool GetBalanceData(out List<Channel_Key_Value> lstBalanceData)
        {
            string retListXML;
            int nRetValue;
            this.m_HardWareControl.GetBalanceData(out retListXML, out nRetValue);
            // The XML is converted before the status is checked, so `lstBalanceData` is filled
            // from whatever the controller returned even when the method returns false.
            Channel_Key_Value.ConvertXMLToString(retListXML, out lstBalanceData);            
            if (nRetValue == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 幅值平衡
        /// </summary>
        public bool AmpBalance()
        {
            int nRetValue;
            // True only when the controller reports status 1 for the amplitude-balance operation.
            this.m_HardWareControl.AmpBalanceOperate(out nRetValue);            
            if (nRetValue == 1)            
                return true;
            else
                return false;
        }

        /// <summary>
        /// 初始化通道状态
        /// </summary>
        public bool InitVltAndResistance(out List<Channel_Key_Value> lstVltResistance)
        {
            string retListXML;
            int nRetValue;
            // As in `GetBalanceData`, the voltage and resistance list is built from the returned
            // XML whether or not the status is 1.
            this.m_HardWareControl.InitVltAndResistanceTest(out retListXML, out nRetValue);     
            Channel_Key_Value.ConvertXMLToString(retListXML, out lstVltResistance);

            if (nRetValue == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 获取标定器电池电量
        /// </summary>
        public bool GetCalibrateBattery(out int nBattery)
        {
            int retValue;
            // `nBattery` is written directly by the controller; the boolean only reflects whether
            // the status code was 1.
            this.m_HardWareControl.GetCalibrateBattery(out nBattery, out retValue);
            if (retValue == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 设置网络同步采样参数
        /// </summary>
        public void SetNetSyncClkParam()
        {
            // Forwards the request with no arguments and no status.
            this.m_HardWareControl.SetNetSyncClkParam();
        }

        /// <summary>
        /// 得到是否使用数字表功能
        /// </summary>
        public bool IsUseMultimeter()
        {
            int retValue;
            // Reports 1 as true for multimeter use; `SetUseMultimeter` below writes the same flag
            // as 1 or 0.
            this.m_HardWareControl.IsUseMultimeter(out retValue);
            if (retValue == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 设置是否使用数字表
        /// </summary>
        public void SetUseMultimeter(bool bUseMultimeter)
        {
            this.m_HardWareControl.SetUseMultimeter(bUseMultimeter ? 1 : 0);
        }

        /// <summary>
        /// 获取MFC串口或网口和波特率
        /// </summary>
        public bool GetSignalPortAndBoundRate(int nType, out int nPort, out int nBoundRate)
        {
            // This overload returns the single port and baud rate as the controller reports them;
            // the list overload further down uses the controller's `Ex` variant.
            this.m_HardWareControl.GetSignalPortAndBoundRate(nType, out nPort, out nBoundRate);
            return true;
        }

        /// <summary>
        /// 设置MFC串口或网口和波特率
        /// </summary>
        public int SetSignalPortAndBoundRate(int nType, int nPort, int nBoundRate)
        {
            int nErrCode;
            // The controller's error code is returned raw to the caller rather than mapped to a
            // boolean.
            this.m_HardWareControl.SetSignalPortAndBoundRate(nType, nPort, nBoundRate, out nErrCode);
            return nErrCode;
        }

        /// <summary>
        /// 选择信号源类型
        /// </summary>
        public bool SelectSinalSouceType(int nType)
        {
            int nRetValue = 0;
            // The status written into `nRetValue` is not examined.
            this.m_HardWareControl.SelectSinalSouceType(nType, out nRetValue);
            
            return true;
        }

        /// <summary>
        /// 获取当前信号源的类型
        /// </summary>
        public int GetSignalSourceType()
        {
            int retValue = 0;
            int nTest = 0;
            // The controller's type code is copied through `nTest` and returned unchanged.
            this.m_HardWareControl.GetSignalSourceType(out retValue);
            nTest = retValue;

            return nTest;
        }

        /// <summary>
        /// 是否使用安捷伦信号源
        /// </summary>
        public bool IsUseAgilent()
        {      
            int retValue = 0;
            // Reads the signal-source use type; a value of 1 means the Agilent source is in use,
            // and `SetUseAgilentStatus` writes the same flag.
            this.m_HardWareControl.GetSignalSourceUseType(out retValue);
            
            if (retValue == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 设置使用安捷伦信号源
        /// </summary>
        public void SetUseAgilentStatus(bool bUse)
        {
            this.m_HardWareControl.SetSignalSourceUseType(bUse ? 1 : 0);
        }

        /// <summary>
        /// 得到安捷伦信号源通道数
        /// </summary>
        public int GetSignalChannelNumber()
        {
            int retValue = 0;
            // The channel count comes straight from `GetSignalSourceChannelNUmbers` without
            // validation.
            this.m_HardWareControl.GetSignalSourceChannelNUmbers(out retValue);
            return retValue;
        }

        /// <summary>
        /// 获取信号源版本
        /// </summary>
        public int GetSignalVersion()
        {
            int retValue = 0;
            this.m_HardWareControl.GetSignalSourceVersion(out retValue);
            return retValue;
        }

        /// <summary>
        /// 发送安捷伦信号源电压
        /// </summary>
        public int SendAgilentSignalSourceVoltage(int nWaveForm, float fltFreq, float fltVoltage, float fltDelta, out float fltResult)
        {
            int nRetValue;
            // Calls the controller's `Ex` variant, which also returns the measured result in
            // `fltResult`; the status code is returned as is.
            this.m_HardWareControl.SendAgilentSignalSourceVoltageEx(nWaveForm, fltFreq, fltVoltage, fltDelta, out fltResult, out nRetValue);
            return nRetValue;
        }

        /// <summary>
        /// 发送应变信号源电平
        /// </summary>
        public int SendStrainSignalSourceValue(int nMachineID, int nChannelID, int nMeaType, int nBridgeType, int nStrainValue)
        {
            int nRetValue = 0;
            // Every identifying and level argument is forwarded unchanged; the controller's status
            // is returned without interpretation.
            this.m_HardWareControl.SendStrainSignalSourceValue(nMachineID, nChannelID, nMeaType, nBridgeType, nStrainValue, out nRetValue);
            return nRetValue;
        }

        /// <summary>
        /// 获取打开的某一个端口的主机ID号
        /// </summary>
        public bool GetStrainSignalMachineID(int nPort, out int machineID)
        {
            int retValue;
            // Backed by the controller's `GetCalibrateMachineId`; `machineID` is whatever the
            // controller wrote, and true means the status was 1.
            this.m_HardWareControl.GetCalibrateMachineId(nPort, out machineID,out retValue);
            if (retValue == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取打开的某一个端口的标定器电池电量
        /// </summary>
        public bool GetStrainSignalBattery(int nPort, out int battery)
        {
            int retValue;
            // Per-port form of `GetCalibrateBattery`, using the controller's `Ex` variant with the
            // same 1-means-true status.
            this.m_HardWareControl.GetCalibrateBatteryEx(nPort, out battery,out retValue);
            if (retValue == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 获取打开的某一个端口的主机通道数
        /// </summary>
        public bool GetStrainSignalChnNumber(int nPort, out int channelcount)
        {
            // `channelcount` is filled by the controller; no status is returned by this call.
            this.m_HardWareControl.GetSignalSourceChannelNumbersEx(nPort, out channelcount);
            return true;
        }

        /// <summary>
        /// 获取MFC串口或网口和波特率
        /// </summary>
        public bool GetSignalPortAndBoundRate(int nType, out List<int> lstport, out int nBoundRate)
        {
            // Starts as an empty string and zero rate; the controller's `Ex` variant fills both
            // with the port list as a comma-separated string.
            string sPort = "";
            nBoundRate = 0;
            m_HardWareControl.GetSignalPortAndBoundRateEx(nType, out sPort, out nBoundRate);
            if (!IsExecuteDevelopMode())
            {
                // Each comma-separated piece is parsed on its own and pieces that are not integers
                // are skipped, so "8,x,10" yields [8, 10], and an empty string yields an empty
                // list while the method still returns true.
                string[] sarry = sPort.Split(',');
                lstport = new List<int>();
                for (int i = 0; i < sarry.Length; ++i)
                {
                    int nValue;
                    bool bStatus = Int32.TryParse(sarry[i], out nValue);
                    if (!bStatus)
                        continue;
                    lstport.Add(nValue);
                }
                return true;
            }
            else
            {
                // In develop mode the controller's string is ignored and the list is always the
                // five fixed ports 8 to 12, with false returned.
                lstport = new List<int>();
                lstport.Add(8);
                lstport.Add(9);
                lstport.Add(10);
                lstport.Add(11);
                lstport.Add(12);
                return false;
            }           
        }

        /// <summary>
        /// 设置MFC串口或网口和波特率
        /// </summary>
        public bool SetSignalPortAndBoundRate(int nType, List<int> lstport, int nBoundRate)
        {

            string sPort = "";
            // Builds the comma-separated form that the getter above parses: [8, 9, 10] becomes
            // "8,9,10" with no trailing comma, and an empty list becomes an empty string.
            for (int i = 0; i < lstport.Count; ++i)
            {
                sPort += lstport[i].ToString();
                if (i != lstport.Count - 1)
                    sPort += ",";
            }
            int nErrCode;
            // Unlike the single-port overload, which returns the raw error code, this overload
            // turns an error code of 1 into true.
            m_HardWareControl.SetSignalPortAndBoundRateEx(nType, sPort, nBoundRate, out nErrCode);
            if (nErrCode == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 向IO通道中输出数值，值2为1.8v, 值3为2.7V
        /// </summary>
        /// <param name="channel">输出的IO通道</param>
        /// <param name="value">输出的值</param>
        public bool WriteIOChnOutputValue(HardChannel channel, int value)
        {
            int nRetValue = 0;
            // The `HardChannel` is unpacked into group ID, machine IP, channel ID and cell ID, the
            // same argument order the second overload takes directly.
            m_HardWareControl.WriteIOChnOutputValue(channel.m_nChannelGroupID, channel.m_strMachineIP, channel.m_nChannelID, channel.m_nCellID, value, out nRetValue); 
            return true;
        }

        /// <summary>
        /// 向IO通道中输出数值，值2为1.8v, 值3为2.7V
        /// </summary>
        /// <param name="value">输出的值</param>
        public bool WriteIOChnOutputValue(int groupID, string ip, int channelID, int cellID, int value)
        {
            int nRetValue = 0;
            // Same controller call as the `HardChannel` overload, with the address fields supplied
            // separately.
            m_HardWareControl.WriteIOChnOutputValue(groupID, ip, channelID, cellID, value, out nRetValue);
            return true;    
        }

        /// <summary>
        /// 得到旧的工作任务信息
        /// </summary>
        /// <param name="strDapFilePath">任务信息名称</param>
        /// <param name="strGroupInfo">输出的工作任务集合信息</param>
        /// <param name="tmSample">采样时间</param>
        public bool GetOldRunInfo(string strDapFilePath, out string strGroupInfo, out long tmSample)
        {
            int nsampleTime;
            int retValue;
            // The controller reports the sample time as an int, which is widened to the long
            // `tmSample`.
            this.m_HardWareControl.GetOldProjectInfo(strDapFilePath, out strGroupInfo, out nsampleTime, out retValue);
            if (retValue == 1)
            {
                tmSample = nsampleTime;
                return true;
            }
            else
            {
                // On failure the sample time is forced to 0, while `strGroupInfo` keeps whatever
                // the controller wrote.
                tmSample = 0;
                return false;
            }
        }

        /// <summary>
        /// 将列表转换为XML文件格式,将旧信息转变为新数据下载到库中
        /// </summary>
        public bool ConvertOldDataToNewFile(List<Channel_Key_Value> lstKeyInfo)
        {
            // The key-value list is serialized with `ConvertListToXML`, the reverse of the
            // `ConvertXMLToString` calls used by the getters in this class.
            string strXML = Channel_Key_Value.ConvertListToXML(lstKeyInfo);
            int nRetValue;
            this.m_HardWareControl.ConvertOldProjectDataToFile(strXML, out nRetValue);
            if (nRetValue == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 是否使用GPS时钟同步
        /// </summary>
        public bool IsUseGPSSync()
        {
            int retValue;
            // Reads the GPS synchronization status; 1 means GPS clock sync is in use.
            this.m_HardWareControl.GetGPSSynchStatus(out retValue);
            if (retValue == 1)
            {
                return true;
            }
            else
            {
                return false;
            }            
        }

        /// <summary>
        /// 是否存在自动校准通道
        /// </summary>
        public bool IsExistAutoCheckChn()
        {
            int retValue = 0;
            // The status starts at 0, so unless the controller writes 1 the method reports that no
            // auto-check channel exists.
            this.m_HardWareControl.IsExistChnAutoCheck(out retValue);
            if (retValue == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
