/*
 * Forwards device-option queries and commands to m_HardWareControl, turning bools, ints and
 * channel lists into the int flags and XML strings that object exchanges, and turning its replies
 * back. Most methods read an out value of exactly 1 as support or success. Channel lists are
 * serialized with the Channel_Key and Channel_Key_Value XML helpers, and replies are parsed back
 * with the same helpers. A few methods also change local state: ChangeWaveFormVlt copies accepted
 * levels into online channels, and SetOutDataSource leaves sample preparation, sends the new
 * source, reloads groups or reconnects instruments, and then prepares again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common;
using Channel;
using Algorithm;
using System.Xml;
using System.Runtime.CompilerServices;

namespace LorveRa
{
    public partial class HardWareUser : IHardWareCtrl, IMTS,IWriteIO
    {
        #region IHardWareCtrl Members
        /// <summary>
        /// Returns the coefficient that the hardware control writes to its out parameter for this
        /// combination of instrument, interface and channel type.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public float GetCapacitorTypeCoief(int nInstrumentType, int nInterfaceType, int nChannelType)
        {
            float fCoief = 0;

            m_HardWareControl.GetCapacitorTypeCoief(nInstrumentType, nInterfaceType, nChannelType, out fCoief);

            return fCoief;
        }
        /// <summary>
        /// Only an out value of exactly 1 means supported, so any other code, nonzero ones
        /// included, reads as false; the other IsSupport and status methods below use the same
        /// test.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsSupportSetupInterface()
        {
            int nRet;
            m_HardWareControl.IsSupportSetupInterface(out nRet);
            return (nRet == 1);
        }

        /// <summary>
        /// Returns nothing, so a caller cannot learn from this call whether it had any effect.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetupInterface()
        {
             m_HardWareControl.ShowSupportSetupInterface();
        }

        /// <summary>
        /// Uses the same 1-means-true test as the parameterless overload, but sends the instrument
        /// and interface type to the Ex variant of the call.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsSupportSetupInterface(int instrumentType, int interfaceType)
        {
            int nRet;
            m_HardWareControl.IsSupportSetupInterfaceEx(instrumentType, interfaceType, out nRet);
            return (nRet == 1);
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetupInterface(int instrumentType, int interfaceType)
        {
            m_HardWareControl.ShowSupportSetupInterfaceEx(instrumentType, interfaceType);
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsSupportShowBatteryElec()
        {
            int nRet;
            m_HardWareControl.IsSupportShowElec(out nRet);
            return (nRet == 1);
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsSupportPowerOff()
        {
            int nRet;
            m_HardWareControl.IsSupportPowerOff(out nRet);
            return (nRet == 1);
        }

        /// <summary>
        /// Reports true only when the hardware control writes 1 for the power-off request.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool PowerOff()
        {
            int nRet;
            m_HardWareControl.PowerOff(out nRet);
            return (nRet == 1);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsSupportPowerOff(int instrumentType, int interfaceType)
        {
            int nRet;
            m_HardWareControl.IsSupportPowerOffEx(instrumentType, interfaceType, out nRet);
            return (nRet == 1);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool PowerOff(int instrumentType, int interfaceType)
        {
            int nRet;
            m_HardWareControl.PowerOffEx(instrumentType, interfaceType, out nRet);
            return (nRet == 1);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsSupportOffLineSample()
        {
            int nRet;
            m_HardWareControl.IsSupportOffLineSample( out nRet);
            return (nRet == 1);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsOffLineSampleStatus()
        {
            int nRet;
            m_HardWareControl.GetOffLineSampleStatus(out nRet);
            return (nRet == 1);
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsSupportHighSpeedSample()
        {
            int nRet;
            m_HardWareControl.IsSupportHighSpeedSample( out nRet); 
            return (nRet == 1);
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsHighSpeedSample()
        {
            int nRet;
            m_HardWareControl.GetHighSpeedSampleStatus(out nRet);
            return (nRet == 1);
        }
        /// <summary>
        /// The channel key/value list is serialized to one XML string and sent as the high-speed
        /// sample file path setting.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool SetHighSpeedPath(List<Channel_Key_Value> lstKey)
        {
            string strChnValue = Channel_Key_Value.ConvertListToXML(lstKey);
            int nRet;
            m_HardWareControl.SetHighSpeedSampleFilePath(strChnValue,out nRet);
            return (nRet == 1);
        }
        /// <summary>
        /// Sends an empty channel list as XML with the gain, so the value is not tied to any listed
        /// channel; GetMacGainValue sends the same empty list.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool SetMacGainValue(int nGainValue)
        {
            List<Channel_Key> lstChn;
            string strSendData;
            lstChn = new List<Channel_Key>();
            strSendData = Channel_Key.ConvertToXML(lstChn);
            int nRet;
            m_HardWareControl.SetDataGain(strSendData, nGainValue, out nRet);

            return nRet == 1;
        }
        /// <summary>
        /// Returns the gain exactly as the hardware control writes it, with no success flag, so a
        /// failed read cannot be told apart from a gain value.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public int GetMacGainValue()
        {
            List<Channel_Key> lstChn;
            string strSendData;
            lstChn = new List<Channel_Key>();
            strSendData = Channel_Key.ConvertToXML(lstChn);
            int nGain;
            m_HardWareControl.GetDataGain(strSendData, out nGain);
            return nGain;
        }
        /// <summary>
        /// A null or empty list returns false without calling the hardware.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool ChangeAcqFullCoief(List<Channel_Key_Value> lstChangeChn)
        {
            if ((null == lstChangeChn) || (0 == lstChangeChn.Count))
            {
                return false;
            }

            string strSendData = Channel_Key_Value.ConvertListToXML(lstChangeChn);
            int nRet;
            m_HardWareControl.ChangeAcqFullCoief(strSendData, out nRet);
            return  (nRet == 1);
            
        }
        /// <summary>
        /// Sends the requested channels as XML, parses the reply, and writes each reply back into
        /// the caller's own list objects. For example, if A and B are requested and the reply holds
        /// only A with status 1 and value 2.5, then A gets m_nValue3 = 1 and m_fltValue = 2.5, B
        /// gets m_nValue3 = 0, and the method returns true.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool GetAcqFullCoief(List<Channel_Key_Value> lstGetChn)
        {
            string strSendData = Channel_Key_Value.ConvertListToXML(lstGetChn);
            string strReturnData;
            m_HardWareControl.GetAcqFullCoief(strSendData,out strReturnData);
            List<Channel_Key_Value> lstDataToChn;
            Channel_Key_Value.ConvertXMLToString(strReturnData, out lstDataToChn);

            // One matched channel with status 1 is enough for the whole call to return true.
            bool bHaveCoief = false;
            for (int i = 0; i < lstGetChn.Count; i++)
            {
                bool bFind = false;
                Channel_Key_Value kvTemp = null;
                // Linear search matched with IsSame; the first matching reply entry wins and later
                // duplicates are ignored.
                for (int j = 0; j < lstDataToChn.Count; j++)
                {
                    if (lstDataToChn[j].IsSame(lstGetChn[i]))
                    {
                        kvTemp = lstDataToChn[j];
                        bFind = true;
                        break;
                    }
                }
                if (bFind)
                {
                    lstGetChn[i].m_nValue3 = kvTemp.m_bStatus;
                    if (1 == kvTemp.m_bStatus)
                    {//只要存在H有修正系数，则整个仪器的组合修正碰撞就不再判断H无修正系数
                        bHaveCoief = true;
                    }
                    // m_fltValue is overwritten only on a match, so an unmatched entry keeps the
                    // value the caller passed in.
                    lstGetChn[i].m_fltValue = kvTemp.m_fltValue;
                }
                else
                {//都统一设置，满足代码的可读性
                    // An unmatched channel is marked as having no coefficient.
                    lstGetChn[i].m_nValue3 = 0;
                }
            }
            return bHaveCoief;
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsSupportNormalSample()
        {
            int nRet;
            m_HardWareControl.IsSupportNormalSample(out  nRet);
            return (nRet == 1);
        }

        /// <summary>
        /// The do/while(false) block lets each failed check break out to the shared exit, which
        /// returns false with an empty list. Success needs error id 0, a non-empty string, and at
        /// least one non-empty '|'-separated token. For example, "AA|BB||" yields ["AA","BB"] and
        /// true, while "|" yields only empty tokens and gives false.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool GetComputerMacAddress(out List<string> lstMacAddress)
        {
            
            do
            {
                int nErrorID;
                string strMacData;
                
                m_HardWareControl.GetComputerMacAddress(out strMacData, out nErrorID);
                if (0 != nErrorID)
                {//获取接口信息失败，在此我们不理会失败原因，仅仅是报未发现数据采集仪Mac
                    break;
                }
                if (string.IsNullOrEmpty(strMacData))
                {//得到的mac字符串为空也是没有发现仪器的                   
                    break;
                }
                string[] strMacList = strMacData.Split(new char[] { '|' });
                if ((null == strMacList) || (0 == strMacList.Length))
                {
                    break;
                }

                // The out list is created here for the success path; every failure path leaves
                // through the exit at the end, which assigns a new empty list.
                lstMacAddress = new List<string>();

                for (int i = 0; i < strMacList.Length; i++)
                {
                    if ((null == strMacList[i]) || ("" == strMacList[i]))
                    {//只是为了容错处理
                        continue;
                    }

                    lstMacAddress.Add(strMacList[i]);
                }
                // A reply made only of separators lands here with no entries.
                if (0 == lstMacAddress.Count)
                {//如果采集仪列表数量为0，仪器也是没有发现
                    break;
                }

                return true;
            } while(false );
            lstMacAddress = new List<string>();
            return false;
        }

        /// <summary>
        /// Serializes the given channels as Channel_Key XML and asks whether they support the lead
        /// resistance test.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsSupportLeadResistant(List<Channel_Key> lstChangeChn)
        {
            string strSendData = Channel_Key.ConvertToXML(lstChangeChn);
            int nRet;
            m_HardWareControl.IsSupportLeadResistanceTest(strSendData, out nRet);
            return (nRet == 1);
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsSupportModifyCoief()
        {
            int nRet;
            m_HardWareControl.IsSupportModifyCoief(out nRet);
            return (nRet == 1);
        }
        /// <summary>
        /// The single key is wrapped in a one-element list because the XML helper takes a list.
        /// nRet is not checked, so whatever list parses from the reply is returned.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public List<Channel_Key_Value> GetChnModifyCoiefInfo(Channel_Key key,int nParamType)
        {
            List<Channel_Key> lstKeys = new List<Channel_Key>();
            lstKeys.Add(key);
            string strSendData = Channel_Key.ConvertToXML(lstKeys);

            int nRet;
            string strGetData;
            m_HardWareControl.GetChnModifyCoiefInfo(strSendData,nParamType,out strGetData,out nRet);
            List<Channel_Key_Value> lstSingleInfo;
            Channel_Key_Value.ConvertXMLToString(strGetData, out lstSingleInfo);
            
            return lstSingleInfo;
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool SetChnModifyCoiefInfo(List<Channel_Key_Value> lstCoief,int nParamType)
        {
            // The hardware call takes the parameter type first and the XML second, the reverse of
            // this method's parameter order.
            string strSendData = Channel_Key_Value.ConvertListToXML(lstCoief);
            int nRet = 0;
            m_HardWareControl.SetChnModifyCoiefInfo(nParamType,strSendData,out nRet);
            return (nRet == 1);
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsSupportWaveFormVltOnlineChange()
        {
            int nRet = 0;

            m_HardWareControl.IsSupportChangeWaveFormVlt(out nRet);

            return (nRet == 1);
        }
        /// <summary>
        /// Returns false for an empty list without calling the hardware. When the hardware reports
        /// 1, each new level is also copied into the matching online channel's WaveChanParam so
        /// local channel state agrees with the device. If the hardware does not report 1, nothing
        /// local changes.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool ChangeWaveFormVlt(List<Channel_Key_Value> lstVlt)
        {
            if (0 == lstVlt.Count)
            {
                return false;
            }
           
            string strSendData = Channel_Key_Value.ConvertListToXML(lstVlt);
            int nRet = 0;
            m_HardWareControl.ChangeWaveFormVlt(strSendData, out nRet);
            bool bRet = (nRet == 1);
            if (bRet)
            {//修改实时通道信息
                ChannelGroup grp;
                HardChannel onlineChn;
                for (int i = 0; i < lstVlt.Count; i++)
                {
                    // Groups are looked up by each entry's channel group ID and IP. Entries whose
                    // group or channel is not found are skipped without affecting the return
                    // value.
                    if (!m_OnlineGroupChannelManage.GetGroupChannel(lstVlt[i].m_nChannelGroupID, lstVlt[i].m_strIP, out grp))
                    {
                        continue;
                    }
                    if (!grp.GetChannel(lstVlt[i], out onlineChn))
                    {
                        continue;
                    }

                    // Channels whose measure info is not a WaveChanParam have no level to update
                    // and are skipped.
                    WaveChanParam wavParm = onlineChn.m_MeasureInfo as WaveChanParam;
                    if (null == wavParm)
                    {
                        continue;
                    }

                    // Stored through a float cast into m_fltLevel.
                    wavParm.m_fltLevel = (float)lstVlt[i].m_fltValue;
                }
            }
            return bRet;
        }
        #region GPS
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsGPSOutput()
        {
            int nRet;
            m_HardWareControl.IsGPSOutput( out nRet);
            return nRet == 1;
        }
        /// <summary>
        /// Converts the bool to the 1/0 flag the hardware control expects.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetGPSOutputStatus(bool bOutput)
        {
            int nOutPut;
            if (bOutput)
            {
                nOutPut = 1;
            }
            else
            {
                nOutPut = 0;
            }
            m_HardWareControl.SetGPSOutputStatus(nOutPut);
        }
        /// <summary>
        /// Passes the port and baud-rate values through unchanged from the hardware control.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void GetGPSOutputPortAndBoundRate(out int nPort, out int nBoundRate)
        {
            m_HardWareControl.GetGPSOutputPortAndBoundRate(out nPort, out nBoundRate);
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool SetGPSOutputPortAndBoundRate(int nPort, int nBoundRate)
        {
            int nRet;
            m_HardWareControl.SetGPSOutputPortAndBoundRate(nPort, nBoundRate, out nRet);
            return nRet == 1;
        }
        /// <summary>
        /// Each byte in btdata[nOffset .. nOffset + nCount) is written as a decimal number, and the
        /// numbers are joined by '|'. For example, bytes 0x24, 0x47 with offset 0 and count 2
        /// become "36|71". A count of 0 sends an empty string.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool OutputGPSData(byte[] btdata, int nOffset, int nCount)
        {
            StringBuilder sb = new StringBuilder();//因为GPS数据量较小
            for (int i = 0; i < nCount; i++)
            {
                sb.Append(btdata[i + nOffset]);
                if (i != nCount - 1)
                {
                    sb.Append('|');
                }
            }
            string strData = sb.ToString();
            int nRet;
            m_HardWareControl.OutputGPSData(strData, out nRet);
            return (nRet == 1);
        }
        #endregion

        #region IMTS 成员
        /// <summary>
        /// Queries external data type 1 and ignores the returned server IP and port.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsUseValrolorOutData()
        {
            bool bUse;
            string strServerIP;
            int nPort;
            GetOutDataSource(1, out bUse, out strServerIP,out nPort);
            return bUse;
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsSupportValrolorOutData()
        {
            int nSupport;
            m_HardWareControl.IsSupportValrolorOutData(out nSupport);
            return nSupport == 1;
        }

        #endregion
        #region IMoog外接数据工具 成员
        /// <summary>
        /// Converts the hardware control's 1/0 use flag to a bool and passes the IP and port
        /// through.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void GetOutDataSource(int nOutDataType, out bool bUseOutDataSource, out string strServerIP, out int nPort)
        {
            int nUseOutDataSource;
            m_HardWareControl.GetOutDataSourceStatusEx(nOutDataType,out nUseOutDataSource,out strServerIP,out nPort);
            bUseOutDataSource = nUseOutDataSource == 1;
        }
        /// <summary>
        /// Refuses with false while sampling, without touching the hardware. Otherwise it leaves
        /// sample preparation, sends the new setting, reloads or reconnects, rechecks the sample
        /// status and prepares again. The reload or reconnect happens even when the hardware does
        /// not report 1, and the return value reflects only that hardware result.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool SetOutDataSource(int nOutDataType, bool bUseOutDataSource,string strServerIP,int nPort)
        {
            if (m_CheckSampleStatus.IsSampling())
            {
                return false;
            }
            
            LeavePrePareSample();
            int nRet;
            m_HardWareControl.SetOutDataSourceStatusEx(nOutDataType, bUseOutDataSource?1:0, strServerIP,nPort, out nRet);
            
            // Type 1 is the source IsUseValrolorOutData queries; it makes every instrument reconnect,
            // while any other type only reloads the external-source groups and channels.
            if (1 != nOutDataType)
            {
                LoadOutDataSourceInfo(true);
            }
            else
            {
                // The tip stays shown with empty text while all instruments reconnect, and is
                // hidden afterwards.
                m_MainController.ShowTip("", false);
                ReConnectAllMac();
                m_MainController.HideTip();
            }
            // The sample status is refreshed after reconfiguration and before preparation resumes.
            m_CheckSampleStatus.CheckStatus();
            EnterPrePareSample();
            return (nRet == 1);
        }

        /// <summary>
        /// Fetches the external-source groups as XML. A parse exception or a missing
        /// GroupChannelManage root returns false with no state change and no events. On success it
        /// loads the node, refreshes the NI and PFI parameters, raises the link-change event, and
        /// registers each external-source group with the online analysis before one final
        /// AnalysisSignalUnion.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool LoadOutDataSourceInfo(bool bDelGroup)
        {
            string strData;
            m_HardWareControl.GetOutDataSourceGroupChannel(out strData);
            XmlNode temp = null;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strData);
                temp = doc.SelectSingleNode("GroupChannelManage");
            }
            catch (Exception)
            {
                temp = null;
            }
            if (null != temp)
            {
                // The pre-change and changed events are raised only when groups are replaced, so
                // listeners can drop references to the old groups before LoadOutDataSourceNode and rebuild
                // after it.
                if (bDelGroup)
                {
                    FireParamPreChange();
                }

                
                m_OnlineGroupChannelManage.LoadOutDataSourceNode(temp);
                // Called right after the new node is loaded, so NI and PFI parameters are read
                // from the updated groups.
                GetNIAndPFIParam();

                if (bDelGroup)
                {
                    FireParamChanged();
                }
                FireMacLinkChange();
                //将新添加的外接数据添加到实时Mac相关分析指针中
                List<ChannelGroup> lstNewGrp = m_OnlineGroupChannelManage.GetAllOutDataSourceChnGroup();

                //先改变通道信息
                for (int i = 0; i < lstNewGrp.Count; i++)
                {
                    // Every group is registered first, so that AnalysisSignalUnion below runs once
                    // over the complete set.
                    m_OnLineAnalysisTime.CreateChnAssicateSignal(lstNewGrp[i]);

                }
                m_OnLineAnalysisTime.AnalysisSignalUnion();
                
                return true;
            }
            else
                return false;
        }

        #endregion
        #region IMoog转化协议 成员
        /// <summary>
        /// The hardware control returns two XML strings, and each is parsed into its own list: the
        /// first into lstDAStoLCS and the second into lstLCStoDAS.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void GetValrolorIOProtocol(out List<Channel_Key_Value> lstDAStoLCS, out List<Channel_Key_Value> lstLCStoDAS)
        {
            string strDAStoLCS, strLCStoDAS;
            m_HardWareControl.GetValrolorIOProtocol( out strDAStoLCS,out strLCStoDAS);
            Channel_Key_Value.ConvertXMLToString(strDAStoLCS, out lstDAStoLCS);
            Channel_Key_Value.ConvertXMLToString(strLCStoDAS, out lstLCStoDAS);

        }

        #endregion
        #endregion
    }
}
