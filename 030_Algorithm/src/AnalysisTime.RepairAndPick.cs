/*
 * Supports repair-channel selection and raw data picking for time-domain analysis. GetRepairList
 * offers candidate names for a channel, SetRepairChn turns a chosen name back into stored group,
 * machine IP, channel and cell IDs, and GetRepairChnName turns those stored IDs back into a
 * display name. All three treat the localized "no repair" text as the value that means no binding.
 * The remaining methods find the group for a channel group ID, then hand sampling buffers and
 * positions to it for reading or saving data; PickAnalogData reads from several groups in
 * parallel.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using Common;
using Channel;
using System.Threading.Tasks;

namespace Algorithm
{
    public partial class AnalysisTime : Analysis, IAnalysisTime, ITimeAnalysisQuery
    { 
        /// <summary>
        /// Builds the names a user may choose as the repair or bound channel for the given channel.
        /// The candidates depend on its measure type. When a type-specific parameter object is
        /// present, the first entry is the localized "no repair" text, which SetRepairChn and
        /// GetRepairChnName also use to mean "none". Names are later matched back by exact string
        /// comparison, so the list must use the same names that SetRepairChn searches.
        /// </summary>
        public List<string> GetRepairList(HardChannel channel, GroupChannelManage manage)
        {
            List<string> strRepairLst = new List<string>();
            // Measure types not listed fall to default and return an empty list, without even the
            // "no repair" entry.
            switch (channel.MeasureType)
            {
                case Channel.CONST.MEASURE_SPEED:
                    {
                        // A missing or mistyped parameter object yields an empty list, so callers
                        // cannot offer any choice for this channel.
                        RenneliaChnParam chnParam = channel.m_MeasureInfo as RenneliaChnParam;
                        if (chnParam == null)
                        {
                            return strRepairLst;
                        }
                        strRepairLst.Add(MultiLanguage.GetText(Msg.CS_RepairNoName));

                        // Candidates are analog rotation signals from this channel's own group and
                        // machine only. The channel's own name is skipped so it cannot be bound to
                        // itself.
                        List<OriRotateSignal> oriRotateSignalLst = FindAllAnalogRenneliaSignal(channel.m_nChannelGroupID, channel.m_strMachineIP);
                        for (int i = 0; i < oriRotateSignalLst.Count; ++i)
                        {
                            if (channel.m_cMeaName == oriRotateSignalLst[i].GetName())
                            {
                                continue;
                            }

                            strRepairLst.Add(oriRotateSignalLst[i].GetName());
                        }
                        break;
                    }
                case Channel.CONST.MEASURE_PULSE_COUNTER:
                    {
                        PulseCounterChnParam chnParam = channel.m_MeasureInfo as PulseCounterChnParam;
                        if (chnParam == null)
                        {
                            return strRepairLst;
                        }
                        strRepairLst.Add(MultiLanguage.GetText(Msg.CS_RepairNoName));

                        // Unlike the speed case, a pulse counter lists every analog rotation
                        // signal in its group, with no self-name check.
                        List<OriRotateSignal> oriRotateSignalLst = FindAllAnalogRenneliaSignal(channel.m_nChannelGroupID, channel.m_strMachineIP);
                        for (int i = 0; i < oriRotateSignalLst.Count; i++)
                        {
                            strRepairLst.Add(oriRotateSignalLst[i].GetName());
                        }
                        break;
                    }
                case Channel.CONST.MEASURE_KEPAI_TEMPERATURE:

                    // This case has no braces, so its locals share scope with the whole switch.
                    // That is why the variable carries a different name from the chnParam declared
                    // in the other case blocks.
                    ThermoTemperatureChnParam chnParam2 = channel.m_MeasureInfo as ThermoTemperatureChnParam;
                    if (chnParam2 == null)
                    {
                        return strRepairLst;
                    }
                    strRepairLst.Add(MultiLanguage.GetText(Msg.CS_RepairNoName));

                    // The m_bRepairChnUseOtherMacChn field widens the search from the channel's
                    // own group to every group in the manager. The else branch keeps it to the
                    // group that matches this channel's group ID and machine IP.
                    if (m_bRepairChnUseOtherMacChn)
                    {
                        List<ChannelGroup> groupLst = manage.GetAllChannelGroup();
                        foreach (var group in groupLst)
                        {
                            int nGID = group.GetChannelGroupID();
                            List<HardChannel> hardLst = group.GetAllChannel();
                            foreach (var hardChannel in hardLst)
                            {
                                // Reference comparison is used, so only this exact channel
                                // instance is excluded. A different object with the same IDs would
                                // still be listed.
                                if (hardChannel == channel)
                                {
                                    continue;
                                }
                                // Only PT temperature channels qualify as partners for this
                                // temperature type.
                                if (!hardChannel.IsPtTemperatureMeasureType())
                                {
                                    continue;
                                }
                                strRepairLst.Add(hardChannel.m_cMeaName);
                            }
                        }
                    }
                    else
                    {
                        ChannelGroup group = null;
                        // If the channel's own group is not found, the list holds just the "no
                        // repair" entry.
                        if (!manage.GetGroupChannel(channel.m_nChannelGroupID, channel.m_strMachineIP, out group))
                        {
                            return strRepairLst;
                        }
                        List<HardChannel> hardLst = group.GetAllChannel();
                        foreach (var hardChannel in hardLst)
                        {
                            if (hardChannel == channel)
                            {
                                continue;
                            }
                            if (!hardChannel.IsPtTemperatureMeasureType())
                            {
                                continue;
                            }
                            strRepairLst.Add(hardChannel.m_cMeaName);
                        }
                    }
                    break;
                case Channel.CONST.MEASURE_STRAIN:
                    {
                        StrainParam chnParam = channel.m_MeasureInfo as StrainParam;
                        // Here the "no repair" entry is added before the parameter check, so a
                        // strain channel with no StrainParam still returns that single entry.
                        strRepairLst.Add(MultiLanguage.GetText(Msg.CS_RepairNoName));

                        if (chnParam == null)
                        {
                            return strRepairLst;
                        }
                        if (m_bRepairChnUseOtherMacChn)
                        {
                            List<ChannelGroup> groupLst = manage.GetAllChannelGroup();
                            foreach (var group in groupLst)
                            {
                                List<Channel.HardChannel> hardLst = group.GetAllChannel();
                                foreach (var hardChannel in hardLst)
                                {
                                    // Partner eligibility, including any self-exclusion, is left
                                    // to IsAllowVibStrainPartner. A null group is passed when
                                    // searching across all groups; the owning group is passed in
                                    // the single-group branch.
                                    if (!manage.IsAllowVibStrainPartner(null, hardChannel, channel, m_bRepairChnUseOtherMacChn))
                                    {
                                        continue;
                                    }
                                    strRepairLst.Add(hardChannel.m_cMeaName);
                                }
                            }
                        }
                        else
                        {
                            ChannelGroup group = null;
                            if (!manage.GetGroupChannel(channel.m_nChannelGroupID, channel.m_strMachineIP, out group))
                            {
                                return strRepairLst;
                            }
                            List<Channel.HardChannel> hardLst = group.GetAllChannel();
                            foreach (var hardChannel in hardLst)
                            {
                                if (!manage.IsAllowVibStrainPartner(group, hardChannel, channel, m_bRepairChnUseOtherMacChn))
                                {
                                    continue;
                                }
                                strRepairLst.Add(hardChannel.m_cMeaName);
                            }
                        }

                        break;
                    }
                case Channel.CONST.MEASURE_DYNAMIC_STRAIN_ADD_AMPLIFY:
                    {
                        StrainParam chnParam = channel.m_MeasureInfo as StrainParam;
                        strRepairLst.Add(MultiLanguage.GetText(Msg.CS_RepairNoName));

                        // IsCanSetRepairChn gates this type. If it is false, or the parameter is
                        // missing, only the "no repair" entry is returned.
                        if (chnParam == null || !chnParam.IsCanSetRepairChn())
                        {
                            return strRepairLst;
                        }
                        if (m_bRepairChnUseOtherMacChn)
                        {
                            List<ChannelGroup> groupLst = manage.GetAllChannelGroup();
                            foreach (var group in groupLst)
                            {
                                List<Channel.HardChannel> hardLst = group.GetAllChannel();
                                foreach (var hardChannel in hardLst)
                                {
                                    // This type uses IsAllowStrainPartner, not the
                                    // vibration-strain check used for MEASURE_STRAIN, so the two
                                    // types can accept different partners.
                                    if (!manage.IsAllowStrainPartner(null, hardChannel, channel, m_bRepairChnUseOtherMacChn))
                                    {
                                        continue;
                                    }
                                    strRepairLst.Add(hardChannel.m_cMeaName);
                                }
                            }
                        }
                        else
                        {
                            ChannelGroup group = null;
                            if (!manage.GetGroupChannel(channel.m_nChannelGroupID, channel.m_strMachineIP, out group))
                            {
                                return strRepairLst;
                            }
                            List<Channel.HardChannel> hardLst = group.GetAllChannel();
                            foreach (var hardChannel in hardLst)
                            {
                                if (!manage.IsAllowStrainPartner(group, hardChannel, channel, m_bRepairChnUseOtherMacChn))
                                {
                                    continue;
                                }
                                strRepairLst.Add(hardChannel.m_cMeaName);
                            }
                        }

                        break;
                    }
                // A digital-output channel always looks in its own group, whatever
                // m_bRepairChnUseOtherMacChn says. It lists every other analog channel by measure
                // name.
                case Channel.CONST.MEASURE_OUT_DIGITAL:
                    {
                        strRepairLst.Add(MultiLanguage.GetText(Msg.CS_RepairNoName));

                        ChannelGroup group = null;
                        if (!manage.GetGroupChannel(channel.m_nChannelGroupID, channel.m_strMachineIP, out group))
                        {
                            return strRepairLst;
                        }
                        List<Channel.HardChannel> hardLst = group.GetAllChannel();
                        foreach (var hardChannel in hardLst)
                        {
                            if (hardChannel == channel)
                            {
                                continue;
                            }
                            if (hardChannel.IsAnalogChn())
                            {
                                strRepairLst.Add(hardChannel.m_cMeaName);
                            }

                        }

                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return strRepairLst;
        }

        /// <summary>
        /// Binds a signal-source (digital output) channel to an analog channel in the same group.
        /// It matches the chosen name against the time signal names of that group's channels. It
        /// returns false if the channel has no signal-source signal, its group cannot be found, or
        /// no name matches. The "no repair" text clears the binding and returns true.
        /// </summary>
        protected bool SetSignalSourceAssicateChn(GroupChannelManage manage, HardChannel channel,string strRepairName)
        {
            SignalSourceSignal sigSource;
            SignalSourceAlgorithm sigSourceAlgo;
            if (!FindSignalSourceSignal(channel, out sigSource, out sigSourceAlgo))
            {
                return false;
            }

            // This check comes after FindSignalSourceSignal, so clearing still needs a
            // signal-source signal for the channel.
            if (strRepairName == MultiLanguage.GetText(Msg.CS_RepairNoName))
            {
                channel.ResetRepairChn();
                return true;
            }

            // The group is resolved through the manager from a key built from the channel. The
            // group ID stored below therefore comes from that group, not straight from the channel
            // fields.
            Channel_Key chnKey = new Channel_Key(channel);

            ChannelGroup group;
            HardChannel hardChn;
            if (!manage.GetChannel(chnKey, out group, out hardChn))
            {
                return false;
            }
            
            bool bFind = false;
            TimeAlgorithm timeAlgo;
            TimeSignal timeSignal = null;
            foreach (var hardChannel in group.GetAllChannel())
            {
                if (hardChannel == channel)
                {
                    continue;
                }
                if (!hardChannel.IsAnalogChn())
                {
                    continue;
                }
                // The time signal is looked up by the candidate's own group ID, IP, channel ID and
                // cell ID. The first channel whose signal name equals strRepairName wins, so with
                // duplicate names a later channel is never chosen.
                FindTimeSignal(group.GetChannelGroupID(), hardChannel.m_strMachineIP, hardChannel.m_nChannelID, hardChannel.m_nCellID, out timeSignal, out timeAlgo);
                if (timeSignal!=null && strRepairName.Equals(timeSignal.GetName()))
                {
                    bFind = true;
                    break;
                }
            }
            if (!bFind)
            {
                return false;
            }
            // Only the channel ID comes from the time attribute. The group ID and machine IP come
            // from the resolved group, and the cell ID is forced to 0. GetRepairChnName reads this
            // back using the channel's own group and IP, plus cell 0.
            TimeChnAttri timeattri = timeSignal.GetTimeAttri();

            channel.SetRepairChannelGroupID(group.GetChannelGroupID());
            channel.m_strRepairMachineIP = group.GetMachineIP();
            channel.SetRepairChannelID(timeattri.m_nChnID);
            channel.m_nRepairCellID = 0;

            return true;
        }

        /// <summary>
        /// Applies a name chosen from GetRepairList to the channel, storing the matching partner's
        /// identifiers in the place each measure type reads them. Speed and pulse counter use the
        /// parameter's bind key fields. Strain types use the channel's repair fields, temperature
        /// uses the parameter's repair fields, and digital output goes through
        /// SetSignalSourceAssicateChn. An unmatched name is handled per type: it clears the binding
        /// for speed and pulse counter, and leaves the stored value unchanged for the others.
        /// </summary>
        public void SetRepairChn(GroupChannelManage manage, HardChannel channel, string strRepairName)
        {
            switch (channel.MeasureType)
            {
                case Channel.CONST.MEASURE_SPEED:
                {
                        RenneliaChnParam chnParam = channel.m_MeasureInfo as RenneliaChnParam;
                        if (chnParam == null)
                        {
                            return;
                        }

                        if (strRepairName == MultiLanguage.GetText(Msg.CS_RepairNoName))
                        {
                            // -1 for the key ID and 0 for the cell ID are the values this method
                            // writes for "no binding". GetRepairChnName finds no signal for them
                            // and falls back to the "no repair" text.
                            chnParam.m_nBindKeyID = -1;
                            chnParam.m_nBindKeyCellID = 0;
                            break;
                        }

                        // The search covers the same set GetRepairList offered: analog rotation
                        // signals in this channel's group and IP. The first exact name match
                        // provides the channel and cell IDs.
                        List<OriRotateSignal> oriRotateSignalLst = FindAllAnalogRenneliaSignal(channel.m_nChannelGroupID, channel.m_strMachineIP);
                        bool bFind = false;
                        for (int i = 0; i < oriRotateSignalLst.Count; ++i)
                        {
                            if (oriRotateSignalLst[i].GetName() == strRepairName)
                            {
                                chnParam.m_nBindKeyID = oriRotateSignalLst[i].GetChannelID();
                                chnParam.m_nBindKeyCellID = oriRotateSignalLst[i].GetMacCellID();
                                bFind = true;
                                break;
                            }
                        }

                        // An unknown name, such as a stale or renamed choice, resets the binding
                        // rather than keeping the old one.
                        if (!bFind)
                        {
                            chnParam.m_nBindKeyID = -1;
                            chnParam.m_nBindKeyCellID = 0;
                        }

                        break;
                }
                case Channel.CONST.MEASURE_PULSE_COUNTER:
                {
                        PulseCounterChnParam chnParam = channel.m_MeasureInfo as PulseCounterChnParam;
                        if (chnParam == null)
                        {
                            return;
                        }

                        if (strRepairName == MultiLanguage.GetText(Msg.CS_RepairNoName))
                        {
                            chnParam.m_nBindKeyID = -1;
                            chnParam.m_nBindKeyCellID = 0;
                            break;
                        }

                        List<OriRotateSignal> oriRotateSignalLst = FindAllAnalogRenneliaSignal(channel.m_nChannelGroupID, channel.m_strMachineIP);
                        bool bFind = false;
                        for (int i = 0; i < oriRotateSignalLst.Count; ++i)
                        {
                            if (oriRotateSignalLst[i].GetName() == strRepairName)
                            {
                                chnParam.m_nBindKeyID = oriRotateSignalLst[i].GetChannelID();
                                chnParam.m_nBindKeyCellID = oriRotateSignalLst[i].GetMacCellID();
                                bFind = true;
                                break;
                            }
                        }

                        if (!bFind)
                        {
                            chnParam.m_nBindKeyID = -1;
                            chnParam.m_nBindKeyCellID = 0;
                        }

                        break;
                }
                case Channel.CONST.MEASURE_OUT_DIGITAL:
                {
                        // The boolean result is discarded, so a failed bind leaves the channel's
                        // repair fields as they were.
                        SetSignalSourceAssicateChn(manage, channel, strRepairName);
                        break;
                }
                case Channel.CONST.MEASURE_STRAIN:
                {
                        TimeAlgorithm timeAlgo;
                        TimeSignal timeSignal = null;
                        // Without the channel's own time signal nothing is changed, not even a
                        // requested reset. This is because the signal must be refreshed after any
                        // change.
                        FindTimeSignal(channel, out timeSignal, out timeAlgo);
                        if (timeSignal == null)
                        {
                            return;
                        }
                        // After the repair fields change, the time signal is refreshed with the
                        // channel's measure info, and InitAssicateRepairChnSignal rebuilds the
                        // associations. Both calls follow every successful change in the strain
                        // and temperature cases.
                        if (strRepairName == MultiLanguage.GetText(Msg.CS_RepairNoName))
                        {
                            channel.ResetRepairChn();
                            timeSignal.UpdateMeasureInfo(channel, true);
                            InitAssicateRepairChnSignal();
                            break;
                        }
                        StrainParam chnParam = channel.m_MeasureInfo as StrainParam;
                        if (chnParam == null)
                        {
                            return;
                        }
                        bool bFind = false;
                        // Every group is searched, whatever m_bRepairChnUseOtherMacChn says. The
                        // choice is then checked with IsAllowVibStrainPartner below, which
                        // receives that flag.
                        List<Channel.ChannelGroup> groupLst = manage.GetAllChannelGroup();
                        TimeSignal partnerTimeSignal = null;
                        foreach (var group in groupLst)
                        {
                            int nGID = group.GetChannelGroupID();
                            List<Channel.HardChannel> hardLst = group.GetAllChannel();
                            foreach (var hardChannel in hardLst)
                            {
                                if (hardChannel == channel)
                                {
                                    continue;
                                }
                                // The inner switch's break leaves only the switch, so strain and
                                // dynamic-strain channels go on to the lookup. The default's
                                // continue skips every other type.
                                switch (hardChannel.MeasureType)
                                {
                                    case Channel.CONST.MEASURE_DYNAMIC_STRAIN_ADD_AMPLIFY:
                                    case Channel.CONST.MEASURE_STRAIN:
                                        break;
                                    default:
                                        continue;
                                }

                                // partnerTimeSignal is overwritten on each candidate. It holds the
                                // match only when bFind is set, which is why both loops break
                                // right after the match.
                                FindTimeSignal(nGID, hardChannel.m_strMachineIP, hardChannel.m_nChannelID,
                                    hardChannel.m_nCellID, out partnerTimeSignal, out timeAlgo);
                                if (partnerTimeSignal != null && strRepairName.Equals(partnerTimeSignal.GetName()))
                                {
                                    bFind = true;
                                    break;
                                }
                            }
                            if (bFind)
                            {
                                break;
                            }
                        }
                        // An unmatched name leaves the existing repair binding and does not
                        // refresh the signal.
                        if (!bFind)
                        {
                            break;
                        }

                        TimeChnAttri timeattri = partnerTimeSignal.GetTimeAttri();

                        // The partner's hard channel is found again from its time signal's group,
                        // IP and channel ID. This gives IsAllowVibStrainPartner the real group and
                        // channel objects to judge.
                        Channel_Key chnKey = new Channel_Key();
                        chnKey.m_nChannelGroupID = partnerTimeSignal.GetChannelGroupID();
                        chnKey.m_strIP = partnerTimeSignal.GetMachineIP();
                        chnKey.m_nChannelID = partnerTimeSignal.GetChannelID();

                        ChannelGroup group2;
                        HardChannel hardChn;

                        if (!manage.GetChannel(chnKey, out group2, out hardChn))
                        {
                            break;
                        }
                        if (!manage.IsAllowVibStrainPartner(group2, hardChn, channel, m_bRepairChnUseOtherMacChn))
                        {
                            break;
                        }

                        // The partner's identifiers are copied into the channel's own repair
                        // fields, with the cell ID fixed at 0. GetRepairChnName for strain reads
                        // these back with cell 0.
                        channel.SetRepairChannelGroupID(partnerTimeSignal.GetChannelGroupID());
                        channel.m_strRepairMachineIP = partnerTimeSignal.GetMachineIP();
                        channel.SetRepairChannelID(partnerTimeSignal.GetChannelID());
                        channel.m_nRepairCellID = 0;
                        timeSignal.UpdateMeasureInfo(channel,true);
                        InitAssicateRepairChnSignal();

                        break;
                }
                // Mirrors the strain case, with a different candidate filter and
                // IsAllowStrainPartner as the final check.
                case Channel.CONST.MEASURE_DYNAMIC_STRAIN_ADD_AMPLIFY:
                {
                        TimeAlgorithm timeAlgo;
                        TimeSignal timeSignal = null;
                        FindTimeSignal(channel, out timeSignal, out timeAlgo);
                        if (timeSignal == null)
                        {
                            return;
                        }
                        if (strRepairName == MultiLanguage.GetText(Msg.CS_RepairNoName))
                        {
                            channel.ResetRepairChn();
                            timeSignal.UpdateMeasureInfo(channel,true);
                            InitAssicateRepairChnSignal();
                            break;
                        }
                        StrainParam chnParam = channel.m_MeasureInfo as StrainParam;
                        if (chnParam == null)
                        {
                            return;
                        }
                        bool bFind = false;
                        List<Channel.ChannelGroup> groupLst = manage.GetAllChannelGroup();
                        TimeSignal partnerTimeSignal = null;
                        foreach (var group in groupLst)
                        {
                            int nGID = group.GetChannelGroupID();
                            List<Channel.HardChannel> hardLst = group.GetAllChannel();
                            foreach (var hardChannel in hardLst)
                            {
                                if (hardChannel == channel)
                                {
                                    continue;
                                }
                                // Candidates are channels whose measure type is 181 or that report
                                // IsStrainMeter.
                                if (hardChannel.MeasureType != 181 && !hardChannel.IsStrainMeter())
                                {
                                    continue;
                                }

                                FindTimeSignal(nGID, hardChannel.m_strMachineIP, hardChannel.m_nChannelID,
                                    hardChannel.m_nCellID, out partnerTimeSignal, out timeAlgo);
                                if (partnerTimeSignal != null && strRepairName.Equals(partnerTimeSignal.GetName()))
                                {
                                    bFind = true;
                                    break;
                                }
                            }
                            if (bFind)
                            {
                                break;
                            }
                        }
                        if (!bFind)
                        {
                            break;
                        }

                        TimeChnAttri timeattri = partnerTimeSignal.GetTimeAttri();

                        Channel_Key chnKey = new Channel_Key();
                        chnKey.m_nChannelGroupID = partnerTimeSignal.GetChannelGroupID();
                        chnKey.m_strIP = partnerTimeSignal.GetMachineIP();
                        chnKey.m_nChannelID = partnerTimeSignal.GetChannelID();

                        ChannelGroup group2;
                        HardChannel hardChn;

                        if (!manage.GetChannel(chnKey, out group2, out hardChn))
                        {
                            break;
                        }
                        // If the partner is not allowed, the method stops here and the existing
                        // binding stays unchanged.
                        if (!manage.IsAllowStrainPartner(group2, hardChn, channel, m_bRepairChnUseOtherMacChn))
                        {
                            break;
                        }

                        channel.SetRepairChannelGroupID(partnerTimeSignal.GetChannelGroupID());
                        channel.m_strRepairMachineIP=partnerTimeSignal.GetMachineIP();
                        channel.SetRepairChannelID(partnerTimeSignal.GetChannelID());
                        channel.m_nRepairCellID = 0;
                        timeSignal.UpdateMeasureInfo(channel, true);
                        InitAssicateRepairChnSignal();

                        break;
                }
                        // For temperature channels the repair binding is stored in the
                        // ThermoTemperatureChnParam, not on the channel. It includes the partner's
                        // real cell ID, not 0.
                        case Channel.CONST.MEASURE_KEPAI_TEMPERATURE:
                { 
                        TimeAlgorithm timeAlgo;
                        TimeSignal timeSignal = null;
                        FindTimeSignal(channel, out timeSignal, out timeAlgo);
                        if (timeSignal == null)
                        {
                            return;
                        }

                        if (strRepairName == MultiLanguage.GetText(Msg.CS_RepairNoName))
                        {
                            channel.ResetRepairChn();
                            timeSignal.UpdateMeasureInfo(channel, true);
                            InitAssicateRepairChnSignal();
                            break;
                        }

                        ThermoTemperatureChnParam chnParam = channel.m_MeasureInfo as ThermoTemperatureChnParam;
                        if (timeSignal == null || chnParam==null)
                        {
                            return;
                        }
                        bool bFind = false;
                        List<Channel.ChannelGroup> groupLst = manage.GetAllChannelGroup();
                        TimeSignal partnerTimeSignal = null;
                        foreach (var group in groupLst)
                        {
                            int nGID = group.GetChannelGroupID();
                            List<Channel.HardChannel> hardLst = group.GetAllChannel();
                            // When other groups are not allowed, groups are skipped unless
                            // IsSameGroup matches their ID and IP with the channel's. So the
                            // candidates match the group-only list GetRepairList offered.
                            if (!m_bRepairChnUseOtherMacChn && !GroupChannelManage.IsSameGroup(nGID, group.GetMachineIP(), channel.m_nChannelGroupID, channel.m_strMachineIP))
                            {
                                continue;
                            }
                            foreach (var hardChannel in hardLst)
                            {
                                if (hardChannel == channel)
                                {
                                    continue;
                                }
                                if (!hardChannel.IsPtTemperatureMeasureType())
                                {
                                    continue;
                                }
                                FindTimeSignal(nGID, hardChannel.m_strMachineIP, hardChannel.m_nChannelID,
                                    hardChannel.m_nCellID, out partnerTimeSignal, out timeAlgo);
                                if (partnerTimeSignal != null && strRepairName.Equals(partnerTimeSignal.GetName()))
                                {
                                    bFind = true;
                                    break;
                                }
                            }
                            if (bFind)
                            {
                                break;
                            }
                        }
                        if (!bFind)
                        {
                            break;
                        }

                        TimeChnAttri timeattri = partnerTimeSignal.GetTimeAttri();

                        // All four values come from the partner's time attribute. GetRepairChnName
                        // uses these same fields to find the name again.
                        chnParam.m_nRepairChannelGroupID = timeattri.m_nChannelGroupID;
                        chnParam.m_strRepairMachineIP = timeattri.m_MachineIP;
                        chnParam.m_nRepairChannelID = timeattri.m_nChnID;
                        chnParam.m_nRepairCellID = timeattri.m_MacCellID;

                        timeSignal.UpdateMeasureInfo(channel, true);
                        InitAssicateRepairChnSignal();

                        break;
                }
                        // These types support no repair channel, so the method changes nothing for
                        // them.
                        case Channel.CONST.MEASURE_ACCELERATE:
                        case Channel.CONST.MEASURE_SPEED_VC:
                        case Channel.CONST.MEASURE_MIC:
                {
                        break;
                }
                default:
                {
                    break;
                }
            } //end switch
        }
        /// <summary>
        /// Returns the display name of the channel's current repair or bound partner. It finds the
        /// partner's time or rotation signal from the stored IDs. It returns the "no repair" text
        /// when no signal matches, and an empty string when the type-specific check below fails.
        /// Measure types without a case keep the "no repair" text.
        /// </summary>
        public string GetRepairChnName(HardChannel channel)
        {
            string strName = MultiLanguage.GetText(Msg.CS_RepairNoName);
            switch (channel.MeasureType)
            {
                case Channel.CONST.MEASURE_SPEED:
                    {
                        RenneliaChnParam chnParam = channel.m_MeasureInfo as RenneliaChnParam;
                        if (chnParam == null)
                        {
                            // An empty string is returned rather than the "no repair" text, so
                            // callers can tell an unsupported channel apart from an unbound one.
                            return "";
                        }

                        // For speed, only a photoelectric sensor type has a bound name. Any other
                        // sensor type returns an empty string.
                        if (chnParam.m_nSensorType != Msg.RENNELIA_SENSOR_PHOTOEIECTRIC)
                        {
                            return "";
                        }

                        // The partner is looked up in the channel's own group and IP, by the bind
                        // key and cell IDs SetRepairChn stored. The values -1 and 0 find nothing
                        // and leave the default name.
                        OriRotateSignal oriRotateSignal = FindAnalogRenneliaSignal(channel.m_nChannelGroupID, channel.m_strMachineIP, chnParam.m_nBindKeyID, chnParam.m_nBindKeyCellID);
                        if (oriRotateSignal != null)
                        {
                            strName = oriRotateSignal.GetName();
                        }
                        break;
                    }
                case Channel.CONST.MEASURE_PULSE_COUNTER:
                    {
                        PulseCounterChnParam chnParam = channel.m_MeasureInfo as PulseCounterChnParam;
                        if (chnParam == null || chnParam.GetSensorType() != Msg.RENNELIA_SENSOR_PHOTOEIECTRIC)
                        {
                            return "";
                        }

                        OriRotateSignal oriRotateSignal = FindAnalogRenneliaSignal(channel.m_nChannelGroupID, channel.m_strMachineIP, chnParam.m_nBindKeyID, chnParam.m_nBindKeyCellID);
                        if (oriRotateSignal != null)
                        {
                            strName = oriRotateSignal.GetName();
                        }

                        break;
                    }
                case Channel.CONST.MEASURE_STRAIN:
                    {
                        StrainParam chnParam = channel.m_MeasureInfo as StrainParam;
                        if (chnParam == null)
                        {
                            return "";
                        }

                        TimeAlgorithm timeAlgo;
                        TimeSignal ts;
                        // Cell 0 is passed because SetRepairChn stores 0 as the repair cell ID for
                        // strain channels.
                        FindTimeSignal(channel.m_nRepairChannelGroupID, channel.m_strRepairMachineIP, channel.m_nRepairChannelID,0, out ts, out timeAlgo);
                        if (ts != null)
                        {
                            strName = ts.GetName();
                        }

                        break;
                    }
                case Channel.CONST.MEASURE_DYNAMIC_STRAIN_ADD_AMPLIFY:
                    {
                        StrainParam chnParam = channel.m_MeasureInfo as StrainParam;
                        if (chnParam == null)
                        {
                            return "";
                        }
                        // When repair cannot be set, the result depends on the stored ID. A repair
                        // ID other than -1 gives an empty string, while -1 gives the "no repair"
                        // text.
                        if (channel.m_nRepairChannelID != -1 && !chnParam.IsCanSetRepairChn())
                        {
                            return "";
                        }
                        else if(!chnParam.IsCanSetRepairChn())
                        {
                            return MultiLanguage.GetText(Msg.CS_RepairNoName);
                        }

                        TimeAlgorithm timeAlgo;
                        TimeSignal ts;
                        FindTimeSignal(channel.m_nRepairChannelGroupID, channel.m_strRepairMachineIP, channel.m_nRepairChannelID,0, out ts, out timeAlgo);
                        if (ts != null)
                        {
                            strName = ts.GetName();
                        }
                        break;
                    }
                case Channel.CONST.MEASURE_KEPAI_TEMPERATURE:
                {
                        ThermoTemperatureChnParam chnParam = channel.m_MeasureInfo as ThermoTemperatureChnParam;
                        if (chnParam != null)
                        {
                            TimeAlgorithm timeAlgo;
                            TimeSignal ts;
                            // Uses the repair fields stored on the temperature parameter,
                            // including its cell ID. These are the values written by SetRepairChn
                            // for this type.
                            FindTimeSignal(chnParam.m_nRepairChannelGroupID,
                                chnParam.m_strRepairMachineIP, chnParam.m_nRepairChannelID, chnParam.m_nRepairCellID,
                                out ts, out timeAlgo);
                            if (ts != null)
                            {
                                strName = ts.GetName();
                            }
                        }

                        break;
                    }
                case CONST.MEASURE_OUT_DIGITAL:
                    {
                        TimeAlgorithm timeAlgo;
                        TimeSignal ts;
                        // The channel's own group ID and IP are used with the stored repair
                        // channel ID. This matches SetSignalSourceAssicateChn, which binds only
                        // within the channel's group.
                        FindTimeSignal(channel.m_nChannelGroupID, channel.m_strMachineIP, channel.m_nRepairChannelID, 0, out ts, out timeAlgo);
                        if (ts != null)
                        {
                            strName = ts.GetName();
                        }
                        break;
                    }
                case Channel.CONST.MEASURE_ACCELERATE:
                case Channel.CONST.MEASURE_SPEED_VC:
                case Channel.CONST.MEASURE_MIC:
                {
                    break;
                }
            }
 
            return strName;
        }

        /// <summary>
        /// Finds the time group for a channel group ID and machine IP through FindGroup, passing
        /// the same fixed arguments used by FindTimeAlg and FindTimeSignal.
        /// </summary>
        public TimeGroup FindTimeGroup(int nGroupChannelID, string strIP)
        {
            return FindGroup<TimeGroup>(nGroupChannelID, strIP, true, 0);
        }

        /// <summary>
        /// Returns null if either the group or the algorithm for that channel ID is missing.
        /// </summary>
        public TimeAlgorithm FindTimeAlg(int nGroupChannelID, string strIP, int nChannelID)
        {
            TimeGroup tg = FindGroup<TimeGroup>(nGroupChannelID, strIP, true, 0);
            if (tg == null)
            {
                return null;
            }

            return tg.FindTimeAlgorithm(nChannelID);
        }
        /// <summary>
        /// Resolves a time signal in three steps: group, then the algorithm for the channel ID,
        /// then the signal for the cell ID. Both out values start as null, so callers can test
        /// timesignal directly, as most callers here do, instead of the result.
        /// </summary>
        public bool FindTimeSignal(int nGroupChannelID, string strIP, int nChannelID, int nCellID, out TimeSignal timesignal, out TimeAlgorithm timeAlgo)
        {
            timesignal = null;
            timeAlgo = null;
            TimeGroup tg = FindGroup<TimeGroup>(nGroupChannelID, strIP, true, 0);
            if (tg != null)
            {
                timeAlgo = tg.FindTimeAlgorithm(nChannelID);
                if (timeAlgo != null)
                {
                    timesignal = timeAlgo.FindTimeSignal(nCellID);
                }
            }
            // Returns true only when both the algorithm and the signal were found. A found
            // algorithm with no matching cell still gives false, with timeAlgo set.
            if (timeAlgo == null || timesignal == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reports whether any time group of type Signal_Program has a repair channel that points
        /// into another group. The scan stops at the first such group.
        /// </summary>
        public bool IsExistRepairChnUseOtherGroup()
        {
            bool bexist = false;
            for (int i = 0; i < this.m_Groups.Count; ++i)
            {
                if (m_Groups[i].GroupType != Declaration.Signal_Program)
                {
                    continue;
                }

                TimeGroup p = m_Groups[i] as TimeGroup;
                if (p == null)
                {
                    continue;
                }

                if (p.IsExistRepairChnOtherGroupChn())
                {
                    bexist = true;
                    break;
                }
            }

            return bexist;
        }

        /// <summary>
        /// Keeps the largest saved duration seen, measured in seconds as sample count divided by
        /// sample frequency. For example, with a stored count of 8000 at 2000 Hz (4 s), a call with
        /// 5000 at 1000 Hz (5 s) replaces both values. A call with 6000 at 2000 Hz (3 s) leaves
        /// them unchanged.
        /// </summary>
        public void SaveDataPos(float fltSampleFreq, long nTotal)
        {
            double dbSave = 0;
            // A zero frequency gives a duration of 0, which avoids dividing by zero. Such a call
            // can then only win through the branch that runs while no frequency is stored.
            if (fltSampleFreq != 0)
                dbSave = nTotal / fltSampleFreq;

            // Once a frequency is stored, updates compare durations and replace the frequency and
            // count together.
            if (this.m_fltSampleFreq != 0f)
            {
                double dRetLastSave = this.m_nSaveCount / this.m_fltSampleFreq;
                if (dbSave > dRetLastSave)
                {
                    this.m_fltSampleFreq = fltSampleFreq;
                    this.m_nSaveCount = nTotal;
                } //end if
            }
            else if (this.m_nSaveCount < nTotal)
            {
                // While the stored frequency is still 0, only the raw counts are compared, and the
                // stored frequency stays 0.
                this.m_nSaveCount = nTotal;
            }
        }

        /// <summary>
        /// This and the Pick and Save methods below find the time group by channel group ID and
        /// then delegate to it. If no group is found they do nothing, or return 0 or false.
        /// </summary>
        public void PickOneChannelGroupData(int nChannelGroupID, int teamID, int nInstantIndex, long lPos, int nPerChnCount, byte[] data)
        {
            TimeGroup group = FindGroupBaseChannelGroupID<TimeGroup>(nChannelGroupID, 0, true);
            if (group == null)
            {
                return;
            }
            group.PickOwnData(teamID, nInstantIndex, lPos, nPerChnCount, data);
        }

        /// <summary>
        /// Works in byte positions and counts rather than per-channel sample counts. It returns the
        /// group's result, or 0 if the group is missing.
        /// </summary>
        public long PickMultiFreqGroupData(int nChannelGroupID, int teamID, int nInstantIndex, long bytepos, int byteCount, byte[] data)
        {
            TimeGroup group = FindGroupBaseChannelGroupID<TimeGroup>(nChannelGroupID, 0, true);
            if (group == null)
            {
                return 0;
            }
            return group.PickMultiFreqOwnData(teamID, nInstantIndex, bytepos, byteCount, data);
        }

        public void PickOneChannelData(int nChannelGroupID, int teamID, int nChannelID, int nInstantIndex, long lPos, int nPerChnCount, byte[] data)
        {
            TimeGroup group = FindGroupBaseChannelGroupID<TimeGroup>(nChannelGroupID, 0, true);
            if (group == null)
            {
                return;
            }
            group.PickChnData(teamID, nChannelID, nInstantIndex, lPos, nPerChnCount, data);
        }

        public void PickMultiChannelData(int nChannelGroupID, int teamID, List<int> multiChnIDs, int nInstantIndex, long lPos, int nPerChnCount, byte[] data)
        {
            TimeGroup group = FindGroupBaseChannelGroupID<TimeGroup>(nChannelGroupID, 0, true);
            if (group == null)
            {
                return;
            }
            // PickMultiChannelData and PickMultiFreqChannelData call the same group method. They
            // differ only in the final flag, true here and false below.
            group.PickMultiFreqChnData(teamID, multiChnIDs, nInstantIndex, lPos, nPerChnCount, data, true);
        }
        public void PickMultiFreqChannelData(int nChannelGroupID, int teamID, List<int> multiChnIDs, int nInstantIndex, long lPos, int nPerChnCount, byte[] data)
        {
            TimeGroup group = FindGroupBaseChannelGroupID<TimeGroup>(nChannelGroupID, 0, true);
            if (group == null)
            {
                return;
            }
            group.PickMultiFreqChnData(teamID, multiChnIDs, nInstantIndex, lPos, nPerChnCount, data, false);
        }

        /// <summary>
        /// Fills the shared data buffer with analog samples from every valid time group, skipping
        /// groups listed in lstNoData. m_BufferIndex and the largest per-sample byte size from
        /// GetMaxOneDataBytes are passed to each group, so groups can write to their own places in
        /// the one buffer.
        /// </summary>
        public void PickAnalogData(int nInstantIndex, long lPos, int nPerChnCount, byte[] data, List<int> lstNoData)
        {
            // The group buffer index is built lazily on first use. It is not rebuilt while it
            // holds any entries.
            if (m_BufferIndex.Count == 0)
                GetGroupIDDicBufferIndex();

            List<TimeGroup> groupLst = GetAllGroup<TimeGroup>(0);

            Dictionary<int, int> groupID_DataBytes;
            int nOneDataBytes = GetMaxOneDataBytes(groupLst, out groupID_DataBytes);
            

            // With zero or one group the work runs on the calling thread, which avoids the cost of
            // starting tasks.
            if (groupLst.Count <= 1)
            { 
                for (int i = 0; i < groupLst.Count; ++i)
                {
                    TimeGroup group = groupLst[i];
                    if (!group.IsValid())
                    {
                        continue;
                    }

                    if (IsGroupNoData(group.GetChannelGroupID(), lstNoData))
                        continue;

                    group.PickData(this, nInstantIndex, lPos, nPerChnCount, data, m_BufferIndex, nOneDataBytes);
                }
                return;
            }

            // For several groups, one task per group runs ProcessPickAnalogData, and all of them
            // write into the same data array.
            Action<Object> act = ProcessPickAnalogData;

            List<Task> lstTask = new List<Task>();
            for (int i = 0; i < groupLst.Count; ++i)
            {
                TimeGroup group = groupLst[i];
                if (!group.IsValid())
                {
                    continue;
                }

                if (IsGroupNoData(group.GetChannelGroupID(), lstNoData))
                    continue;

                // Each task gets its own parameter object holding its group. No loop variable is
                // captured, so every task sees the right group.
                CPickDataParam pickparam = new CPickDataParam();
                pickparam.group = group;
                pickparam.analysisTime = this;
                pickparam.nInstantIndex = nInstantIndex;
                pickparam.lPos = lPos;
                pickparam.nPerChnCount = nPerChnCount;
                pickparam.data = data;
                pickparam.nOneDataBytes = nOneDataBytes;
                Task t = new Task(act, pickparam);
                lstTask.Add(t);

                t.Start();
            }

            if (lstTask.Count > 0)
            {
                // Waits at most 10000 ms for all tasks. After the timeout the method returns even
                // if some tasks are still writing into data.
                Task.WaitAll(lstTask.ToArray(), 10000);
            }
        }
        /// <summary>
        /// Runs one group's PickData on a task. Any exception is logged at error level and not
        /// rethrown, so Task.WaitAll in PickAnalogData does not see it.
        /// </summary>
        private void ProcessPickAnalogData(Object obj)
        {
            try
            {
                CPickDataParam param = (CPickDataParam)obj;
                param.group.PickData(this, param.nInstantIndex, param.lPos, param.nPerChnCount, param.data, 
                    m_BufferIndex, param.nOneDataBytes);
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Tries three out-data group kinds in a fixed order: plain, then Valrolor, then NI. The
        /// first found is used. Both of the latter are assigned to an OutDataGroup variable, so
        /// they derive from it.
        /// </summary>
        public void PickOutDataSourceData(int nChannelGroupID, int nInstantIndex, long lPos, int nPerChnCount, byte[] data)
        {
            OutDataGroup group = FindGroupBaseChannelGroupID<OutDataGroup>(nChannelGroupID, Declaration.Signal_OutData, false);
            if (group == null)
            {
                group = FindGroupBaseChannelGroupID<ValrolorOutDataGroup>(nChannelGroupID, Declaration.Signal_ValrolorOutData, false);
                if (group == null)
                {
                    group = FindGroupBaseChannelGroupID<NIOutDataGroup>(nChannelGroupID, Declaration.Signal_NIMOutData, false);
                    if (group == null)
                    {
                        return;
                    }
                }
            }
            group.PickOwnData(nInstantIndex, lPos, nPerChnCount, data);
        }

        public void PickValrolorIOSourceData(int nChannelGroupID, int nInstantIndex, long lPos, int nPerChnCount, byte[] data)
        {
            // Finds only a ValrolorIOGroup registered as Signal_EqIOData for this ID, and does
            // nothing if there is none.
            ValrolorIOGroup group = FindGroupBaseChannelGroupID<ValrolorIOGroup>(nChannelGroupID, Declaration.Signal_EqIOData, false);
            if (group == null)
            {
                return;
            }
            group.PickOwnData(nInstantIndex, lPos, nPerChnCount, data);
        }

        public void PickDigitalDataSourceData(int nChannelGroupID, int nInstantIndex, long lPos, int nPerChnCount, byte[] data)
        {
            // Finds the DigitalGroup registered as Signal_InData for this channel group ID. If
            // none exists, data is not touched.
            DigitalGroup group = FindGroupBaseChannelGroupID<DigitalGroup>(nChannelGroupID, Declaration.Signal_InData, false);
            if (group == null)
            {
                return;
            }
            group.PickOwnData(nInstantIndex, lPos, nPerChnCount, data);
        }

        /// <summary>
        /// Linear search of lstNoData for the group ID. The list must not be null, and an empty
        /// list means every group has data.
        /// </summary>
        protected bool IsGroupNoData(int nGroupID, List<int> lstNoData)
        {
            for (int i = 0; i < lstNoData.Count; ++i)
            {
                if (lstNoData[i] == nGroupID)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Saves a whole group's analog data back at lPos, passing 0 as the final argument. Returns
        /// false only when the group is not found.
        /// </summary>
        public bool SaveAnalogRebackData(int nChannelGroupID, int teamID, int nBlockIndex, long lPos, int nPerChnCount, byte[] data)
        {
            TimeGroup group = FindGroupBaseChannelGroupID<TimeGroup>(nChannelGroupID, 0, true);
            if (group == null)
            {
                return false;
            }
            group.SaveAnalogData(teamID, nBlockIndex, lPos, nPerChnCount, data, 0);
            return true;
        }

        /// <summary>
        /// Byte-based version of the save, which returns the group's result, or 0 when the group is
        /// missing.
        /// </summary>
        public long SaveAnalogMultiFreqData(int nChannelGroupID, int teamID, int nBlockIndex, long bytelPos, int bytesCount, byte[] data)
        {
            TimeGroup group = FindGroupBaseChannelGroupID<TimeGroup>(nChannelGroupID, 0, true);
            if (group == null)
            {
                return 0;
            }
            return group.SaveMultiFreqAnalogData(teamID, nBlockIndex, bytelPos, bytesCount, data, 0);
        }

        /// <summary>
        /// Overload that saves one channel's data within the group, passing channelId on to the
        /// group's per-channel SaveAnalogData.
        /// </summary>
        public bool SaveAnalogRebackData(int nChannelGroupID, int channelId, int teamID, int nBlockIndex, long lPos, int nPerChnCount, byte[] data)
        {
            TimeGroup group = FindGroupBaseChannelGroupID<TimeGroup>(nChannelGroupID, 0, true);
            if (group == null)
            {
                return false;
            }
            group.SaveAnalogData(teamID, channelId, nBlockIndex, lPos, nPerChnCount, data, 0);
            return true;
        }
    }
}
