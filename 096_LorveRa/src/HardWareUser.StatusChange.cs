/*
 * Routes each status notification from the hardware control component to the part of the sampler
 * it concerns. The route is chosen by the integer code e.iD, and e.strXMLInfo carries the payload,
 * which may be XML, a delimited string, a number or plain text. Branches read and update state
 * that this partial class shares: the online channel-group manager, the start-sample parameters,
 * the playback (reback) objects, the sample-status checker and the stored device strings. Many
 * branches act only for one m_CSControlType value, and several call NeedEndSample to end a running
 * sample before they change channels or parameters. Link changes are wrapped in FireParamPreChange
 * and FireParamChanged, and most of them finish with FireMacLinkChange so that listeners refresh.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;
using Algorithm;
using AxDHHardWareLib;
using Channel;
using Common;
namespace LorveRa
{
    public partial class HardWareUser
    {
        #region 事件处理
        /// <summary>
        /// Handles one status notification. Codes with no case are logged and then ignored. A
        /// return inside a case only skips the rest of that case, because nothing follows the
        /// switch.
        /// </summary>
        void m_HardWareControl_StatusChange(object sender, _IRenbeToEvents_StatusChangeEvent e)
        {
            // Once m_bQuit is set, notifications are dropped before they are even logged, so no
            // branch touches state after quitting.
            if (m_bQuit)
                return;
            // Every accepted notification is logged with its code and raw payload before dispatch,
            // so this log line is the single place to trace what the device sent.
            ObdeVio.Utility.WriteLog("StatusChange " + e.iD + " " + e.strXMLInfo, ObdeVio.Utility.LogLevel.Info);
            switch (e.iD)
            {
                // Code 0 shows the payload as a tip. Any exception from ShowTip is caught and
                // logged, so it does not propagate out of the event handler.
                case 0:
                    try
                    {
                        ShowTip(e.strXMLInfo);
                    }
                    catch
                    {
                        ObdeVio.Utility.WriteLog("m_HardWareControl_StatusChange.SHOW_TEXT_TYPE " + e.strXMLInfo, ObdeVio.Utility.LogLevel.Error);
                    }
                    break;
                case 1:
                    {
                        int triggerType = 0;
                        // Code 1 carries a trigger type as a decimal integer. A payload that does
                        // not parse is ignored rather than being treated as type 0.
                        if (!int.TryParse(e.strXMLInfo, out triggerType))
                            return;
                        CheckStopSampleAndInstantSample(triggerType);
                    }
                    break;
                // Code 2 records the payload as a sampling event when an event collection exists.
                // It also shows a message box when no client control is present, so the same text
                // can be both logged and shown.
                case 2:
                    if (m_StartSampleParam.m_EventCollect != null)
                        m_StartSampleParam.m_EventCollect.AddEvent(new SampleEvent() { m_DateTime = DateTime.Now, m_nEventType = 0, m_strEvent = e.strXMLInfo });
                    if (!IsExistClientControl())
                        MessageBox.Show(e.strXMLInfo);
                    break;
                case 3:
                    {
                        List<Channel_Key_Value> chnInfo;
                        // Code 3 reports channel groups during playback. Only entries whose
                        // m_bStatus is 1 are acted on: each takes that group's link down and adds
                        // one event naming the group by its one-based number, so group ID 0 is
                        // shown as 1.
                        Channel_Key_Value.ConvertXMLToString(e.strXMLInfo, out chnInfo);
                        if (m_RebackGroupChannelmanage != null)
                        {
                            for (int i = 0; i < chnInfo.Count; i++)
                            {
                                if (chnInfo[i].m_bStatus == 1)
                                    m_RebackGroupChannelmanage.SetGroupLinkStatus(chnInfo[i].m_nChannelGroupID, chnInfo[i].m_strIP, false);
                            }
                        }
                        // The link updates above run even when there is no playback event
                        // collection. Only the event entries depend on it.
                        if (m_RebackEventCollect == null)
                            return;
                        for (int i = 0; i < chnInfo.Count; i++)
                        {
                            if (chnInfo[i].m_bStatus != 1)
                                continue;
                            string strEvent = string.Format(ObdeVio.MultiLanguage.GetText(1129), (chnInfo[i].m_nChannelGroupID + 1).ToString());
                            m_RebackEventCollect.AddEvent(new SampleEvent() { m_DateTime = DateTime.Now, m_nEventType = 0, m_strEvent = strEvent });
                        }
                    }
                    break;
                case 4:
                    // Playback has ended, so all playback state is cleared before EventRebackEnd is
                    // raised. Handlers therefore see the state as null.
                    m_bRebackDataStatus = false;
                    m_RebackAnalysisTime = null;
                    m_RebackGroupChannelmanage = null;
                    m_RebackEventCollect = null;
                    m_RebackRun = null;
                    if (EventRebackEnd != null)
                        EventRebackEnd(this, new EventArgs());
                    break;
                // Code 5 reports groups whose links went down during online work.
                case 5:
                    {
                        List<Channel_Key> keys;
                        Channel_Key.ConvertXMLToC(e.strXMLInfo, out keys);
                        // FireParamPreChange is raised before any link changes. Both normal exits
                        // from this case raise FireParamChanged, so listeners always get a matched
                        // pair.
                        FireParamPreChange();
                        for (int i = 0; i < keys.Count; i++)
                        {
                            ChannelGroup group;
                            // Keys that match no known group are skipped, both here and in the
                            // later loop over the same keys.
                            if (!m_OnlineGroupChannelManage.GetGroupChannel(keys[i].m_nChannelGroupID, keys[i].m_strIP, out group))
                                continue;
                            m_OnlineGroupChannelManage.ChangeLinkStatus(keys[i].m_strIP, keys[i].m_nChannelGroupID, false);
                            if (m_StartSampleParam.m_ActiveGroupChnManage == null)
                                continue;
                            // The link-cut flag is set only in multi-machine setups whose machine
                            // supports the group's interface, and only when
                            // TEXT_TYPE_CLIENT_REQ_AUTOSTARTSAMPLE is absent from the instrument
                            // types. If that value is found, the flag is left untouched.
                            if (!m_StartSampleParam.m_ActiveGroupChnManage.HasMultiMachine()
                                || !group.GetMachineInfo().IsSupportInterface(group.GetInterfaceType()))
                                continue;
                            List<int> instrumentTypes = m_StartSampleParam.m_ActiveGroupChnManage.GetInstrumentType();
                            bool bFound = false;
                            for (int j = 0; j < instrumentTypes.Count; j++)
                            {
                                if (instrumentTypes[j] == TEXT_TYPE_CLIENT_REQ_AUTOSTARTSAMPLE)
                                {
                                    bFound = true;
                                    break;
                                }
                            }
                            if (!bFound)
                                m_StartSampleParam.m_ActiveGroupChnManage.SetLinkCutStatus(true);
                        }
                        // With no keys, nothing was changed. The change notifications are still
                        // raised before returning, so the pre-change call above is closed.
                        if (keys.Count == 0)
                        {
                            FireParamChanged();
                            FireMacLinkChange();
                            return;
                        }
                        string strEvent;
                        // Only the first key names the event. An empty IP gives its one-based
                        // group number, and otherwise the IP itself is used, each followed by its
                        // own localized text.
                        if (string.IsNullOrEmpty(keys[0].m_strIP))
                            strEvent = string.Format("{0}{1}", keys[0].m_nChannelGroupID + 1, ObdeVio.MultiLanguage.GetText(1177));
                        else
                            strEvent = string.Format("{0}{1}", keys[0].m_strIP, ObdeVio.MultiLanguage.GetText(1182));
                        if (m_StartSampleParam.m_EventCollect != null)
                            m_StartSampleParam.m_EventCollect.AddEvent(new SampleEvent() { m_DateTime = DateTime.Now, m_nEventType = 0, m_strEvent = strEvent });
                        // Analysis timing is told about each matched group only after the first
                        // loop has changed all the links.
                        for (int i = 0; i < keys.Count; i++)
                        {
                            ChannelGroup group;
                            if (m_OnlineGroupChannelManage.GetGroupChannel(keys[i].m_nChannelGroupID, keys[i].m_strIP, out group))
                                m_OnLineAnalysisTime.ChannelGroupLinkChange(group);
                        }
                        FireParamChanged();
                        FireMacLinkChange();
                        // NewMacLink is raised last, after the parameter and link notifications.
                        if (NewMacLink != null)
                            NewMacLink(this, new EventArgs());
                    }
                    break;
                case 6:
                    {
                        List<Channel_Key> keys;
                        Channel_Key.ConvertXMLToC(e.strXMLInfo, out keys);
                        // Code 6 reports groups whose links came back. When not sampling, or when
                        // paused, no link is changed here. Instead all signals are updated and
                        // NewMacLink is raised, without the pre-change/changed pair.
                        if (!m_CheckSampleStatus.IsSampling() || m_CheckSampleStatus.IsPause())
                        {
                            UpdateAllSignal();
                            if (NewMacLink != null)
                                NewMacLink(this, new EventArgs());
                            return;
                        }
                        FireParamPreChange();
                        for (int i = 0; i < keys.Count; i++)
                        {
                            // Links are marked up for every key without looking the group up
                            // first. Code 5 does look the group up first.
                            m_OnlineGroupChannelManage.ChangeLinkStatus(keys[i].m_strIP, keys[i].m_nChannelGroupID, true);
                        }
                        if (keys.Count > 0)
                        {
                            string strEvent;
                            // Only the first key names the event.
                            if (string.IsNullOrEmpty(keys[0].m_strIP))
                                strEvent = string.Format("{0}{1}", keys[0].m_nChannelGroupID + 1, ObdeVio.MultiLanguage.GetText(1128));
                            else
                                strEvent = string.Format("{0}{1}", keys[0].m_strIP, ObdeVio.MultiLanguage.GetText(1183));
                            if (m_StartSampleParam.m_EventCollect != null)
                                m_StartSampleParam.m_EventCollect.AddEvent(new SampleEvent() { m_DateTime = DateTime.Now, m_nEventType = 0, m_strEvent = strEvent });
                        }
                        for (int i = 0; i < keys.Count; i++)
                        {
                            ChannelGroup group;
                            if (m_OnlineGroupChannelManage.GetGroupChannel(keys[i].m_nChannelGroupID, keys[i].m_strIP, out group))
                                m_OnLineAnalysisTime.ChannelGroupLinkChange(group);
                        }
                        FireParamChanged();
                        FireMacLinkChange();
                    }
                    break;
                // Code 7 is a device exception. The payload goes to the event collection if one
                // exists, and otherwise it is shown as a tip. In both cases sampling is then
                // ended, and a message box appears when no client control exists.
                case 7://设备异常
                    if (m_StartSampleParam.m_EventCollect == null)
                    {
                        try
                        {
                            ShowTip(e.strXMLInfo);
                        }
                        catch
                        {
                            ObdeVio.Utility.WriteLog("m_HardWareControl_StatusChange.SHOW_TEXT_TYPE " + e.strXMLInfo, ObdeVio.Utility.LogLevel.Error);
                        }
                    }
                    else
                    {
                        m_StartSampleParam.m_EventCollect.AddEvent(new SampleEvent() { m_DateTime = DateTime.Now, m_nEventType = 0, m_strEvent = e.strXMLInfo });
                    }
                    NeedEndSample(e.iD);
                    if (!IsExistClientControl())
                        MessageBox.Show(e.strXMLInfo);
                    ObdeVio.Utility.WriteLog("m_HardWareControl_StatusChange.SHOW_MAC_EXCEPTION" + e.strXMLInfo, ObdeVio.Utility.LogLevel.Error);
                    break;
                // Code 8 both records and shows the payload, where code 7 does only one of the
                // two.
                case 8:
                    if (m_StartSampleParam.m_EventCollect != null)
                        m_StartSampleParam.m_EventCollect.AddEvent(new SampleEvent() { m_DateTime = DateTime.Now, m_nEventType = 0, m_strEvent = e.strXMLInfo });
                    try
                    {
                        ShowTip(e.strXMLInfo);
                    }
                    catch
                    {
                        ObdeVio.Utility.WriteLog("m_HardWareControl_StatusChange.SHOW_TEXT_TYPE " + e.strXMLInfo, ObdeVio.Utility.LogLevel.Error);
                    }
                    break;
                case 9:
                    // Before initialisation is done, a project request is only shown as a tip.
                    // Afterwards an empty payload creates a new project, and any other payload is
                    // passed to OpenProject.
                    if (!m_bInit)
                    {
                        ShowTip(e.strXMLInfo);
                        return;
                    }
                    if (string.IsNullOrEmpty(e.strXMLInfo))
                        m_MainController.NewProject();
                    else
                        m_MainController.OpenProject(e.strXMLInfo, false);
                    break;
                case 10:
                    // COM is blocked here and allowed again in case 11. Both refresh the Valrolor
                    // trigger status.
                    m_CheckSampleStatus.m_bCOMAllow = false;
                    m_CheckSampleStatus.CheckStatus();
                    break;
                case 11:
                    m_CheckSampleStatus.m_bCOMAllow = true;
                    m_CheckSampleStatus.CheckStatus();
                    break;
                case 12:
                    // Code 12 forwards the payload unparsed inside ReconnectEventArgs, and the
                    // handler interprets it.
                    if (EventRecSampleSample != null)
                        EventRecSampleSample(this, new ReconnectEventArgs(e.strXMLInfo));
                    break;
                case 13:
                    {
                        List<Channel_Key> keys;
                        // Code 13 concerns groups fed by outside data sources. An empty key list
                        // takes every such group down at once. Otherwise only the groups whose ID
                        // matches a key are taken down, with at most one group per key.
                        Channel_Key.ConvertXMLToC(e.strXMLInfo, out keys);
                        List<ChannelGroup> outGroups = m_OnlineGroupChannelManage.GetAllOutDataSourceChnGroup();
                        if (keys.Count <= 0)
                        {
                            m_OnlineGroupChannelManage.ChangeOutDataLinkStatus(false);
                            for (int i = 0; i < outGroups.Count; i++)
                            {
                                m_OnLineAnalysisTime.ChannelGroupLinkChange(outGroups[i]);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < keys.Count; i++)
                            {
                                for (int j = 0; j < outGroups.Count; j++)
                                {
                                    // Matching uses the group ID alone. The key's IP is not
                                    // compared.
                                    if (outGroups[j].GetChannelGroupID() == keys[i].m_nChannelGroupID)
                                    {
                                        outGroups[j].ChangeLink(false);
                                        m_OnLineAnalysisTime.ChannelGroupLinkChange(outGroups[j]);
                                        break;
                                    }
                                }
                            }
                        }
                        // NI and PFI parameters are reloaded after every code 13, whatever the key
                        // list held.
                        GetNIAndPFIParam();
                        FireMacLinkChange();
                    }
                    break;
                // Codes 14 and 15 set the balance status of the active group manager on and off.
                // Both do nothing to it when there is no active manager.
                case 14:
                    if (m_StartSampleParam.m_ActiveGroupChnManage != null)
                        m_StartSampleParam.m_ActiveGroupChnManage.SetBalanceStatus(true);
                    break;
                case 15:
                    if (m_StartSampleParam.m_ActiveGroupChnManage != null)
                        m_StartSampleParam.m_ActiveGroupChnManage.SetBalanceStatus(false);
                    // Code 15 then does the same as code 36, ending lost-data playback and raising
                    // its two events.
                    m_bRebackLostDataStatus = false;
                    if (EventRebackLostDataEnd != null)
                        EventRebackLostDataEnd(this, new EventArgs());
                    // RebackOneChnEnded is raised with a null sender and null arguments, so
                    // handlers cannot rely on either.
                    if (RebackOneChnEnded != null)
                        RebackOneChnEnded(null, null);
                    break;
                case 17:
                    {
                        // Code 17 carries data positions as type|totalPos|perCount. It is handled
                        // only in control type 1, while sampling and with a data collection.
                        // Fields after the third are ignored.
                        if (m_CSControlType != 1)
                            return;
                        if (m_StartSampleParam.m_datacollect == null || string.IsNullOrEmpty(e.strXMLInfo) || !m_CheckSampleStatus.IsSampling())
                            return;
                        string[] posInfo = e.strXMLInfo.Split('|');
                        bool bPreTrig = false;
                        long nTotalPos = 0;
                        int nPerCount = 0;
                        if (posInfo.Length < 3)
                            return;
                        // One bad field marks the whole entry invalid, but parsing continues, so
                        // the remaining values are still filled in.
                        bool bValid = true;
                        int nType = 0;
                        if (!int.TryParse(posInfo[0], out nType))
                            bValid = false;
                        if (!long.TryParse(posInfo[1], out nTotalPos))
                            bValid = false;
                        if (!int.TryParse(posInfo[2], out nPerCount))
                            bValid = false;
                        // A type of 1 marks a pre-trigger entry. Any other value, including the 0
                        // left by a failed parse, is not pre-trigger. For example, "1|500|20" adds
                        // no invalid range but still passes 520 to the trigger.
                        bPreTrig = nType == 1;
                        // An invalid-data position is posted only while the Valrolor trigger is
                        // active, all three fields parsed, perCount is positive, totalPos is not
                        // negative, and the entry is not a pre-trigger.
                        if (m_CheckSampleStatus.m_bValrolorTrig && bValid && nPerCount > 0 && nTotalPos >= 0 && !bPreTrig)
                        {
                            InvalidDataPos ndp = new InvalidDataPos();
                            ndp.nPerDataCount = nPerCount;
                            ndp.nTotalDataPos = nTotalPos;
                            m_StartSampleParam.m_datacollect.AddInvalidRange(ndp);
                        }
                        // The trigger position is the sum of the two counts. For example, totalPos
                        // 1000 and perCount 200 give position 1200. This runs for pre-trigger
                        // entries too, and it does not check the Valrolor flag or the sign.
                        if (bValid && m_StartSampleParam.m_Trig != null)
                            m_StartSampleParam.m_Trig.DealSampleDataPos(nPerCount + nTotalPos);
                    }
                    break;
                // Codes 18 to 22 are client requests that are honoured only in control type 1.
                // Each one is forwarded as an event, except 19, which ends sampling.
                case 18:
                    if (m_CSControlType == 1)
                    {
                        if (EventStartSample != null)
                            EventStartSample(this, new ReconnectEventArgs(e.strXMLInfo));
                    }
                    break;
                case 19:
                    if (m_CSControlType == 1)
                        NeedEndSample(e.iD);
                    break;
                case 20:
                    if (m_CSControlType == 1)
                    {
                        if (EventAllBanace != null)
                            EventAllBanace(this, new EventArgs());
                    }
                    break;
                case 21:
                    if (m_CSControlType == 1)
                    {
                        List<Channel_Key> balanceChns;
                        Channel_Key.ConvertXMLToC(e.strXMLInfo, out balanceChns);
                        // EventSingleBalance is raised only when at least one channel was parsed
                        // from the payload.
                        if (EventSingleBalance != null && balanceChns.Count > 0)
                            EventSingleBalance(this, new BalanceEventArgs(balanceChns));
                    }
                    break;
                case 22:
                    if (m_CSControlType == 1)
                    {
                        if (EventClearZero != null)
                            EventClearZero(this, new EventArgs());
                    }
                    break;
                case 23:
                    {
                        // Codes 23, 24, 25 and 43 each pass the first parsed entry's m_bStatus to
                        // the real-time output, and code 24 also hands over the whole list. An
                        // empty list does nothing.
                        if (m_CSControlType != 1)
                            return;
                        List<Channel_Key_Value> outInfo;
                        Channel_Key_Value.ConvertXMLToString(e.strXMLInfo, out outInfo);
                        if (outInfo.Count <= 0)
                            return;
                        m_RealTimeOut.ClearSelOutChn(outInfo[0].m_bStatus);
                    }
                    break;
                case 24:
                    if (m_CSControlType == 1)
                    {
                        List<Channel_Key_Value> outInfo;
                        Channel_Key_Value.ConvertXMLToString(e.strXMLInfo, out outInfo);
                        if (outInfo.Count <= 0)
                            return;
                        m_RealTimeOut.SelOutChnInfo(outInfo[0].m_bStatus, outInfo);
                    }
                    break;
                case 25:
                    if (m_CSControlType == 1)
                    {
                        List<Channel_Key_Value> outInfo;
                        Channel_Key_Value.ConvertXMLToString(e.strXMLInfo, out outInfo);
                        if (outInfo.Count <= 0)
                            return;
                        m_RealTimeOut.SetEndStoreStatus(outInfo[0].m_bStatus);
                    }
                    break;
                case 26:
                    // Code 26 only records the payload as an event. Nothing is shown.
                    if (m_StartSampleParam.m_EventCollect != null)
                        m_StartSampleParam.m_EventCollect.AddEvent(new SampleEvent() { m_DateTime = DateTime.Now, m_nEventType = 0, m_strEvent = e.strXMLInfo });
                    break;
                case 27:
                    if (m_CSControlType == 1)
                    {
                        float fSampleFreq;
                        // A frequency that does not parse as a float is ignored. float.TryParse
                        // uses the current culture, so the decimal separator must match the
                        // machine's settings.
                        if (!float.TryParse(e.strXMLInfo, out fSampleFreq))
                            return;
                        if (EventSampleFreqChange != null)
                            EventSampleFreqChange(this, new SampleFreqEventArgs(fSampleFreq));
                    }
                    break;
                case 28:
                    {
                        // Code 28 stores the playback ID on the data collection. A non-integer
                        // payload leaves the previous ID in place.
                        if (m_StartSampleParam.m_datacollect == null)
                            return;
                        int nRebackID;
                        if (!int.TryParse(e.strXMLInfo, out nRebackID))
                            return;
                        m_StartSampleParam.m_datacollect.m_RebackID = nRebackID;
                    }
                    break;
                case 31:
                    {
                        // Codes 31, 32, 34 and 39 act only in control type 0, and each ends any
                        // running sample before going on.
                        if (m_CSControlType != 0)
                            return;
                        if (m_CheckSampleStatus.IsSampling())
                            NeedEndSample(e.iD);
                        List<Channel_Key_Value> chnInfo;
                        Channel_Key_Value.ConvertXMLToString(e.strXMLInfo, out chnInfo);
                        if (chnInfo.Count <= 0)
                            return;
                        // A first-entry status of 1 rebuilds all signals. Any other status only
                        // updates them.
                        if (chnInfo[0].m_bStatus == 1)
                            CreateAllSignal();
                        else
                            UpdateAllSignal();
                        FireMacLinkChange();
                    }
                    break;
                case 32:
                    {
                        if (m_CSControlType != 0)
                            return;
                        if (m_CheckSampleStatus.IsSampling())
                            NeedEndSample(e.iD);
                        List<Channel_Key> chnKeys;
                        Channel_Key.ConvertXMLToC(e.strXMLInfo, out chnKeys);
                        if (chnKeys.Count <= 0)
                            return;
                        UpdateChnParam(chnKeys);
                        FireMacLinkChange();
                    }
                    break;
                case 33:
                    {
                        List<Channel_Key> serverKeys;
                        // Code 33 reports a server whose link went down. Every group of the server
                        // named by the first key's IP is marked down and passed to analysis
                        // timing, and any further keys are ignored.
                        Channel_Key.ConvertXMLToC(e.strXMLInfo, out serverKeys);
                        FireParamPreChange();
                        // An empty key list still closes the pre-change call with FireParamChanged
                        // before returning.
                        if (serverKeys.Count <= 0)
                        {
                            FireParamChanged();
                            return;
                        }
                        string strServerIP = serverKeys[0].m_strIP;
                        List<ChannelGroup> serverGroups = m_OnlineGroupChannelManage.ChangeServerLinkStatus(strServerIP, false);
                        for (int i = 0; i < serverGroups.Count; i++)
                        {
                            m_OnLineAnalysisTime.ChannelGroupLinkChange(serverGroups[i]);
                        }
                        FireMacLinkChange();
                        FireParamChanged();
                    }
                    break;
                case 34:
                    {
                        if (m_CSControlType != 0)
                            return;
                        if (!m_CheckSampleStatus.IsSampling())
                            return;
                        List<Channel_Key> keys;
                        Channel_Key.ConvertXMLToC(e.strXMLInfo, out keys);
                        // An empty key list still records an event with empty text before sampling
                        // ends.
                        string strEvent = "";
                        if (keys.Count > 0)
                            strEvent = string.Format(ObdeVio.MultiLanguage.GetText(1383), keys[0].m_strIP);
                        if (m_StartSampleParam.m_EventCollect != null)
                            m_StartSampleParam.m_EventCollect.AddEvent(new SampleEvent() { m_DateTime = DateTime.Now, m_nEventType = 0, m_strEvent = strEvent });
                        NeedEndSample(e.iD);
                    }
                    break;
                case 35:
                    {
                        // Code 35 is ignored only in control type 2. Sampling is ended before the
                        // soft-sample parameters are reloaded from the XML payload.
                        if (m_CSControlType == 2)
                            return;
                        if (m_CheckSampleStatus.IsSampling())
                            NeedEndSample(e.iD);
                        m_OnlineGroupChannelManage.m_SoftSampleParam.LoadSoftParamFromXML(e.strXMLInfo);
                        FireMacLinkChange();
                    }
                    break;
                case 36:
                    // Code 36 ends lost-data playback like the last steps of code 15, but it does
                    // not touch the balance status.
                    m_bRebackLostDataStatus = false;
                    if (EventRebackLostDataEnd != null)
                        EventRebackLostDataEnd(this, new EventArgs());
                    if (RebackOneChnEnded != null)
                        RebackOneChnEnded(null, null);
                    break;
                case 38:
                    {
                        long nSeconds;
                        // The payload is a count of whole seconds, and a failed parse leaves 0.
                        // Seconds are scaled to 100-ns ticks at 10,000,000 per second and added to
                        // a fixed tick offset, so 60 seconds lands 600,000,000 ticks past that
                        // offset.
                        long.TryParse(e.strXMLInfo, out nSeconds);
                        // DateTime built from ticks has Kind Unspecified, which ToLocalTime treats
                        // as UTC before converting. The local result is stored in ToBinary form.
                        DateTime startTime = new DateTime(nSeconds * 10000000L + 621355968000000000L);
                        m_MainController.GetIProject().SetStartTime(startTime.ToLocalTime().ToBinary());
                    }
                    break;
                case 39:
                    if (m_CSControlType != 0)
                        return;
                    if (m_CheckSampleStatus.IsSampling())
                        NeedEndSample(e.iD);
                    UpdateAllSignal();
                    break;
                case 40://更新moog Offset 状态
                    // Code 40 loads the Valrolor status from the payload and then re-checks the
                    // sample status, only in control type 1.
                    if (m_CSControlType == 1)
                    {
                        m_CheckSampleStatus.m_ValrolorStatus.Load(e.strXMLInfo);
                        m_CheckSampleStatus.CheckStatus();
                    }
                    break;
                case 41:
                    if (m_CSControlType == 1)
                    {
                        List<Channel_Key_Value> valrolorInfo;
                        Channel_Key_Value.ConvertXMLToString(e.strXMLInfo, out valrolorInfo);
                        // Only the first parsed entry is turned into a Valrolor event, and an
                        // empty list does nothing.
                        if (valrolorInfo.Count <= 0)
                            return;
                        MakeValrolorEvent(valrolorInfo[0]);
                    }
                    break;
                case 42:
                    {
                        List<Channel_Key_Value> chnInfo;
                        // Code 42 sets each listed group's link on the active manager: up when
                        // m_bStatus is 1 and down otherwise. Code 3, by contrast, only takes links
                        // down.
                        Channel_Key_Value.ConvertXMLToString(e.strXMLInfo, out chnInfo);
                        if (m_StartSampleParam.m_ActiveGroupChnManage == null)
                            return;
                        for (int i = 0; i < chnInfo.Count; i++)
                        {
                            m_StartSampleParam.m_ActiveGroupChnManage.SetGroupLinkStatus(chnInfo[i].m_nChannelGroupID, chnInfo[i].m_strIP, chnInfo[i].m_bStatus == 1);
                        }
                    }
                    break;
                case 43:
                    {
                        if (m_CSControlType != 1)
                            return;
                        List<Channel_Key_Value> outInfo;
                        Channel_Key_Value.ConvertXMLToString(e.strXMLInfo, out outInfo);
                        if (outInfo.Count <= 0)
                            return;
                        m_RealTimeOut.SetStoreStatus(outInfo[0].m_bStatus);
                    }
                    break;
                case 44:
                    {
                        // Code 44 expects exactly four comma-separated fields. The fourth counts
                        // as true only when it parses to 1, so an unparsable value counts as
                        // false.
                        string[] ipAndID = e.strXMLInfo.Split(',');
                        if (ipAndID.Length != 4)
                            return;
                        // Without a SetLocalIP handler, the payload is not used at all.
                        if (SetLocalIP == null)
                            return;
                        int result;
                        int.TryParse(ipAndID[3], out result);
                        SetIPEventArgs ipe = new SetIPEventArgs(ipAndID[0], ipAndID[1], ipAndID[2], result == 1);
                        SetLocalIP(this, ipe);
                    }
                    break;
                case 45:
                    {
                        // Code 45 expects two comma-separated fields and reads the third
                        // dot-separated part of the first as a segment number. With fewer than
                        // three parts, the segment stays 0.
                        string[] ipInfo = e.strXMLInfo.Split(',');
                        if (ipInfo.Length != 2)
                            return;
                        string[] ipParts = ipInfo[0].Split('.');
                        int nSegment = 0;
                        if (ipParts.Length >= 3)
                            int.TryParse(ipParts[2], out nSegment);
                        bool bSaved = false;
                        // Adapters that are not up, or are neither Ethernet nor Wi-Fi, are
                        // skipped. Within the rest, only IPv4 addresses are checked.
                        foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                        {
                            if (adapter.OperationalStatus != OperationalStatus.Up)
                                continue;
                            if (adapter.NetworkInterfaceType != NetworkInterfaceType.Ethernet
                                && adapter.NetworkInterfaceType != NetworkInterfaceType.Wireless80211)
                                continue;
                            IPInterfaceProperties properties = adapter.GetIPProperties();
                            foreach (UnicastIPAddressInformation address in properties.UnicastAddresses)
                            {
                                if (address.Address.AddressFamily != AddressFamily.InterNetwork)
                                    continue;
                                string strLocalIP = address.Address.ToString();
                                int nLocalSegment = 0;
                                // A local address matches when its third dot-separated part equals
                                // the requested segment. For example, a requested segment of 10
                                // matches a local address whose third part is 10.
                                int.TryParse(strLocalIP.Split('.')[2], out nLocalSegment);
                                if (nLocalSegment != nSegment)
                                    continue;
                                string strMask = address.IPv4Mask.ToString();
                                // The mask and first gateway are joined with the address by
                                // commas. The gateway is empty when the adapter has none.
                                string strGateway = properties.GatewayAddresses.Count > 0 ? properties.GatewayAddresses[0].Address.ToString() : "";
                                int nResult = 0;
                                // The result code from SaveLocalIPInfoToIni is not checked. bSaved
                                // only stops the outer loop after the first match.
                                m_HardWareControl.SaveLocalIPInfoToIni(strLocalIP + "," + strMask + "," + strGateway, out nResult);
                                bSaved = true;
                                break;
                            }
                            if (bSaved)
                                break;
                        }
                    }
                    break;
                case 46:
                    {
                        // Code 46 sets a run's sample time during playback from runID|seconds.
                        // Either field that fails to parse becomes 0, and the time is built as in
                        // code 38.
                        if (m_RebackRun == null)
                            return;
                        string[] timeInfo = e.strXMLInfo.Split('|');
                        if (timeInfo.Length < 2)
                            return;
                        long nRunID;
                        long.TryParse(timeInfo[0], out nRunID);
                        long nSeconds;
                        long.TryParse(timeInfo[1], out nSeconds);
                        DateTime startTime = new DateTime(nSeconds * 10000000L + 621355968000000000L);
                        m_RebackRun.SetSampleTime(nRunID, startTime.ToLocalTime().ToBinary());
                    }
                    break;
                case 48://Moog触发信息
                    // Code 48 reloads the plane trigger condition and ignores the payload.
                    GetPlaneTrigCondition();
                    break;
                case 49:
                    {
                        List<Channel_Key_Value> chnInfo;
                        // Code 49 works like code 3 but per channel: entries with m_bStatus 1 take
                        // a single channel's link down and log an event naming the one-based
                        // machine and machine-channel numbers.
                        Channel_Key_Value.ConvertXMLToString(e.strXMLInfo, out chnInfo);
                        if (m_RebackGroupChannelmanage != null)
                        {
                            for (int i = 0; i < chnInfo.Count; i++)
                            {
                                if (chnInfo[i].m_bStatus == 1)
                                    m_RebackGroupChannelmanage.SetChannelLinkStatus(chnInfo[i].m_strIP, chnInfo[i].m_nChannelGroupID, chnInfo[i].m_nChannelID, false);
                            }
                        }
                        if (m_RebackEventCollect == null)
                            return;
                        for (int i = 0; i < chnInfo.Count; i++)
                        {
                            if (chnInfo[i].m_bStatus != 1)
                                continue;
                            string strEvent = string.Format(ObdeVio.MultiLanguage.GetText(1170), (chnInfo[i].m_nMachineID + 1).ToString(), (chnInfo[i].m_nMacChnID + 1).ToString());
                            m_RebackEventCollect.AddEvent(new SampleEvent() { m_DateTime = DateTime.Now, m_nEventType = 0, m_strEvent = strEvent });
                        }
                    }
                    break;
                case 50:
                    // Code 50 switches the trigger state only while GetTriggerState is false, so
                    // repeated notifications do not toggle it back.
                    if (m_StartSampleParam.m_Trig != null && !m_StartSampleParam.m_Trig.GetTriggerState())
                        m_StartSampleParam.m_Trig.ChangeTriggerState();
                    break;
                case 51:
                    {
                        // EventTrigEnd is raised only when the trigger reports it has ended and
                        // the payload is exactly "1". It is raised with null args.
                        if (m_StartSampleParam.m_Trig == null || !m_StartSampleParam.m_Trig.GetLastIsStopState())
                            return;
                        int nEnd = 0;
                        if (!int.TryParse(e.strXMLInfo, out nEnd) || nEnd != 1)
                            return;
                        if (EventTrigEnd != null)
                            EventTrigEnd(this, null);
                    }
                    break;
                case 52:
                    // Code 52 powers the system off through the main controller, with no check of
                    // control type or sampling state.
                    m_MainController.PowerOffSystem();
                    break;
                case 53://PFI&NI触发信息
                    GetNIAndPFIParam();
                    FireMacLinkChange();
                    break;
                case 54:
                    // Codes 54, 109 to 112 and 115 only store the raw payload in a field for later
                    // use. Nothing is parsed or raised.
                    m_STR_TE1012HeadInfo = e.strXMLInfo;
                    break;
                case 100:
                case 101:
                case 103:
                case 104:
                case 105:
                case 106:
                case 107:
                case 108:
                    // These client request codes reach the main controller only in control type 1.
                    // Code 116 reaches it only in control type 0.
                    if (m_CSControlType == 1)
                        m_MainController.DealClientRequest(e.iD, e.strXMLInfo);
                    break;
                case 102:
                    if (m_CSControlType == 1)
                    {
                        // Code 102 refreshes link listeners before asking the project to start
                        // sampling automatically.
                        FireMacLinkChange();
                        m_MainController.GetIProject().AutoStartSample();
                    }
                    break;
                case 109:
                    m_ADG_1000_51_CONTROL = e.strXMLInfo;
                    break;
                case 110:
                    m_TEMP_JUFU = e.strXMLInfo;
                    break;
                case 111:
                    m_SALT_FOG = e.strXMLInfo;
                    break;
                case 112:
                    m_TEMP_SANMU = e.strXMLInfo;
                    break;
                case 113:
                    {
                        // Code 113 sets the playback name on the active run. When there is no
                        // active run, the payload is dropped.
                        IRun activeRun = m_MainController.GetIProject().GetActiveIRun();
                        if (activeRun == null)
                            return;
                        activeRun.SetRebackName(e.strXMLInfo);
                    }
                    break;
                case 114:
                    // m_RS485AutoControl is invoked with null arguments and only when it is set.
                    if (m_RS485AutoControl != null)
                        m_RS485AutoControl(this, null);
                    break;
                case 115:
                    m_PBZ40_CONTROL = e.strXMLInfo;
                    break;
                case 116:
                    if (m_CSControlType == 0)
                        m_MainController.DealClientRequest(e.iD, e.strXMLInfo);
                    break;
            }
        }
        #endregion
    }
}
