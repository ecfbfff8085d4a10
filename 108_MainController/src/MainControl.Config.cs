/*
 * Collects the controller's public entry points for balancing, wireless mode, sampling state,
 * signal lookup and analysis setup, plus the startup configuration reader. ReadCfg copies
 * SystemParameter keys from an INI file into instance fields and into static switches on other
 * classes, so its values apply process-wide. For some software and package types it writes values
 * back before reading them. Hardware-changing calls pass through guard checks, stop sampling, then
 * act. Most other methods hand work to the instrument search object, the online controller or the
 * project, through small static cast helpers.
 */
using System;
using System.Collections.Generic;
using Common;
using ObdeVio;
namespace MainController
{
    /// <summary>
    /// 主要控制类：①采集模块，②CS通信模块，③数据查询模块，④数据分析模块，⑤数据处理（过滤，选择等）
    /// </summary>
    public partial class MainControl : Project.ICreateManage, Common.IMainController, Algorithm.IFindSignal
    {
        #region  公共方法
        /// <summary>
        /// 单台设备通道值调零
        /// </summary>
        /// <remarks>
        /// 三个地方以此接口为准：
        /// 1、在线主菜单里选择单台设备调零；
        /// 2、设备弹出框的设备调零按钮
        /// 
        /// </remarks>
        /// <param name="keyBalanceChn">需要调零的设备的所有通道</param>
        public void SingleBalance(List<Channel.Channel_Key> keyBalanceChn)
        {
            // Each guard below returns silently, so the caller cannot tell which check refused the
            // balance; sampling is touched only after all four pass.
            if (m_SearchInstrument.IsExistClientControl()) //别人正在操作
            {
                return;
            }

            // 支持返回调零标识
            if (!m_SearchInstrument.IsSupportBalance())
            {
                return;
            }

            if(!this.IsZeroOrBalanceFreqSupport())
            {
                return;
            }
            //正在测试需要停止
            if (this.IsSampling() && !this.IsScopeSample())
            {
                // Normal (non-scope) sampling blocks balancing; only an idle state or scope
                // sampling goes on to the steps below.
                return;
            }
            // Acquisition is stopped before the hardware balance and scope sampling is started
            // afterwards, so even a device that was idle ends up scope sampling once this returns.
            StopSample(false);
            this.GetHardWareCtrl().SingleBalanceOperate(keyBalanceChn);
            this.ScopSample();
        }

        /// <summary>
        /// 通知OnLineView是否锁定
        /// </summary>
        /// <param name="bLock">锁定</param>
        public void ChangeLockViewStatus(bool bLock)
        {
            // Only stores the flag; nothing here redraws or notifies the view.
            m_IsLockView = bLock;
        }

        /// <summary>
        /// 写调试信息
        /// </summary>
        /// <param name="strInfo">需要写的信息</param>
        public bool WriteDebugLog(string strInfo)
        {
            // Gated by m_IsDebug, which ReadCfg sets from the "Debug" key; the method returns true
            // whether or not anything was written.
            if (m_IsDebug)
            {
                Utility.WriteLog(strInfo, Utility.LogLevel.Debug);
            }

            return true;
        }

        /// <summary>
        /// 改变采样状态
        /// </summary>
        /// <param name="bSample">是否启动</param>
        /// 三个菜单调用:
        /// 1、工具栏跨模块采集按钮
        /// 2、在线刷新模块停止按钮
        /// 3、在线刷新模块采集按钮
        public void ChangeSampleStatus(bool bSample)
        {
            // The current check status is fetched from the instrument search object and passed to
            // SetCheckStatus together with the requested on or off state.
            SetCheckStatus(FetchCheckSampleStatus(m_SearchInstrument), bSample);
        }
        /// <summary>
        /// 在终端转到虚拟通道状态下，改变终端的属性值
        /// 影响的参数为：系统参数。无线
        /// </summary>
        /// <param name="bWireless"></param>
        public void ChangeWireLess(bool bWireless)
        {
            // Same gate as SingleBalance: normal sampling refuses the change, so the stop below is
            // reached only while scope sampling. Unlike SingleBalance, scope sampling is not
            // restarted afterwards.
            if (this.IsSampling() && !this.IsScopeSample())
            {
                return;
            }

            if (this.IsSampling()) // 正在采集
            {
                StopSample(false);
            }
            //修改成员变量
            m_IsWireless = bWireless;
            //修改设备管理里的属性数据
            SetWirelessEnabled(m_SearchInstrument, bWireless);

            //修改Ini参数文件的SystemParameter、Wireless参数
            ObdeVio.CommonIniFile iniFile = new ObdeVio.CommonIniFile(ValteRio.HardWareCfgPath);
            // Persisted as "1" or "0" so that ReadCfg's "Wireless" != 0 test restores the same
            // mode on the next load.
            string strValue = bWireless ? "1" : "0";
            iniFile.WriteString("SystemParameter", "Wireless", strValue);
        }
        /// <summary>
        /// 更新查询信息文件
        /// </summary>
        public void UpdateQueryInfoFile()
        {
            // Built by plain concatenation, so m_AppPath needs a trailing separator to give a path
            // such as <app>\config\<language>\QueryInfo.xml.
            string xmlPath = m_AppPath + @"config\" + MultiLanguage.LanguageType + @"\QueryInfo.xml";
            SetIniFilePath(xmlPath);

            // Runs after SetIniFilePath so the refresh picks up the file for the current language.
            m_SearchInstrument.UpdateMemeter();
        }

        /// <summary>
        /// 更新材料文件
        /// </summary>
        public void UpdateMaterialFile()
        {
            RefreshMaterial(m_SearchInstrument);
        }

        /// <summary>
        /// 设置回放状态
        /// </summary>
        /// <param name="isPlayback"></param>
        public void SetPlayback(bool isPlayback)
        {
            this.m_IsPlayback = isPlayback;
        }
        /// <summary>
        /// 读取设置信息
        /// </summary>
        protected void ReadCfg(ObdeVio.CommonIniFile iniFile, bool bDemo)
        {
            // Demo mode overrides whatever interface and instrument types the file holds.
            m_DefaultInterface = iniFile.ReadInt("SystemParameter", "InterfaceType", 0);
            m_DefaultInstrument = iniFile.ReadInt("SystemParameter", "InstrumentType", 0);
            if (bDemo)
            {
                m_DefaultInterface = 4;
                m_DefaultInstrument = 27;
            }

            // Only MultiClient = 1 lets MainServer choose the control type. For example,
            // MultiClient=1 and MainServer=0 gives m_CSControlType 0, while MultiClient=0 always
            // gives 1.
            int iMultiClient = iniFile.ReadInt("SystemParameter", "MultiClient", 0);
            int iMainServer = iniFile.ReadInt("SystemParameter", "MainServer", 1);
            if (iMultiClient == 1)
            {
                m_CSControlType = iMainServer;
                m_SearchInstrument.m_bSupportMultiClient = true;
            }
            else
            {
                m_CSControlType = 1;
            }

            // These writes come before the NTPSync read further down. For PlaneSoft, a
            // ValrolorPackage therefore yields m_bValrolorSnapShot = true and any other package
            // false. TeacherStudentSoft with an unlisted package writes nothing.
            if ((string)GetSoftType(m_SoftInfo) == "PlaneSoft")
            {
                if (m_SoftInfo.PackageType == "MTSPackage")
                {
                    iniFile.WriteString("SystemParameter", "NTPSync", "0");
                    iniFile.WriteString("SystemParameter", "MTS", "1");
                    iniFile.WriteString("SystemParameter", "OutDataSource0", "0");
                }
                else if (m_SoftInfo.PackageType == "ValrolorPackage")
                {
                    iniFile.WriteString("SystemParameter", "NTPSync", "1");
                    iniFile.WriteString("SystemParameter", "MTS", "0");
                }
                else
                {
                    iniFile.WriteString("SystemParameter", "NTPSync", "0");
                    iniFile.WriteString("SystemParameter", "MTS", "0");
                    iniFile.WriteString("SystemParameter", "OutDataSource0", "0");
                }
            }
            else if ((string)GetSoftType(m_SoftInfo) == "TeacherStudentSoft")
            {
                if (m_SoftInfo.PackageType == "TeacherPackage")
                {
                    iniFile.WriteString("SystemParameter", "IsSupportUserMgr", "1");
                }
                else if (m_SoftInfo.PackageType == "StudentPackage")
                {
                    iniFile.WriteString("SystemParameter", "IsSupportUserMgr", "0");
                }
            }

            // Copied only after the multi-client branch has settled the value, and before
            // m_SearchInstrument.ReadCfg runs.
            m_SearchInstrument.m_CSControlType = m_CSControlType;

            m_bEVLENORCustom = iniFile.ReadInt("SystemParameter", "ZSYUser", 0) == 1;
            m_bValrolorSnapShot = iniFile.ReadInt("SystemParameter", "NTPSync", 0) == 1;
            m_bSupportHLSample = iniFile.ReadInt("SystemParameter", "SupportHLSample", 0) == 1;
            m_NeedSampleTime = iniFile.ReadInt("SystemParameter", "SampleTime", 1800);

            m_bUseClock = iniFile.ReadInt("SystemParameter", "UseClock", 1) == 1;
            m_bSendAllData = iniFile.ReadInt("SystemParameter", "ZSYSendAllData", 1) == 1;
            m_NetMBytes = iniFile.ReadInt("SystemParameter", "ZSYNetMBytes", 1);
            m_bUseGroupAllowInstant = iniFile.ReadInt("SystemParameter", "GroupInstant", 0) == 1;
            m_bManySampleSelChnShow = iniFile.ReadInt("SystemParameter", "ManySampleSelChnShow", 0) == 1;
            m_CSSendDataType = iniFile.ReadInt("SystemParameter", "CSSendDataType", 0);

            // These assignments set static members, so they affect every instance of those
            // classes, not just this controller.
            Algorithm.FileProxy.m_NeedJump = iniFile.ReadInt("SystemParameter", "NeedJumpData", 1) == 1;

            //按通道输出
            LorveRa.RealTimeDataOutput.m_bSplitOut = iniFile.ReadInt("SystemParameter", "OutSerialPerMac", 0) == 1;
            Channel.BaseChannel.m_flt5916HFreq = iniFile.ReadInt("SystemParameter", "5916HFreq", 5);

            // Called after m_bSupportMultiClient and m_CSControlType are set on the search object,
            // so its own configuration read sees them.
            m_SearchInstrument.ReadCfg(iniFile);

            m_IsOneGroupMacCount = iniFile.ReadInt("SystemParameter", "GroupMacCount", 1);

            m_Project.m_CanLoadRunCount = iniFile.ReadInt("SystemParameter", "MaxRun", 32);
            //允许超载
            m_IsAllowOverload = iniFile.ReadInt("SystemParameter", "AllowOverloadChat", 0) == 1;

            m_IsSecondAmp = iniFile.ReadInt("SystemParameter", "SecondAmp", 0) != 0;
            m_ShowTeam = iniFile.ReadInt("SystemParameter", "ShowTeam", 0) != 0;
            m_IsWireless = iniFile.ReadInt("SystemParameter", "Wireless", 0) != 0;
            m_IsDebug = iniFile.ReadInt("SystemParameter", "Debug", 0) != 0;
            m_PerProcessCount = iniFile.ReadInt("SystemParameter", "ProcessCount", 1024);

            m_ChatMaxLineCount = iniFile.ReadInt("SystemParameter", "ChatMaxLineCount", 16);

            iniFile.ReadInt("SystemParameter", "DefScopeSampleStatus", 1);

            // Kept in a local and applied only at the end of the method.
            int iAllowScope = iniFile.ReadInt("SystemParameter", "AllowScope", 1);
            m_AutoScaleCoief = Convert.ToDouble(iniFile.ReadString("SystemParameter", "AutoScaleCoief", "0.0078125"));

            m_Query.m_RotateValue = iniFile.ReadInt("SystemParameter", "RotateValue", 1000);
            m_IsMisaLiaScrew = iniFile.ReadInt("SystemParameter", "IsMisaLiaScrew", 0) == 1;

            m_IsScrollIntoView = iniFile.ReadInt("SystemParameter", "IsScrollIntoView", 0) == 1;

            Channel.StrainParam.m_b3818YOld = iniFile.ReadInt("SystemParameter", "Old3818Y", 0) != 0;
            LoadMiddleDataConfig(iniFile);

            Channel.StrainParam.m_bUseCoief = iniFile.ReadInt("SystemParameter", "StrainUseCoief", 1) == 1;
            // The default 5242880 is 5 × 1024 × 1024 bytes.
            Algorithm.FileProxy.m_MaxBufferSize = iniFile.ReadInt("SystemParameter", "CalMaxBufferSize", 5242880);

            Algorithm.SignalAttri.g_bRenneliaKeyPhaseHide = iniFile.ReadInt("SystemParameter", "KeyPhaseHide", 1) == 1;
            Algorithm.SignalAttri.g_bSaveTrigEvent = iniFile.ReadInt("SystemParameter", "SaveTrigEvent", 1) == 1;

            //输出文件大小
            string outFileMaxSizeStr = iniFile.ReadString("SystemParameter", "OutFileMaxSize", "1073741824");

            long outFileMaxSize;
            // TryParse keeps a bad value from throwing. An empty or non-numeric OutFileMaxSize
            // leaves g_MaxOutFileSize unchanged, while the default string gives 1073741824
            // (1024³).
            if (!string.IsNullOrEmpty(outFileMaxSizeStr)
              && long.TryParse(outFileMaxSizeStr, out outFileMaxSize))
            {
                Algorithm.Signal.g_MaxOutFileSize = outFileMaxSize;
            }

            //数据上报服务器IP地址
            int count = iniFile.ReadInt("SystemParameter", "ServerCount", 1);//检查文件中ServerCount这个key的value值，即server的个数
            for (int index = 0; index < count; index++)
            {
                string strIP;
                if (index == 0)
                {
                    strIP = iniFile.ReadString("SystemParameter", "ServerIP", "127.0.0.1");
                }
                else
                {
                    string keyServerIp = string.Format("{0}{1}", "ServerIP", index + 1);//ServerIP2,ServerIP3
                    strIP = iniFile.ReadString("SystemParameter", keyServerIp, "");//配置文件中keyServerIp对应的IP
                }
                if (!string.IsNullOrEmpty(strIP))//IP不空
                {
                    Channel.GroupChannelManage.m_AllServerIP.Add(strIP);//将IP加到m_AllServerIP容器末尾
                }
            }

            Channel.GroupChannelManage.m_bCSUseIP = iniFile.ReadInt("SystemParameter", "CSUseIP", 1) == 1;

            //数据上报域名地址
            for (int index = 0; index < count; index++)
            {
                // The first domain is added even when empty, unlike the numbered ones. With
                // ServerCount ≥ 1, m_AllDomain therefore gains at least one entry per call.
                if (index == 0)
                {
                    string strCurDomainAdr = iniFile.ReadString("SystemParameter", "DomainName", "");
                    Channel.GroupChannelManage.m_AllDomain.Add(strCurDomainAdr);
                }
                else
                {
                    string keyDomainName = string.Format("{0}{1}", "DomainName", index + 1);//DomainName2,DomainName3
                    string domainAddress = iniFile.ReadString("SystemParameter", keyDomainName, "");//配置文件中keyDomainName对应的address

                    if (!string.IsNullOrEmpty(domainAddress))
                    {
                        Channel.GroupChannelManage.m_AllDomain.Add(domainAddress);//将address加到m_AllDomain容器末尾
                    }
                }
            }

            LoadParamConfig(m_ParamOperator, iniFile);

            Channel.EIDAssManage.m_bSupportSort = iniFile.ReadInt("SystemParameter", "SupportSort", 0) == 1;
            // With sorting disabled, IDs 219 and 220 are taken out of the supported list;
            // List.Remove does nothing if they are already absent.
            if (!Channel.EIDAssManage.m_bSupportSort)
            {
                Channel.EIDAssManage.m_lstCanSupportID.Remove(219);
                Channel.EIDAssManage.m_lstCanSupportID.Remove(220);
            }

            // This only clears the flag; AllowScope = 1 leaves m_bCfgAllowScopeStatus at whatever
            // value it already had.
            if (iAllowScope == 0)
            {
                m_bCfgAllowScopeStatus = false;
            }
        }

        /// <summary>
        /// 创建一个运行实例,只用于同时读取数据
        /// </summary>
        /// <param name="bOnLineStatus">是否在线状态</param>
        /// <param name="strDir">文件存储路径</param>
        /// <param name="passParam">采集数据与事件集合</param>
        /// <param name="prjAnalysis">工程分析对象</param>
        /// <returns>返回已创建的实例</returns>
        public Algorithm.IAnalysisManage CreateAnalysisManage(bool bOnLineStatus, string strDir, Algorithm.PassParam passParam, Algorithm.Analysis prjAnalysis)
        {
            // The new manager gets its data and events from passParam, but shares this
            // controller's project, plugin manager, query object and the static unit list by
            // reference rather than owning copies.
            Algorithm.AnalysisManage analysismanager = new Algorithm.AnalysisManage(bOnLineStatus, strDir);
            analysismanager.m_SampleDataCollect = passParam.datacollect;
            analysismanager.m_EventCollect = passParam.eventcollect;
            analysismanager.m_OnlineSignalQuery = m_OnLineController;

            analysismanager.m_PrjAnalysis = prjAnalysis;
            analysismanager.m_Project = this.m_Project;
            analysismanager.m_AnalysisPluginManage = this.m_AnalysisPluginManage;
            analysismanager.m_lstAnalysisType = this.m_AnalysisPluginManage.AnalysisTypes;
            analysismanager.m_Query = this.m_Query;
            analysismanager.m_lstUnit = Channel.IniCfgQuery.m_lstUnit;

            return analysismanager;
        }

        /// <summary>
        /// 请求客户端处理
        /// </summary>
        /// <param name="cmdID"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool DealClientRequest(int cmdID, string info)
        {

            // The CS process object does the actual handling; its result is returned unchanged.
            return HandleClientRequest(this.m_CSProcess, cmdID, info);

        }


        /// <summary>
        /// 查找信号
        /// </summary>
        /// <param name="strRunSerialNumber"></param>
        /// <param name="SignalType"></param>
        /// <param name="strSerialNumber"></param>
        /// <returns></returns>
        public Algorithm.Signal FindSignal(string strRunSerialNumber, int SignalType, string strSerialNumber)
        {
            // The literal "OnLineRunSerialNumber" routes the lookup by type to the online
            // controller. Any other run serial is looked up by name in the project. A non-null
            // result that is not an Algorithm.Signal throws InvalidCastException at the cast.
            if (strRunSerialNumber == "OnLineRunSerialNumber")
            {
                return (Algorithm.Signal)FindSignalByType(this.m_OnLineController, SignalType, strSerialNumber);
            }
            else
            {
                return (Algorithm.Signal)FindSignalByName(this.m_Project, strRunSerialNumber, SignalType, strSerialNumber);
            }
        }
        /// <summary>
        /// 改变分析方法类型
        /// </summary>
        /// <param name="sender">调用者</param>
        /// <param name="args">函数参数</param>
        public void AnalysisTypeChange(object sender, ChangeAnalysisTypeSelArgs args)
        {
            // The online analysis manager is updated first, then the project, with the same list
            // of existing types.
            this.m_OnLineController.m_AnalysisManage.ExistAnalysisType(args.lstexistAnalysisType);
            this.m_Project.ExistAnalysisType(args.lstexistAnalysisType);
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 设置高速采样文件路径
        /// </summary>
        /// <param name="info"></param>
        private void SetHighSpeedSampleFilePath(Algorithm.Sample_Info info)
        {
            // Nothing is set unless the sample info asks for high-speed sampling and the
            // instrument supports it.
            if (!info.m_IsHighSpeedSample)
            {
                return;
            }
            if (!IsHighSpeedSampleSupported(this.m_SearchInstrument))
            {
                return;
            }

            // File paths and offsets for every time group are gathered from the last saved count
            // and handed to the instrument in one call.
            List<Channel.Channel_Key_Value> lstTimeFile = ((Algorithm.AnalysisTime)GetOnLineAnalysisTimeOf(m_OnLineController)).GetAllTimeGroupFilePathAndOffset(info.m_LastSaveCount);
            this.m_SearchInstrument.SetHighSpeedPath(lstTimeFile);
        }

        /// <summary>
        /// 重新加载自动化实例的业务
        /// </summary>
        public void ResetAutoCreateRun()
        {
            // Delegates to ResetAutoRunState with this controller's automatic-run process object.
            ResetAutoRunState(this.m_AutoCreateRunProcess);
        }
        /// <summary>
        /// 关闭计算机
        /// </summary>
        private void ShutdownComputer()
        {
            // Sampling is stopped before the shutdown command is issued.
            this.StopSample(false);
            RunDosCommand("shutdown -s");
        }

        /// <summary>
        /// This helper and the ones below take object and cast to a fixed type, so passing anything
        /// else throws InvalidCastException.
        /// </summary>
        internal static object GetOnLineAnalysisTimeOf(object e)
        {
            return ((DHOnLineController)e).GetOnLineAnalysisTime();
        }

        internal static object GetAnalysisByCreateKey(object e, object o)
        {
            // The key is cast to string before the lookup, so a non-string key fails at the cast.
            return ((Algorithm.IAnalysisManage)e).GetAnalysisByCreate((string)o);
        }

        internal static bool HasLostDataNeedingReback(object e)
        {
            return ((LorveRa.HardWareUser)e).IsExistLostDataNeedReback();
        }
        internal static bool IsClientSerialNumberValid(object e)
        {
            return ((Channel.GroupChannelManage)e).IsClientSNCorrect();
        }

        internal static bool IsVideoEnabled(object e)
        {
            return ((Algorithm.DHSystemParam)e).IsUseVideo;
        }


        #endregion
    }
}
