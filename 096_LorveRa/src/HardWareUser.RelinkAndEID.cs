/*
 * Keeps the hardware layer, the online channel-group manager and the EID parameter store in step
 * after machines reconnect, relink, change group IDs or load camera and digital groups. Each entry
 * point that changes hardware state first checks IsNeedDeal and suspends sampling with
 * LeavePrePareSample. It then reloads group data, wraps channel edits in
 * FireParamPreChange/FireParamChanged, and resumes sampling with EnterPrePareSample. EID syncing
 * goes both ways. Values stored under a channel's EID are written onto the channel, and channels
 * whose EID is not yet stored seed that EID from their own values. Channels that were actually
 * changed are collected and pushed to hardware with SetupHardWare.
 */
using System;
using System.Collections.Generic;
using Common;
using Channel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Xml;

namespace LorveRa
{
    public partial class HardWareUser : IHardWareCtrl, Algorithm.IMTS, Algorithm.IWriteIO
    {
        #region 联机
        #region 基本操作

        /// <summary>
        /// Reconnects every machine, then rebuilds all signals and reapplies EID values to all hard
        /// channels whether or not the reconnect succeeded. Only the returned bool reflects the
        /// hardware result, which counts as success when nRet is 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReConnectAllMac()
        {
            if (!IsNeedDeal())
                return false;

            // Sampling stays suspended from here until EnterPrePareSample, so signals are rebuilt
            // while no sampling is running.
            LeavePrePareSample();
            int nRet = 0;
            m_HardWareControl.ReConnectAllMac(out nRet);
            FireParamPreChange();
            CreateAllSignal();
            // Keys come from the online manager after the reconnect, so every hard channel
            // currently known is re-synced from its EID.
            UpdateChnInfoFromEID(m_OnlineGroupChannelManage.GetChannelKeyBaseChannelStyle(CHANNEL_STYLE.en_HardChannel));
            FireParamChanged();
            EnterPrePareSample();
            if (nRet != 1)
                return false;
            return true;
        }

        /// <summary>
        /// Same sequence as the parameterless overload, except the instrument and interface types
        /// are passed to the hardware reconnect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReConnectAllMac(int instrumentType, int interfaceType)
        {
            if (!IsNeedDeal())
                return false;

            LeavePrePareSample();
            int nRet = 0;
            m_HardWareControl.ReConnectAllMacEx(instrumentType, interfaceType, out nRet);
            FireParamPreChange();
            CreateAllSignal();
            UpdateChnInfoFromEID(m_OnlineGroupChannelManage.GetChannelKeyBaseChannelStyle(CHANNEL_STYLE.en_HardChannel));
            FireParamChanged();
            EnterPrePareSample();
            if (nRet != 1)
                return false;
            return true;
        }

        /// <summary>
        /// Relinks a single machine given by IP and machine ID. Group data, signals and EID values
        /// are refreshed only when the hardware reports 1, but sampling is resumed on both paths.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReLinkMac(string strIP, int nMachineID)
        {
            if (!IsNeedDeal())
                return false;

            LeavePrePareSample();
            int nRet = 0;
            m_HardWareControl.ReconnectMac(strIP, nMachineID, out nRet);

            if (nRet == 1)
            {
                FireParamPreChange();
                // Group info is reloaded before the lookup, so the group found below reflects the
                // relinked machine.
                GetAllGroupChannelInfo();

                ChannelGroup group;
                // If the group cannot be found after the reload, no signals or EID values are
                // touched, but both change events still fire.
                if (m_OnlineGroupChannelManage.GetGroupChannel(nMachineID, strIP, out group))
                {
                    m_OnLineAnalysisTime.CreateChnAssicateSignal(group);
                    List<Channel.Channel_Key> keys = group.GetChannelKeyBaseChannelStyle(CHANNEL_STYLE.en_HardChannel);
                    UpdateChnInfoFromEID(keys);
                }

                FireParamChanged();
                FireMacLinkChange();
            }

            EnterPrePareSample();
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ChangeChannelGroupID(int nOldChannelGroupID, string strIP, int nNewChannelGroupID)
        {
            if (!IsNeedDeal())
                return false;

            int nRet = 0;
            m_HardWareControl.ChangeChannelGroupID(nOldChannelGroupID, strIP, nNewChannelGroupID, out nRet);
            LeavePrePareSample();
            FireParamPreChange();
            GetAllGroupChannelInfo();
            // The same IP is passed as both the old and the new address, so only the group number
            // changes in the analysis mapping.
            m_OnLineAnalysisTime.ChangeChannelGroupID(m_OnlineGroupChannelManage, nOldChannelGroupID, strIP, nNewChannelGroupID, strIP);
            FireParamChanged();
            FireMacLinkChange();

            EnterPrePareSample();
            return true;
        }

        /// <summary>
        /// Batch form of the group-ID change. All entries go to the hardware in one XML call and
        /// are then replayed one by one against the analysis mapping.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ChangeChannelGroupID(List<Channel_Key_Value> lstKeyValue)
        {
            if (!IsNeedDeal())
                return false;

            // An empty list returns before sampling is suspended, so no events fire.
            if (lstKeyValue.Count == 0)
                return false;
            LeavePrePareSample();

            string strXML = Channel_Key_Value.ConvertListToXML(lstKeyValue);
            int nRet;
            m_HardWareControl.ChangeChannelGroupIDEx(strXML, out nRet);

            FireParamPreChange();
            GetAllGroupChannelInfo();
            for (int i = 0; i < lstKeyValue.Count; i++)
            {
                // Each entry uses its own IP as both the old and the new address, as the
                // single-group overload does.
                m_OnLineAnalysisTime.ChangeChannelGroupID(m_OnlineGroupChannelManage, lstKeyValue[i].m_nChannelGroupID, lstKeyValue[i].m_strIP, lstKeyValue[i].m_bStatus, lstKeyValue[i].m_strIP);
            }

            FireParamChanged();
            FireMacLinkChange();

            EnterPrePareSample();
            return true;
        }

        #endregion

        /// <summary>
        /// Pushes camera info to the hardware, then refreshes every group that is not associated
        /// from the XML the hardware returns for it. It has no IsNeedDeal gate and does not suspend
        /// sampling.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateCameraInfo()
        {
            string strXML = GetCameraInfo();
            m_HardWareControl.SetCameraInfo(strXML);
            List<ChannelGroup> lstGroup = m_OnlineGroupChannelManage.GetAllNotAssicateChnGroup();
            for (int i = 0; i < lstGroup.Count; i++)
            {
                string strXMLOnLine;
                m_HardWareControl.GetNotAssicateGroupChannel(lstGroup[i].GetChannelGroupID(), lstGroup[i].GetMachineIP(), out strXMLOnLine);

                if (string.IsNullOrEmpty(strXMLOnLine))
                    continue;

                XmlNode XMLGroupChannel = null;
                try
                {

                    XmlDocument doc = new XmlDocument();
                    // With no resolver set, external references in the returned XML are not
                    // fetched while loading.
                    doc.XmlResolver = null;
                    doc.LoadXml(strXMLOnLine);
                    // Only a root element named GroupChannel matches. Any other root yields null,
                    // and that group is left unchanged.
                    XMLGroupChannel = doc.SelectSingleNode("GroupChannel");
                }
                catch (System.Exception)
                {
                    // A parse failure is handled like a missing node, so one bad group does not
                    // stop the others.
                    XMLGroupChannel = null;
                }
                if (XMLGroupChannel == null)
                {
                    continue;
                }

                lstGroup[i].UpdateChannelGroupInfo(XMLGroupChannel);

                m_OnLineAnalysisTime.CreateChnAssicateSignal(lstGroup[i]);
            }

            // Fires once after the loop even if no group was updated, and the method reports true
            // in every case.
            FireMacLinkChange();
            return true;
        }

        /// <summary>
        /// Runs digital setup on the hardware, rebuilds the groups that are not associated from the
        /// XML it returns, and creates signals for each of them while sampling is suspended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetupDigital()
        {
            LeavePrePareSample();

            int nRet;
            m_HardWareControl.SetupDigital(out nRet);

            string strXML;
            m_HardWareControl.GetNotAssicateGroupChannelXML(out strXML);
            // The groups have to be loaded from the XML before GetAllNotAssicateChnGroup is
            // called, or the loop would see the old set.
            m_OnlineGroupChannelManage.LoadAndCreateNotAssicateGroup(strXML);
            List<ChannelGroup> lstNotAssGroup = m_OnlineGroupChannelManage.GetAllNotAssicateChnGroup();
            for (int i = 0; i < lstNotAssGroup.Count; i++)
            {
                m_OnLineAnalysisTime.CreateChnAssicateSignal(lstNotAssGroup[i]);
            }
            FireMacLinkChange();
            EnterPrePareSample();
        }

        #region EID
        /// <summary>
        /// Copies channel values into each channel's EID store, the opposite direction to
        /// UpdateChnInfoFromEID. Non-hard channels, unknown keys and channels without an EID are
        /// skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateEIDInfoFromChn(List<Channel_Key> lstKey)
        {
            if (!IsNeedDeal())
                return;

            for (int i = 0; i < lstKey.Count; i++)
            {
                if (lstKey[i].m_nChannelStyle != (int)CHANNEL_STYLE.en_HardChannel)
                    continue;
                ChannelGroup group;
                HardChannel chn;
                if (!m_OnlineGroupChannelManage.GetChannel(lstKey[i], out group, out chn))
                    continue;
                if (string.IsNullOrEmpty(chn.m_strEID))
                    continue;
                EIDAssManage eid = GroupChannelManage.GetEIDManage(chn.m_strEID);
                List<ShowParamInfo> lstParam = GetEIDShowParamInfo(chn);
                // Only the supported IDs in the static list are copied, in list order, and only
                // those that the channel's show info confirms exist.
                for (int j = 0; j < EIDAssManage.m_lstSelSupportID.Count; j++)
                {
                    int paramID = EIDAssManage.m_lstSelSupportID[j];
                    if (!ParamShowDefine.IsExistEIDParamAndCheckParamID(chn, lstParam, paramID))
                        continue;
                    string strValue = GetParamValue(chn, paramID);
                    eid.ChangeParam(paramID, strValue);
                }
            }
        }
        /// <summary>
        /// Writes EID-stored values onto hard channels and returns a map from EID to the names of
        /// parameters whose value did not take. Channels whose EID is not stored yet are not
        /// changed; instead they seed their EID from their current values at the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<string, List<string>> UpdateChnInfoFromEID(List<Channel_Key> lstKey)
        {
            #region EID改变更新通道信息
            Dictionary<string, List<string>> dicError = new Dictionary<string, List<string>>();
            if (!IsNeedDeal())
                return dicError;
            System.Console.WriteLine("UpdateChnInfoFromEID Start..........");
            LeavePrePareSample();
            FireParamPreChange();
            List<Channel_Key> setuplst = new List<Channel_Key>();
            List<Channel_Key> eidlst = new List<Channel_Key>();
            List<HardChannel> cvhnls = new List<HardChannel>();
            for (int i = 0; i < lstKey.Count; i++)
            {
                if (lstKey[i].m_nChannelStyle != (int)CHANNEL_STYLE.en_HardChannel)
                    continue;
                ChannelGroup group;
                HardChannel chn;
                if (!m_OnlineGroupChannelManage.GetChannel(lstKey[i], out group, out chn))
                    continue;
                if (string.IsNullOrEmpty(chn.m_strEID))
                    continue;

                // Known EIDs drive channel updates. Unknown ones are held back so they can be
                // filled from the channel afterwards.
                if (!GroupChannelManage.IsContainEID(chn.m_strEID))
                {
                    eidlst.Add(lstKey[i]);
                }
                else
                    cvhnls.Add(chn);
            }

            // SetRange and then Range are applied to all known channels before any other
            // parameter, and with no show-info filter (null).
            ChangeChnParamFromEID(cvhnls,(int)EnumParamID.en_SetRange, setuplst, null, dicError);

            ChangeChnParamFromEID(cvhnls,(int)EnumParamID.en_Range, setuplst, null, dicError);

            // Show info is fetched once per channel and reused for every parameter ID in the loop
            // below.
            Dictionary<HardChannel, List<ShowParamInfo>> dicShowParamInfo = new Dictionary<HardChannel, List<ShowParamInfo>>();
            for (int i = 0; i < cvhnls.Count; i++)
            {
                List<ShowParamInfo> lst = GetEIDShowParamInfo(cvhnls[i]);
                dicShowParamInfo[cvhnls[i]] = lst;
            }

            List<int> lstParamID = EIDAssManage.SortParamID(EIDAssManage.m_lstSelSupportID);
            for (int i = 0; i < lstParamID.Count; i++)
            {
                // IDs 4 and 80 are left out of this pass.
                if (lstParamID[i] == 4 || lstParamID[i] == 80)
                    continue;
                ChangeChnParamFromEID(cvhnls,lstParamID[i], setuplst,dicShowParamInfo, dicError);

            }
            // Runs after the known EIDs have been applied, so seeding new EIDs never overwrites
            // channel values in this call.
            if (eidlst.Count > 0)
                UpdateEIDInfoFromChn(eidlst);

            FireParamChanged();
            // Hardware is set up only for channels where at least one value differed, and only
            // after listeners have seen FireParamChanged.
            if (setuplst.Count > 0)
                SetupHardWare(setuplst);
            EnterPrePareSample();


            cvhnls = null;
            setuplst = null;
            eidlst = null;
            dicShowParamInfo = null;
            return dicError;
            #endregion
        }

        /// <summary>
        /// Applies one parameter from each channel's EID to the channels. Channels are grouped by
        /// target value so that ModifyParam runs once per distinct value. Changed channels are
        /// added to setupkey without duplicates, and any value that did not stick is recorded in
        /// lstError.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ChangeChnParamFromEID(List<HardChannel> lstChns, int paramID, List<Channel_Key> setupkey,
            Dictionary<HardChannel, List<ShowParamInfo>> dicShowParamInfo, Dictionary<string, List<string>> lstError)
        {
            // Unsupported IDs return before any channel is read.
            if (!EIDAssManage.IsExistParamID(paramID))
                return;
            Stopwatch watch = new Stopwatch();
            watch.Start();

            Dictionary<string, List<HardChannel>> dicParamValue = new Dictionary<string, List<HardChannel>>();
            for (int i = 0; i < lstChns.Count; i++)
            {
                // A null dictionary turns the show filter off. When a dictionary is given, a
                // channel missing from it is skipped.
                if (dicShowParamInfo != null)
                {
                    List<ShowParamInfo> lst;
                    if (!dicShowParamInfo.TryGetValue(lstChns[i], out lst))
                    {
                        continue;
                    }

                    if (!ParamShowDefine.IsExistEIDParamAndCheckParamID(lstChns[i], lst, paramID))
                    {
                        continue;
                    }
                }

                EIDAssManage eid = GroupChannelManage.GetEIDManage(lstChns[i].m_strEID);
                string strValue;

                if (!eid.GetParam(paramID, out strValue))
                    continue;

                string strHardCh = GetParamValue(lstChns[i], paramID);
                
                // Values are compared as strings, so a channel already holding the EID value is
                // neither modified nor queued for setup.
                if (strHardCh == strValue)
                    continue;
                Channel_Key key = new Channel_Key(lstChns[i]);
                // Example: channels A, B and C with EID values "10", "10", "20" and current values
                // "5", "10", "5". B is skipped, A is grouped under "10" and C under "20".
                if (!dicParamValue.ContainsKey(strValue))
                {
                    List<HardChannel> lstKey = new List<HardChannel>();
                    lstKey.Add(lstChns[i]);
                    dicParamValue[strValue] = lstKey;
                }
                else
                {
                    dicParamValue[strValue].Add(lstChns[i]);
                }
                bool bExist = false;
                // A linear IsSame scan keeps setupkey free of duplicates across the several calls
                // made by UpdateChnInfoFromEID that share one list.
                for (int j = 0; j < setupkey.Count; j++)
                {
                    if (setupkey[j].IsSame(key))
                    {
                        bExist = true;
                        break;
                    }
                }
                if (!bExist)
                    setupkey.Add(key);
            }

            string strName = null;
            foreach (KeyValuePair<string, List<HardChannel>> p in dicParamValue)
            {
                List<Channel_Key> lst = new List<Channel_Key>();
                for (int i = 0; i < p.Value.Count; i++)
                {
                    Channel_Key key = new Channel_Key(p.Value[i]);
                    lst.Add(key);
                }

                // One call per distinct value. In the example above that is two calls: one for A
                // and one for C.
                ModifyParam(lst, paramID, p.Key, false, true, false);

                for (int i = 0; i < p.Value.Count; i++)
                {
                    HardChannel hardShow = p.Value[i];
                    // The channel is read back after ModifyParam, and a value still different from
                    // the EID value counts as a failure.
                    string strNow = GetParamValue(hardShow, paramID);
                    string strValue;
                    EIDAssManage eid = GroupChannelManage.GetEIDManage(p.Value[i].m_strEID);
                    if (!eid.GetParam(paramID, out strValue))
                        continue;
                    if (strValue != strNow)
                    {
                        // The parameter name is looked up from its ID and appended under the
                        // channel's EID. Several channels sharing an EID can add the same name
                        // more than once.
                        IniCfgQuery.GetParamName(paramID, out strName);
                        if (lstError.ContainsKey(hardShow.m_strEID))
                        {
                            lstError[hardShow.m_strEID].Add(strName);
                        }
                        else
                        {
                            List<string> vtv = new List<string>();
                            vtv.Add(strName);
                            lstError[hardShow.m_strEID] = vtv;
                        }

                    }
                }

            }
            watch.Stop();
            // Time spent per parameter ID is written to the console.
            System.Console.WriteLine("ChangeChnParamFromEID " + paramID + " time: " + watch.ElapsedMilliseconds.ToString());

        }

        /// <summary>
        /// 碰到相同的参数，最后一次修改生效，返回出错的通道信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<string, List<string>> UpdateChnInfoFromEIDEx(List<Channel_Key> lstKey)
        {
            #region EID改变更新通道信息
            // Per-channel form of UpdateChnInfoFromEID. ChangeParam is called for each parameter
            // of a single channel and reports whether that channel needs hardware setup. The split
            // of unknown EIDs, the event order and the setup step match the list-based version.
            Dictionary<string, List<string>> dicError = new Dictionary<string, List<string>>();
            if (!IsNeedDeal())
                return dicError;
            LeavePrePareSample();
            FireParamPreChange();
            List<Channel_Key> setuplst = new List<Channel_Key>();
            List<Channel_Key> eidlst = new List<Channel_Key>();
            for (int i = 0; i < lstKey.Count; i++)
            {
                if (lstKey[i].m_nChannelStyle != (int)CHANNEL_STYLE.en_HardChannel)
                    continue;
                ChannelGroup group;
                HardChannel chn;
                if (!m_OnlineGroupChannelManage.GetChannel(lstKey[i], out group, out chn))
                    continue;
                if (string.IsNullOrEmpty(chn.m_strEID))
                    continue;

                if (!GroupChannelManage.IsContainEID(chn.m_strEID))
                {
                    eidlst.Add(lstKey[i]);
                    continue;
                }
                EIDAssManage eid = GroupChannelManage.GetEIDManage(chn.m_strEID);
                // The sorted ID list is rebuilt for every channel, and IDs 4 and 80 are not
                // skipped here.
                List<int> lstID = EIDAssManage.SortParamID(EIDAssManage.m_lstSelSupportID);
                bool bChangeHardOrDiff = false;
                // SetRange and Range are applied first, as in the list-based version, and any
                // change marks the channel for setup.
                if (EIDAssManage.IsExistParamID((int)EnumParamID.en_SetRange))
                {
                    if (ChangeParam(chn, (int)EnumParamID.en_SetRange, eid, dicError))
                    {
                        bChangeHardOrDiff = true;
                    }
                }

                if (EIDAssManage.IsExistParamID((int)EnumParamID.en_Range))
                {
                    if (ChangeParam(chn, (int)EnumParamID.en_Range, eid, dicError))
                    {
                        bChangeHardOrDiff = true;
                    }
                }

                List<ShowParamInfo> lstParam = GetEIDShowParamInfo(chn);
                for (int j = 0; j < lstID.Count; j++)
                {
                    int paramID = lstID[j];
                    string strValueSL;
                    // Here the EID must hold a value before the show-info check is made, which is
                    // the reverse of the order in ChangeChnParamFromEID.
                    if(!eid.GetParam(paramID, out strValueSL))
                    {
                        continue;
                    }
                    if (!ParamShowDefine.IsExistEIDParamAndCheckParamID(chn, lstParam, paramID))
                        continue;
                    if (ChangeParam(chn, paramID, eid, dicError))
                    {
                        bChangeHardOrDiff = true;
                    }
                }
                if (bChangeHardOrDiff)
                {
                    // The input key itself is queued. There is no duplicate check, so a key given
                    // twice is queued twice.
                    setuplst.Add(lstKey[i]);
                }
            }
            // Unknown EIDs are seeded from their channels only after all known ones have been
            // applied.
            if (eidlst.Count > 0)
                UpdateEIDInfoFromChn(eidlst);

            FireParamChanged();
            if (setuplst.Count > 0)
                SetupHardWare(setuplst);
            EnterPrePareSample();

            return dicError;
            #endregion
        }
        #endregion
        #endregion
    }
}
