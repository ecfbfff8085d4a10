/*
 * Turns the hardware channels of one channel group into signals. Each channel is sorted into a
 * kind. The matching hardware group is found in m_Groups or created. An algorithm is then found or
 * created in that group, and the channel's signal is linked to it under a serial number from
 * m_SerialNumberManage. CreateChnAssicateSignal is the entry point: it calls ReInitHardGroup,
 * walks the channels, lets UpdateChannelInfo handle each one first, and calls a Create method only
 * when that returns false. Non-extra pulse and rotate channels, torque channels and analog IO
 * channels also get a time signal from the shared TimeGroup through CreateTimeAndPhaseSignal, and
 * rotate and torque channels also get a key-phase signal. The Find methods are linear scans of
 * m_Groups that match group type, the associate-instrument flag and the group's ID and machine IP,
 * and some also match the channel ID.
 */
namespace Algorithm {
    using Channel;
    using System.Collections.Generic;

    public partial class AnalysisTime : Analysis, Common.IAnalysisTime, ITimeAnalysisQuery {
        /// <summary>
        /// ReInitHardGroup is called before any channel is handled. TimeGroup.InitHardGroup is
        /// called only once, after the loop, so it runs after every time algorithm this pass
        /// creates for analog, pulse, rotate, torque or analog IO channels.
        /// </summary>
        public void CreateChnAssicateSignal(ChannelGroup groupchannel) {
            this.ReInitHardGroup(groupchannel);
            // Channels are handled in list order. The type checks form an else-if chain, so the
            // first predicate that is true decides the kind, and a channel that matches none of
            // them gets no signal at all.
            List<HardChannel> allChannel = groupchannel.GetAllChannel();
            for (int i = 0; i < allChannel.Count; i++) {
                HardChannel hardchannel = allChannel[i];
                if (hardchannel.IsAnalogChn()) {
                    // UpdateChannelInfo gets the first chance at every channel, and a new signal
                    // is built only when it returns false. The third argument is true here and for
                    // most kinds; it is false only for rotate, pulse and CAN channels.
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateAnalogChnSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsRotateChn()) {
                    // Like pulse and CAN channels, rotate channels pass false as the third
                    // argument of UpdateChannelInfo.
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, false)) {
                        // A rotate channel becomes a torque signal only when it is switched to
                        // torque and also reports IsRotateTorque. Otherwise it stays a rennelia.
                        if (hardchannel.IsRenneliaSwitchToTorque()) {
                            if (hardchannel.IsRotateTorque()) {
                                this.CreateTorqueSignal(groupchannel, hardchannel);
                            } else {
                                this.CreateRtotateChnSignal(groupchannel, hardchannel);
                            }
                        } else {
                            this.CreateRtotateChnSignal(groupchannel, hardchannel);
                        }
                    }
                } else if (hardchannel.IsSignalSource()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateSignalSourceChnSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsGPS()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateGPSChnSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsVideoChannel()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateVideoChnSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsAudioChannel()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateAudioChnSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsExtraIOChannel()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateExtraIOChnSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsAnalogIOChannel()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateIOChnSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsPulseCounter()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, false)) {
                        // A pulse channel switched to rennelia becomes a rotate or torque signal if
                        // it reports either. If it reports neither, it is still handled as a plain
                        // pulse counter.
                        if (hardchannel.IsPulseSwithToRennelia()) {
                            // IsPulseRotate is tested before IsPulseTorque, so a switched pulse
                            // channel that reports both becomes a rotate signal, not a torque
                            // signal.
                            if (hardchannel.IsPulseRotate()) {
                                this.CreateRtotateChnSignal(groupchannel, hardchannel);
                            } else if (hardchannel.IsPulseTorque()) {
                                this.CreateTorqueSignal(groupchannel, hardchannel);
                            } else {
                                this.CreatePulseChnSignal(groupchannel, hardchannel);
                            }
                        } else {
                            this.CreatePulseChnSignal(groupchannel, hardchannel);
                        }
                    }
                } else if (hardchannel.IsCAN()) {
                    // CAN channels also pass false to UpdateChannelInfo. Their signal is built by
                    // CreateCANChnSignal, which works with the CANGroup lookups below that also
                    // compare the channel ID.
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, false)) {
                        this.CreateCANChnSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsFlexRay()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateFlexRayChnSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsDHCOutDataChn()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateOutDataChnSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsValrolorDataChn()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateValrolorOutDataChnSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsNIDataChn()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateNIOutDataChnSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsDigitalChn()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateDigitalChnSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsWiFiChn()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateWiFiChnSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsForceSignalChn()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateForceSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsMICSignalChn()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateMICSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.Is1553SignalChn()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.Create1553Signal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsValrolorIOChn()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateValrolorIOSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsOutStatChn()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateOutStatSignal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsRS422Chn()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreateRS422Signal(groupchannel, hardchannel);
                    }
                } else if (hardchannel.IsPWMChannel()) {
                    if (!this.UpdateChannelInfo(groupchannel, hardchannel, true)) {
                        this.CreatePWMChnSignal(groupchannel, hardchannel);
                    }
                }
            }
            // The TimeGroup is looked up again here instead of being kept from the loop, because
            // several creators may have made it. If the group reports analog channels but no
            // TimeGroup matches, InitHardGroup is skipped.
            if (groupchannel.IsExistAnalog()) {
                TimeGroup group = this.FindGroup<TimeGroup>(groupchannel, 0);
                if (group != null) {
                    group.InitHardGroup(groupchannel);
                }
            }
        }

        /// <summary>
        /// Scans m_Groups in order and keeps only entries whose GroupType equals groupType, cast to
        /// T. An entry matches when its associate-instrument flag equals the channel group's flag
        /// and IsSameGroup accepts both (channel group ID, machine IP) pairs. The first match is
        /// returned; otherwise default(T), which is null for these class types, and the Create
        /// methods take null to mean the group must be created now.
        /// </summary>
        public T FindGroup<T>(ChannelGroup group, int groupType) where T: HardWareGroup {
            for (int i = 0; i < this.m_Groups.Count; i++) {
                if (this.m_Groups[i].GroupType == groupType) {
                    T local = this.m_Groups[i] as T;
                    if ((local.IsAssicateInstr() == group.IsAssicateInstrument()) && GroupChannelManage.IsSameGroup(local.GetChannelGroupID(), local.GetMachineIP(), group.GetChannelGroupID(), group.GetMachineIP())) {
                        return local;
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// Unlike FindGroup, collects every CANGroup entry (GroupType 2) of the same channel group
        /// instead of stopping at the first. CAN groups are also told apart by channel ID, as
        /// FindCANGroup(HardChannel) shows. The result is in m_Groups order and is empty, not null,
        /// when nothing matches.
        /// </summary>
        private List<CANGroup> FindCANGroup(ChannelGroup group) {
            List<CANGroup> list = new List<CANGroup>();
            for (int i = 0; i < this.m_Groups.Count; i++) {
                if (this.m_Groups[i].GroupType == 2) {
                    CANGroup item = this.m_Groups[i] as CANGroup;
                    if ((item.IsAssicateInstr() == group.IsAssicateInstrument()) && GroupChannelManage.IsSameGroup(item.GetChannelGroupID(), item.GetMachineIP(), group.GetChannelGroupID(), group.GetMachineIP())) {
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// The FlexRay counterpart of the list form of FindCANGroup. It keeps entries with
        /// GroupType 0x15 (21) that match the channel group's flag, ID and machine IP, and returns
        /// them all in m_Groups order.
        /// </summary>
        private List<FlexRayGroup> FindFlexrayGroup(ChannelGroup group) {
            List<FlexRayGroup> list = new List<FlexRayGroup>();
            for (int i = 0; i < this.m_Groups.Count; i++) {
                if (this.m_Groups[i].GroupType == 0x15) {
                    FlexRayGroup item = this.m_Groups[i] as FlexRayGroup;
                    if ((item.IsAssicateInstr() == group.IsAssicateInstrument()) && GroupChannelManage.IsSameGroup(item.GetChannelGroupID(), item.GetMachineIP(), group.GetChannelGroupID(), group.GetMachineIP())) {
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Forwards the channel's own group ID, machine IP and associate-instrument flag, so a
        /// hardware channel resolves to the group owned by its channel group without needing the
        /// ChannelGroup object.
        /// </summary>
        public T FindGroup<T>(HardChannel channel, int groupType) where T: HardWareGroup {
            return this.FindGroup<T>(channel.m_nChannelGroupID, channel.m_strMachineIP, channel.m_bAssicateInstrument, groupType);
        }

        /// <summary>
        /// Applies the same matching rule as the ChannelGroup overload, but with explicit values:
        /// GroupType first, then the associate-instrument flag, then IsSameGroup on the ID and IP
        /// pairs. It returns the first hit or null.
        /// </summary>
        public T FindGroup<T>(int groupID, string ip, bool bAssicateInstrument, int groupType) where T: HardWareGroup {
            for (int i = 0; i < this.m_Groups.Count; i++) {
                if (this.m_Groups[i].GroupType == groupType) {
                    T local = this.m_Groups[i] as T;
                    if ((local.IsAssicateInstr() == bAssicateInstrument) && GroupChannelManage.IsSameGroup(local.GetChannelGroupID(), local.GetMachineIP(), groupID, ip)) {
                        return local;
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// Adds a channel ID check to the usual group match, so among several CANGroup entries of
        /// one channel group it returns the single one for this hardware channel, or null if there
        /// is none.
        /// </summary>
        protected CANGroup FindCANGroup(HardChannel channel) {
            for (int i = 0; i < this.m_Groups.Count; i++) {
                if (this.m_Groups[i].GroupType == 2) {
                    CANGroup group = this.m_Groups[i] as CANGroup;
                    if (((group.IsAssicateInstr() == channel.m_bAssicateInstrument) && GroupChannelManage.IsSameGroup(group.GetChannelGroupID(), group.GetMachineIP(), channel.m_nChannelGroupID, channel.m_strMachineIP)) && (group.GetChannelID() == channel.m_nChannelID)) {
                        return group;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Applies the same three-part CAN match as the HardChannel overload, taking the group ID,
        /// IP and channel ID from a Channel_Key. The key carries no associate-instrument flag, so
        /// that flag is passed separately.
        /// </summary>
        protected CANGroup FindCANGroup(Channel_Key key, bool bAssicate) {
            for (int i = 0; i < this.m_Groups.Count; i++) {
                if (this.m_Groups[i].GroupType == 2) {
                    CANGroup group = this.m_Groups[i] as CANGroup;
                    if (((group.IsAssicateInstr() == bAssicate) && GroupChannelManage.IsSameGroup(group.GetChannelGroupID(), group.GetMachineIP(), key.m_nChannelGroupID, key.m_strIP)) && (group.GetChannelID() == key.m_nChannelID)) {
                        return group;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The FlexRay counterpart of FindCANGroup(HardChannel). It matches GroupType 0x15, the
        /// flag, the channel group by IsSameGroup and the channel ID, and returns null when none
        /// match.
        /// </summary>
        protected FlexRayGroup FindFlexRayGroup(HardChannel channel) {
            for (int i = 0; i < this.m_Groups.Count; i++) {
                if (this.m_Groups[i].GroupType == 0x15) {
                    FlexRayGroup group = this.m_Groups[i] as FlexRayGroup;
                    if (((group.IsAssicateInstr() == channel.m_bAssicateInstrument) && GroupChannelManage.IsSameGroup(group.GetChannelGroupID(), group.GetMachineIP(), channel.m_nChannelGroupID, channel.m_strMachineIP)) && (group.GetChannelID() == channel.m_nChannelID)) {
                        return group;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Compares only the channel group ID with == and ignores the machine IP and IsSameGroup.
        /// If groups from two machines share an ID and flag, the one earlier in m_Groups is
        /// returned.
        /// </summary>
        public T FindGroupBaseChannelGroupID<T>(int nChannelGroupID, int groupType, bool bAssicate) where T: HardWareGroup {
            for (int i = 0; i < this.m_Groups.Count; i++) {
                if (this.m_Groups[i].GroupType == groupType) {
                    T local = this.m_Groups[i] as T;
                    if ((local.IsAssicateInstr() == bAssicate) && (local.GetChannelGroupID() == nChannelGroupID)) {
                        return local;
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// An ID-only CAN lookup narrowed by channel ID. It matches on GroupType 2, the
        /// associate-instrument flag, the group ID and the channel ID, with no IP comparison.
        /// </summary>
        private CANGroup FindCANGroupBaseChannelGroupID(int nChannelGroupID, int nChannelID, bool bAssicate) {
            for (int i = 0; i < this.m_Groups.Count; i++) {
                if (this.m_Groups[i].GroupType == 2) {
                    CANGroup group = this.m_Groups[i] as CANGroup;
                    if (((group.IsAssicateInstr() == bAssicate) && (group.GetChannelGroupID() == nChannelGroupID)) && (group.GetChannelID() == nChannelID)) {
                        return group;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The FlexRay version of the ID-only lookup. It matches on GroupType 0x15, the flag, the
        /// group ID and the channel ID, and returns the first hit or null.
        /// </summary>
        private FlexRayGroup FindFlexRayGroupBaseChannelGroupID(int nChannelGroupID, int nChannelID, bool bAssicate) {
            for (int i = 0; i < this.m_Groups.Count; i++) {
                if (this.m_Groups[i].GroupType == 0x15) {
                    FlexRayGroup group = this.m_Groups[i] as FlexRayGroup;
                    if (((group.IsAssicateInstr() == bAssicate) && (group.GetChannelGroupID() == nChannelGroupID)) && (group.GetChannelID() == nChannelID)) {
                        return group;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on machine IP alone, using C# string equality, which is ordinal and
        /// case-sensitive, and ignores the channel group ID. The first group of that type and flag
        /// on that IP is returned.
        /// </summary>
        public T FindGroupBaseChannelGroupIP<T>(string strIP, int groupType, bool bAssicate) where T: HardWareGroup {
            for (int i = 0; i < this.m_Groups.Count; i++) {
                if (this.m_Groups[i].GroupType == groupType) {
                    T local = this.m_Groups[i] as T;
                    if ((local.IsAssicateInstr() == bAssicate) && (local.GetMachineIP() == strIP)) {
                        return local;
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// The ChannelGroup form of the ID-only match: it reads the flag and group ID from the
        /// group and likewise ignores the machine IP.
        /// </summary>
        public T FindGroupBaseChannelGroupID<T>(ChannelGroup group, int groupType) where T: HardWareGroup {
            for (int i = 0; i < this.m_Groups.Count; i++) {
                if (this.m_Groups[i].GroupType == groupType) {
                    T local = this.m_Groups[i] as T;
                    if ((local.IsAssicateInstr() == group.IsAssicateInstrument()) && (local.GetChannelGroupID() == group.GetChannelGroupID())) {
                        return local;
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// Reads Groups rather than m_Groups and is constrained to Group, not HardWareGroup.
        /// Entries of the requested type that do not cast to T are skipped rather than causing an
        /// error, so the result may be empty but is never null.
        /// </summary>
        public List<T> GetAllGroup<T>(int GroupType) where T: Group {
            List<T> list = new List<T>();
            for (int i = 0; i < this.Groups.Count; i++) {
                if (GroupType == this.Groups[i].GroupType) {
                    T item = this.Groups[i] as T;
                    if (item != null) {
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Always creates a new TimeAlgorithm without first looking for one with this channel ID.
        /// CreateTimeAndPhaseSignal checks FindTimeAlgorithm before calling here. The serial number
        /// is requested with channel style 0 and extra flag false, not the channel's
        /// m_nChannelStyle.
        /// </summary>
        private TimeSignal CreateAnalogChnSignal(ChannelGroup groupchannel, HardChannel hardchannel) {
            TimeGroup group = this.FindGroup<TimeGroup>(groupchannel, 0);
            if (group == null) {
                group = this.CreateGroup<TimeGroup>(groupchannel);
            }
            TimeAlgorithm alg = group.CreateTimeAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID, hardchannel.m_TeamID);
            string hardWareSerialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), 0, hardchannel, false);
            TimeSignal source = alg.LinkSourceSignal(groupchannel, hardchannel, hardWareSerialNumber);
            // Any extra rennelia channels tied to this analog channel by machine and machine channel
            // get their key-phase signals linked to the same algorithm, with the last argument set
            // to true.
            List<HardChannel> assicateExtraRennelia = groupchannel.GetAssicateExtraRennelia(hardchannel.m_nMachineID, hardchannel.m_nMacChnID);
            for (int i = 0; i < assicateExtraRennelia.Count; i++) {
                string keyPhaseSignalSerial = GetKeyPhaseSignalSerial(groupchannel, assicateExtraRennelia[i]);
                alg.LinkPhaseSignal(groupchannel, assicateExtraRennelia[i], keyPhaseSignalSerial, true);
            }
            // This is the signal that CreateTimeAndPhaseSignal marks with m_IsInside and passes on
            // as the source for counter, rennelia, torque and analog IO algorithms.
            return source;
        }

        /// <summary>
        /// Reuses a per-channel ForceSignalSourceAlgorithm found by channel ID and creates one only
        /// when none exists, so a second call for the same channel links to the same algorithm.
        /// </summary>
        private ForceSignal CreateForceSignal(ChannelGroup groupchannel, HardChannel hardchannel) {
            ForceSignalSourceGroup group = this.FindGroup<ForceSignalSourceGroup>(groupchannel, 13);
            if (group == null) {
                group = this.CreateGroup<ForceSignalSourceGroup>(groupchannel);
            }
            // The serial number is taken before the algorithm lookup, with the channel's style and
            // extra flag false.
            string hardWareSerialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
            ForceSignalSourceAlgorithm algo = group.FindSignalSourceAlgo(hardchannel.m_nChannelID);
            if (algo == null) {
                algo = group.CreatChanneleSignalSourceAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            }
            return algo.LinkSourceSignal(groupchannel, hardchannel, hardWareSerialNumber);
        }

        private void CreateSignalSourceChnSignal(ChannelGroup groupchannel, HardChannel hardchannel) {
            SignalSourceGroup group = this.FindGroup<SignalSourceGroup>(groupchannel, 4);
            if (group == null) {
                group = this.CreateGroup<SignalSourceGroup>(groupchannel);
            }
            // This one flag chooses both the serial number variant passed to m_SerialNumberManage
            // and which of the two algorithm kinds the channel is linked to.
            bool flag = hardchannel.IsExtraSignalSource();
            string hardWareSerialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, flag);
            if (!flag) {
                // A non-extra signal source gets one ChannelSignalSourceAlg per channel ID. When
                // created, the algorithm also receives the channel group's instrument type.
                ChannelSignalSourceAlg algo = group.FindSignalSourceAlgo(hardchannel.m_nChannelID);
                if (algo == null) {
                    algo = group.CreatChanneleSignalSourceAlgorithm(groupchannel.GetInstrumentType(), hardchannel.m_nMachineID, hardchannel.m_nChannelID);
                }
                algo.LinkSourceSignal(null, groupchannel, hardchannel, hardWareSerialNumber);
            } else {
                // FindExtraSignalSourceAlgo takes no key, so all extra signal-source channels in
                // this group share one algorithm, created with the machine ID of the first such
                // channel. In contrast, extra counter and rennelia algorithms are looked up by
                // machine ID. Both paths pass null as the source signal.
                ExtraSignalSourceAlg alg2 = group.FindExtraSignalSourceAlgo();
                if (alg2 == null) {
                    alg2 = group.CreateExtraSignalSourceAlg(hardchannel.m_nMachineID);
                }
                alg2.LinkSourceSignal(null, groupchannel, hardchannel, hardWareSerialNumber);
            }
        }

        /// <summary>
        /// Makes sure both a TimeGroup and a PulseCounterGroup exist before branching. The
        /// TimeGroup is created even on the extra path, which never asks for a time signal.
        /// </summary>
        private void CreatePulseChnSignal(ChannelGroup groupchannel, HardChannel hardchannel) {
            TimeGroup group = this.FindGroup<TimeGroup>(groupchannel, 0);
            if (group == null) {
                group = this.CreateGroup<TimeGroup>(groupchannel);
            }
            PulseCounterGroup group2 = this.FindGroup<PulseCounterGroup>(groupchannel, 5);
            if (group2 == null) {
                group2 = this.CreateGroup<PulseCounterGroup>(groupchannel);
            }
            bool flag = hardchannel.IsExtraPlusChn();
            List<string> serialNumbersList = new List<string>();
            // Three serial numbers are built, each from the call's result with the loop index
            // appended; for example, a result of X gives X0, X1 and X2. The extra flag is passed
            // through to the call.
            for (int i = 0; i < 3; i++) {
                string item = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, flag) + i.ToString();
                serialNumbersList.Add(item);
            }
            if (!flag) {
                // A non-extra pulse channel gets a time signal without key phase (bNeedPhase
                // false), and that signal becomes the counter algorithm's source.
                TimeSignal source = this.CreateTimeAndPhaseSignal(groupchannel, hardchannel, false);
                ChannelCounterAlg alg2 = group2.FindChannelCounterAlgo(hardchannel.m_nChannelID);
                if (alg2 == null) {
                    alg2 = group2.CreateCounterAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID);
                }
                alg2.LinkSourceSignal(source, groupchannel, hardchannel, serialNumbersList);
            } else {
                // Extra pulse channels share one ExtraCounterAlg per machine ID and are linked
                // with a null source, so they get no time signal.
                ExtraCounterAlg alg = group2.FindExtraCounterAlgo(hardchannel.m_nMachineID);
                if (alg == null) {
                    alg = group2.CreateExtraCounterAlg(hardchannel.m_nMachineID);
                }
                alg.LinkSourceSignal(null, groupchannel, hardchannel, serialNumbersList);
            }
        }

        /// <summary>
        /// The time and phase signal is created first, which may itself create the TimeGroup and a
        /// TimeAlgorithm. The TorqueGroup is then found or created with type 20, and the group
        /// links the signal directly, with no per-channel algorithm.
        /// </summary>
        private void CreateTorqueSignal(ChannelGroup groupchannel, HardChannel hardchannel) {
            TimeSignal source = this.CreateTimeAndPhaseSignal(groupchannel, hardchannel, true);
            TorqueGroup group = this.FindGroup<TorqueGroup>(groupchannel, 20);
            if (group == null) {
                group = this.CreateGroup<TorqueGroup>(groupchannel);
            }
            List<string> serialNumbersList = new List<string>();
            // Four serial numbers are built by appending 0 to 3 to each call's result, so a result
            // of X gives X0 to X3. The extra flag is always false here.
            for (int i = 0; i < 4; i++) {
                string item = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false) + i.ToString();
                serialNumbersList.Add(item);
            }
            group.LinkSourceSignal(source, groupchannel, hardchannel, serialNumbersList);
        }

        /// <summary>
        /// Returns the time signal for the channel's ID in the TimeGroup, creating it through
        /// CreateAnalogChnSignal when no TimeAlgorithm exists yet. This lets pulse, rotate, torque
        /// and analog IO channels share one time signal per channel ID.
        /// </summary>
        private TimeSignal CreateTimeAndPhaseSignal(ChannelGroup groupchannel, HardChannel hardchannel, bool bNeedPhase) {
            TimeGroup group = this.FindGroup<TimeGroup>(groupchannel, 0);
            if (group == null) {
                group = this.CreateGroup<TimeGroup>(groupchannel);
            }
            TimeSignal desSignal = null;
            TimeAlgorithm alg = group.FindTimeAlgorithm(hardchannel.m_nChannelID);
            // On the create path, m_IsInside is set on the new signal's time attributes. When an
            // existing algorithm is reused in the else branch, its destination signal is returned
            // unchanged.
            if (alg == null) {
                desSignal = this.CreateAnalogChnSignal(groupchannel, hardchannel);
                desSignal.GetTimeAttri().m_IsInside = true;
            } else {
                desSignal = alg.GetDesTimeSignal();
            }
            if (bNeedPhase) {
                // CreateAnalogChnSignal returns the signal, not the algorithm, so after the create
                // path alg is still null and must be looked up again before a phase signal can be
                // linked.
                if (alg == null) {
                    alg = group.FindTimeAlgorithm(hardchannel.m_nChannelID);
                }
                if (alg != null) {
                    // The key signal is looked up by cell ID and linked only when it is missing,
                    // so repeated calls for the same channel and cell add at most one phase
                    // signal. The final false differs from the true that CreateAnalogChnSignal
                    // passes for extra rennelia channels.
                    Signal signal2 = alg.GetKeySignal(hardchannel.m_nCellID);
                    if (signal2 == null) {
                        string keyPhaseSignalSerial = GetKeyPhaseSignalSerial(groupchannel, hardchannel);
                        alg.LinkPhaseSignal(groupchannel, hardchannel, keyPhaseSignalSerial, false);
                    }
                }
            }
            return desSignal;
        }

        /// <summary>
        /// Ensures the rennelia group (type 1) exists before choosing between the per-channel
        /// algorithm and the per-machine extra algorithm.
        /// </summary>
        private void CreateRtotateChnSignal(ChannelGroup groupchannel, HardChannel hardchannel) {
            RenneliaGroup group = this.FindGroup<RenneliaGroup>(groupchannel, 1);
            if (group == null) {
                group = this.CreateGroup<RenneliaGroup>(groupchannel);
            }
            // This flag chooses both the serial number variant and whether the channel gets a
            // per-channel or a per-machine algorithm.
            bool flag = hardchannel.IsExtraRotateChn();
            string baseSerialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, flag);
            // The "_Rennelia" suffix gives the rennelia output a different serial from the time signal,
            // which uses the same base without it.
            string serialNumber = baseSerialNumber + "_Rennelia";
            if (!flag) {
                // A non-extra rotate channel needs a time signal with key phase, which becomes the
                // source of a ChannelRenneliaAlg that is reused by channel ID.
                TimeSignal source = this.CreateTimeAndPhaseSignal(groupchannel, hardchannel, true);
                ChannelRenneliaAlg alg2 = group.FindRenneliaAlgo(hardchannel.m_nChannelID);
                if (alg2 == null) {
                    alg2 = group.CreateRenneliaAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID);
                }
                alg2.LinkSourceSignal(source, groupchannel, hardchannel, serialNumber);
            } else {
                // Extra rotate channels share one ExtraRenneliaAlg per machine ID and are linked
                // with a null source, so no time or key-phase signal is created for them.
                ExtraRenneliaAlg alg = group.FindExtraRenneliaAlgo(hardchannel.m_nMachineID);
                if (alg == null) {
                    alg = group.CreateExtraRenneliaAlg(hardchannel.m_nMachineID);
                }
                alg.LinkSourceSignal(null, groupchannel, hardchannel, serialNumber);
            }
        }

        /// <summary>
        /// Extra IO channels get no time signal. Their ExtraIOAlgorithm is found by channel ID in
        /// the same IOGroup that analog IO channels use, and created only when missing.
        /// </summary>
        private void CreateExtraIOChnSignal(ChannelGroup groupchannel, HardChannel hardchannel) {
            IOGroup group = this.FindGroup<IOGroup>(groupchannel, 6);
            if (group == null) {
                group = this.CreateGroup<IOGroup>(groupchannel);
            }
            ExtraIOAlgorithm algorithm = group.FindExtraIOAlgorithm(hardchannel.m_nChannelID);
            if (algorithm == null) {
                algorithm = group.CreateExtraIOAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            }
            IOChnParam param = hardchannel.m_MeasureInfo as IOChnParam;
            // The count defaults to 16 when m_MeasureInfo is not an IOChnParam; otherwise it is
            // m_nIOCount, and a value of zero or less leaves the serial list empty.
            int count = 0x10;
            if (param != null) {
                count = param.m_nIOCount;
            }
            List<string> serialNumbersList = new List<string>();
            for (int i = 0; i < count; i++) {
                // Suffixes start at 1: with the default count of 16, a result of X gives X1 to
                // X16. The extra flag is true here.
                string item = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, true) + (i + 1).ToString();
                serialNumbersList.Add(item);
            }
            algorithm.LinkSourceSignal(groupchannel, hardchannel, serialNumbersList);
        }

        private void CreateIOChnSignal(ChannelGroup groupchannel, HardChannel hardchannel) {
            // The time signal, without key phase, is made before the IOGroup lookup. The IOGroup
            // (type 6) is shared with extra IO channels, and each analog IO channel has its own
            // AnalogIOAlgorithm reused by channel ID.
            TimeSignal source = this.CreateTimeAndPhaseSignal(groupchannel, hardchannel, false);
            IOGroup group = this.FindGroup<IOGroup>(groupchannel, 6);
            if (group == null) {
                group = this.CreateGroup<IOGroup>(groupchannel);
            }
            AnalogIOAlgorithm algorithm = group.FindIOAlgorithm(hardchannel.m_nChannelID);
            if (algorithm == null) {
                algorithm = group.CreateIOAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            }
            IOChnParam param = hardchannel.m_MeasureInfo as IOChnParam;
            int count = 0x10;
            if (param != null) {
                count = param.m_nIOCount;
            }
            List<string> serialNumbersList = new List<string>();
            for (int i = 0; i < count; i++) {
                // Uses the same count and suffix scheme as extra IO, starting at 1, but with extra
                // flag false, so the two kinds take different serial variants.
                string item = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false) + (i + 1).ToString();
                serialNumbersList.Add(item);
            }
            algorithm.LinkSourceSignal(source, groupchannel, hardchannel, serialNumbersList);
        }

        /// <summary>
        /// Creates a new VideoAlgorithm on every call, without a lookup, in the group of type 7.
        /// The serial number uses the channel style and extra flag false. CreateChnAssicateSignal
        /// discards the returned signal.
        /// </summary>
        private VideoSignal CreateVideoChnSignal(ChannelGroup groupchannel, HardChannel hardchannel) {
            VideoGroup group = this.FindGroup<VideoGroup>(groupchannel, 7);
            if (group == null) {
                group = this.CreateGroup<VideoGroup>(groupchannel);
            }
            VideoAlgorithm algorithm = group.CreateVideoAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            string hardWareSerialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
            return algorithm.LinkSourceSignal(groupchannel, hardchannel, hardWareSerialNumber);
        }

        /// <summary>
        /// Same create-without-lookup pattern as video, in the OutDataGroup of type 9, with one new
        /// OutDataAlgorithm per call.
        /// </summary>
        private OutDataSignal CreateOutDataChnSignal(ChannelGroup groupchannel, HardChannel hardchannel) {
            OutDataGroup group = this.FindGroup<OutDataGroup>(groupchannel, 9);
            if (group == null) {
                group = this.CreateGroup<OutDataGroup>(groupchannel);
            }
            OutDataAlgorithm algorithm = group.CreateOutDataAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            string hardWareSerialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
            return algorithm.LinkSourceSignal(groupchannel, hardchannel, hardWareSerialNumber);
        }

        /// <summary>
        /// Uses the same OutDataAlgorithm type, but in a ValrolorOutDataGroup of type 12, so a
        /// lookup for type 9 never returns these groups.
        /// </summary>
        private OutDataSignal CreateValrolorOutDataChnSignal(ChannelGroup groupchannel, HardChannel hardchannel) {
            ValrolorOutDataGroup group = this.FindGroup<ValrolorOutDataGroup>(groupchannel, 12);
            if (group == null) {
                group = this.CreateGroup<ValrolorOutDataGroup>(groupchannel);
            }
            OutDataAlgorithm algorithm = group.CreateOutDataAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            string hardWareSerialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
            return algorithm.LinkSourceSignal(groupchannel, hardchannel, hardWareSerialNumber);
        }

        /// <summary>
        /// A third out-data variant, kept in an NIOutDataGroup of type 0x16 (22) and otherwise
        /// built the same way as the other two.
        /// </summary>
        private OutDataSignal CreateNIOutDataChnSignal(ChannelGroup groupchannel, HardChannel hardchannel) {
            NIOutDataGroup group = this.FindGroup<NIOutDataGroup>(groupchannel, 0x16);
            if (group == null) {
                group = this.CreateGroup<NIOutDataGroup>(groupchannel);
            }
            OutDataAlgorithm algorithm = group.CreateOutDataAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            string hardWareSerialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
            return algorithm.LinkSourceSignal(groupchannel, hardchannel, hardWareSerialNumber);
        }

        /// <summary>
        /// The digital channel follows the same pattern in the group of type 10: a new
        /// DigitalAlgorithm on each call, a serial from the channel style, and its signal returned.
        /// </summary>
        private DigitalSignal CreateDigitalChnSignal(ChannelGroup groupchannel, HardChannel hardchannel) {
            DigitalGroup group = this.FindGroup<DigitalGroup>(groupchannel, 10);
            if (group == null) {
                group = this.CreateGroup<DigitalGroup>(groupchannel);
            }
            DigitalAlgorithm algorithm = group.CreateDigitalAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            string hardWareSerialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
            return algorithm.LinkSourceSignal(groupchannel, hardchannel, hardWareSerialNumber);
        }

        /// <summary>
        /// The PWM channel follows the same pattern in the group of type 0x13 (19), with a new
        /// PWMAlgorithm on each call.
        /// </summary>
        private PWMSignal CreatePWMChnSignal(ChannelGroup groupchannel, HardChannel hardchannel) {
            PWMGroup group = this.FindGroup<PWMGroup>(groupchannel, 0x13);
            if (group == null) {
                group = this.CreateGroup<PWMGroup>(groupchannel);
            }
            PWMAlgorithm algorithm = group.CreatePWMAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            string hardWareSerialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
            return algorithm.LinkSourceSignal(groupchannel, hardchannel, hardWareSerialNumber);
        }

        /// <summary>
        /// The Valrolor IO channel follows the same pattern in the group of type 0x10 (16). It is
        /// kept apart from the IOGroup of type 6 that CreateIOChnSignal and CreateExtraIOChnSignal
        /// use.
        /// </summary>
        private ValrolorIOSignal CreateValrolorIOSignal(ChannelGroup groupchannel, HardChannel hardchannel) {
            ValrolorIOGroup group = this.FindGroup<ValrolorIOGroup>(groupchannel, 0x10);
            if (group == null) {
                group = this.CreateGroup<ValrolorIOGroup>(groupchannel);
            }
            ValrolorIOAlgorithm algorithm = group.CreateValrolorIOAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            string hardWareSerialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
            return algorithm.LinkSourceSignal(groupchannel, hardchannel, hardWareSerialNumber);
        }
    }
}
