/*
 * Answers run-level and online-channel queries for the project and drives data re-collection.
 * Run-based methods resolve a Run by serial number, or take the active run, and then delegate to
 * that run's sample-data collection, channel-group manager or time analysis. Online-channel
 * methods build a Channel_Key from IP, group, channel, cell and style, and resolve it through the
 * main controller's online channel manager or hardware control. RebackDataEx stops sampling and
 * checks that something needs re-collecting and that disk space suffices. It then builds a list of
 * Channel_Key_Value entries and hands it to the hardware control, remembering the run in
 * m_RebackRunSerial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

using Algorithm;
using Common;
using Channel;
using ObdeVio;
using System.Diagnostics;

namespace Project
{
    public partial class DHProject : ILookupSignal, IOnLineQuery, IProject, ICreatePrjGroup, ITrig, IFindSignal
    {
        /// <summary>
        /// A serial number that matches no run reports no gaps (false); otherwise the run's
        /// sample-data collection decides whether any invalid (no-data) range exists.
        /// </summary>
        public bool IsExistNoDataRange(string strRunSerialNumber)
        {
            Run run = GetRun(strRunSerialNumber);
            if (run == null)
            {
                return false;
            }
            return run.m_SampleDataCollect.IsExistInvalidDataRange();
        }
        /// <summary>
        /// Unlike IsExistNoDataRange, an unknown run yields true, so a missing run reads as if its
        /// gaps were ignored.
        /// </summary>
        public bool IsIgnoreNoDataRange(string strRunSerialNumber)
        {
            Run run = GetRun(strRunSerialNumber);
            if (run == null)
            {
                return true;
            }
            return run.m_SampleDataCollect.IgnoreInvalidRange;
        }
        /// <summary>
        /// Returns false only when no run matches, and in that case nothing is changed, saved or
        /// raised; otherwise the flag is changed, the run is saved, and
        /// EventRunNoDataRangeStatusChange is raised with the serial number.
        /// </summary>
        public bool ChangeIgnoreNoDataRange(string strRunSerialNumber, bool bIgnore)
        {
            Run run = null;
            run = GetRun(strRunSerialNumber);
            if (run == null)
            {
                return false;
            }
            run.m_SampleDataCollect.ChangeIgnoreInvalidRangeStatus(bIgnore);
            run.SaveRun(false);
            if (EventRunNoDataRangeStatusChange != null)
            {
                EventRunNoDataRangeStatusChange(this, new EventPrj(strRunSerialNumber, false));
            }
            return true;
        }

        /// <summary>
        /// A group is created only when a project is open and there is an active run; in every
        /// other case the result is null.
        /// </summary>
        public Group CreatePrjGroup(int type)
        {
            Run run = null;
            run = GetActiveRun();
            if (IsOpenProject())
            {
                if (run != null)
                {
                    return run.CreatePrjGroup(type);
                }
            }
            return null;
        }

        /// <summary>
        /// 重采指定运行的数据
        /// </summary>
        /// <param name="strRunSerialNumber">指定运行号</param>
        /// <returns>是否成功</returns>
        private bool RebackDataEx(string strRunSerialNumber, bool isRebackSomeChannels, List<SignalInfo> lstRebackChannels)
        {
            // Sampling in progress blocks re-collection unless it is scope sampling, which the
            // next step stops so re-collection can proceed.
            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                return false;
            }
            try
            {
                // Sampling is stopped before the run is even looked up, so a request that later
                // fails (unknown run, nothing to re-collect, low disk) still leaves sampling
                // stopped.
                m_MainController.StopSample(false);
                // 停止测量任务
                Run run = GetRun(strRunSerialNumber);
                if (run == null)
                {
                    return false;
                }

                GroupChannelManage groupchannelManage = run.GetChannelGroupManage();
                // Partial re-collection needs at least one channel flagged by
                // GetAllNeedRebackDataChn; full re-collection instead needs IsExistNeedRebackData
                // to be true.
                if (isRebackSomeChannels)//若为指定通道的重采
                {
                    if (groupchannelManage.GetAllNeedRebackDataChn().Count <= 0)
                    {
                        return false;
                    }
                }
                else if (!groupchannelManage.IsExistNeedRebackData())
                {
                    return false;
                }
                //磁盘剩余空间判断
                if (!CheckDiskIsEnough(run, (ulong)run.m_SampleDataCollect.GetTotalDataCount(run.GetChannelGroupManage().GetSampleFreq())))
                {
                    return false;
                }

                long lDestSamplePos;
                bool bLastKeepSample;
                float fTotaltime;

                // lDestSamplePos becomes the target position written into the key-value entries,
                // and bLastKeepSample is later passed to PrePareRebackData.
                run.m_SampleDataCollect.GetKeepSampleInfo(out bLastKeepSample, out lDestSamplePos, out fTotaltime);
                int nRebackID = run.m_SampleDataCollect.m_RebackID;

                List<Channel_Key_Value> lstBackKeyValue;
                int nInstrumentType = 0;//仪器类型(智能仪器和动态仪器)
                int nInterfaceType = 0;//接口类型(组网接口和USB接口)
                if (isRebackSomeChannels)//若为指定通道的重采
                {
                    // In partial mode a single Channel_Key_Value describes every selected channel,
                    // taking the group ID and IP of the first entry; a null or empty list leaves
                    // lstBackKeyValue empty, so the method ends up returning false.
                    lstBackKeyValue = new List<Channel_Key_Value>();
                    if (lstRebackChannels != null && lstRebackChannels.Count > 0)
                    {
                        string strRebackChannels = "";
                        // Joins the channel IDs with commas, e.g. IDs 3, 7 and 12 give "3,7,12",
                        // and m_fltValue2 then carries the count 3.
                        for (int indexChannel = 0; indexChannel < lstRebackChannels.Count; indexChannel++)
                        {
                            strRebackChannels += lstRebackChannels[indexChannel].ChannelId;
                            if (indexChannel != (lstRebackChannels.Count - 1))
                            {
                                strRebackChannels += ",";
                            }
                        }
                        Channel_Key_Value temptKeyValue = new Channel_Key_Value(null);
                        temptKeyValue.m_nChannelGroupID = lstRebackChannels[0].ChannelGroupID;
                        temptKeyValue.m_strIP = lstRebackChannels[0].MachineIP;
                        temptKeyValue.m_nValue3 = lDestSamplePos;
                        temptKeyValue.m_fltValue2 = lstRebackChannels.Count;
                        temptKeyValue.m_fltValue4 = 1;//=0/=1/=2(不校准补偿/暂时未用/   5536重采An变间、An间的数据)
                        temptKeyValue.m_strPath = strRebackChannels;//逗号分隔的通道ID的字符串
                        lstBackKeyValue.Add(temptKeyValue);

                        //获取仪器类型信息
                        SignalInfo channelInfo = lstRebackChannels[0];// 目前在界面上只允许选择一个通道
                        // Instrument and interface types come from the hardware channel of the
                        // first selected channel, looked up as an analog channel; if no hardware
                        // channel is found, both stay 0.
                        Channel_Key ckey = new Channel_Key();
                        ckey.m_nChannelGroupID = channelInfo.ChannelGroupID;
                        ckey.m_strIP = channelInfo.MachineIP;
                        ckey.m_nChannelID = channelInfo.ChannelId;
                        ckey.m_nCellID = channelInfo.CellID;
                        ckey.m_nChannelStyle = (int)ChannelStyle.Channel_Analog;
                        ChannelGroup group;
                        HardChannel hardChannel;
                        groupchannelManage.GetChannel(ckey, out group, out hardChannel);
                        if (hardChannel != null)
                        {
                            nInstrumentType = hardChannel.m_nInstrumentType;
                            nInterfaceType = hardChannel.m_nInterfaceType;
                        }
                    }
                }
                else
                {
                    // In full mode the channel-group manager supplies one entry per machine for
                    // the destination position, and the types come from the m_RebackInstrumentType
                    // and m_RebackInterfaceType fields rather than from a channel.
                    lstBackKeyValue = run.GetChannelGroupManage().GetNeedRebackDataMachineInfo(lDestSamplePos);
                    nInstrumentType = m_RebackInstrumentType;
                    nInterfaceType = m_RebackInterfaceType;
                }

                // Each entry's m_nChannelID is overwritten with the run's m_RebackID, so in these
                // entries that field carries the re-collection ID, not a channel number.
                for (int i = 0; i < lstBackKeyValue.Count; i++)
                {
                    lstBackKeyValue[i].m_nChannelID = nRebackID;
                }
                // The order is: prepare the time analysis, record the run in m_RebackRunSerial,
                // send the run directory down, then start RebackData, whose result becomes the
                // method's result.
                if (lstBackKeyValue.Count > 0)
                {
                    run.GetTimeAnalysis().PrePareRebackData(bLastKeepSample);
                    m_RebackRunSerial = strRunSerialNumber;

                    m_MainController.GetHardWareCtrl().DownRunDir(run.GetRunInfo().RunDir);

                    bool bres = m_MainController.GetHardWareCtrl().RebackData(
                        nInstrumentType, nInterfaceType,
                        run, run.GetRebackName(),
                        run.GetChannelGroupManage(),
                        lstBackKeyValue);
                    return bres;
                }

            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace and shown in a message box, and the
                // method then returns false.
                Utility.WriteLog(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message);
            }
            return false;
        }        


        /// <summary>
        /// EventDataChange is raised with a null sender and null arguments, so handlers cannot rely
        /// on either.
        /// </summary>
        public void UpdateShowData()
        {
            if (EventDataChange != null)
            {
                EventDataChange(null, null);
            }
        }

        public IMTS GetMTSQuery()
        {
            return m_MainController.GetMTSQuery();
        }
        /// <summary>
        /// 获取所有通道硬件参数最新的零位漂移值
        /// </summary>
        public List<Analog_Key> GetAllChannelZeroValue()
        {
            // Converts each Channel_Key returned by the hardware control into an Analog_Key,
            // keeping the order; an empty hardware list gives an empty result.
            List<Analog_Key> lstAnalogKeys = new List<Analog_Key>();
            List<Channel_Key> lstKeys = m_MainController.GetHardWareCtrl().GetAllChannelZeroValue();
            for (int i = 0; i < lstKeys.Count; i++)
            {
                Analog_Key key = lstKeys[i].ConvertToAnalogKey();
                lstAnalogKeys.Add(key);
            }
            return lstAnalogKeys;
        }
        /// <summary>
        /// 大范围修改在线参数
        /// </summary>
        public void ModifyOnlineParam(string ip,
                                      int groupchannelID,
                                      int channelID,
                                      int cellID,
                                      int channelStyle,
                                      int paramID,
                                      string paramvalue,
                                      bool bSethard)
        {
            // All five address parts form the key; ModifyParam also receives bSethard and a fixed
            // true final argument.
            Channel_Key key = new Channel_Key();
            key.m_strIP = ip;
            key.m_nChannelGroupID = groupchannelID;
            key.m_nChannelID = channelID;
            key.m_nCellID = cellID;
            key.m_nChannelStyle = channelStyle;
            m_MainController.GetHardWareCtrl().ModifyParam(key, paramID, paramvalue, bSethard, true);
        }
        /// <summary>
        /// 大范围查询获取在线参数
        /// </summary>
        public string GetOnlineChnParamValue(string ip,
                                             int groupchannelID,
                                             int channelID,
                                             int cellID,
                                             int channelStyle,
                                             int paramID)
        {
            Channel_Key key = new Channel_Key();
            key.m_strIP = ip;
            key.m_nChannelGroupID = groupchannelID;
            key.m_nChannelID = channelID;
            key.m_nCellID = cellID;
            key.m_nChannelStyle = channelStyle;
            ChannelGroup group;
            HardChannel hchannel;
            // A channel that the online manager cannot resolve yields an empty string rather than
            // null.
            if (m_MainController.GetOnLineGroupChannelManage().GetChannel(key, out group, out hchannel) == false)
            {
                return "";
            }
            return m_MainController.GetHardWareCtrl().GetParamValue(hchannel, paramID);
        }
        public bool IsOnlineChnBalance(string ip, int groupchannelID, int channelID)
        {
            // Cell ID and channel style are fixed at 0 for this lookup, and a channel that cannot
            // be found counts as balanced (true).
            Channel_Key key = new Channel_Key();
            key.m_strIP = ip;
            key.m_nChannelGroupID = groupchannelID;
            key.m_nChannelID = channelID;
            key.m_nChannelStyle = 0;
            key.m_nCellID = 0;
            ChannelGroup group;
            HardChannel hchannel;
            if (m_MainController.GetOnLineGroupChannelManage().GetChannel(key, out group, out hchannel) == false)
            {
                return true;
            }
            return hchannel.IsBalance();
        }
        public bool IsSupportBalanceReresultDisplay(int instrumentType)
        {
            return m_MainController.GetHardWareCtrl().IsSupportBalanceResultDisplay(instrumentType);
        }
        public int GetCSMode()
        {
            return m_MainController.GetCSControlMode();
        }

        #region 菜单名称
        public string GetMenuName()
        {
            return m_MainController.GetMenuName();
        }
        #endregion

        #region 模块名称
        public string GetModuleName()
        {
            return m_MainController.GetModuleName();
        }
        #endregion

        public long GetPrjDriverFreeSpace()
        {
            // The directory is that of the open project, or the project-creation directory when no
            // project is open.
            string strProjectDir = null;
            if (IsOpenProject())
            {
                strProjectDir = GetProjectDir();
            }
            else
            {
                ProjectRunParam runParam = m_MainController.GetProjectRunParam();
                strProjectDir = runParam.CreateProjectDir;
            }
            long lSize = -1;
            // Only the first two characters are used as the drive, e.g. "D:\Data\Prj" gives "D:";
            // a null path, or one of two characters or fewer, returns -1 without asking for a
            // size.
            if (strProjectDir != null && strProjectDir.Length > 2)
            {
                string strDriver = strProjectDir.Substring(0, 2);
                DHDriveInfo.GetDriverLeftSize(strDriver, out lSize);
            }
            return lSize;
        }
        /// <summary>
        /// 当打开项目后要进行驱动的检查，将驱动器上的项目运行进行删除操作
        /// </summary>
        public void CheckActiveRunValid()
        {
            Run runActive = GetActiveRun();
            if (runActive == null)
            {
                return;
            }
            // lstNoAnanlyse is filled only when the active run has zero sample-data ranges.
            long lRet = runActive.m_SampleDataCollect.GetSampleDataRangeCount();
            try
            {
                List<DATAPOS> lstNoAnanlyse = null;
                if (lRet == 0)
                {
                    runActive.m_SampleDataCollect.GetExistDataInfo(0, 0, -1, out lstNoAnanlyse);
                }
                //判断是否有可自动创建运行的
                if (runActive != null && m_MainController.GetProjectRunParam().IsAutoCreateRun )
                {
                    //找到项目路径
                    string strDriverPath = GetProjectDir();
                    //赋值到AutoDelRunDir
                    Utility.WriteLog("AutoDelRunDir " + strDriverPath, Utility.LogLevel.Error);
                    AutoDelRunDir(strDriverPath, true);
                }
                else if (m_MainController.GetOnLineGroupChannelManage().m_SoftSampleParam.IsAllShowTrigNewRun() && lstNoAnanlyse.Count <= 0)
                { //若自动创建运行号的情况
                    DeleteRun(runActive.GetRunInfo().RunSerialNumber);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from these checks are logged and not rethrown.
                ObdeVio.Utility.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// 解算频谱分析时重置运行，主要是要定位到分析的位置偏移值
        /// </summary>
        public void ResetTimeFileBySpectrumAnalysis(Run run)
        {
            // The analysis is looked up by a fixed identifier; only its first group is examined,
            // and within it only the first algorithm whose GetAlgorithmType is 1.
            Analysis analysis = run.GetAnalysis("85D1EA8B-AEF5-4FF3-9EAF-F9436E94C21F");
            if (analysis == null || analysis.Groups == null || analysis.Groups.Count == 0)
            {
                return;
            }
            Group group = analysis.Groups[0];
            DHAlgorithm dhalgorithm = null;
            foreach (DHAlgorithm alg in group.Algorithms)
            {
                if (alg.GetAlgorithmType() == 1)
                {
                    dhalgorithm = alg;
                    break;
                }
            }
            if (dhalgorithm == null)
            {
                return;
            }
            object obpos = null;
            // The "TrigPos" value must be a non-empty List<DATAPOS>; a failed read, another type
            // or an empty list leaves the run untouched, and otherwise the list goes with the
            // run's serial number to IntercepteRunOwnData.
            bool bRet = dhalgorithm.GetParamValue("TrigPos", null, out obpos);
            if (!bRet)
            {
                return;
            }
            List<DATAPOS> lstExistData = obpos as List<DATAPOS>;
            if (lstExistData == null)
            {
                return;
            }

            if (lstExistData.Count == 0)
            {
                return;
            }
            this.IntercepteRunOwnData(run.m_RunSerialNumber, lstExistData);
        }


        public bool IsAllowKeepSample()
        {
            // Each check below can veto: the first one that fails returns false, and true is
            // returned only when every check passes.
            Run run = GetActiveRun() as Run;
            ProjectRunParam runParamInfo = m_MainController.GetProjectRunParam() as ProjectRunParam;
            if (runParamInfo == null)
            {
                return false;
            }
            GroupChannelManage groupchannelManage = m_MainController.GetOnLineGroupChannelManage();
            // When the licence registers module 1201, resuming sampling is always refused.
            if (ObdeVio.AuthQuery.IsAllowLoadModule("1201"))
            {
                return false;
            }
            groupchannelManage = m_MainController.GetOnLineGroupChannelManage();
            //定义标识，用来判断网络异常等情况造成的传感器断开能照常进行续采，但*.dh中断电续采，状态不允许本次采集信息写入*.dh中的情况
            if (groupchannelManage.GetStoreType() != 2)
            {
                return false;
            }
            if (!groupchannelManage.m_SoftSampleParam.IsAllowKeepSample())
            {
                return false;
            }
            if (run == null)
            {
                return false;
            }
            // Both the active run's channel manager and the online one must have at most one team
            // ID, so two team IDs in either refuses.
            if (run.GetChannelGroupManage().GetAllTeamID().Count > 1)
            {
                return false;
            }
            if (groupchannelManage != null)
            {
                if (groupchannelManage.GetAllTeamID().Count > 1)
                {
                    return false;
                }
            }
            if (!groupchannelManage.IsContinueSample())
            {
                return false;
            }
            // The online output channels must all run at the online manager's sample frequency.
            if (!groupchannelManage.IsOutDataSameFreq(groupchannelManage.GetSampleFreq()))
            {
                return false;
            }
            StringBuilder sbFlag = new StringBuilder();
            // The run's channel setup must match the online one, and only a result of exactly 1
            // counts as a match; the text written into sbFlag is not used here.
            if (run.GetChannelGroupManage().IsKeepContinueSameParam(groupchannelManage, false, out sbFlag) != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares only the part before the first backslash after making sure each path ends with
        /// one, e.g. "C:\A\B" and "C:\X" both reduce to "C:" and match; the comparison is ordinal
        /// and case-sensitive, so "c:" and "C:" differ, and a null on either side returns false.
        /// </summary>
        private static bool IsSameFilePath(string path1, string path2)
        {
            //添加为了开启AutoDelRunDir 后不会出现对相同项目路径的判断失败
            if (path1 == null || path2 == null)
                return false;

            if (path1.EndsWith("\\"))
            {
                path1 = path1.Trim();
            }
            else
            {
                path1 += "\\";
            }
            if (path2.EndsWith("\\"))
            {
                path2 = path2.Trim();
            }
            else
            {
                path2 += "\\";
            }
            int index1 = path1.IndexOf("\\", 0);
            int index2 = path2.IndexOf("\\", 0);
            path1 = path1.Substring(0, index1);
            path2 = path2.Substring(0, index2);

            if (path1.Equals(path2))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reports the main controller's sampling state unchanged, including scope sampling, which
        /// RebackDataEx treats separately.
        /// </summary>
        public bool IsSampling()
        {
            return m_MainController.IsSampling();
        }

    }
}
