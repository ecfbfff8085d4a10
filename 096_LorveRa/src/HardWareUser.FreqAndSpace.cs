/*
 * Hardware-facing queries and commands for the hardware user: sample frequency lists, parameter
 * values and choices for data entry, port and baud settings, instrument storage space, and
 * deletion of stored instrument data. Most methods forward to m_HardWareControl, which hands
 * results back as out strings that are then decoded: XML into float arrays, key-value lists or
 * task lists, or '|'-separated text split into lists. Instrument-wide operations first build a
 * Channel_Key list from the groups in m_OnlineGroupChannelManage, serialize it with
 * Channel_Key.ConvertToXML, and pass that text to the control. Quit sets m_bQuit, then releases
 * Hard, then tears down channel management.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Common;
using Algorithm;
using Channel;



namespace LorveRa
{
    /// <summary>
    /// 硬件接口类
    /// </summary>
    public partial class HardWareUser : IHardWareCtrl, IMTS,IWriteIO
    {
        #region IHardWareCtrl 成员


        ///<summary>
        /// 获取当前设置采集频率
        ///</summary>
        ///<returns></returns>
        public float[] GetSampleFreqList()
        {
            // Mode 1 is kept only when instant sampling exists and the multi-hardware case doesn't
            // override it. If the hardware reports no instant mode (0), or multi-hardware
            // management is on and the run mode isn't record, mode 2 is used. For example, with
            // instant mode present, multi-hardware management on and a non-record run mode, the
            // result is 2; with a single hardware it stays 1.
            int nExistInstantSample = 0, nSampleMode = 1;
            m_HardWareControl.IsExistInstantSampleMode(out nExistInstantSample);
            if (nExistInstantSample == 0)
            {
                nSampleMode = 2;
            }
            else if (m_IsMultiHardWareManage && m_MainController.GetCurrRunMode() != (int)RUNMODE.RUN_MODE_RECORD)
            {
                nSampleMode = 2;
            }
            //获取启用频率列表
            return GetSampleFreqList(nSampleMode);
        }

        ///<summary>
        /// 获取当前设置小组的采集频率
        ///</summary>
        ///<param name="nTeamID">小组设备ID</param>
        ///<returns></returns>
        public float[] GetTeamSampleFreqList(int nTeamID)
        {
            // Unlike the whole-machine version, the team version only checks whether instant
            // sampling exists for the team; run mode plays no part.
            int nExistInstantSample = 0, nSampleMode = 1;
            m_HardWareControl.IsTeamExistInstantSampleMode(nTeamID, out nExistInstantSample);
            if (nExistInstantSample == 0)
            {
                nSampleMode = 2;
            }


            string strSampleFreqList;
            m_HardWareControl.GetTeamSampleFreqList(nTeamID, nSampleMode, out strSampleFreqList);
            // The control returns the frequency list as XML text, which is deserialized straight
            // into a float array.
            return (float[])System.Xml.Serialization.SerializeHelper.XmlDeserializeFromString(strSampleFreqList, typeof(float[]));
        }

        /// <summary>
        /// 获取硬件的采样频率列表
        /// </summary>
        /// <param name="nSampleMode">测量模式</param>
        /// <returns></returns>
        public float[] GetSampleFreqList(int nSampleMode)
        {
            //获取硬件的采样频率列表
            string strSampleFreqList;
            m_HardWareControl.GetSampleFreqList(nSampleMode, out strSampleFreqList);
            // The same XML-to-float-array decoding as the team version, but for the whole machine
            // in the given mode.
            return (float[])System.Xml.Serialization.SerializeHelper.XmlDeserializeFromString(strSampleFreqList, typeof(float[]));
        }

        /// <summary>
        /// 得到测量参数值--用于录入
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="nParamShowID"></param>
        /// <returns></returns>
        public string GetParamValue(HardChannel channel, int nParamShowID)
        {
            // Starts empty so the channel's own lookup receives a defined value through ref.
            string strValue;
            strValue = "";

            // Values the channel can resolve itself win; the online-analysis and hardware lookups
            // below run only when this returns false.
            if (channel.GetParamValue(nParamShowID, ref strValue))
                return strValue;

            // ID 15 is answered from the online analysis time object, and only after the channel's
            // own lookup has failed.
            if (nParamShowID == 15)
            {
                //由在线分析获取
                return m_OnLineAnalysisTime.GetChannelLastDateTimeShowValue(channel);                
            }

            //判断是否是联通
            if (channel.m_bAssicateInstrument == false)
                m_HardWareControl.GetNotAssicateChnParamValue(channel.m_nChannelGroupID, channel.m_strMachineIP, channel.m_nChannelStyle, channel.m_nChannelID, channel.m_nCellID, nParamShowID, out strValue);
            else
                m_HardWareControl.GetParamValue(channel.m_nChannelGroupID, channel.m_strMachineIP, channel.m_nChannelStyle, channel.m_nChannelID, channel.m_nCellID, nParamShowID, out strValue);

            // Returns whatever the control wrote into the out parameter, from either the
            // associated or the non-associated path.
            return strValue;
        }

        /// <summary>
        /// 得到选择测量参数值--用于录入
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="nParamShowID"></param>
        /// <returns></returns>
        public List<string> GetParamSelectValue(HardChannel channel, int nParamShowID)
        {
            // Choices are dispatched by parameter ID: 15 comes from the online analysis repair
            // list, 80 from meterage types for the channel's measure type, 7 from units for its
            // meterage type, and any other ID comes from the hardware.
            List<string> lstValue = new List<string>();
            if (nParamShowID == 15)//备件状态修正
            {
                lstValue = m_OnLineAnalysisTime.GetRepairList(channel, m_OnlineGroupChannelManage);
            }
            else if (nParamShowID == 80)
            {
                lstValue = IniCfgQuery.GetMeterageByMeasureType(channel.MeasureType);
            }
            else if (nParamShowID == 7)
            {
                lstValue = IniCfgQuery.GetUnitByMeterage(channel.m_nMeterageType);
            }
            else
            {
                string strValue;
                if (channel.m_bAssicateInstrument)
                    m_HardWareControl.GetParamSelectValue(channel.m_nChannelGroupID, channel.m_strMachineIP, channel.m_nChannelStyle, channel.m_nChannelID, channel.m_nCellID, nParamShowID, out strValue);
                else
                    m_HardWareControl.GetNotAssicateChnParamSelectValue(channel.m_nChannelGroupID, channel.m_strMachineIP, channel.m_nChannelStyle, channel.m_nChannelID, channel.m_nCellID, nParamShowID, out strValue);

                string[] strValues;
                // A null or empty reply leaves the list empty rather than holding a single empty
                // entry.
                if (string.IsNullOrEmpty(strValue) == false)
                {
                    // Choices arrive as one '|'-separated string, so "A|B|C" becomes three entries
                    // in order.
                    strValues = strValue.Split('|');
                    if (strValues != null)
                    {
                        for (int i = 0; i < strValues.Length; ++i)
                            lstValue.Add(strValues[i]);
                    }
                }

                if (nParamShowID == 9 || nParamShowID == 28)//转速需要额外显示，为了统一，这里需要转化为0.1mm/s
                {
                    // Each choice is rewritten in place through BaseChannel.CovertToCorrectUnit,
                    // so the list keeps its length and order.
                    for (int i = 0; i < lstValue.Count; ++i)
                    {
                        lstValue[i] = BaseChannel.CovertToCorrectUnit(lstValue[i]);
                    }
                }
            }

            return lstValue;
        }

        /// <summary>
        /// 硬件对象触发检查采集 函数
        /// </summary>
        public void FireMacLinkChange()
        {
            // The sample status check runs even when nobody listens to MacLinkChanged.
            m_CheckSampleStatus.CheckStatus();

            // Skips raising the event when there are no subscribers, avoiding a call on a null
            // delegate.
            if (MacLinkChanged == null) return;
            MacLinkChanged(this, new EventArgs());
        }


        #endregion


        #region IBaseHardWareCtrl 成员

        /// <summary>
        /// 硬件对象中由于耗时函数而发送采集过程中的日志提示信息 函数
        /// </summary>
        /// <param name="strShowText">显示文字</param>
        public void ShowTipText(string strShowText)
        {
            // Any exception thrown by a subscriber is swallowed, so a failing tip display never
            // reaches the caller that is reporting progress.
            try
            {
                if (ToolTipChange != null)
                {
                    ToolTipChange(this, new HardWareMessageArgs { m_nID = 0, m_strText = strShowText });
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 取得绝对路径
        /// </summary>
        /// <param name="strParent">相对对应路径(绝对路径)</param>
        /// <param name="strChild">相对路径</param>
        /// <returns></returns>
        public string _MakeAbsolutePath(string strParent, string strChild)
        {
            string strAbsolutePath = "";
            // Path resolution is delegated to the control; the local stays empty if the control
            // writes nothing different.
            m_HardWareControl.MakeAbsolutePath(strParent, strChild, out strAbsolutePath);

            return strAbsolutePath;
        }

        /// <summary>
        /// 取得相对路径
        /// </summary>
        /// <param name="strParent">相对对应路径(绝对路径)</param>
        /// <param name="strChild">绝对路径</param>
        /// <returns></returns>
        public string _MakeRelativePath(string strParent, string strChild)
        {
            string strRelativePath = "";
            // Works like the absolute-path method, with the control computing the path relative to
            // strParent.
            m_HardWareControl.MakeRelativePath(strParent, strChild, out strRelativePath);

            return strRelativePath;
        }
        #endregion

        #region IHardWareCtrl 成员

        /// <summary>
        /// 检测采集机是否连接上了
        /// </summary>
        /// <returns>true-已经连接,false-没有连接上</returns>
        public bool IsConnectMachine()
        {
            // Connection state is judged from the online group channel manager rather than queried
            // from the control directly.
            return GroupIsExistLink(m_OnlineGroupChannelManage);
        }

        /// <summary>
        /// 得到当前设置的端口，波特率
        /// </summary>
        /// <param name="nPort">端口</param>
        /// <param name="nBoundrate">波特率</param>
        public void GetPortAndBoundrate(out int nPort, out int nBoundrate)
        {
            m_HardWareControl.GetPortAndBoundRate(out nPort, out nBoundrate);
        }

        /// <summary>
        /// 得到当前设置的端口，波特率
        /// </summary>
        /// <param name="portBoundrates">端口及波特率列表</param>
        public void GetPortAndBoundrate(out List<Channel_Key_Value> portBoundrates)
        {
            string strPortBoundrates;
            m_HardWareControl.GetPortAndBoundRateEx(out strPortBoundrates);
            // The control returns the port and baud pairs as XML, which is parsed into the
            // key-value list handed back to the caller.
            Channel_Key_Value.ConvertXMLToString(strPortBoundrates, out portBoundrates);
        }

        /// <summary>
        /// 获取选中端口列表
        /// </summary>
        /// <returns></returns>
        public List<int> GetShowPortList()
        {
            List<int> lstPort = new List<int>();

            string strPortList;
            m_HardWareControl.GetSelectPort(out strPortList);
            // Ports come as '|'-separated text; entries that don't parse as int are skipped, so
            // "1|x|3" yields [1, 3] and an empty string yields an empty list.
            string[] strsPortList = strPortList.Split('|');
            if (strsPortList != null)
            {
                for (int i = 0; i < strsPortList.Length; ++i)
                {
                    int nPort;
                    if (int.TryParse(strsPortList[i], out nPort))
                    {
                        lstPort.Add(nPort);
                    }
                }
            }
            return lstPort;
        }

        /// <summary>
        /// 得到主机允许采样频率模式(一般用做录入)
        /// </summary>
        /// <returns></returns>
        public int GetAllowFreqMode()
        {
            int nFreqMode;
            // The control's mode value is returned as-is, with no check here.
            m_HardWareControl.GetAllowFreqModeValue(out nFreqMode);
            return nFreqMode;
        }

        /// <summary>
        /// 得到小组通道允许采样频率模式(一般用做录入)
        /// </summary>
        /// <returns></returns>
        public int GetTeamAllowFreqMode(int nTeamID)
        {
            int nFreqMode;
            // Same as the machine-wide mode, but scoped to the given team ID.
            m_HardWareControl.GetTeamAllowFreqModeValue(nTeamID, out nFreqMode);
            return nFreqMode;
        }

        #endregion

        #region IHardWareCtrl 成员

        /// <summary>
        /// 由外部调用，用于退出时做善后工作
        /// </summary>
        /// <returns>true-继续退出，false-不退出</returns>
        public bool Quit()
        {
            // bRet is never changed, so Quit always tells the caller to go on exiting.
            bool bRet = true;
            // The quit flag is set before Hard is released and channel management is destroyed.
            m_bQuit = true;
            Hard.Release();
            DestoryChannelManage();
            return bRet;
        }
        #endregion

        #region IHardWareCtrl 成员

        /// <summary>
        /// 得到设备剩余内存空间
        /// </summary>
        /// <param name="strIP"></param>
        /// <param name="nMachineID"></param>
        /// <param name="nFreeSpace">剩余空间(单位M)</param>
        /// <param name="nTotalSpace">总空间(单位M)</param>
        public void GetInstrumentFreeSpace(string strIP, int nMachineID, out int nFreeSpace, out int nTotalSpace)
        {
            m_HardWareControl.GetInstrumentFreeSpace(strIP, nMachineID, out nFreeSpace, out nTotalSpace);
        }

        /// <summary>
        /// 删除仪器保存日期之前的数据
        /// </summary>
        /// <param name="nSaveDay"></param>
        /// <returns></returns>
        public bool DeleteInstrumentData(int nSaveDay)
        {
            List<ChannelGroup> lstGroup = null;
            List<Channel_Key> lstChn = null;
            int nIndex;
            Channel_Key chnKey;
            int nReturn = 0;
            // With no data reback function, it returns false at once and the control is never
            // called.
            if (m_OnlineGroupChannelManage.IsExistDataRebackFunc() == false)
                return false;

            //组建通道
            lstGroup = m_OnlineGroupChannelManage.GetAllChannelGroup();
            lstChn = new List<Channel_Key>();
            for (nIndex = 0; nIndex < lstGroup.Count; ++nIndex)
            {
                // Only groups that IsLinuxSystemMac accepts are sent for deletion; every other
                // group is skipped.
                if (IsLinuxSystemMac(GetGroupInterfaceType(lstGroup[nIndex]), lstGroup[nIndex].GetInterfaceType()) == false)
                {
                    continue;
                }
                chnKey = new Channel_Key();
                chnKey.m_nChannelGroupID = lstGroup[nIndex].GetChannelGroupID();
                // The IP comes from ChannelGroupGetMachineIP and is cast to string, unlike
                // GetInstrumentSpaceNotEnough, which calls the group's GetMachineIP.
                chnKey.m_strIP = (string)ChannelGroupGetMachineIP(lstGroup[nIndex]);
                lstChn.Add(chnKey);
            }
            // If no group qualifies, it returns false without calling the control.
            if (lstChn.Count == 0)
                return false;


            string strContain;
            strContain = Channel_Key.ConvertToXML(lstChn);
            // Reset to 0 so that only a nonzero value written by the control counts as success.
            nReturn = 0;
            m_HardWareControl.DeleteInstrumentData(strContain, nSaveDay, out nReturn);

            if (nReturn == 0)
                return false;

            return true;
        }

        /// <summary>
        /// 获取空间不足的仪器
        /// </summary>
        /// <param name="lstSpaceNotEnough"></param>
        public void GetInstrumentSpaceNotEnough(out List<Channel_Key> lstSpaceNotEnough)
        {
            List<ChannelGroup> lstGroup = null;
            List<Channel_Key> lstChn = null;
            int nIndex;
            Channel_Key chnKey;
            // The out list is created before any early return, so callers get an empty list rather
            // than null when there are no groups.
            lstSpaceNotEnough = new List<Channel_Key>();
            if (m_OnlineGroupChannelManage.IsExistGroup() == false)
                return;

            //组建通道
            lstGroup = m_OnlineGroupChannelManage.GetAllChannelGroup();
            lstChn = new List<Channel_Key>();
            // Every group is queried here, with no IsLinuxSystemMac filter as in
            // DeleteInstrumentData.
            for (nIndex = 0; nIndex < lstGroup.Count; ++nIndex)
            {
                chnKey = new Channel_Key();
                chnKey.m_strIP = lstGroup[nIndex].GetMachineIP();
                chnKey.m_nChannelGroupID = lstGroup[nIndex].GetChannelGroupID();
                lstChn.Add(chnKey);
            }
            if (lstChn.Count == 0)
                return;


            string strContain = Channel_Key.ConvertToXML(lstChn);
            string strReturn;
            // The selected machines go to the control as XML, and their free space comes back as
            // XML key-value entries.
            m_HardWareControl.GetSelMacFreeSpace(strContain, out strReturn);

            List<Channel_Key_Value> infos;
            Channel_Key_Value.ConvertXMLToString(strReturn, out infos);
            ChannelGroup group;
            int nMinSpace;
            for (int i = 0; i < infos.Count; i++)
            {
                // Entries with status 0 are ignored, as are entries whose group can't be found in
                // the online manager.
                if (infos[i].m_bStatus != 0)
                {
                    if (m_OnlineGroupChannelManage.GetGroupChannel(infos[i].m_nChannelGroupID, infos[i].m_strIP, out group))
                    {
                        //数据回传设备要求更大的剩余空间
                        nMinSpace = 1024;
                        // The threshold is 1024 for groups IsLinuxSystemMac accepts and 250
                        // otherwise, in the same units as m_fltValue. A reading of 300 is reported
                        // for the first kind but not for the second.
                        if (IsLinuxSystemMac(GetGroupInterfaceType(group), group.GetInterfaceType()) == false)
                            nMinSpace = 250;

                        if (infos[i].m_fltValue < nMinSpace)
                            lstSpaceNotEnough.Add(infos[i]);
                    }
                }
            }
        }

        /// <summary>
        /// 获取仪器存储的测量任务
        /// </summary>
        /// <param name="strIP"></param>
        /// <param name="nMachineID"></param>
        /// <returns></returns>
        public List<RebackPrjInfo> GetInstrumentPrjInfo(string strIP, int nMachineID)
        {
            string strPrj;
            m_HardWareControl.GetInstrumentPrjInfo(strIP, nMachineID, out strPrj);
            List<RebackPrjInfo> lstInfo;
            // The stored task list arrives as XML and is parsed into RebackPrjInfo entries.
            RebackPrjInfo.ConvertXMLToString(strPrj, out lstInfo);
            return lstInfo;
        }

        /// <summary>
        /// 删除指定的数据
        /// </summary>
        /// <param name="strMachineIP"></param>
        /// <param name="nMachineID"></param>
        /// <param name="lstPrjName"></param>
        /// <returns></returns>
        public bool DeleteInstrumentInfo(string strMachineIP, int nMachineID, List<string> lstPrjName)
        {
            // Names are joined with '|' and no trailing separator, so ["a", "b"] becomes "a|b" and
            // an empty list becomes an empty string.
            StringBuilder strBuilder = new StringBuilder();
            for (int i = 0; i < lstPrjName.Count; ++i)
            {
                strBuilder.Append(lstPrjName[i]);
                if (i != lstPrjName.Count - 1)
                    strBuilder.Append("|");
            }

            string strPrjName = strBuilder.ToString();
            int nReturn;
            m_HardWareControl.DeleteInstrumentPrj(strMachineIP, nMachineID, strPrjName, out nReturn);
            // The control signals failure with 0; any other value counts as success.
            if (nReturn == 0)
                return false;

            return true;
        }

        /// <summary>
        /// 删除本机所有仪器的指定的任务数据
        /// </summary>
        /// <param name="strPrjName"></param>
        /// <returns></returns>
        public bool DeleteAllInstrumentInfo(string strPrjName)
        {
            int nRet;
            m_HardWareControl.DeleteInstrumentPrjFile(strPrjName, out nRet);
            // As with DeleteInstrumentInfo, a returned 0 means failure and any other value means
            // success.
            if (nRet == 0)
                return false;

            return true;
        }
        #endregion
    }
}
