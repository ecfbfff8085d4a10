/*
 * Runs a sampling session on the acquisition hardware. StartSampling calls InitAndStartHardware to
 * load the channel lists and link settings. It then starts one background thread that checks the
 * firmware and the stop-cause state, and a second thread that resends buffered channel data over
 * the socket. StopSampling undoes this through StopHardware and DestroyHardware, raises the status
 * callback with 2 and closes the socket. The m_bStopHardware flag is shared: StartSampling clears
 * it, StopHardware sets it, and InitAndStartHardware checks it between stages so it can give up
 * early.
 */
using System;
using System.Text;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Channel;
using Utils;
using ObdeVio;
using Algorithm;
using Common;
using ChannelSign;
using ExtraInterface;
using AnalysisFlow;
using DHMedia;
using DHMedia.Core;
using AxDHHardWareLib;

namespace LorveRa
{
	public partial class HardWareUser : Common.IHardWareCtrl, Algorithm.IMTS, Algorithm.IWriteIO
	{
		public HardWareUser()
		{
			// Creates the channel helpers and an empty serial-ID array, so _suporSerIDs is never
			// null before the start thread replaces it. The sample-round counter starts at zero.
			_hardChannel = new HardChannel();
			_channelGroupManage = new GroupChannelManage();
			m_bStopHardware = false;
			m_nSampleCount = 0;
			_suporSerIDs = new string[0];

		}

		private void StopHardware()
		{
			// Guard that makes repeated calls harmless. Only the first call after StartSampling
			// cleared the flag sets it and signals the wait handle.
			if (m_bStopHardware) return;
			
			m_bStopHardware = true;

			// Wakes whatever is blocked on the wait handle so it can see m_bStopHardware and stop.
			m_EventWaitHandle.Set();
		}

		public void StartSampling()
		{
			// Cleared first so InitAndStartHardware does not read a stop request left over from
			// the previous session.
			m_bStopHardware = false;
			// The worker threads below start only when initialisation succeeds.
			if (!InitAndStartHardware()) return;

            // Clearing both samples keeps the resend thread idle, because it continues at its null
            // check until both are set again.
            m_refSample = null;
            m_hwSample = null;
            try
            {
                // An existing registration is dropped, and any exception from that is swallowed,
                // before this instance takes its place.
                if (ExtraInterface.ExtraInterface.HardWareCtl != null)
                {
                    ExtraInterface.ExtraInterface.HardWareCtl = null;
                }
            }
            catch { }
            // This instance is registered as the global hardware control.
            ExtraInterface.ExtraInterface.HardWareCtl = this;
            // This thread runs alongside the rest of StartSampling. The status callback and the
            // resend thread start without waiting for the firmware and stop-cause checks below.
            System.Threading.Thread thread = new Thread(delegate()
            {
                try
                { 
                    AxDHHardWareLib.AxRenbeTo hwTime = AxDHHardWareLib.AxRenbeTo.Instance;
                    // Reloads the stored hardware parameters, so the checks below read persisted
                    // values rather than in-memory state.
                    _hardWareParam.ReStore();
                    //从软件端获取硬件端的版本号
                    int nVer = hwTime.GetVersion(); 
                    // An old firmware version is only logged. Sampling goes on regardless.
                    if (nVer < AxDHHardWareLib.AxRenbeTo.nHardWareMaxSupportVer)
                    {
                        hwTime.WriteLog("The firmware is out of date!");
                    }
                    hwTime.ChangeClientType(2);
                    hwTime.ChangeBoardType(2);                    
                    hwTime.WriteLogs("[start 1] is success.");

                    Project project = ExtraInterface.ExtraInterface.ProjectMng as Project;
                    if (project == null) return;
                    // The used-voltage-channel status sent to the board is 1 when isRunMachine is
                    // set after ReStore, and 0 otherwise.
                    if (_hardWareParam.isRunMachine)
                    {
                        hwTime.SetUsedVoltChannelStatus(1);
                    }
                    else
                    {
                        hwTime.SetUsedVoltChannelStatus(0);
                    }

                    //调包后重新获取
                    _suporSerIDs = GroupChannelManage.GetSupportSerIdArr(_channelGroupManage.GetSampleParam().InterfaceType, _channelGroupManage.GetSampleParam().InstrumentType);
                    // When the interface/instrument pair has supported serial IDs, the last one in
                    // the array is kept. An empty or null result leaves the stored value
                    // unchanged.
                    if (_suporSerIDs != null && _suporSerIDs.Length > 0)
                        _hardWareParam.m_strSupportSerialSignalID = _suporSerIDs[_suporSerIDs.Length - 1];
 
                    //往板上塞入序列ID
                    hwTime.SetClientSN(ClientSNNoCrypto);

                    hwTime.SetDemoStatus(0);
                    _hardWareParam.m_nDemoStatus = 0;
                    _hardWareParam.Store();
                    // A previous time-out restarts the time window from now and clears the cause.
                    // Execution then falls through to mark the state as STOP_SAMPLE_BEFORE.
                    if (_hardWareParam.m_nStopCause == (int)HardWareParam.StopCause.STOP_TIME_OUT)
                    {
                        hwTime.StartTime = DateTime.Now;
                        _hardWareParam.m_nStopCause = (int)HardWareParam.StopCause.STOP_NONE;
                        _hardWareParam.Store();
                    }
                    //当延长发送失败时，检查是否超过1个小时，如果超过1个小时提示超时；否则提示设置延长时间失败
                    else if (_hardWareParam.m_nStopCause == (int)HardWareParam.StopCause.STOP_CHANGE_ERR)
                    { 
                        // Remaining minutes equal MaxLastTime minus elapsed minutes. With
                        // MaxLastTime 60 and 45 minutes elapsed, the result is 15, so the cause
                        // stays STOP_CHANGE_ERR. With 70 minutes elapsed it is -10, so the cause
                        // becomes STOP_TIME_OUT. Both branches return before the state is set to
                        // STOP_SAMPLE_BEFORE.
                        TimeSpan span =DateTime.Now - hwTime.StartTime;
                        int nTmp = (int)hwTime.MaxLastTime - (int)span.TotalMinutes;
                        if (nTmp <= 0)
                        {
                            _hardWareParam.m_nStopCause = (int)HardWareParam.StopCause.STOP_TIME_OUT;
                            hwTime.WriteLog("The sample time is too long.");
                            _hardWareParam.Store();
                            return;
                        }
                        else
                        {
                            _hardWareParam.m_nStopCause = (int)HardWareParam.StopCause.STOP_CHANGE_ERR;
                            hwTime.WriteLog("Set max sample time fail.");
                            _hardWareParam.Store();
                            return;
                        }
                    }
                    // Reached only when the stop cause was neither a change error nor, before its
                    // reset, a time-out.
                    _hardWareParam.m_nStopCause = (int)HardWareParam.StopCause.STOP_SAMPLE_BEFORE;
                    _hardWareParam.Store();
                }
                catch (Exception exc)
                {
                    // Any failure in the thread is only written to the hardware log, with message
                    // and stack trace. It does not stop sampling or reach the caller.
                    AxDHHardWareLib.AxRenbeTo hwTime = AxDHHardWareLib.AxRenbeTo.Instance;
                    hwTime.WriteLogs(exc.Message);
                    hwTime.WriteLogs(exc.StackTrace);
                }
            });

            thread.IsBackground = true;
			thread.Start();
			// Marks the session as started and timestamps it right after the thread is launched,
			// not after it finishes.
			m_bStart = true;
            m_nStartTime = DateTime.Now;
            if (ChangeSampleStatus != null)
                ChangeSampleStatus(1, this.GetStopCause());

            m_sysStoreStopwatch.Restart();

            // The resend loop gets sockComm as its thread argument and casts it back to
            // SocketClientComm.
            m_thr = new Thread(new ParameterizedThreadStart(ReSendBackgroundData));
            m_thr.IsBackground = true;
            m_thr.Start(sockComm);
		}

        #region 重发数据设定

        /// <summary>
        /// Shared loop counter for the resend thread. It is never reset, so it keeps counting
        /// across sessions.
        /// </summary>
        int inx = 0;
        /// <summary>
        /// 重新发送数据线程函数
        /// </summary>
        /// <param name="ssarg"></param>
        void ReSendBackgroundData(object ssarg)
        {
            // Loops until one of the quit flags is set. Each pass re-reads the resend channels
            // from point 0 and sends one block per channel.
            SocketClientComm sscom = (SocketClientComm)ssarg;
 
            while (true)
            {
                // Reads the counter and then increments it. The loop ends once the value read
                // equals int.MaxValue.
                if (inx++ >= int.MaxValue)
                    break;
                if (m_IsQuitBack || quitAcquireProcess || ConsumerThread.QUITSAMPLE)
                {
                    break;
                }

                // Nothing is sent until resending is requested and both the reference and hardware
                // samples are present.
                if (!m_IsResendBackData || m_refSample == null || m_hwSample == null)
                    continue;

                brch = _channelGroupManage.GetBackResendChannels();
                if (brch == null)
                    continue;


                // nLen is the reference channel count written into each packet. It is forced to 0
                // when the reference channel's Value is false, which also skips reading reference
                // data.
                int nLen = m_refSample.ResendDataRefChn.Length;
                if (!m_refSample.ResendDataRefChn.Value)
                {
                    nLen = 0;
                }
                int nSmpPoints = m_refSample.SamplePoints;

                int nRecvPoint = 0;
                int nSendPoint = 0;

                // 2 << 20 is 2,097,152, the largest block requested from GetBackVoltData in one
                // call.
                int nOneMaxLen = 2 << 20;//发送一次数据的最大长度200万
                int nResSand = 0;
                // Converts the sample type size from bits to bytes, so a 32-bit type gives 4.
                int nByteSiz = m_refSample.ResendDataRefChn.Type.Size()/8;
                foreach (var ch in brch)
                {
                    ref_serque.Clear();
                    // nRes is treated as a byte count: it advances the send offset directly and is
                    // divided by nByteSiz to advance the point count.
                    int nRes = m_hwSample.GetBackVoltData(ch.Value.GetChnNo(), nRecvPoint, nOneMaxLen, ref_chn[0]);
                    if (nLen > 0)
                    {
                        nResSand = m_hwSample.GetBackVoltData(m_refSample.ResendDataRefChn.Value, nRecvPoint, nOneMaxLen, ref_chn[1]);
                        // When reference data is used and its length differs from the channel's,
                        // the channel is skipped and neither counter advances for it.
                        if (nResSand != nRes)
                            continue;
                    }
                    // Runs exactly once. The break after the try/catch ends it whether the send
                    // worked or not, so a failed send is only logged and the counters below still
                    // advance.
                    while (true)
                    {
                        // The buffer needs at least 20 header bytes plus the sample bytes. If
                        // DATAINDICATELEN plus sizeof(ushort) is smaller than 20, BlockCopy throws
                        // and the catch logs it.
                        int nLastLen = HardWareUser.DATAINDICATELEN;
                        try
                        {
                            ushort sChnNo = ch.Value.GetChnNo();
                            nLastLen += ref_chn[0].Length;
                            nLastLen += sizeof(ushort);

                            int nStartPos = 0;

                            
                            byte[] buff = new byte[nLastLen];
                            // Header layout is: group ID (int), work status (ushort), channel
                            // number (ushort), data format (byte), state flags (byte), send offset
                            // (int), sample count (int), reference count (ushort), then the raw
                            // samples. BitConverter writes in the machine's byte order.
                            Buffer.BlockCopy(BitConverter.GetBytes(GetChanelGroupID(ch.Value)), 0, buff, 0,  sizeof(int));
                            nStartPos += sizeof(int);
                            Buffer.BlockCopy(BitConverter.GetBytes((ushort)Channel.OtherChannel.ChannelWorkStatus.WORK), 0, buff, nStartPos, sizeof(ushort));
                            nStartPos += sizeof(ushort);
                            Buffer.BlockCopy(BitConverter.GetBytes(sChnNo), 0, buff, nStartPos, sizeof(ushort));
                            nStartPos += sizeof(ushort);
                            Buffer.BlockCopy(BitConverter.GetBytes((byte)ch.Value.DataFormat), 0, buff, nStartPos, sizeof(byte));
                            nStartPos += sizeof(byte);
                            Buffer.BlockCopy(BitConverter.GetBytes((byte)((byte)Channel.OtherChannel.HardChannelState.GetInformation | (byte)Channel.OtherChannel.HardChannelState.GetData)), 0, buff, nStartPos, sizeof(byte));
                            nStartPos += sizeof(byte);
                            Buffer.BlockCopy(BitConverter.GetBytes(nSendPoint), 0, buff, nStartPos, sizeof(int));
                            nStartPos += sizeof(int);
                            // Sample count is bytes divided by sample size. For example, 8192
                            // bytes of 32-bit samples gives 2048.
                            Buffer.BlockCopy(BitConverter.GetBytes(ref_chn[0].Length/nByteSiz), 0, buff, nStartPos, sizeof(int));
                            nStartPos += sizeof(int);
                            //参考通道个数
                            Buffer.BlockCopy(BitConverter.GetBytes((ushort)nLen), 0, buff, nStartPos, sizeof(ushort));
                            nStartPos += sizeof(ushort);
                            Buffer.BlockCopy(ref_chn[0], 0, buff, nStartPos, ref_chn[0].Length);
                            nStartPos += ref_chn[0].Length;
                            // The packet is framed by the same two-byte marker before and after
                            // the payload, so the sent length is the buffer length plus 4.
                            var bss = BitConverter.GetBytes((ushort)0xC0C0).ToList();
                            bss.AddRange(buff);
                            bss.AddRange(BitConverter.GetBytes((ushort)0xC0C0));
                            buff = bss.ToArray();
                            sscom.CurrentSocket.Send(buff);
                            Console.WriteLine("Send:" + buff.Length);
                        }
                        catch (Exception exc)
                        {
                            var strr = Utility.ConvertExceptionAsString(exc);
                            Utility.WriteLog(strr);
                        }
                        break;
                    }


                    // nRecvPoint counts samples and nSendPoint counts bytes. For example, 4096
                    // bytes at 4 bytes per sample adds 1024 and 4096.
                    nRecvPoint += (nRes / nByteSiz);
                    nSendPoint += nRes;
                }
                

                // Once the summed sample count across channels reaches the sample's point total,
                // resending is switched off and later passes idle at the top check.
                lock (this)
                {
                    if (nRecvPoint >= nSmpPoints)
                    {
                        m_IsResendBackData = false;
                        brch = null;
                    }
                }
            }
        }
        #endregion
        public void StopSampling()
		{
            // Order matters: the stop flag and wait handle are set before teardown. Listeners get
            // status 2 only after the channel lists are cleared.
            StopHardware();
            DestroyHardware();
            if (ChangeSampleStatus != null)
                ChangeSampleStatus(2, this.GetStopCause());

            if (sockComm != null)
                sockComm.CloseSocket();
            // Resets the completed-round count, so GetReceiveCount reads 0 after a stop.
            m_nSampleCount = 0;
            m_bStart = false;
        }

		/// <summary>
		/// Incremented nowhere in this code. It is only set to 0 in the constructor and in
		/// StopSampling.
		/// </summary>
		private Int64 m_nSampleCount;//完整采集轮数
		public long GetReceiveCount()
		{
            return m_nSampleCount;
		}

		private bool InitAndStartHardware()
		{
            // Collects progress texts stage by stage. They are written to the hardware log once,
            // after the channel checks pass.
            StringBuilder strErrorMsg = new StringBuilder();
            DHMediaAssembler.BaseObjectFactory objectFactory = DHMediaAssembler.ObjectFactory.Instance;

            // Used as a block that runs once. Every failure leaves by returning false, and
            // reaching the end returns true.
            do
            {
                Project project = ExtraInterface.ExtraInterface.ProjectMng as Project;
                if (project == null) return false;
                SoftSampleParam softSampleParam = SoftSampleParam.Get(project.ActiveSampleStream.SoftParamFile);
                DoorShutParam doorShutParam = DoorShutParam.Get(project.ActiveSampleStream.SampleDoorShutParamFile);

                _hardWareTime = AxDHHardWareLib.AxRenbeTo.Instance;
                // Subscribes the lost-data handler on each call. DestroyHardware removes it with a
                // new delegate, which matches because delegate equality compares target and
                // method.
                _hardWareTime.LostDataEvent += new AxDHHardWareLib._DHHardWareEvents_LostDataEventEventHandler(OnLostDataEvent);
                _hardWareTime.SetCameraInfo(softSampleParam.CameraAddrInfo);

                // If the hardware cannot be created, setup stops before any parameters are stored.
                if (!CreateHardware()) return false;

                int nRunState = _hardWareTime.RunStatus;
                _hardWareParam.m_nRunState = nRunState;

                // isRunMachine is stored as true here, before Init and Store persist the
                // parameters.
                _hardWareParam.isRunMachine = true;
                _hardWareParam.Init();
                _hardWareParam.Store();

                _ampChannel.LoadFromStore();
                _voltChannel.LoadFromStore();


                if (_channelGroupManage.IsExistValrolorFun())
                {
                    strErrorMsg.Append(ObdeVio.MultiLanguage.GetText(37001));
					ValrolorFunStatus statusValrolorFun = new ValrolorFunStatus();
                    string statusStr = System.IO.File.ReadAllText(ValrolorFunStatus.GetFileName(_channelGroupManage.ValrolorNoType));
					statusValrolorFun.Load(statusStr);
					// Single-power setups use group 3 and dual-power setups use groups 1 and 2.
					// The second set of positions below is filled only when PowerGroup is above 0.
					which = statusValrolorFun.PowerGroup > 0 ? (int)WhichGroupStop.Group12 : (int)WhichGroupStop.Group3;

                    int nGrp = GetValrolorGroup(statusValrolorFun);
					// Channel positions are scaled by CHANNEL_MAX_COUNT, so position 2 becomes 2 *
					// CHANNEL_MAX_COUNT.
					nPosI1 = statusValrolorFun.GroupChannelPosEx[nGrp, (int)WhichValrolorChannel.ICE] * OtherChannel.CHANNEL_MAX_COUNT;
					nPosEx1 = statusValrolorFun.GroupChannelPosEx[nGrp, (int)WhichValrolorChannel.ExM] * OtherChannel.CHANNEL_MAX_COUNT;
					nPosPower1 = statusValrolorFun.GroupChannelPosEx[nGrp, (int)WhichValrolorChannel.Power] * OtherChannel.CHANNEL_MAX_COUNT;
					nGroup1 = GetGroupByGroupID(project, statusValrolorFun.GroupIDEx[nGrp]);

                    if (statusValrolorFun.PowerGroup > 0) //双通道才有第二个通道
                    {
                        nGrp = GetSecondValrolorGroup(statusValrolorFun);
                        nPosI2 = statusValrolorFun.GroupChannelPosEx[nGrp, (int)WhichValrolorChannel.ICE] * OtherChannel.CHANNEL_MAX_COUNT;
                        nPosEx2 = statusValrolorFun.GroupChannelPosEx[nGrp, (int)WhichValrolorChannel.ExM] * OtherChannel.CHANNEL_MAX_COUNT;
                        nPosPower2 = statusValrolorFun.GroupChannelPosEx[nGrp, (int)WhichValrolorChannel.Power] * OtherChannel.CHANNEL_MAX_COUNT;
                        nGroup2 = GetGroupByGroupID(project, statusValrolorFun.GroupIDEx[nGrp]);
                    }
                }

                _channelGroupManage.GetSampleParam().SetSampleControlTimeOptions();

                //判断内通道是否包含采集的数据

                strErrorMsg.Append(MultiLanguage.GetText(37002));

                // Voltage channels are built first and then amp channels. Both are appended to the
                // shared receive lists, and the buffer factory is refreshed after each stage.
                _voltChannel = _channelGroupManage.PopulateDataRefreshSoitwareParamFactory(_voltChannel, _voltList, _voltMap, _voltListChnGrp, _voltMapChnGrp);
                _voltChannel.Store();

                _recvList.AddRange(_voltList);
                _recvListChnGrp.AddRange(_voltListChnGrp);

                objectFactory.RefreshBuffDataRefreshSectionFactory(true);

                // A stop requested during population aborts setup here and in the later checks.
                if (m_bStopHardware) return false;

                strErrorMsg.Append(MultiLanguage.GetText(37003));

                _ampChannel = _channelGroupManage.PopulateDataRefreshSoitwareParamFactory(_ampChannel, _ampList, _ampMap, _ampListChnGrp, _ampMapChnGrp);
                _ampChannel.Store();

                _recvList.AddRange(_ampList);
                _recvListChnGrp.AddRange(_ampListChnGrp);

                objectFactory.RefreshBuffDataRefreshSectionFactory(true);
                if (m_bStopHardware) return false;

                // Setup fails only when both lists are null or empty. One non-empty list is enough
                // to go on.
                if ((_ampList == null || _ampList.Count < 1)
                    && (_voltList == null || _voltList.Count < 1))
                {
                    _hardWareTime.WriteLog(MultiLanguage.GetText(37004));
                    return false;
                }
                strErrorMsg.Append(MultiLanguage.GetText(37005));
                // The same sum, amp plus voltage channels, is stored as both the amp count and the
                // total count.
                _hardWareParam.StoreAMPCount(_ampList.Count + _voltList.Count);
                _hardWareParam.StoreAllCount(_ampList.Count + _voltList.Count);

                //初始化ICEPower
                _channelGroupManage.ValrolorICETime = _hardWareTime.ValrolorICETime;
                _channelGroupManage.ValrolorPowerTime = _hardWareTime.ValrolorPowerTime;
                //初始化ICEPower
                _channelGroupManage.ValrolorIceChannel = _hardWareTime.IceChannel;
                _channelGroupManage.ValrolorPowerChannel = _hardWareTime.ValrolorPowerChannel;

                _channelGroupManage.LinkTypeOld = _hardWareTime.LinkType;
                //发送带外通道采样参数
                ExtraChannel.ExtraChannelMgr.Instance.SendParamOut();

                strErrorMsg.Append(MultiLanguage.GetText(37006));
                // Link setup happens only in real-time output mode. Otherwise link status is reset
                // to defaults and SendLink(0) is sent.
                if (_hardWareParam.m_nDataOutMode == TimeConst.REAL_DATA_OUT_MODE_REALTIMEDATA)
                {
                    if (!_channelGroupManage.GetSampleParam().UseConstLink)
                    {
                        _channelGroupManage.SetNotLinkParam();
                    }

                    if (_channelGroupManage.GetSampleParam().UseConstLink)
                    {
                        // Maps CloseLinkType to a (close type, link) pair: 0 gives (1,2), 1 gives
                        // (2,2), 2 gives (0,2), 3 gives (0,1), 4 gives (0,3), 5 gives (0,4), and
                        // any other value gives (0,1).
                        switch (_channelGroupManage.GetSampleParam().CloseLinkType)
                        {
                            case 0:
                                _hardWareTime.CloseLinkType = 1;
                                _hardWareTime.SendLink(2);
                                break;
                            case 1:
                                _hardWareTime.CloseLinkType = 2;
                                _hardWareTime.SendLink(2);
                                break;
                            case 2:
                                _hardWareTime.CloseLinkType = 0;
                                _hardWareTime.SendLink(2);
                                break;
                            case 3:
                                _hardWareTime.CloseLinkType = 0;
                                _hardWareTime.SendLink(1);
                                break;
                            case 4:
                                _hardWareTime.CloseLinkType = 0;
                                _hardWareTime.SendLink(3);
                                break;
                            case 5:
                                _hardWareTime.CloseLinkType = 0;
                                _hardWareTime.SendLink(4);
                                break;
                            default:
                                _hardWareTime.CloseLinkType = 0;
                                _hardWareTime.SendLink(1);
                                break;
                        }
                    }
                    else
                    {
                        // Without a constant link, the non-link parameters are applied above and
                        // link 0 is sent.
                        _hardWareTime.CloseLinkType = 0;
                        _hardWareTime.SendLink(0);
                    }
                    if (m_bStopHardware) return false;

                    _channelGroupManage.SetLinkDelayParam(_channelGroupManage.GetSampleParam().UseAllBestDev);

                    strErrorMsg.Append(MultiLanguage.GetText(37007));

                    _ampChannel.LoadAVChnInfo(_ampList, _channelGroupManage);
                    _ampChannel.SetLinkStatus(_ampList, _channelGroupManage);

                    _voltChannel.LoadAVChnInfo(_voltList, _channelGroupManage);
                    _voltChannel.SetLinkStatus(_voltList, _channelGroupManage);

                    // Both channel objects are replaced by the results of
                    // LoadYieldChannelInfoFromOldParam, so any earlier references to them go
                    // stale.
                    _voltChannel = _channelGroupManage.LoadYieldChannelInfoFromOldParam(_voltChannel, _hardWareTime);
                    _ampChannel = _channelGroupManage.LoadYieldChannelInfoFromOldParam(_ampChannel, _hardWareTime);

                    if (m_bStopHardware) return false;
                }
                else
                {
                    _ampChannel.SetLinkStatusDefault();
                    _voltChannel.SetLinkStatusDefault();

                    _channelGroupManage.SetNotLinkParam();
                    _hardWareTime.SendLink(0);

                    _channelGroupManage.SetLinkDelayParam(_channelGroupManage.GetSampleParam().UseAllBestDev);

                    _voltChannel = _channelGroupManage.LoadYieldChannelInfoFromOldParam(_voltChannel, _hardWareTime);
                    _ampChannel = _channelGroupManage.LoadYieldChannelInfoFromOldParam(_ampChannel, _hardWareTime);
                }

                // Repeats the empty-channel check after link setup, logging a different message.
                if ((_ampList == null || _ampList.Count < 1)
                    && (_voltList == null || _voltList.Count < 1))
                {
                    _hardWareTime.WriteLog(MultiLanguage.GetText(37008));
                    return false;
                }

                if (m_bStopHardware) return false;

                strErrorMsg.Append(MultiLanguage.GetText(37009));

                _hardWareTime.WriteLog(strErrorMsg.ToString());

                //向服务器取Sn序列号并保存
                WriteSN();

                // A channel sync source is replaced by the bottom or master source, picked by the
                // SYN_MASTERAMP_SLAVEVOL constant.
                if (_channelGroupManage.GetSampleParam().SyncSource == TimeConst.SYNC_SOURCE_CHANNEL)
                {
                    _channelGroupManage.GetSampleParam().SyncSource = TimeConst.SYN_MASTERAMP_SLAVEVOL
                        ? TimeConst.SYNC_SOURCE_BOTTOM
                        : TimeConst.SYNC_SOURCE_MASTER;
                }

                _hardWareParam.AllChannelOriGroup = _channelGroupManage.GetAllChannelOriGroup();
                _hardWareParam.Store();

                _hardwareSection = _buffDataRefreshSectionFactory.GetHardwareSection(project.ActiveSampleStream);
                _sampleDoorShutParam = DoorShutParam.Get(project.ActiveSampleStream.SampleDoorShutParamFile);
                // Door-shut links are copied into the hardware section only when both the
                // loop-send and current-position entries are enabled with 1.
                if (_sampleDoorShutParam != null && _sampleDoorShutParam.LoopSendDataPos.IsEnable == 1 && _sampleDoorShutParam.CurPosLinkInfo.IsEnable == 1)
                {
                    _hardwareSection.CopyArray(_sampleDoorShutParam.CurPosLinkInfo.GetAllLinks());
                    _hardwareSection.CopyArray(_sampleDoorShutParam.LoopSendDataPos.GetAllLinks());
                }
                // A reference channel of -1 means there is none. Otherwise a receive handler is
                // attached that casts its event args and forwards them to OnHardwareReceive2.
                if (_hardwareSection._RefChannel != -1)
                {
                    var args = objectFactory.CreateHardwareReceiveEventArgs2(_hardwareSection._RefChannel);
                    EventHandler eh = (o, e) => { OnHardwareReceive2((HardwareReceiveEventArgs2)e); };
                    args.ReceivedData += eh;
                }
                strErrorMsg.Append(MultiLanguage.GetText(37011));

            } while (false);

            return true;
		}


		private void DestroyHardware()
		{
            if (_hardWareTime != null)
            {
                // Unsubscribes only when the hardware object exists, and clears the started flag
                // in every case.
                _hardWareTime.LostDataEvent -= new AxDHHardWareLib._DHHardWareEvents_LostDataEventEventHandler(OnLostDataEvent);
            }
			m_bStart = false;

			DestroyNotifyThread();
		}

		private void DestroyNotifyThread()
        {
            try
            {
                // Moves the voltage and amp entries into the receive lists before the per-type
                // lists and maps are cleared.
                _recvList.AddRange(_voltList);
                _recvList.AddRange(_ampList);

                _recvListChnGrp.AddRange(_voltListChnGrp);
                _recvListChnGrp.AddRange(_ampListChnGrp);

                _voltList.Clear();
                _ampList.Clear();

                _voltListChnGrp.Clear();
                _ampListChnGrp.Clear();

                _voltMap.Clear();
                _ampMap.Clear();
                _mapChnMap.Clear();
                _voltMapChnGrp.Clear();
                _ampMapChnGrp.Clear();

                // Clears the stream's sync, wait-start and door-shut flags when a project is
                // loaded.
                if (Project.Instance != null)
                {
                    Project.Instance.ActiveSampleStream.SetAMVSyncFlags(1006, 0x00);
                    Project.Instance.ActiveSampleStream.SetWaitStartFlag(1006, 0x00);
                    Project.Instance.ActiveSampleStream.SetDoorShutState(1006, 0x00);
                    Project.Instance.ActiveSampleStream.SetDoorShutRecord(1006, 0x00);
                }
            }
            catch(System.Exception ex)
            {
                // Any error during teardown is shown in a message box instead of being thrown to
                // StopSampling.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

		public void AddEventHandler(Common.EventHandler e)
		{
            // The handler is forwarded only when a main control is registered. Otherwise it is
            // silently dropped.
            if (null != ExtraInterface.ExtraInterface.MainCtl)
			{
                ExtraInterface.ExtraInterface.MainCtl.AddEventHandler(e);
			}
		}

		private List<IOReceiver> m_receives;
		public List<IOReceiver> GetIOReceivers()
		{
			// Returns the list itself, so callers share it with this instance.
			return m_receives;
		}

        public int CloseOutVolt()
        {
            // Stops the socket if one exists and always returns 0.
            if (sockComm != null)
                sockComm.Stop();
            return 0;
        }

		private BinaryReceiveData[] m_ReceData = null;
		public BinaryReceiveData[] GetIODataReceive()
		{
			// Returns the array field as-is. It stays null unless assigned elsewhere.
			return m_ReceData;
		}

        public bool IsSampling()
        {
            // Defers to the status checker only when sampling has started, checking is enabled and
            // a checker exists. Otherwise it reports the started flag.
            if (m_bStart && m_bCheckSampleStatus)
            {
                if (m_CheckSampleStatus != null)
                {
                    return m_CheckSampleStatus.IsSampling();
                }
            }

            return m_bStart;
        }

        /// <summary>
        /// 是否在扫描中.
        /// </summary>
        public bool IsScopeSample()
        {
            // Calls the checker without a null test, so m_CheckSampleStatus must be set before
            // this is called.
            return this.m_CheckSampleStatus.IsScopeSample();
        }
    }
}
