/*
 * Finds, for a hardware channel, the algorithm object and its output signal among the analysis
 * groups held by AnalysisTime, and keeps those groups in step with the channel-group
 * configuration. Each signal kind has two lookups: one takes a HardChannel, the other a
 * Channel_Key plus the bAssicate flag. Both pick a group with FindGroup, filtered by the kind's
 * DHAlgorithmType value, then ask that group for the algorithm by channel ID. UpdateAllSignal
 * first creates associated signals for three lists of channel groups, then removes associated
 * groups whose channel group no longer exists, and ends with InitAssicateRepairChnSignal. Time and
 * key-phase updates refresh a signal's attributes and, for real-time signals, its serial number
 * from the shared m_SerialNumberManage.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Common;
using Channel;

namespace Algorithm
{
    public partial class AnalysisTime : Analysis, IAnalysisTime , ITimeAnalysisQuery
    {
        /// <summary>
        /// 根据Key查询关联算法
        /// </summary>
        public bool FindIOSignal(Channel_Key key, bool bAssicate, out List<Signal> signals, out AnalogIOAlgorithm Algo)
        {
            // Both outs are set before any lookup, so on every failure path callers get a null
            // algorithm and an empty, non-null list.
            Algo = null;
            signals = new List<Signal>();

            // The key overload finds the group from the key's channel group ID and IP. bAssicate
            // goes to FindGroup unchanged, and the IO type value limits the match to IO groups.
            IOGroup group = FindGroup<IOGroup>(key.m_nChannelGroupID, key.m_strIP, bAssicate, (int)DataConvert.DHAlgorithmType.IO);
            if (null != group)
            {
                Algo = group.FindIOAlgorithm(key.m_nChannelID);
                if (null != Algo)
                {
                    // The empty list made above is replaced by whatever FindIOSignal returns, so a
                    // caller holding the earlier list sees none of these signals.
                    signals = Algo.FindIOSignal();
                }
            }

            // Unlike the single-signal lookups below, success depends on the algorithm alone: true
            // is returned even when it reports no signals.
            if (null == Algo)
            {
                return false;
            }
            return true;
        }

        public bool FindVideoSignal(HardChannel channel, out VideoSignal signal, out VideoAlgorithm alg)
        {
            alg = null;
            signal = null;

            // In the HardChannel overload, FindGroup works out the group from the channel object
            // itself and filters by the Video type value.
            VideoGroup group = FindGroup<VideoGroup>(channel, (int)DataConvert.DHAlgorithmType.Video);
            if (null != group)
            {
                alg = group.FindVideoAlgorithm(channel.m_nChannelID);

                // Only the first destination signal is used. The Count check stops an algorithm
                // with no signals from throwing on index 0.
                if (null != alg && alg.DesSignals.Count > 0 )
                {
                    // The as cast gives null when the first entry is some other Signal type, and
                    // the method then returns false.
                    signal = alg.DesSignals[0] as VideoSignal;
                }
            }

            // A false result can still leave alg set, for example when the algorithm exists but
            // its first signal is not a VideoSignal. Callers should test the return value, not
            // alg.
            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindVideoSignal(Channel_Key key,bool bAssicate, out VideoSignal signal, out VideoAlgorithm alg)
        {
            alg = null;
            signal = null;

            // Same steps as the HardChannel overload, except the group comes from
            // key.m_nChannelGroupID and key.m_strIP, with bAssicate passed on to FindGroup.
            VideoGroup group = FindGroup<VideoGroup>(key.m_nChannelGroupID, key.m_strIP, bAssicate, (int)DataConvert.DHAlgorithmType.Video);
            if (null != group)
            {
                alg = group.FindVideoAlgorithm(key.m_nChannelID);

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as VideoSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindAudioSignal(HardChannel channel, out AudioSignal signal, out AudioAlgorithm alg)
        {
            alg = null;
            signal = null;

            // Audio groups are looked up under (int)DataConvert.DHAlgorithmType.Audio, not under a type of their
            // own.
            AudioGroup group = FindGroup<AudioGroup>(channel, (int)DataConvert.DHAlgorithmType.Audio);
            if (null != group)
            {
                // The algorithm is looked up in the audio group by the channel's own ID, as with
                // video.
                alg = group.FindAudioAlgorithm(channel.m_nChannelID);

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    // If the first DesSignals entry is not an AudioSignal, signal stays null and
                    // the method fails even though alg is set.
                    signal = alg.DesSignals[0] as AudioSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindAudioSignal(Channel_Key key, bool bAssicate, out AudioSignal signal, out AudioAlgorithm alg)
        {
            alg = null;
            signal = null;

            // Key-based form: the group comes from the channel group ID and IP, and the algorithm
            // from key.m_nChannelID.
            AudioGroup group = FindGroup<AudioGroup>(key.m_nChannelGroupID, key.m_strIP, bAssicate, (int)DataConvert.DHAlgorithmType.Audio);
            if (null != group)
            {
                alg = group.FindAudioAlgorithm(key.m_nChannelID);

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as AudioSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindOutDataSignal(HardChannel channel, out OutDataSignal signal, out OutDataAlgorithm alg)
        {
            alg = null;
            signal = null;

            // A null channel returns false here, before FindGroup or channel.m_nChannelID is
            // touched.
            if (null == channel)
            {
                return false;
            }

            // Only plain OutData groups match this type value. Valrolor and NI output groups have
            // their own values and lookups below, and are not found here.
            OutDataGroup group = FindGroup<OutDataGroup>(channel, (int)DataConvert.DHAlgorithmType.OutData);
            if (null != group)
            {
                alg = group.FindOutDataAlgorithm(channel.m_nChannelID);

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as OutDataSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindOutDataSignal(Channel_Key key, bool bAssicate, out OutDataSignal signal, out OutDataAlgorithm alg)
        {
            alg = null;
            signal = null;

            // Searches plain OutData groups for the keyed channel. A Valrolor or NI output channel
            // needs its own lookup method.
            OutDataGroup group = FindGroup<OutDataGroup>(key.m_nChannelGroupID, key.m_strIP, bAssicate, (int)DataConvert.DHAlgorithmType.OutData);
            if (null != group)
            {
                alg = group.FindOutDataAlgorithm(key.m_nChannelID);

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as OutDataSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same OutDataSignal and OutDataAlgorithm types as FindOutDataSignal, but
        /// searches only groups of type FTGT_VALROLOR_OUTDATA.
        /// </summary>
        public bool FindValrolorOutDataSignal(HardChannel channel, out OutDataSignal signal, out OutDataAlgorithm alg)
        {
            alg = null;
            signal = null;

            // This group type's algorithm lookup is also named FindOutDataAlgorithm and yields the
            // shared OutDataAlgorithm type.
            ValrolorOutDataGroup group = FindGroup<ValrolorOutDataGroup>(channel, (int)DataConvert.DHAlgorithmType.ValrolorOutData);
            if (null != group)
            {
                alg = group.FindOutDataAlgorithm(channel.m_nChannelID);

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as OutDataSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindValrolorOutDataSignal(Channel_Key key, bool bAssicate, out OutDataSignal signal, out OutDataAlgorithm alg)
        {
            alg = null;
            signal = null;

            // Keyed Valrolor lookup: the group comes from the key's group ID and IP, filtered by
            // the ValrolorOutData type value.
            ValrolorOutDataGroup group = FindGroup<ValrolorOutDataGroup>(key.m_nChannelGroupID, key.m_strIP, bAssicate, (int)DataConvert.DHAlgorithmType.ValrolorOutData);
            if (null != group)
            {
                alg = group.FindOutDataAlgorithm(key.m_nChannelID);

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as OutDataSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same as the Valrolor variant, but searches only groups of type FTGT_NI_OUTDATA.
        /// </summary>
        public bool FindNIOutDataSignal(HardChannel channel, out OutDataSignal signal, out OutDataAlgorithm alg)
        {
            alg = null;
            signal = null;

            // NI groups are filtered by the NIOutData type value, while the algorithm and signal
            // types are the same as in the OutData lookups.
            NIOutDataGroup group = FindGroup<NIOutDataGroup>(channel, (int)DataConvert.DHAlgorithmType.NIOutData);
            if (null != group)
            {
                alg = group.FindOutDataAlgorithm(channel.m_nChannelID);

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as OutDataSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindNIOutDataSignal(Channel_Key key, bool bAssicate, out OutDataSignal signal, out OutDataAlgorithm alg)
        {
            alg = null;
            signal = null;

            // Keyed NI lookup: success needs both an algorithm for key.m_nChannelID and an
            // OutDataSignal as its first destination signal.
            NIOutDataGroup group = FindGroup<NIOutDataGroup>(key.m_nChannelGroupID, key.m_strIP, bAssicate, (int)DataConvert.DHAlgorithmType.NIOutData);
            if (null != group)
            {
                alg = group.FindOutDataAlgorithm(key.m_nChannelID);

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as OutDataSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindValrolorIOSignal(HardChannel channel, out ValrolorIOSignal signal, out ValrolorIOAlgorithm alg)
        {
            alg = null;
            signal = null;

            // Valrolor IO groups return one typed signal, unlike the analog IO lookup at the top,
            // which returns a list.
            ValrolorIOGroup group = FindGroup<ValrolorIOGroup>(channel, (int)DataConvert.DHAlgorithmType.ValrolorIO);
            if (null != group)
            {
                alg = group.FindValrolorIOAlgorithm(channel.m_nChannelID);
                if (null != alg && alg.DesSignals.Count > 0)
                {
                    // An empty DesSignals, or a first entry of another type, leaves signal null
                    // and gives false.
                    signal = alg.DesSignals[0] as ValrolorIOSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindValrolorIOSignal(Channel_Key key, bool bAssicate, out ValrolorIOSignal signal, out ValrolorIOAlgorithm alg)
        {
            alg = null;
            signal = null;

            ValrolorIOGroup group = FindGroup<ValrolorIOGroup>(key.m_nChannelGroupID, key.m_strIP, bAssicate, (int)DataConvert.DHAlgorithmType.ValrolorIO);
            if (null != group)
            {
                alg = group.FindValrolorIOAlgorithm(key.m_nChannelID);
                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as ValrolorIOSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindDigitalSignal(HardChannel channel, out DigitalSignal signal, out DigitalAlgorithm alg)
        {
            alg = null;
            signal = null;

            // Digital groups follow the single-signal pattern: algorithm by channel ID, signal
            // from the first destination entry.
            DigitalGroup group = FindGroup<DigitalGroup>(channel, (int)DataConvert.DHAlgorithmType.Digital);
            if (null != group)
            {
                alg = group.FindDigitalAlgorithm(channel.m_nChannelID);

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as DigitalSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindDigitalSignal(Channel_Key key, bool bAssicate, out DigitalSignal signal, out DigitalAlgorithm alg)
        {
            alg = null;
            signal = null;

            // Keyed form of the digital lookup: the group is chosen by channel group ID, IP and
            // bAssicate.
            DigitalGroup group = FindGroup<DigitalGroup>(key.m_nChannelGroupID, key.m_strIP, bAssicate, (int)DataConvert.DHAlgorithmType.Digital);
            if (null != group)
            {
                alg = group.FindDigitalAlgorithm(key.m_nChannelID);

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as DigitalSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindOutStatSignal(HardChannel channel, out OutStatSignal signal, out OutStatAlgorithm alg)
        {
            alg = null;
            signal = null;

            OutStatGroup group = FindGroup<OutStatGroup>(channel, (int)DataConvert.DHAlgorithmType.OutStat);
            if (null != group)
            {
                // On this group type the algorithm lookup is FindOutAlgorithm, taking the channel
                // ID like the others.
                alg = group.FindOutAlgorithm(channel.m_nChannelID);

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as OutStatSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindOutStatSignal(Channel_Key key, bool bAssicate, out OutStatSignal signal, out OutStatAlgorithm alg)
        {
            alg = null;
            signal = null;

            OutStatGroup group = FindGroup<OutStatGroup>(key.m_nChannelGroupID, key.m_strIP, bAssicate, (int)DataConvert.DHAlgorithmType.OutStat);
            if (null != group)
            {
                alg = group.FindOutAlgorithm(key.m_nChannelID);

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as OutStatSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindRS422Signal(HardChannel channel, out List<Signal> signals, out RS422Algorithm alg)
        {
            alg = null;
            // signals is created here and never reassigned. On success it holds all of the
            // algorithm's destination signals, possibly none.
            signals = new List<Signal>();

            RS422Group group = FindGroup<RS422Group>(channel, (int)DataConvert.DHAlgorithmType.RS422);
            if (null != group)
            {
                alg = group.FindRS422Algo(channel.m_nChannelID);

                if (null != alg)
                {
                    // AddRange copies the references into the new list, so later additions to
                    // alg.DesSignals do not appear in signals.
                    signals.AddRange(alg.DesSignals);
                }
            }

            // Because signals is allocated on entry, the result depends on alg alone.
            if (null == alg || null == signals)
            {
                return false;
            }

            return true;
        }

        public bool FindRS422Signal(Channel_Key key, bool bAssicate, out List<Signal> signals, out RS422Algorithm alg)
        {
            alg = null;
            signals = new List<Signal>();

            // Keyed RS422 lookup. The algorithm comes from FindRS422Algo with key.m_nChannelID.
            RS422Group group = FindGroup<RS422Group>(key.m_nChannelGroupID, key.m_strIP, bAssicate, (int)DataConvert.DHAlgorithmType.RS422);
            if (null != group)
            {
                alg = group.FindRS422Algo(key.m_nChannelID);

                if (null != alg)
                {
                    signals.AddRange(alg.DesSignals);
                }
            }

            if (null == alg || null == signals)
            {
                return false;
            }

            return true;
        }

        public bool FindWiFiSignal(HardChannel channel, out WiFiSignal signal, out WiFiAlgorithm alg)
        {
            alg = null;
            signal = null;

            WiFiGroup group = FindGroup<WiFiGroup>(channel, (int)DataConvert.DHAlgorithmType.WiFi);
            if (null != group)
            {
                // FindWiFiAlgorithm takes no channel ID, so the channel only selects the group,
                // and that group's algorithm is returned whichever channel was asked for.
                alg = group.FindWiFiAlgorithm();

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as WiFiSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindWiFiSignal(Channel_Key key, bool bAssicate, out WiFiSignal signal, out WiFiAlgorithm alg)
        {
            alg = null;
            signal = null;

            WiFiGroup group = FindGroup<WiFiGroup>(key.m_nChannelGroupID, key.m_strIP, bAssicate, (int)DataConvert.DHAlgorithmType.WiFi);
            if (null != group)
            {
                // As in the HardChannel overload, key.m_nChannelID plays no part once the group is
                // found.
                alg = group.FindWiFiAlgorithm();

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as WiFiSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindPWMSignal(HardChannel channel, out PWMSignal signal, out PWMAlgorithm alg)
        {
            alg = null;
            signal = null;

            PWMGroup group = FindGroup<PWMGroup>(channel, (int)DataConvert.DHAlgorithmType.PWM);
            if (null != group)
            {
                // PWM groups resolve the algorithm by channel ID and take the first destination
                // entry as a PWMSignal.
                alg = group.FindPWMAlgorithm(channel.m_nChannelID);

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as PWMSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool FindPWMSignal(Channel_Key key, bool bAssicate, out PWMSignal signal, out PWMAlgorithm alg)
        {
            alg = null;
            signal = null;

            // Keyed PWM lookup, filtered by the PWM type value.
            PWMGroup group = FindGroup<PWMGroup>(key.m_nChannelGroupID, key.m_strIP, bAssicate, (int)DataConvert.DHAlgorithmType.PWM);
            if (null != group)
            {
                alg = group.FindPWMAlgorithm(key.m_nChannelID);

                if (null != alg && alg.DesSignals.Count > 0)
                {
                    signal = alg.DesSignals[0] as PWMSignal;
                }
            }

            if (null == alg || null == signal)
            {
                return false;
            }

            return true;
        }

        public bool IsExistGPSSignal()
        {
            // Linear scan of Groups. It returns true at the first group with the GPS type value,
            // and false for an empty list.
            for (int i = 0; i < this.Groups.Count; ++i)
            {
                if (this.Groups[i].GroupType == (int)DataConvert.DHAlgorithmType.GPS)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsExistIOSignal()
        {
            // Same scan as the GPS check, but for the IO type value, so it is true if any IO group
            // exists, whatever its channels.
            for (int i = 0; i < this.Groups.Count; ++i)
            {
                if (this.Groups[i].GroupType == (int)DataConvert.DHAlgorithmType.IO)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false and changes nothing when FindTimeSignal finds no time signal for the
        /// channel. bInside is passed to TryToChangeInsideStatus.
        /// </summary>
        private bool UpdateTimeSignal(ChannelGroup groupchannel, HardChannel hardchannel, bool bInside )
        {
            TimeSignal signal;
            TimeAlgorithm alg;
            if (this.FindTimeSignal(hardchannel, out signal, out alg))
            {
                // The algorithm is reinitialised from the channel before the signal's attributes
                // and inside status are refreshed.
                alg.InitBaseInfo(hardchannel);
                signal.UpdateSignalAttri(hardchannel, groupchannel, true);
                signal.TryToChangeInsideStatus(bInside);
                // Only real-time signals get a new serial number; other signals keep the one they
                // had.
                if (signal.IsRealTime())
                {
                    // Time signals request a serial with channel style 0 and the extra-rotate flag
                    // false. Key-phase signals pass the channel's own style and flag instead.
                    string serial = m_SerialNumberManage.GetHardWareSerialNumber(
                                                                groupchannel.GetChannelPerCase(),
                                                                0,
                                                                hardchannel,
                                                                false);
                    signal.SetSerialNumber(serial);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs in two stages: associated signals are created for every group in three lists, then
        /// stale associated groups are deleted.
        /// </summary>
        public void UpdateAllSignal(GroupChannelManage channelgroupmanage)
        {
            //更新关联的信号
            List<ChannelGroup> groups = channelgroupmanage.GetAllChannelGroup();
            for (int i = 0; i < groups.Count; ++i)
            {
                // Each pass calls GetAllChannelGroup() again and indexes it with i, so it relies
                // on that list keeping the count and order read before the loop.
                ChannelGroup onechannel = channelgroupmanage.GetAllChannelGroup()[i];
                CreateChnAssicateSignal(onechannel);
            }

            // A channel group that appears in more than one of the three lists gets
            // CreateChnAssicateSignal once per list.
            groups = channelgroupmanage.GetAllNotAssicateChnGroup();
            for (int i = 0; i < groups.Count; ++i)
            {
                ChannelGroup onechannel = groups[i];
                CreateChnAssicateSignal(onechannel);
            }

            // Out-data-source groups are the last pass. Deleting groups whose channel group no
            // longer exists runs only after all three passes.
            groups = channelgroupmanage.GetAllOutDataSourceChnGroup();
            for (int i = 0; i < groups.Count; ++i)
            {
                ChannelGroup onechannel = groups[i];
                CreateChnAssicateSignal(onechannel);
            }

            //修正或删除不存在通道下的数据
            DelChannelGroupAssicateGroup(channelgroupmanage, true);
        }

        /// <summary>
        /// Two modes, chosen by bFindNotExistChannelGroup. True deletes associated groups whose
        /// channel group ID and IP no longer exist in channelgroupmanage. False deletes those
        /// matching nDelChannelGroupID and strDelIP, and only this mode uses those two parameters
        /// and their defaults.
        /// </summary>
        public void DelChannelGroupAssicateGroup(
            GroupChannelManage channelgroupmanage, 
            bool bFindNotExistChannelGroup,
            string strDelIP = null,
            int nDelChannelGroupID = 0  )
        {
            List<Group> lstFindDelGroups = new List<Group>();
            for (int i = 0; i < this.Groups.Count; ++i)
            {
                // Groups that are not a HardWareGroup, or for which IsAssicateInstr is false, are
                // never deleted here.
                HardWareGroup group = this.Groups[i] as HardWareGroup;
                if (null != group)
                {
                    if (true == group.IsAssicateInstr())
                    {
                        // Example: a group with ID 3 on IP A is deleted in the first mode if
                        // channelgroupmanage has no group 3 on A, and in the second mode if
                        // IsSameGroup matches it to the ID and IP passed in.
                        int nGroupID = group.GetChannelGroupID();
                        string strIP = group.GetMachineIP();
                        if (true == bFindNotExistChannelGroup)
                        {
                            bool bexist = channelgroupmanage.IsExistChannelGroup(nGroupID, strIP);
                            if (false == bexist)
                            {
                                lstFindDelGroups.Add(group);
                            }
                        }
                        else
                        {
                            if (true == GroupChannelManage.IsSameGroup(nGroupID, strIP, nDelChannelGroupID, strDelIP))
                            {
                                lstFindDelGroups.Add(group);
                            }
                        }
                    }
                }
            }

            // Deletion waits until the scan ends, so this.Groups is not altered while the loop
            // indexes it by i.
            for (int i = 0; i < lstFindDelGroups.Count; ++i)
            {
                DelGroup(lstFindDelGroups[i]);
            }

            // Runs once after the deletions, even when no group was removed.
            InitAssicateRepairChnSignal();
        }

        public void DelInsideOutGroup(ChannelGroup groupchannel)
        {
            if (null == groupchannel)
            {
                return;
            }

            // At most one OutData group, the one FindGroup returns for this channel group, is
            // deleted per call. Nothing happens if none matches.
            OutDataGroup group = FindGroup<OutDataGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.OutData);
            if (null != group)
            {
                DelGroup(group);
            }
        }

        /// <summary>
        /// Returns true when FindKeySignal finds a key-phase signal for the channel. Its attributes
        /// are then refreshed and, if it is real-time, its serial number is replaced.
        /// </summary>
        private bool UpdateKeyPhaseSignal(ChannelGroup groupchannel, HardChannel hardchannel)
        {
            KeyPhaseSignal signal = FindKeySignal(hardchannel);
            if (null != signal)
            {
                signal.UpdateSignalAttri(hardchannel, groupchannel, true);
                if (signal.IsRealTime())
                {
                    string serial = GetKeyPhaseSignalSerial(groupchannel, hardchannel);
                    signal.SetSerialNumber(serial);
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Static, so m_SerialNumberManage is a static member. The serial uses the channel's style
        /// and extra-rotate flag, then has "_keyPhase" appended, so "S" becomes "S_keyPhase" and
        /// differs from the plain serial returned for the same arguments.
        /// </summary>
        private static string GetKeyPhaseSignalSerial(ChannelGroup groupchannel, HardChannel hardchannel)
        {
            string strSerial = m_SerialNumberManage.GetHardWareSerialNumber(
                                                              groupchannel.GetChannelPerCase(),
                                                              hardchannel.m_nChannelStyle,
                                                              hardchannel,
                                                              hardchannel.IsExtraRotateChn());
            string strKeySerial = strSerial + "_keyPhase";
            return strKeySerial;
        }
    }
}
