/*
 * Applies channel use-flag changes, parameter edits, parameter pastes and channel info changes to
 * the local channel model, the online analysis object and the acquisition hardware. Each public
 * entry point checks IsNeedDeal, directly or through the overload it forwards to, and does nothing
 * when it returns false. Otherwise it brackets its work with FireParamPreChange and
 * FireParamChanged. Channel keys are looked up in m_OnlineGroupChannelManage, and keys that are
 * not found are skipped. Each found HardChannel and m_OnLineAnalysisTime are updated, and the
 * change is sent to m_HardWareControl as XML key lists. Use-flag changes on normal channels also
 * pause with LeavePrePareSample, resume with EnterPrePareSample and re-read sample parameters,
 * while parameter and info changes re-assign sample rates and raise ChangeSampleParam.
 */
using Algorithm;
using Channel;
using Common;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace LorveRa
{
    /// <summary>
    /// 采集卡集成类
    /// </summary>
    public partial class HardWareUser: IHardWareCtrl,IMTS,IWriteIO
    {
        /// <summary>
        /// 改变不关联通道的使用状态
        /// </summary>
        /// <param name="lstchannelinfo"></param>
        ///  <param name="bUse">使用还是不使用</param>
        public void ChangeNotAssicateChannelUsedFlag(List<Channel_Key> lstchannelinfo, bool bUse)
        {
            // When IsNeedDeal returns false the method returns before any event fires or any
            // channel is touched.
            if (!IsNeedDeal())
                return;

            FireParamPreChange();

            for (int index = 0; index < lstchannelinfo.Count; index++)
            {
                Channel_Key key = lstchannelinfo[index];

                ChannelGroup tempGroupchannel;
                HardChannel temp;
                // Only non-associated channels are looked up here, and missing keys are skipped
                // locally.
                if (!m_OnlineGroupChannelManage.GetNotAssicateChannel(key, out tempGroupchannel, out temp))
                {
                    continue;
                }

                temp.m_bChanUsedFlag = bUse;

                //调用任务解析算法中改变通道状态的方法
                m_OnLineAnalysisTime.ChangeChannelUsedFlag(temp, bUse);
            }

            // FireParamChanged runs before the hardware call below, so listeners see the local
            // flags before m_HardWareControl is told.
            FireParamChanged();

            // The whole input list is serialized, including keys that were not found locally. The
            // bool is mapped to 1 or 0 for the hardware interface.
            string strXML = Channel_Key.ConvertToXML(lstchannelinfo);
            int nUse = 0;
            if (bUse)
                nUse = 1;

            m_HardWareControl.ChangeNotAssicateChnUsedStatus(strXML, nUse);
        }

        /// <summary>
        /// 改变通道使用状态
        /// </summary>
        /// <param name="lstchannelinfo"></param>
        ///  <param name="bUse">使用还是不使用</param>
        public void ChangeOutDataChannelUsedFlag(List<Channel_Key> lstchannelinfo, bool bUse)
        {
            // Same flow as the non-associated variant, but channels are looked up among the
            // output-data channels.
            if (!IsNeedDeal())
                return;

            FireParamPreChange();

            for (int index = 0; index < lstchannelinfo.Count; index++)
            {
                Channel_Key key = lstchannelinfo[index];

                ChannelGroup tempGroupchannel;
                HardChannel temp;
                if (!m_OnlineGroupChannelManage.GetOutDataChannel(key, out tempGroupchannel, out temp))
                {
                    continue;
                }

                temp.m_bChanUsedFlag = bUse;

                //调用任务解析算法中改变通道状态的方法
                m_OnLineAnalysisTime.ChangeChannelUsedFlag(temp, bUse);
            }

            FireParamChanged();

            string strXML = Channel_Key.ConvertToXML(lstchannelinfo);
            int nUse = 0;
            if (bUse)
                nUse = 1;

            m_HardWareControl.ChangeOutDataChnUsedStatus(strXML, nUse);

            // After the hardware status change, the output data source information is reloaded
            // with false as its argument.
            LoadOutDataSourceInfo(false);
        }

        #region ModifyParam

        /// <summary>
        /// 改变通道使用状态 改变多个通道可能通道数发生变化 也可能周期发生变化
        /// </summary>
        /// <param name="lstchannelinfo"></param>
        public void ChangeChannelUseFlag(List<Channel_Key_Value> lstchannelinfo)
        {
            // An empty list returns early, before FireParamPreChange and LeavePrePareSample, so
            // sampling is neither paused nor resumed.
            if (!IsNeedDeal() || lstchannelinfo.Count == 0)
                return;

            // LeavePrePareSample follows this call, and EnterPrePareSample runs as the last step
            // after FireParamChanged. Any new early return between them must keep that pairing.
            FireParamPreChange();

            //插入同步采集数据
            LeavePrePareSample();

            // lstGroupKey gets one key per distinct group ID and machine IP pair. lstusedKey and
            // lstUnusedKey split the channel keys by requested status, so each set needs only one
            // hardware call.
            List<Channel_Key> lstGroupKey = new List<Channel_Key>();
            List<Channel_Key> lstusedKey = new List<Channel_Key>();
            List<Channel_Key> lstUnusedKey = new List<Channel_Key>();

            // Once any found channel's group needs an info re-read, this flag stays true and
            // IsNeedGetChnInfo is not called for later channels.
            bool bNeedGetInfo = false;

            for (int index = 0; index < lstchannelinfo.Count; index++)
            {
                Channel_Key key = lstchannelinfo[index];

                ChannelGroup tempGroupchannel;
                HardChannel temp;

                if (!m_OnlineGroupChannelManage.GetChannel(key, out tempGroupchannel, out temp))
                {
                    continue;
                }

                if (!bNeedGetInfo)
                {
                    bNeedGetInfo = IsNeedGetChnInfo(tempGroupchannel);
                }

                var bAdd = false;
                // A linear search removes duplicate groups. Three channels of group 2 on one IP
                // plus one channel of group 5 give two group keys.
                for (int i = 0; i < lstGroupKey.Count; i++)
                {
                    if (lstGroupKey[i].m_nChannelGroupID == tempGroupchannel.GetChannelGroupID()
                        && lstGroupKey[i].m_strIP == tempGroupchannel.GetMachineIP())
                    {
                        bAdd = true;
                        break;
                    }
                }

                if (!bAdd)
                {
                    var groupKey = new Channel_Key();
                    groupKey.m_nChannelGroupID = tempGroupchannel.GetChannelGroupID();
                    groupKey.m_strIP = tempGroupchannel.GetMachineIP();
                    lstGroupKey.Add(groupKey);
                }

                //修改当前使用状态
                temp.m_bChanUsedFlag = lstchannelinfo[index].m_bStatus == 1;

                //调用任务解析算法中改变通道状态的方法
                m_OnLineAnalysisTime.ChangeChannelUsedFlag(temp, lstchannelinfo[index].m_bStatus == 1);

                // Only m_bStatus == 1 counts as used, so any other value, such as 0 or 2, puts the
                // key in the unused list.
                if (temp.m_bChanUsedFlag)
                {
                    lstusedKey.Add(key);
                }
                else
                {
                    lstUnusedKey.Add(key);
                }
            }

            string strXML;

            // Unused keys are sent with status 0 before used keys with status 1. Each call is
            // skipped when its list is empty, so mixed input makes two hardware calls.
            if (lstUnusedKey.Count > 0)
            {
                strXML = Channel_Key.ConvertToXML(lstUnusedKey);
                m_HardWareControl.ChangeChannelUsedStatus(strXML, 0);
            }

            if (lstusedKey.Count > 0)
            {
                strXML = Channel_Key.ConvertToXML(lstusedKey);
                m_HardWareControl.ChangeChannelUsedStatus(strXML, 1);
            }

            // Group keys are passed, not channel keys, so channel counts and parameters are
            // re-read once per group.
            UpdateChannelParamByChangeUsedStatus(lstGroupKey, bNeedGetInfo);

            FireParamChanged();

            EnterPrePareSample();
        }

        /// <summary>
        /// 改变通道使用状态
        /// </summary>
        /// <param name="lstchannelinfo"></param>
        public void ChangeChannelUsedFlag(List<Channel_Key> lstchannelinfo, bool bUse)
        {
            // Sets every found channel to the same bUse value, unlike ChangeChannelUseFlag, which
            // takes a status per key.
            if (!IsNeedDeal())
                return;

            // The stopwatch only feeds the console timing line at the end.
            Stopwatch watch = new Stopwatch();
            watch.Start();

            FireParamPreChange();

            //插入同步采集数据
            LeavePrePareSample();

            List<Channel_Key> lstGroupKey = new List<Channel_Key>();

            bool bNeedGetInfo = false;

            for (int index = 0; index < lstchannelinfo.Count; index++)
            {
                Channel_Key key = lstchannelinfo[index];

                ChannelGroup tempGroupchannel;
                HardChannel temp;

                if (!m_OnlineGroupChannelManage.GetChannel(key, out tempGroupchannel, out temp))
                {
                    continue;
                }

                if (!bNeedGetInfo)
                {
                    bNeedGetInfo = IsNeedGetChnInfo(tempGroupchannel);
                }

                //修改当前使用状态
                temp.m_bChanUsedFlag = bUse;

                var bAdd = false;
                for (int i = 0; i < lstGroupKey.Count; i++)
                {
                    if (lstGroupKey[i].m_nChannelGroupID == tempGroupchannel.GetChannelGroupID()
                        && lstGroupKey[i].m_strIP == tempGroupchannel.GetMachineIP())
                    {
                        bAdd = true;
                        break;
                    }
                }

                if (!bAdd)
                {
                    var groupKey = new Channel_Key();
                    groupKey.m_nChannelGroupID = tempGroupchannel.GetChannelGroupID();
                    groupKey.m_strIP = tempGroupchannel.GetMachineIP();
                    lstGroupKey.Add(groupKey);
                }

                //调用任务解析算法中改变通道状态的方法
                m_OnLineAnalysisTime.ChangeChannelUsedFlag(temp, bUse);
            }

            //向数据库中写入通道的使用状态
            string strXML = Channel_Key.ConvertToXML(lstchannelinfo);
            // The whole input list goes to the hardware in one call, including keys not found
            // locally. This call comes before FireParamChanged.
            int nUse = 0;
            if (bUse)
                nUse = 1;

            m_HardWareControl.ChangeChannelUsedStatus(strXML, nUse);

            UpdateChannelParamByChangeUsedStatus(lstGroupKey, bNeedGetInfo);

            FireParamChanged();

            EnterPrePareSample();

            watch.Stop();
            // Prints the elapsed milliseconds of the whole use-flag change to the console.
            Console.WriteLine("ChangeChannelUsedFlag " + watch.ElapsedMilliseconds.ToString());
        }
        #endregion

        /// <summary>
        /// 通道使用状态改变后更新通道信息
        /// </summary>
        /// <param name="groupKey"></param>
        /// <param name="bNeedGetInfo"></param>
        private void UpdateChannelParamByChangeUsedStatus(List<Channel_Key> groupKey, bool bNeedGetInfo)
        {
            // When any touched group needed info, use status and channel numbers are fetched per
            // group first. ReGetSampleParam always runs. The start/stop rule is reset with 0 only
            // if high-speed sampling is supported and no info re-read was needed.
            if (bNeedGetInfo)
            {
                GetChannelUseStatusAndChnNumber(groupKey);
            }

            ReGetSampleParam();

            if (IsSupportHighSpeedSample() && !bNeedGetInfo)
                ChangeStartStopRule(0);
        }

        #region 关联
        /// <summary>
        /// 修改通道属性
        /// </summary>
        /// <param name="channelinfo"></param>
        /// <param name="ShowParamID"></param>
        /// <param name="strParamValue"></param>
        public List<HardChannel> ModifyParam( Channel_Key channelinfo, int ShowParamID, string strParamValue, bool bSetHard, bool bAssicateChn)
        {
            //创建集合
            List<Channel_Key> lstChannel = new List<Channel_Key>();
            // The key is wrapped in a new list, so keys the hardware adds through association do
            // not leak back to the caller.
            lstChannel.Add(channelinfo);

            return ModifyParam(lstChannel, ShowParamID, strParamValue, bSetHard, bAssicateChn);
        }

        /// <summary>
        /// 关联修改 改变一个通道属性　改变关联的其他所有通道
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="ShowParamID"></param>
        /// <param name="strParamValue"></param>
        public List<HardChannel> ModifyParam( HardChannel channel, int ShowParamID, string strParamValue, bool bSetHard, bool bAssicateChn)
        {
            // Builds the lookup key from the channel object itself.
            Channel_Key channelKey = new Channel_Key(channel);

            return ModifyParam(channelKey, ShowParamID, strParamValue, bSetHard, bAssicateChn);
        }

        public List<HardChannel> ModifyParam( List<Channel_Key> lstchannelinfo, int nParamShowID, string strParamValue, bool bSetHard, bool bAssicateChn)
        {
            // Public list calls always update EID info. With bAssicateChn, associated keys are
            // appended to the caller's own list.
            return ModifyParam(lstchannelinfo, nParamShowID, strParamValue, bSetHard, bAssicateChn, true);
        }

        private List<HardChannel> ModifyParam(List<Channel_Key> lstchannelinfo, int nParamShowID, string strParamValue, bool bSetHard, bool bAssicateChn, bool bUpdateEID)
        {
            // On the associated path, strErr receives an XML list of further channel keys changed
            // by association.
            string strErr = null;
            List<HardChannel> lstChn = new List<HardChannel>();

            if (!IsNeedDeal())
                return lstChn;

            // A null value is treated as an empty string for every parameter.
            if (strParamValue == null)
                strParamValue = "";

            // TEXT_TYPE_REBACKLOST_END is handled separately before FireParamPreChange.
            // ModifyRepairChannelParam fires its own events.
            if (nParamShowID == TEXT_TYPE_REBACKLOST_END)
            {
                return ModifyRepairChannelParam(lstchannelinfo, nParamShowID, strParamValue, bSetHard, bAssicateChn, bUpdateEID);
            }

            FireParamPreChange();

            // Full value, sense coefficient and TEXT_TYPE_RUN_ID values are converted with
            // BaseChannel.ConvertToChangedUnit before being sent.
            if (nParamShowID == ParamShowDefine.SHOW_CHANNEL_FULLVALUE || nParamShowID == ParamShowDefine.SHOW_CHANNEL_SENSECOEF
                || nParamShowID == TEXT_TYPE_RUN_ID)
            {
                strParamValue = BaseChannel.ConvertToChangedUnit(strParamValue);
            }

            //判断是否处于工作状态
            int nNeedDeal = 0;
            m_HardWareControl.IsClientNeedDeal(out nNeedDeal);

            // All keys go to the hardware in one call. A non-empty strErr is parsed as more keys
            // and appended, so the loop also refreshes those channels. Editing one channel that is
            // linked to two others makes the loop run over three keys.
            if (bAssicateChn)
            {
                string strXML = Channel_Key.ConvertToXML(lstchannelinfo);

                //修改采集卡参数
                m_HardWareControl.ModifyChannelsParam(strXML, nParamShowID, strParamValue, out strErr);

                if (!string.IsNullOrEmpty(strErr))
                {
                    List<Channel_Key> lstAssicate;
                    Channel_Key.ConvertXMLToC(strErr, out lstAssicate);
                    lstchannelinfo.AddRange(lstAssicate);
                }

                for (int i = 0; i < lstchannelinfo.Count; i++)
                {
                    Channel_Key channelKey = lstchannelinfo[i];

                    //获取改变参数后的通道对象
                    ChannelGroup tempGroupchannel;
                    HardChannel tempChannel;
                    if (!m_OnlineGroupChannelManage.GetChannel(channelKey, out tempGroupchannel, out tempChannel))
                    {
                        continue;
                    }

                    lstChn.Add(tempChannel);

                    // On this path UpdateChn re-reads the channel through GetChannelInfo and then
                    // updates the analysis object.
                    UpdateChn(bAssicateChn, tempChannel, tempGroupchannel);
                }
            }
            else
            {
                // Without association, each key is sent on its own to ModifyNotAssicateChnParam.
                // UpdateChn then reads the result back with GetNotAssicateChannel.
                for (int i = 0; i < lstchannelinfo.Count; i++)
                {
                    Channel_Key channelKey = lstchannelinfo[i];

                    //获取改变参数后的通道对象
                    ChannelGroup tempGroupchannel;
                    HardChannel tempChannel;
                    if (!m_OnlineGroupChannelManage.GetNotAssicateChannel(channelKey, out tempGroupchannel, out tempChannel))
                    {
                        continue;
                    }

                    lstChn.Add(tempChannel);

                    //修改硬件对象
                    int nErrType;
                    m_HardWareControl.ModifyNotAssicateChnParam(channelKey.m_nChannelGroupID, channelKey.m_strIP, channelKey.m_nChannelStyle
                            , channelKey.m_nChannelID, channelKey.m_nCellID, nParamShowID, strParamValue, out nErrType);

                    UpdateChn(bAssicateChn, tempChannel, tempGroupchannel);
                }
            }

            // The keys are rebuilt from the refreshed channel objects, so the EID update and
            // hardware setup use post-change values.
            List<Channel_Key> lstKeys = new List<Channel_Key>();
            for (int i = 0; i < lstChn.Count; i++)
            {
                Channel_Key key = new Channel_Key();
                key.Init(lstChn[i]);

                lstKeys.Add(key);
            }

            if (bUpdateEID)
            {
                UpdateEIDInfoFromChn(lstKeys);
            }

            // Hardware setup runs only on the associated path and only when bSetHard is set.
            if (bSetHard && bAssicateChn)
            {
                SetupHardWare(lstKeys);
            }

            // UpdateChnSampleRate returns the channels whose rate was re-assigned. The ones not
            // already in lstChn are appended, so the caller also redraws them.
            List<HardChannel> lstAssicateChn = UpdateChnSampleRate();

            CheckAndAddUpdateChn(lstChn, lstAssicateChn);

            // ChangeSampleParam is raised only when it has subscribers, and before
            // FireParamChanged.
            if (ChangeSampleParam != null)
            {
                ChangeSampleParam(this, new EventArgs());
            }

            FireParamChanged();

            return lstChn;
        }

        /// <summary>
        /// 关于回退丢点的关联修改
        /// </summary>
        /// <param name="lstchannelinfo"></param>
        /// <param name="nParamShowID"></param>
        /// <param name="strParamValue"></param>
        /// <param name="bSetHard"></param>
        /// <param name="bAssicateChn"></param>
        /// <param name="bUpdateEID"></param>
        /// <returns></returns>
        private List<HardChannel> ModifyRepairChannelParam(List<Channel_Key> lstchannelinfo, int nParamShowID, string strParamValue, bool bSetHard, bool bAssicateChn, bool bUpdateEID)
        {
            // Handles the TEXT_TYPE_REBACKLOST_END parameter through the analysis object rather
            // than a hardware parameter call. bAssicateChn chooses which lookup is used.
            List<HardChannel> lstChn = new List<HardChannel>();

            if (!IsNeedDeal())
                return lstChn;

            if (strParamValue == null)
                strParamValue = "";

            FireParamPreChange();

            for (int i = 0; i < lstchannelinfo.Count; i++)
            {
                Channel_Key channelKey = lstchannelinfo[i];

                //获取改变参数后的通道对象
                ChannelGroup tempGroupchannel;
                HardChannel tempChannel;

                if (bAssicateChn)
                {
                    if (!m_OnlineGroupChannelManage.GetChannel(channelKey, out tempGroupchannel, out tempChannel))
                        continue;
                }
                else
                {
                    if (!m_OnlineGroupChannelManage.GetNotAssicateChannel(channelKey, out tempGroupchannel, out tempChannel))
                    {
                        continue;
                    }
                }

                lstChn.Add(tempChannel);

                // SetRepairChn receives the channel manager, so the analysis object can resolve
                // related channels itself.
                m_OnLineAnalysisTime.SetRepairChn(m_OnlineGroupChannelManage, tempChannel, strParamValue);

                // ChangeChannelInfo fires its own FireParamPreChange and FireParamChanged for each
                // channel, nested inside this method's pair. It also pushes the channel info and
                // the EID update.
                ChangeChannelInfo(tempChannel);
            }

            if (bSetHard && bAssicateChn)
            {
                // The hardware is set up with the input keys, not keys rebuilt from the channels.
                SetupHardWare(lstchannelinfo);
            }

            if (ChangeSampleParam != null)
            {
                ChangeSampleParam(this, new EventArgs());
            }
            FireParamChanged();

            return lstChn;

        }
        #endregion

        #region 粘贴
        /// <summary>
        /// Copies the chosen parameters from hardChannel to every destination channel. It pushes
        /// them to the hardware and the client, re-reads each channel, and reports progress through
        /// the optional action.
        /// </summary>
        public List<HardChannel> PasteParam(HardChannel hardChannel, List<HardChannel> desChannels, List<int> pasteParams, Action<string> action)
        {
            // The result starts with all destination channels, found or not, and is returned
            // unchanged when IsNeedDeal is false.
            List<HardChannel> lstAll = new List<HardChannel>();
            lstAll.AddRange(desChannels);

            if (!IsNeedDeal())
                return lstAll;

            // If present, SHOW_CHANNEL_USE is moved to the front of the caller's list, so the use
            // flag is pasted before the other parameters. Only the first occurrence is moved.
            if (pasteParams.Remove(ParamShowDefine.SHOW_CHANNEL_USE))
                pasteParams.Insert(0, ParamShowDefine.SHOW_CHANNEL_USE);

            FireParamPreChange();

            Stopwatch watch = new Stopwatch();
            watch.Start();

            //停止传送客户端数据
            m_HardWareControl.ChangeNeedSendClientStatus(0);

            // Keys are taken from each destination before its parameters are pasted.
            List<Channel_Key> lstclientKey = new List<Channel_Key>();
            //粘贴参数
            for (int i = 0; i < desChannels.Count; i++)
            {
                //当前通道
                var clientKey = new Channel_Key(desChannels[i]);
                lstclientKey.Add(clientKey);

                desChannels[i].PasteParam(hardChannel, pasteParams);
                //下去部分通道信息
                DownChannelInfo(desChannels[i]);

                if (action!=null)
                {
                    // The progress text is built from three MultiLanguage entries around the
                    // channel name. No text is built when action is null.
                    string txt=ObdeVio.MultiLanguage.GetText(7282) + desChannels[i].GetChannelName() + ObdeVio.MultiLanguage.GetText(7013);
                    action(txt);
                }
            }

            // Sending data to the client resumes after all channels have been pushed, because it
            // was paused before the paste loop.
            m_HardWareControl.ChangeNeedSendClientStatus(1);

            //判断是否处于工作状态
            int nNeedDeal = 0;
            m_HardWareControl.IsClientNeedDeal(out nNeedDeal);
            // UpdateClientChannelParam runs only when IsClientNeedDeal reports 1.
            if (nNeedDeal == 1)
            {
                string strXML = Channel_Key.ConvertToXML(lstclientKey);

                //修改采集卡参数
                m_HardWareControl.UpdateClientChannelParam(strXML);
            }

            watch.Stop();
            Console.WriteLine("SetChannel " + watch.ElapsedMilliseconds.ToString());
            watch.Restart();

            //获取改变参数后的通道对象
            for (int i = 0; i < desChannels.Count; i++)
            {
                // Each destination is re-read from the hardware before the lookup. Channels not
                // found get no analysis update and no progress message.
                GetChannelInfo(desChannels[i]);

                var channelKey = new Channel_Key(desChannels[i]);

                ChannelGroup tempGroupchannel;
                HardChannel tempChannel;
                if (!m_OnlineGroupChannelManage.GetChannel(channelKey, out tempGroupchannel, out tempChannel))
                {
                    continue;
                }

                //将原通道参数清除
                m_OnLineAnalysisTime.UpdateChannelInfo(tempGroupchannel, desChannels[i], true);

                if (action != null)
                {
                    string txt = ObdeVio.MultiLanguage.GetText(7285) + desChannels[i].GetChannelName() + ObdeVio.MultiLanguage.GetText(7013);
                    action(txt);
                }
            }

            watch.Stop();
            Console.WriteLine("ParseXML " + watch.ElapsedMilliseconds.ToString());
            watch.Restart();

            // Sample parameters are re-read after all analysis updates, so they reflect every
            // pasted channel.
            ReGetSampleParam();
            watch.Stop();
            Console.WriteLine("ReGetSampleParam " + watch.ElapsedMilliseconds.ToString());

            if (action != null)
            {
                string txt = ObdeVio.MultiLanguage.GetText(7286);
                action(txt);
            }

            watch.Restart();
            // EID info uses the keys gathered before pasting. SetupHardWare then sends the
            // acquisition options and EIDs for the same keys.
            UpdateEIDInfoFromChn(lstclientKey);
            watch.Stop();
            Console.WriteLine("UpdateEIDInfoFromChn " + watch.ElapsedMilliseconds.ToString());

            if (action != null)
            {
                string txt=ObdeVio.MultiLanguage.GetText(7012);
                action(txt);
            }

            watch.Restart();
            //发送acquioption，setEID给通道
            SetupHardWare(lstclientKey);
            watch.Stop();
            Console.WriteLine("SetupHardWare " + watch.ElapsedMilliseconds.ToString());

            watch.Restart();

            //根据最大系统采样频率及通道使用情况 分配通道采样频率
            List<HardChannel> lstAssicateChn = UpdateChnSampleRate();
            watch.Stop();
            Console.WriteLine("SetupHardWare " + watch.ElapsedMilliseconds.ToString());

            // Channels whose rate changed are appended without a duplicate check, so one channel
            // can appear twice in the result.
            lstAll.AddRange(lstAssicateChn);

            watch.Restart();
            // ChangeSampleParam fires before FireParamChanged, as in ModifyParam.
            if (ChangeSampleParam != null)
            {
                ChangeSampleParam(this, new EventArgs());
            }

            //启动采样线程
            FireParamChanged();

            watch.Stop();
            Console.WriteLine("FireParamChanged " + watch.ElapsedMilliseconds.ToString());


            return lstAll;

        }
        #endregion

        #region 通道信息改变

        /// <summary>
        /// 通道信息改变
        /// </summary>
        /// <param name="lstChn"></param>
        public List<HardChannel> ChangeChannelInfo(List<HardChannel> lstChn)
        {
            // Pushes local channel info changes to the hardware and the analysis object. The input
            // channels plus any channels whose rate was re-assigned are returned.
            List<HardChannel> lstAll = new List<HardChannel>();
            lstAll.AddRange(lstChn);

            if (!IsNeedDeal())
                return lstAll;

            List<Channel_Key> lstDesKey = new List<Channel_Key>();
            FireParamPreChange();

            //停止传送客户端数据
            m_HardWareControl.ChangeNeedSendClientStatus(0);

            // Only channels found by key are pushed, updated in the analysis object and later sent
            // to the client, EID update and hardware setup.
            for (int i = 0; i < lstChn.Count; i++)
            {
                HardChannel hardChannel = lstChn[i];
                Channel_Key key = new Channel_Key(hardChannel);

                ChannelGroup tempGroupchannel;
                HardChannel tempChannel;
                if (!m_OnlineGroupChannelManage.GetChannel(key, out tempGroupchannel, out tempChannel))
                {
                    continue;
                }

                lstDesKey.Add(key);
                //下去部分通道信息
                DownChannelInfo(tempChannel);

                m_OnLineAnalysisTime.UpdateChannelInfo(tempGroupchannel, tempChannel, true);
            }

            //判断是否处于工作状态
            int nNeedDeal = 0;
            // The client status is queried while sending is still paused, and sending resumes
            // afterwards.
            m_HardWareControl.IsClientNeedDeal(out nNeedDeal);

            m_HardWareControl.ChangeNeedSendClientStatus(1);

            if (nNeedDeal == 1)
            {
                string strXML = Channel_Key.ConvertToXML(lstDesKey);

                //修改采集卡参数
                m_HardWareControl.UpdateClientChannelParam(strXML);
            }

            //根据最大系统采样频率及通道使用情况 分配通道采样频率
            List<HardChannel> lstAssicateChn = UpdateChnSampleRate();
            // Sample rates are re-assigned here before the EID update and hardware setup, while
            // PasteParam does that after them.
            lstAll.AddRange(lstAssicateChn);

            UpdateEIDInfoFromChn(lstDesKey);

            //发送acquioption，setEID给通道
            SetupHardWare(lstDesKey);

            FireParamChanged();

            return lstAll;
        }

        public List<HardChannel> ChangeChannelInfo(HardChannel channel)
        {
            List<HardChannel> lstChn = new List<HardChannel>();
            lstChn.Add(channel);

            // The one-item list is returned unchanged when IsNeedDeal is false.
            if (!IsNeedDeal())
                return lstChn;

            return ChangeChannelInfo(lstChn);
        }

        /// <summary>
        /// 转出外部数据修改时调用
        /// </summary>
        /// <param name="channel"></param>
        public void ChangeOutChannelInfo(HardChannel channel)
        {
            //列表
            List<HardChannel> list = new List<HardChannel>();

            list.Add(channel);
            // Wraps the single output-data channel in a list for the list overload.
            ChangeOutChannelInfo(list);
        }

        public void ChangeOutChannelInfo(List<HardChannel> lstChn)
        {
            List<HardChannel> list = new List<HardChannel>();
            list.AddRange(lstChn);

            // This overload returns nothing, so the copy made above is never handed back.
            if (!IsNeedDeal())
                return;

            List<Channel_Key> lstCh = new List<Channel_Key>();
            FireParamPreChange();


            // For each output-data channel found, its XML is sent with a one-key target list, then
            // read back with GetOutDataChannel and parsed. The local object then matches the
            // hardware before the analysis update.
            for (int i = 0; i < lstChn.Count; i++)
            {
                HardChannel hardChannel = lstChn[i];
                Channel_Key key = new Channel_Key(hardChannel);

                ChannelGroup tempGroupchannel;
                HardChannel tempChannel;
                if (!m_OnlineGroupChannelManage.GetOutDataChannel(key, out tempGroupchannel, out tempChannel))
                {
                    continue;
                }

                lstCh.Add(key);
                //下去部分通道信息
                string strData = tempChannel.ConvertToXML();

                List<Channel_Key> deschn = new List<Channel_Key>();
                deschn.Add(key);

                string strDesXML = Channel_Key.ConvertToXML(deschn);

                int nErrType = 0;
                // nErrType is overwritten by the read-back call below, which runs whatever this
                // call reports.
                m_HardWareControl.SetOutChannel(strDesXML, strData, out nErrType);

                m_HardWareControl.GetOutDataChannel(tempChannel.m_nChannelGroupID, tempChannel.m_strMachineIP, tempChannel.m_nChannelStyle, tempChannel.m_nChannelID, tempChannel.m_nCellID, out strData, out nErrType);

                tempChannel.ParseXML(strData);


                m_OnLineAnalysisTime.UpdateChannelInfo(tempGroupchannel, tempChannel, true);
            }

            //机箱参数修改
            FireParamChanged();
        }


        /// <summary>
        /// 判断是否获取通道信息
        /// </summary>
        /// <returns></returns>
        private bool IsNeedGetChnInfo(ChannelGroup groupchannel)
        {
            // Groups of jump channels always need the info re-read. Other groups need it only if
            // the hardware supports changing the first channel ID and channel number for their
            // instrument and interface types.
            bool bResult = true;

            if (groupchannel.IsJumpChn())
            {
                return bResult;
            }

            if (!IsSupportChangeFirstChnIDAndChnNumber(groupchannel.GetInstrumentType()
               , groupchannel.GetInterfaceType()))
            {
                bResult = false;
            }

            return bResult;
        }

        private bool IsSupportChangeFirstChnIDAndChnNumber(int nInstrumentType, int nInterfaceType)
        {
            int nRes = 0;
            // Only a reported value of 1 means supported, and any other value means not supported.
            m_HardWareControl.IsSupportChangeFirstChnIDAndChnNumber(nInstrumentType, nInterfaceType, out nRes);

            if (nRes == 1)
                return true;
            else
                return false;
        }

        #endregion

        /// <summary>
        /// Single-key form that lets internal callers choose whether EID info is updated.
        /// </summary>
        private List<HardChannel> ModifyParam(Channel_Key channelinfo, int ShowParamID, string strParamValue, bool bSetHard, bool bAssicateChn,  bool bUpdateEID)
        {
            //创建集合
            List<Channel_Key> lstChannel = new List<Channel_Key>();
            lstChannel.Add(channelinfo);

            return ModifyParam(lstChannel, ShowParamID, strParamValue, bSetHard, bAssicateChn, bUpdateEID);
        }


        /// <summary>
        /// 检查需要更新的通道但是因为属性改变没有加入通道的通道
        /// </summary>
        /// <param name="lstUpdate"></param>
        /// <param name="lstAdd"></param>
        private void CheckAndAddUpdateChn(List<HardChannel> lstUpdate, List<HardChannel> lstAdd)
        {
            // Each candidate is compared with == against the whole update list and appended if
            // absent. Update [A, B] and add [B, C] give [A, B, C].
            for (int i = 0; i < lstAdd.Count; i++)
            {
                bool have = false;
                for (int j = 0; j < lstUpdate.Count; j++)
                {
                    if (lstAdd[i] == lstUpdate[j])
                    {
                        have = true;
                        break;
                    }
                }

                if (!have)
                {
                    lstUpdate.Add(lstAdd[i]);
                }
            }
        }

        /// <summary>
        /// Fires its own pre-change and changed events, nested inside the caller's pair.
        /// </summary>
        private void UpdateChn(bool bAssicateChn,HardChannel channel, ChannelGroup groupchannel)
        {
            FireParamPreChange();

            // nErr starts at 1, so the associated path always updates the analysis object. The
            // non-associated path updates it only if the hardware read reports 1.
            int nErr = 1;

            if (!bAssicateChn)
            {
                string strXML;

                //获取改变通道参数后的通道信息
                m_HardWareControl.GetNotAssicateChannel(channel.m_nChannelGroupID, channel.m_strMachineIP, channel.m_nChannelStyle
                    , channel.m_nChannelID, channel.m_nCellID, out strXML, out nErr);

                // The hardware's XML overwrites the local channel's fields.
                channel.ParseXML(strXML);
            }
            else
            {
                //更新通道信息
                GetChannelInfo(channel);
            }

            if (nErr == 1)
            {
                m_OnLineAnalysisTime.UpdateChannelInfo(groupchannel, channel, true);
            }

            FireParamChanged();
        }
    }
}
