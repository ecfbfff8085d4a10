/*
 * Sets up and resynchronises a hardware control layer for grouped channels. Init wires the
 * analysis and channel managers into the hardware control, reads the configured group keys and
 * builds signals, and other methods later push channel settings down or pull them back. Two
 * nesting counters are shared by every path: m_ParamCounter decides when the parameter-change
 * events fire, and m_PrePareSampleCounter decides when the prepare-sample flag is set again. Each
 * update method brackets its work between the leave/enter and pre-change/changed pairs, so only
 * the outermost pair takes effect.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using ObdeVio;
using Common;
using AxDHHardWareLib;
using Channel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LorveRa
{
    public partial class HardWareUser : IHardWareCtrl, IMTS, IWriteIO
    {
        /// <summary>
        /// Each call must be matched by one FireParamChanged; listeners get one
        /// EventParamChange/EventParamChanged pair per outermost bracket, however deeply callers
        /// nest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  void FireParamPreChange()
        {
            #region code

            // EventParamChange is raised only on the first of nested calls, when the counter is
            // still 0; each later call just deepens the nesting and must be matched by one
            // FireParamChanged.
            if (m_ParamCounter == 0 && EventParamChange != null)
                EventParamChange(this, new System.EventArgs());
            m_ParamCounter++;

            #endregion
        }
        /// <summary>
        /// 通知参数改变了
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  void FireParamChanged()
        {
            #region code

            // Only the call that brings the counter from 1 back to 0 raises EventParamChanged, so
            // nested pre-change/changed pairs send a single notification when the outermost pair
            // closes.
            if (m_ParamCounter == 1 && EventParamChanged != null)
                EventParamChanged(this, new System.EventArgs());
            m_ParamCounter--;
            // An unmatched FireParamChanged would drive the counter negative and stop the next
            // EventParamChange from firing, so it is held at 0.
            if (m_ParamCounter < 0)
                m_ParamCounter = 0;

            #endregion
        }
 

        /// <summary>
        /// 重新设置参数计数器，也就是将m_ParamCounter置0
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  void ResetParamChangeStatus()
        {
            #region code

            // Drops any open nesting without raising EventParamChanged, so the next
            // FireParamPreChange raises EventParamChange again.
            m_ParamCounter = 0;

            #endregion
        }

        /// <summary>
        /// Opens a prepare-sample bracket: the flag drops to false at once, and the counter records
        /// the depth. For example, two nested leaves give a count of 2, and only the second
        /// matching EnterPrePareSample sets the flag back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private  void LeavePrePareSample()
        {
            #region code

            m_bPrePareSample = false;
            m_PrePareSampleCounter++;

            #endregion
        }
        /// <summary>
        /// Closes one bracket; the flag is restored only when the outermost one closes (count 1 to
        /// 0), and the count is floored at 0 so an extra enter cannot unbalance later pairs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private  void EnterPrePareSample()
        {
            #region code

            if (m_PrePareSampleCounter == 1)
                m_bPrePareSample = true;
            m_PrePareSampleCounter--;
            if (m_PrePareSampleCounter < 0)
                m_PrePareSampleCounter = 0;

            #endregion 
        }

        /// <summary>
        /// The shown code always returns true once it runs to the end; failures inside the hardware
        /// or manager calls surface as exceptions instead. The whole body runs with the
        /// prepare-sample flag cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Init(string strAppPath, string temp_languageType, IAnalysisManage analysisManage,
            GroupChannelManage manage, bool bDemo)
        {
            #region code

            #region 服务器端插件第一次Init代码

            LeavePrePareSample();
            Stopwatch timeWatch = new Stopwatch();
            timeWatch.Start();
            m_CheckSampleStatus.m_MainControl = m_MainController;
            m_OnlineAnalysisManage = analysisManage;
            m_OnlineGroupChannelManage = manage;

            // The unmanaged 1048576-byte buffer is only allocated in binary mode, and
            // GetChannelInfo later hands its address to the hardware control.
            if (m_bUseBinary)
                m_BinaryPoint = Marshal.AllocHGlobal(1048576);

            // The analysis is looked up by a fixed identifier; if it is missing or not an
            // AnalysisMTS, m_AnalysisMTS stays null.
            Analysis analysis = m_OnlineAnalysisManage.FindAnalysis("BE2BAE12-A7F0-4F71-909D-64003DD06C92");
            if (analysis != null)
                m_AnalysisMTS = analysis as AnalysisMTS;
            else
                m_AnalysisMTS = null;

            // The NI cores exist only when the main controller reports support; both get a
            // back-reference to this object.
            if (m_MainController.SupportNICard)
            {
                m_NICore = new NICore();
                m_PFICore = new PFICore();
                m_NICore.m_HardWareCtrl = this;
                m_PFICore.m_HardWareCtrl = this;
            }
            InitInterface();

            ExtraInterface.ExtraInterface.m_OnlineGroupChannelManage = manage;
            ExtraInterface.ExtraInterface.m_MainController = m_MainController;

            // This is a direct cast, so an analysis of another type makes Init throw here.
            m_OnLineAnalysisTime = (AnalysisTime)analysisManage.GetAnalysisByCreate("437EBEBE-DD9B-4F54-96AC-752878ED376B");

            m_OnlineSensor.m_AnalysisTime = m_OnLineAnalysisTime;
            m_OnlineSensor.m_GroupChannelManage = manage;

            m_CheckSampleStatus.m_bSupportHLSample = m_MainController.IsSupportHLSample();

            Utility.WriteLog("Init -> m_HardWareControl.Init = 0", Utility.LogLevel.Info);

            // This requires at least one client code, because the first entry becomes the hardware
            // client serial number.
            List<string> certList = AuthQuery.GetClientCode();
            m_HardWareControl.SetClientSN(certList[0]);
            m_HardWareControl.SetDemoStatus(bDemo ? 1 : 0);

            // In multi-client mode with control type 2, EID information is taken from every
            // channel and sent to clients before the hardware control is initialised.
            if (m_bSupportMultiClient && m_CSControlType == 2)
            {
                m_CheckSampleStatus.m_CSControlType = m_CSControlType;
                var allChannels = m_OnlineGroupChannelManage.GetChannelKeyBaseChannelStyle(CHANNEL_STYLE.CS_UNKNOW);
                UpdateEIDInfoFromChn(allChannels);
                UpdateToClient();
            }

            int nUseType;
            m_HardWareControl.Init(strAppPath, temp_languageType, out nUseType);
            GetPlaneTrigCondition();

            #endregion

            #region 客户端插件第一次Init代码

            string strFilePath;
            int isMultiServer;
            // The hardware reports a file of channel keys plus a multi-server flag, where 1 means
            // true; the keys then fill the default instrument and interface type lists.
            m_HardWareControl.IsMultiHardWareManage(out strFilePath, out isMultiServer);
            List<Channel_Key> groupKey;
            Channel_Key.ConvertXMLToC(strFilePath, out groupKey);
            m_IsMultiHardWareManage = (isMultiServer == 1);

            // Entries are appended, not replaced, so calling Init twice would duplicate the
            // defaults.
            for (int i = 0; i < groupKey.Count; i++)
            {
                m_DefInstrumentType.Add(groupKey[i].m_nChannelGroupID);
                m_DefInterfaceType.Add(groupKey[i].m_nMachineID);
            }

            timeWatch.Stop();
            Utility.WriteLog("Init -> m_HardWareControl.Init = 1" + "\tWatch ElapsedMilliseconds = " + timeWatch.ElapsedMilliseconds, Utility.LogLevel.Info);
            Trace.WriteLine("HardWare Init " + timeWatch.ElapsedMilliseconds.ToString());

            // Camera information is only queried and passed down outside demo mode.
            if (!bDemo)
            {
                string strCameraInfo = GetCameraInfo();
                m_HardWareControl.SetCameraInfo(strCameraInfo);
            }
            CreateAllSignal();

            // The status checker needs the channel manager before CheckStatus, so this assignment
            // must stay ahead of it.
            m_CheckSampleStatus.m_InstrumentManage = m_OnlineGroupChannelManage;
            m_CheckSampleStatus.CheckStatus();
            m_bInit = true;

            EnterPrePareSample();

            bool bRet = true;

            #endregion

            return bRet;
            #endregion
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSampleStatus()
        {
            #region code
            m_CheckSampleStatus.CheckStatus();
            #endregion
        }

        /// <summary>
        /// 恢复所有送到FPGA参数的默认值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  void UseDefaultChannelParam()
        {
            #region code

            // Returns at once when IsNeedDeal reports nothing to send; nothing is reset and the
            // prepare-sample bracket is not opened.
            if(!IsNeedDeal())
                return;

            LeavePrePareSample();

            int nRet = 0;
            // The hardware defaults are restored first; the signals, EID information and hardware
            // setup are then rebuilt from the channel manager in that order.
            m_HardWareControl.ResetDefaultParam(out nRet);
            UpdateAllSignal();

            List<Channel_Key> allEIDChannel = m_OnlineGroupChannelManage.GetChannelKeyBaseChannelStyle(CHANNEL_STYLE.CS_UNKNOW);
            UpdateEIDInfoFromChn(allEIDChannel);

            List<Channel_Key> allKeys = m_OnlineGroupChannelManage.GetAllChannelKey();
            SetupHardWare(allKeys);

            EnterPrePareSample();

            #endregion 
}

        /// <summary>
        /// 更新所有的通道参数到服务器
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DownAndGetAllChannel()
        {
            #region code
            // 先判断是否需要发设置消息
            if (!IsNeedDeal())
                return false;

            // Returns false both when there is nothing to send and while sampling is running; true
            // means the full channel set was sent.
            if (m_CheckSampleStatus.IsSampling())
                return false;

            LeavePrePareSample();

            // The whole channel-group configuration is serialised to a file, whose path is handed
            // to the hardware.
            string strFilePath = m_OnlineGroupChannelManage.ConvertAllChannelGroupToXML();
            int nRet = 0;
            m_HardWareControl.SetAllGroupChannel(strFilePath, out nRet);
            ChangeStartStopRule(0);
            // Listeners see EventParamChange before the signals are rebuilt, and EventParamChanged
            // only after SetupHardWare finishes.
            FireParamPreChange();

            try
            {
                m_MainController.ShowTip(LanguageResource.Message_Info_UpdateChlReportChlErr, false);
                CreateAllSignal();

                List<Channel_Key> eidKeys = m_OnlineGroupChannelManage.GetChannelKeyBaseChannelStyle(CHANNEL_STYLE.CS_UNKNOW);
                UpdateEIDInfoFromChn(eidKeys);

                List<Channel_Key> allKeys = m_OnlineGroupChannelManage.GetAllChannelKey();
                SetupHardWare(allKeys);
                FireParamChanged();
                EnterPrePareSample();
            }
            catch (Exception ex)
            {
                // An exception from the rebuild is logged rather than rethrown, so the method
                // still returns true.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                // The tip shown at the start of the try is hidden on every exit, including after
                // an exception.
                m_MainController.HideTip();
            }
            return true;
            #endregion
        }

        /// <summary>
        /// 处理当客户端通道发布时的逻辑
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateChnFromClient(List<Channel_Key> chnKey)
        {
            #region code
            // Each published key is refreshed from hardware and fed to the time analysis, all
            // inside one parameter-change bracket. Unlike the other update paths, this one leaves
            // the prepare-sample flag untouched.
            FireParamPreChange();
            for (int i = 0; i < chnKey.Count; i++)
            {
                ChannelGroup group;
                HardChannel channel;
                // Keys the channel manager cannot resolve are skipped silently.
                if (m_OnlineGroupChannelManage.GetChannel(chnKey[i], out group, out channel) == false)
                    continue;
                
                GetChannelInfo(channel);
                m_OnLineAnalysisTime.UpdateChannelInfo(group, channel, true);
            }

            // ClientConnected is raised inside the bracket, so its handlers run before
            // EventParamChanged.
            if (ClientConnected != null)
                ClientConnected(this, new EventArgs());
            FireParamChanged();

            #endregion
        }

        /// <summary>
        /// 将客户端所有的分组端道全部更新到HardWare中
        /// bCreateSignal - CreateAllSignal可能导致曲线移位
        /// bSetup - 是否重新设置所有通道
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateAllGroupChannelFromClient(bool bCreateSignal, bool bSetup)
        {
            #region code

            List<Channel_Key> groupKey;

            LeavePrePareSample();
            FireParamPreChange();

            // CreateAllSignal rebuilds the signals from scratch, while UpdateAllSignal refreshes
            // the existing ones.
            if (bCreateSignal)
                CreateAllSignal();
            else
                UpdateAllSignal();

            groupKey = m_OnlineGroupChannelManage.GetChannelKeyBaseChannelStyle(CHANNEL_STYLE.CS_UNKNOW);
            UpdateEIDInfoFromChn(groupKey);

            // Without bSetup, only signals and EID information are refreshed, and no channel is
            // re-sent to the hardware.
            if (bSetup)
            {
                groupKey = m_OnlineGroupChannelManage.GetAllChannelKey();
                SetupHardWare(groupKey);
            }

            FireParamChanged();
            EnterPrePareSample();
            // The link-change notice is raised after both brackets have closed.
            FireMacLinkChange();

            #endregion
        }

        /// <summary>
        /// 设置芯片中某一个Channel的参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DownChannelInfo(HardChannel channel)
        {
            #region code

            // The channel serialises its own parameters into a string, which is sent with the
            // group, machine address, style, channel and cell that identify it.
            string strChnParam = (string)channel.DownChannel();
            int nRet = 0;
            m_HardWareControl.SetChannel(channel.m_nChannelGroupID, channel.m_strMachineIP, channel.m_nChannelStyle,
                channel.m_nChannelID, channel.m_nCellID, strChnParam, out nRet);

            #endregion
        }

        /// <summary>
        /// 从硬件获取某一种Channel的信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetChannelInfo(HardChannel channel)
        {
            #region code

            // In binary mode the hardware writes into the shared unmanaged buffer, and a result of
            // 0 leaves the channel unchanged. Any other result is passed on with the buffer to
            // DownChannelBinaryInfo.
            if (m_bUseBinary)
            {
                int nRet = 0;
                m_HardWareControl.GetChannelFromBinary(channel.m_nChannelGroupID, channel.m_strMachineIP, channel.m_nChannelStyle, channel.m_nChannelID, channel.m_nCellID, m_BinaryPoint.ToInt32(), out nRet);
                if (nRet == 0)
                    return;
                DownChannelBinaryInfo(channel, m_BinaryPoint, nRet);
            }
            else
            {
                int nRet;
                string strChnParam;
                // In text mode the hardware returns the parameters as XML, which the channel
                // parses into itself.
                m_HardWareControl.GetChannel(channel.m_nChannelGroupID, channel.m_strMachineIP, channel.m_nChannelStyle, channel.m_nChannelID, channel.m_nCellID, out strChnParam, out nRet);
                channel.ParseXML(strChnParam);
            }
            #endregion
        }

        /// <summary>
        /// 获取每一通道的使用状态及计数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetChannelUseStatusAndChnNumber(List<Channel_Key> groupKey)
        {
            #region code

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // The requested keys go out as one XML string, and two XML lists come back: per-group
            // channel numbers and per-channel use status. Each list updates the channel manager
            // separately.
            string strKey = Channel_Key.ConvertToXML(groupKey);
            string strNumber;
            string strAllGroup;
            m_HardWareControl.GetChannelStatus(strKey, out strNumber, out strAllGroup);
            List<Channel_Key> number;
            Channel_Key.ConvertXMLToC(strNumber, out number);
            List<Channel_Key> allGroup;
            Channel_Key.ConvertXMLToC(strAllGroup, out allGroup);
            
            m_OnlineGroupChannelManage.UpdateGroupChannelNumber(number);
            m_OnlineGroupChannelManage.UpdateChannelStatus(allGroup);
            stopWatch.Stop();
            Trace.WriteLine("GetChannelUseStatusAndChnNumber " + stopWatch.ElapsedMilliseconds.ToString());
            #endregion
        }
    }
}
