/*
 * Most public methods forward to a matching call on m_HardWareControl and read back an integer
 * status through an out parameter, returning true only when that status equals 1. Lists of
 * Channel_Key or Channel_Key_Value are turned into XML strings before the call, and XML results
 * are parsed back into lists afterwards. Several methods first check IsNeedDeal or
 * IsControlNeedDeal and, when it is false, return a fixed result without calling the hardware
 * control. ReadCfg loads ini settings into fields that other members of the partial class use.
 * ChangeStartStopRule builds a limit-sample checker wired to this instance's controllers and
 * online group manager, then reapplies the sampling parameters.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using Channel;
using Common;
using Algorithm;
using System.Windows.Forms;
using AxDHHardWareLib;
using LorveRa;
using System.Diagnostics;

namespace LorveRa
{
    public partial class HardWareUser : IHardWareCtrl, IMTS, IWriteIO
    {
        #region ---------------------------------------------数据定义-----------------------------------------
        /// <summary>
        /// Backing delegate for EventRS485AutoControl; in this code only RS485AutoControl raises
        /// it, and only when IsNeedDeal is false.
        /// </summary>
        private EventHandler<EventArgs> m_RS485AutoControl;
        public event EventHandler<EventArgs> EventRS485AutoControl
        {
            add { m_RS485AutoControl += value; }
            remove { m_RS485AutoControl -= value; }
        }
        #endregion ------------------------------------------------------------------------------

        #region 专用接口--------------------------------------------------------
        /// <summary>
        /// 改变通道采集参数
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="nParamID"></param>
        /// <param name="manage"></param>
        /// <param name="lstError"></param>
        /// <returns></returns>
        private bool ChangeParam(HardChannel channel, int nParamID,
            EIDAssManage manage,
            Dictionary<string, List<string>> lstError)
        {
            // When no processing is needed, the method reports no change and leaves lstError
            // untouched.
            if (!IsNeedDeal())
            {
                return false;
            }
            string strValue;
            // A parameter ID for which the manager returns no value is treated as unchanged.
            if (!manage.GetParam(nParamID, out strValue))
            {
                return false;
            }
            string strLocalValue = GetParamValue(channel, nParamID);
            bool bChanged = false;
            // Values are compared as strings, so "1.0" and "1" count as different and cause a
            // write.
            if (strLocalValue != strValue)
            {
                Channel_Key channelKey = new Channel_Key(channel);
                ModifyParam(channelKey, nParamID, strValue, false, true, false);
                bChanged = true;

                // Reading the value back after ModifyParam shows whether the write took effect; if
                // it did not, the parameter name is recorded for the channel, but the method still
                // returns true.
                strLocalValue = GetParamValue(channel, nParamID);
                if (strLocalValue != strValue)
                {
                    string strParamName = "";
                    IniCfgQuery.GetParamName(nParamID, out strParamName);
                    // The per-EID list is created on the first failure, so several failing
                    // parameters of one channel collect in one list; repeated names are not
                    // filtered.
                    if (lstError.ContainsKey(channel.m_strEID))
                    {
                        lstError[channel.m_strEID].Add(strParamName);
                    }
                    else
                    {
                        List<string> lstNew = new List<string>();
                        lstNew.Add(strParamName);
                        lstError[channel.m_strEID] = lstNew;
                    }
                }
            }
            // True means a write was attempted, not that it succeeded; callers must inspect
            // lstError to find failures.
            return bChanged;
        }
        #endregion -------------------------------------------------------------------
        #region 时钟模式--------------------------------------------------
        /// <summary>
        /// 时钟方式
        /// </summary>
        /// <returns></returns>
        public bool IsUseClock()
        {
            int nUseClock;
            m_HardWareControl.IsUseClock(out nUseClock);
            // Only the value 1 means the clock is used; any other value reads as false.
            return nUseClock == 1;
        }

        public void ChangeUseClock(bool useClock)
        {
            int Use = useClock == true ? 1 : 0;
            int returnValue;
            // The returned status is not passed back, so the caller gets no indication of success.
            m_HardWareControl.ChangeUseClockStatus(Use, out returnValue);
        }
        #endregion ------------------------------------------
        #region 专用接口--------------------------------------------------------
        #region 抬头心率复合信号挎接
        public bool IsUseValrolorDebugChn()
        {
            int nValue;
            m_HardWareControl.GetNTPDebugChn(out nValue);
            // Only 1 counts as enabled; any other value from GetNTPDebugChn reads as false.
            return nValue == 1;
        }

        public void ChangeUseValrolorDebugChn(bool bUseDebugChn)
        {
            int nValue = bUseDebugChn ? 1 : 0;
            int returnValue;
            m_HardWareControl.ChangeNTPDebugChn(nValue, out returnValue);
            // Every machine is reconnected after the switch, whatever status ChangeNTPDebugChn
            // returned.
            this.ReConnectAllMac();
        }

        #endregion ------------------------------------------------------------
        #region 通道调零
        /// <summary>
        /// 通道调零
        /// </summary>
        /// <param name="returnValue"></param>
        public void ChannelAdjustZero(out int returnValue)
        {
            m_HardWareControl.ChannelAdjustZero(out returnValue);
        }

        /// <summary>
        /// 电生理调零
        /// </summary>
        /// <param name="returnValue"></param>
        public void ElecChemAdjustAD(out int returnValue)
        {
            m_HardWareControl.ElecChemAdjustAD(out returnValue);
        }
        /// <summary>
        /// 电生理调零相关参数处理程序。应用程序启动最开始处理该接口
        /// </summary>
        /// <param name="paramId"></param>
        /// <param name="paramValue"></param>
        /// <returns></returns>
        public bool ECModifyParam(int paramId, object paramValue)
        {
            int returnValue;
            // With no processing needed, this returns true as if the parameter were accepted,
            // unlike ChangeParam, which returns false in the same case.
            if (!IsNeedDeal())
            {
                return true;
            }
            returnValue = 0;
            m_HardWareControl.ECModifyParam(paramId, paramValue, out returnValue);
            return returnValue == 1;
        }
        #endregion ------------------------------------------------------------
        #region 信号备份
        public bool IsSupportShafting()
        {
            int returnValue;
            m_HardWareControl.IsSupportShafting(out returnValue);
            return returnValue == 1;
        }

        public bool SetShaftingParam(string strChnXML)
        {
            int returnValue;
            m_HardWareControl.SetShaftingParam(strChnXML, out returnValue);
            return returnValue == 1;
        }

        public bool GetShaftingParam(out string strChnXML)
        {
            int returnValue;
            m_HardWareControl.GetShaftingParam(out strChnXML, out returnValue);
            return returnValue == 1;
        }

        #endregion  ---------------------------------
        #region 设备锁定
        public bool GetDeviceLockStatus(List<Channel_Key> lstMachine, out List<Channel_Key_Value> lstResult)
        {
            int returnValue;
            string strChnXML = Channel_Key.ConvertToXML(lstMachine);
            string strResul;
            m_HardWareControl.GetDeviceLockStatus(strChnXML, out strResul, out returnValue);
            // The parse runs even when the hardware reports failure, so lstResult holds whatever
            // the XML conversion produced.
            bool bRes = Channel_Key_Value.ConvertXMLToString(strResul, out lstResult);
            // Both the hardware status of 1 and a successful XML parse are required for true.
            return (returnValue == 1) && bRes;
        }

        public bool SetDeviceLockStatus(List<Channel_Key> lstMachine, int bLock)
        {
            int returnValue;
            string strChnXML = Channel_Key.ConvertToXML(lstMachine);
            // bLock is an int and is passed through unchanged.
            m_HardWareControl.SetDeviceLockStatus(strChnXML, bLock, out returnValue);
            return returnValue == 1;
        }
        #endregion ------------------------------------------------------------

        #region 溶液阻抗
        /// <summary>
        /// 溶液阻抗测试
        /// </summary>
        /// <param name="returnValue"></param>
        /// <returns></returns>
        public bool ECSolutionResistanceTest(out List<Channel_Key_Value> lstResistanceResult)
        {
            int returnValue = 0;
            string strResistanceData = null;

            // With no processing needed, this returns true with a null list, so callers must
            // handle a null result.
            if (!IsNeedDeal())
            {
                lstResistanceResult = null;
                return true;
            }
            m_HardWareControl.ECSolutionResistanceTest(out strResistanceData, out returnValue);
            // The return value depends only on the hardware status; the parse outcome does not
            // change what this method returns.
            bool bSuccess = Channel_Key_Value.ConvertXMLToString(strResistanceData, out lstResistanceResult);
            if (returnValue == 1)
            {
                return true;
            }
            return false;
        }


        public bool DownECSolutionResistance(List<Channel_Key_Value> lstValue)
        {
            string strParam = Channel_Key_Value.ConvertListToXML(lstValue);
            int returnValue;
            m_HardWareControl.DownECSolutionResistance(strParam, out returnValue);
            return returnValue == 1;
        }
        #endregion -------------------------------------------------------------
        #region 实时数据显示
        public bool ECSendTrigSampleFlag()
        {
            int returnValue;
            m_HardWareControl.ECSendTrigSampleFlag(out returnValue);
            return returnValue == 1;
        }

        public string GetRS422ShowData(int measureType)
        {
            string strShowData = "";

            // A measureType that matches none of the five DHSupDef constants yields the empty
            // string; matching types return the cached text field of this class without querying
            // hardware.
            switch (measureType)
            {
                case DHSupDef.JUFU:
                    {
                        strShowData = m_TEMP_JUFU;
                    }
                    break;
                case DHSupDef.SANMU:
                    {

                        strShowData = m_TEMP_SANMU;
                    }
                    break;
                case DHSupDef.ADG_1000:
                    {
                        strShowData = m_ADG_1000_51_CONTROL;
                    }
                    break;
                case DHSupDef.SALT_FOG:
                    {
                        strShowData = m_SALT_FOG;
                    }
                    break;
                case DHSupDef.PBZ40:
                    {
                        strShowData = m_PBZ40_CONTROL;
                    }
                    break;
            }

            return strShowData;
        }

        public bool ComAutoControllInstrument(Channel_Key channelkey)
        {
            List<Channel_Key> lstChannelKey;
            // A null key still sends XML for an empty list, so the control always receives a
            // serialized list.
            if (channelkey == null)
            {
                lstChannelKey = new List<Channel_Key>();
            }
            else
            {
                lstChannelKey = new List<Channel_Key>();
                lstChannelKey.Add(channelkey);
            }
            string strInfo = Channel_Key.ConvertToXML(lstChannelKey);
            int returnValue = 0;
            m_HardWareControl.ComAutoControllInstrument(strInfo, out returnValue);
            return returnValue == 1;
        }
        /// <summary>
        /// 版本下载help_id信息
        /// </summary>
        public void DownSelectChnID(List<Channel_Key> selChns)
        {
            string Strchn_Info = Channel_Key.ConvertToXML(selChns);
            int returnValue;
            // The returned status is discarded, and the method has no result.
            m_HardWareControl.DownSelectChnID(Strchn_Info, out returnValue);
        }

        /// <summary>
        /// 串口控制
        /// </summary>
        /// <param name="cmdId"></param>
        /// <param name="channelkey"></param>
        /// <param name="strValue"></param>
        public bool RS485AutoControl(int cmdId, Channel_Key channelkey, string strValue, IntPtr ptr)
        {
            //串口控制
            //RS485AutoControlNotify
            if (!IsNeedDeal())
            {
                // With no processing needed, subscribers are notified synchronously with null
                // EventArgs, and true is returned without contacting hardware.
                if (m_RS485AutoControl != null)
                {
                    m_RS485AutoControl(this, null);
                }
                return true;
            }
            int returnValue = 1;
            //发送RS485状态为1说明已经回应，RS485状态为0,说明上一命令还未完成

            string strValInfo = "";
            // A null key sends an empty string here, whereas ComAutoControllInstrument sends XML
            // for an empty list in the same case.
            if (channelkey == null)
            {
                strValInfo = "";
            }
            else
            {
                List<Channel_Key> lstChannelKey = new List<Channel_Key>();
                lstChannelKey.Add(channelkey);
                strValInfo = Channel_Key.ConvertToXML(lstChannelKey);
            }


            m_HardWareControl.RS485AutoControl(cmdId, strValInfo, strValue, (int)ptr, out returnValue);

            // A trace line with the command ID is written after every hardware call, whatever the
            // status.
            Trace.WriteLine("DHDASCMD END!" + cmdId);

            return returnValue == 1;
        }
        public bool Get5916SyncClockLinkStatus()
        {
            int returnValue;

            m_HardWareControl.Get5916SyncClockLinkStatus(out returnValue);
            return returnValue == 1;
        }

        public bool SendAlarmStatus(int status)
        {
            int returnValue;
            // status is forwarded unchanged to SetCtrlCard24VOutput.
            m_HardWareControl.SetCtrlCard24VOutput(status, out returnValue);
            return returnValue == 1;
        }

        public bool SendHBAlarmStatus(int status)
        {
            int returnValue;
            // status is forwarded unchanged to SetAlarmLight.
            m_HardWareControl.SetAlarmLight(status, out returnValue);
            return returnValue == 1;
        }


        /// <summary>
        /// 置采集停止快速返回命令状态
        /// </summary>
        /// <param name="nResrt"></param>
        /// <returns></returns>
        public bool ECSetSampleStopResetFlag(bool nReset)
        {
            int returnValue;
            // The flag is inverted: passing true sends 0, and passing false sends 1.
            int nTemp = nReset ? 0 : 1;
            m_HardWareControl.ECSetSampleStopResetFlag(nTemp, out returnValue);
            return returnValue == 1;
        }


        /// <summary>
        /// 通道增益告知
        /// </summary>
        /// <param name="lstChannel"></param>
        /// <returns></returns>
        public bool ECSendChnAutoGainFlag(List<Channel_Key_Value> lstChannel)
        {
            int returnValue;
            // The whole list, including the values, is serialized into one XML string.
            string strChannelInfo = Channel_Key_Value.ConvertListToXML(lstChannel);
            m_HardWareControl.ECSendChnAutoGainFlag(strChannelInfo, out returnValue);
            return returnValue == 1;
        }

        /// <summary>
        /// 多组数据采集
        /// </summary>
        /// <param name="nFlag"></param>
        /// <returns></returns>
        public bool ECSetMultiSampleFlag(int nFlag)
        {
            int returnValue;
            m_HardWareControl.ECSetMultiSampleFlag(nFlag, out returnValue);

            return returnValue == 1;
        }

        /// <summary>
        /// 读取配置
        /// </summary>
        /// <param name="iniFile"></param>
        public void ReadCfg(CommonIniFile iniFile)
        {
            // Only a value of exactly 1 for DHJ1402 turns m_bOrder on; a missing key defaults to
            // 0.
            int nValue = iniFile.ReadInt("SystemParameter", "DHJ1402", 0);
            m_bOrder = (nValue == 1);

            long lDelta;
            // The value is read as a string and parsed as a long because the default, 43200000000,
            // exceeds the int range; a missing or non-numeric entry such as "abc" falls back to
            // that default.
            string strValue = iniFile.ReadString("SystemParameter", "NeedStopSampleCount", "43200000000");
            if (!long.TryParse(strValue, out lDelta))
            {
                lDelta = 43200000000;
            }
            m_NeedStopSample = lDelta;

            int nAllowPause = iniFile.ReadInt("SystemParameter", "AllowPause", 0);
            // Any AllowPause value other than 1 disables pausing on the check-sample status
            // object.
            bool bUpDown = (nAllowPause == 1);
            if (bUpDown)
            {
                GetCheckSampleStatus().m_bAllowPause = true;
            }
            else
            {
                GetCheckSampleStatus().m_bAllowPause = false;
            }

            m_b5953FAnd8303 = iniFile.ReadInt("SystemParameter", "Is5953FAnd8303ClkSyn", 0) == 1;

            // The default limit is 1024 * 1024 = 1048576 when the key is absent.
            int nValueSize = iniFile.ReadInt("SystemParameter", "MaxInstantCount", 1024 * 1024);
            this.m_nMaxInstantSize = nValueSize;

            //使用7层信号的ID
            string strSupportSignalID = iniFile.ReadString("SystemParameter", "BlockOutSignalID", "");
            //统计信号的ID
            string strSupportStatSignalID = iniFile.ReadString("SystemParameter", "StatOutSignalID", "");
            //输出到串口的信号ID
            string strSerialOutSignalID = iniFile.ReadString("SystemParameter", "SerialOutSignalID", "");
            // The three signal ID strings go to m_RealTimeOut as they are, and each defaults to
            // empty when its key is missing.
            m_RealTimeOut.SetSupportSignalID(strSupportSignalID);
            m_RealTimeOut.SetSupportStatSignalID(strSupportStatSignalID);
            m_RealTimeOut.SetSupportSerialOutSignalID(strSerialOutSignalID);

            // Any non-zero value enables binary output, unlike DHJ1402 and AllowPause, which
            // require exactly 1.
            m_bUseBinary = iniFile.ReadInt("SystemParameter", "UseBinary", 0) != 0;

            m_bSignalTrigUseInstant = iniFile.ReadInt("SystemParameter", "SignalTrigUseInstantSample", 0) != 0;

        }

        /// <summary>
        /// 获取机箱采集状态
        /// </summary>
        /// <returns></returns>
        public List<Channel_Key_Value> GetTrigInfoShow()
        {
            List<Channel_Key_Value> lstInfotrigshow = null;
            string strInfotrigshow;
            m_HardWareControl.GetMachineTrigStatue(out strInfotrigshow);
            // A null or empty string from the hardware leaves the result null; the parse outcome
            // is not checked.
            if (!string.IsNullOrEmpty(strInfotrigshow))
            {
                Channel_Key_Value.ConvertXMLToString(strInfotrigshow, out lstInfotrigshow);
            }
            return lstInfotrigshow;
        }


        /// <summary>
        /// 获取最大10ms上传一次数据情况下连续采集频率
        /// </summary>
        /// <returns></returns>
        public float GetMaxContinueSampleFreq()
        {
            float nfeq = 1000;
            // The returned frequency is whatever the control writes to the out parameter.
            m_HardWareControl.GetMaxContinueSampleFeq(out nfeq);
            return nfeq;
        }

        public string GetTE1012HeadInfo()
        {
            return m_STR_TE1012HeadInfo;
        }

        /// <summary>
        /// 读取机箱数据信息
        /// </summary>
        /// <param name="strDapFilePath"></param>
        /// <param name="strXMLGroupInfo"></param>
        /// <param name="sampleTime"></param>
        /// <returns></returns>
        public bool GetLinuxProjectInfo(string strDapFilePath, out string strXMLGroupInfo,
               out int sampleTime, out int headerSize)
        {
            int returnValue = 0;
            strXMLGroupInfo = "";
            sampleTime = 0;
            headerSize = 0;
            // The out values are set to empty and zero before this check, so a true return with no
            // processing needed carries no project information.
            if (!IsNeedDeal())
            {
                return true;
            }
            m_HardWareControl.GetLinuxProjectInfo(strDapFilePath, out strXMLGroupInfo, out sampleTime, out headerSize, out returnValue);
            return returnValue == 1;
        }

        public void SetIsUseWithOtherMachine(int setValue)
        {
            this.m_HardWareControl.SetIsUseWithOtherMachine(setValue);
        }
        public bool GetIsUseWithOtherMachine()
        {
            int pIsUseWithOther = 0;
            m_HardWareControl.GetIsUseWithOtherMachine(out pIsUseWithOther);
            // Only 1 means the machine is used with another machine.
            return (pIsUseWithOther == 1);
        }

        #region 更改开始结束条件
        /// <summary>
        /// 改变开始停止规则
        /// </summary>
        /// <param name="nEditParamType"></param>
        /// <returns></returns>
        public List<int> ChangeStartStopRule(int nEditParamType)
        {
            // With no control processing needed, an empty error list is returned and no parameters
            // change.
            if (!IsControlNeedDeal())
            {
                return new List<int>();
            }
            ILimitSampleParam limitSample = CreateLimitSampleParam();
            // Trigger-parameter errors are collected first; SetSampleParam(-1) then reapplies the
            // sample parameters, and its errors are appended after them.
            List<int> lstError0 = limitSample.CheckAfterChangeTrigParam(nEditParamType);
            //改变了停止规则，要重新设值
            List<int> lstError = SetSampleParam(-1);
            lstError0.AddRange(lstError);
            //告知客户端那些通道支持连续采集，可触发自动下载
            UpdateToClient();
            // The merged error list is passed through ILimitSampleParam.CheckSameID before it is
            // returned to the caller.
            return ILimitSampleParam.CheckSameID(lstError0);
        }

        private ILimitSampleParam CreateLimitSampleParam()
        {
            CreateCheckAndLimit limitSampleFac = new CreateCheckAndLimit();
            // The factory gets the hardware control and main controller it needs before
            // CreateLimitSampleParam is called; the product is then given them again along with
            // this instance.
            limitSampleFac.m_HardWareControl = this.m_HardWareControl;
            limitSampleFac.m_MainController = this.m_MainController;
            ILimitSampleParam limitSample = limitSampleFac.CreateLimitSampleParam();
            limitSample.m_MainController = this.m_MainController;
            limitSample.m_HardWareCtrl = this;
            limitSample.m_HardWareControl = this.m_HardWareControl;
            //要设置实际参数的前组
            limitSample.m_InstrumentManage = this.m_OnlineGroupChannelManage;
            limitSample.m_nMaxInstantSize = this.m_nMaxInstantSize;

            // The checker shares the online group manager's own m_SoftSampleParam object rather
            // than receiving a separate one.
            limitSample.m_SoftSampleParam = this.m_OnlineGroupChannelManage.m_SoftSampleParam;

            return limitSample;
        }
        #endregion ------------------------------------------------------------
        #endregion 扩充接口----------------------------------------------------------------------
        #endregion ------------------------------------------------------------
    }
}
