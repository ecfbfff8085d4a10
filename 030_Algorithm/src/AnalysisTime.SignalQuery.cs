/*
 * Builds and looks up the algorithm-backed signals that AnalysisTime keeps for hardware channels.
 * Most Create methods follow one path: find the group for the channel group and algorithm type, or
 * create it if none is found. They then create an algorithm keyed by machine (and often channel)
 * ID, get a hardware serial number from m_SerialNumberManage and link the algorithm's source
 * signal to the channel. The Find methods reverse that path: group (by HardChannel, or by
 * Channel_Key with group ID, IP and an association flag), then algorithm by channel or machine ID,
 * then signal by channel and cell ID. GetSignalsBaseHardChannel dispatches on channel kind to
 * those Find methods, while FindSourceSignal and FindSignalBaseSourceSignal search by serial
 * number or channel key across m_Groups.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Channel;
using Common;




namespace Algorithm
{
	public partial class AnalysisTime:Analysis,IAnalysisTime,ITimeAnalysisQuery
	{
        #region 未分组的信号
        /// <summary>
        /// Adds an RS422 channel and keeps no reference to the result: the signal is held by the
        /// algorithm created inside the RS422 group.
        /// </summary>
        private void CreateRS422Signal(Channel.ChannelGroup groupchannel, HardChannel hardchannel)
        {
            // An existing RS422 group for this channel group is reused, and CreateGroup is reached
            // only when FindGroup returns null.
            RS422Group rs422GroupAlg = FindGroup<RS422Group>(groupchannel, (int)DataConvert.DHAlgorithmType.RS422);
            if (null == rs422GroupAlg)
            {
                rs422GroupAlg = CreateGroup<RS422Group>(groupchannel);
            }

            // Only channels whose style is PLAY_SINGLE get time and phase signals here, and these
            // are created before the RS422 algorithm itself.
            if (hardchannel.m_nChannelStyle == (int)ZalvaVel.Common.PlayType.PLAY_SINGLE)
            {
                CreateTimeAndPhaseSignal(groupchannel, hardchannel, false);
            }

            // The algorithm is keyed by both machine ID and channel ID, so two RS422 channels on
            // one machine get separate algorithms.
            RS422Algorithm rs422Algo = rs422GroupAlg.CreateRS422Algorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            // The serial number is derived from the group's channels-per-case, the channel style
            // and the channel itself. It becomes the identity that FindSourceSignal later matches
            // against.
            string serialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(),
                hardchannel.m_nChannelStyle, hardchannel, false);

            rs422Algo.LinkSourceSignal(groupchannel, hardchannel, serialNumber);
        }

        /// <summary>
        /// Same find-or-create pattern as RS422, but with no time/phase step, and it returns the
        /// linked signal so the caller can use it directly.
        /// </summary>
        private OutStatSignal CreateOutStatSignal(Channel.ChannelGroup groupchannel, HardChannel hardchannel)
        {
            OutStatGroup outStatAlg = FindGroup<OutStatGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.OutStat);
            if (null == outStatAlg)
            {
                outStatAlg = CreateGroup<OutStatGroup>(groupchannel);
            }
            OutStatAlgorithm outStatAlgo = outStatAlg.CreateOutAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            string serialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(),
                hardchannel.m_nChannelStyle, hardchannel, false);
            OutStatSignal outStatSig = outStatAlgo.LinkSourceSignal(groupchannel, hardchannel, serialNumber);
            return outStatSig;
        }

        /// <summary>
        /// The WiFi algorithm is created from the machine ID alone, unlike RS422, audio and
        /// out-stat, which also pass the channel ID.
        /// </summary>
        private WiFiSignal CreateWiFiChnSignal(Channel.ChannelGroup groupchannel, HardChannel hardchannel)
        {
            WiFiGroup wifiGroupAlg = FindGroup<WiFiGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.WiFi);
            if (null == wifiGroupAlg)
            {
                wifiGroupAlg = CreateGroup<WiFiGroup>(groupchannel);
            }
            WiFiAlgorithm wifiAlgo = wifiGroupAlg.CreateWiFiAlgorithm(hardchannel.m_nMachineID);
            string serialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(),
                hardchannel.m_nChannelStyle, hardchannel, false);
            WiFiSignal wifiSig = wifiAlgo.LinkSourceSignal(groupchannel, hardchannel, serialNumber);

            return wifiSig;
        }

        /// <summary>
        /// Finds or creates the audio group, creates an audio algorithm for the machine and
        /// channel, and returns the signal linked under the channel's serial number.
        /// </summary>
        private AudioSignal CreateAudioChnSignal(Channel.ChannelGroup groupchannel, HardChannel hardchannel)
        {
            //音频通道的数据格式始终保持和视频通道的数据格式是一样的。所以一个文件
            //中的视频通道可以和音频通道组合
            AudioGroup audioGroupAlg = FindGroup<AudioGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.Audio);
            if (null == audioGroupAlg)
            {
                audioGroupAlg = CreateGroup<AudioGroup>(groupchannel);
            }
            AudioAlgorithm audioAlgo = audioGroupAlg.CreateAudioAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            string serialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(),
                hardchannel.m_nChannelStyle, hardchannel, false);
            return audioAlgo.LinkSourceSignal(groupchannel, hardchannel, serialNumber);
        }

        /// <summary>
        /// Adds a GPS channel. An existing GPS group is reused, and one is created only when none
        /// is found.
        /// </summary>
        private void CreateGPSChnSignal(Channel.ChannelGroup groupchannel, HardChannel hardchannel)
        {
            GPSGroup gpsGroupAlg = FindGroup<GPSGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.GPS);
            if (null == gpsGroupAlg)
            {
                gpsGroupAlg = CreateGroup<GPSGroup>(groupchannel);
            }
            GPSAlgorithm gpsAlgo = gpsGroupAlg.CreateGPSAlgorithm(hardchannel.m_nMachineID);
            // GPS links several signals at once: one serial number per suffix 1 to 6, each built
            // by appending the suffix to the hardware serial number. For example, a base serial
            // "AB" gives AB1 through AB6.
            List<string> lstSerialNums = new List<string>();
            for (int i = 0; i < 6; i++)
            {
                // GetHardWareSerialNumber is called once per suffix, with the same arguments on
                // each call.
                lstSerialNums.Add(m_SerialNumberManage.GetHardWareSerialNumber(
                    groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false)
                    + (i + 1).ToString());
            }
            gpsAlgo.LinkSourceSignal(groupchannel, hardchannel, lstSerialNums);
        }

        /// <summary>
        /// FlexRay creates no algorithm here; it only ensures a group exists and then refreshes
        /// that group's signal header from the channel.
        /// </summary>
        private void CreateFlexRayChnSignal(Channel.ChannelGroup groupchannel, HardChannel hardchannel)
        {
            // The group is found from the hardware channel through FindFlexRayGroup rather than
            // the type-keyed FindGroup used elsewhere, but it is still created against the channel
            // group.
            FlexRayGroup flexAlg = FindFlexRayGroup(hardchannel);
            if (null == flexAlg)
            {
                flexAlg = CreateGroup<FlexRayGroup>(groupchannel);
            }

            // As with RS422, single-play channels get their time and phase signals before the
            // group header is updated.
            if (hardchannel.m_nChannelStyle == (int)ZalvaVel.Common.PlayType.PLAY_SINGLE)
            {
                CreateTimeAndPhaseSignal(groupchannel, hardchannel, false);
            }

            flexAlg.UpdateSignalHeader(hardchannel, groupchannel, true);
        }

        /// <summary>
        /// Synchronizes the CAN group's algorithms with the channel's message list. It removes
        /// algorithms whose IDs are gone, replaces those whose parameters changed, creates missing
        /// ones, updates the rest in place and then renumbers the signals.
        /// </summary>
        private void CreateCANChnSignal(Channel.ChannelGroup groupchannel, HardChannel hardchannel)
        {
            // The group is located from the hardware channel; a new one is created against the
            // channel group only when none matches.
            CANGroup canAlg = FindCANGroup(hardchannel);
            if (null == canAlg)
            {
                canAlg = CreateGroup<CANGroup>(groupchannel);
            }

            if (hardchannel.m_nChannelStyle == (int)ZalvaVel.Common.PlayType.PLAY_SINGLE)
            {
                CreateTimeAndPhaseSignal(groupchannel, hardchannel, false);
            }

            canAlg.UpdateSignalHeader(hardchannel, groupchannel, true);
            // Precondition: m_MeasureInfo of a CAN channel must be a CANChnParam, because canParam
            // is used without a null check below.
            CANChnParam canParam = hardchannel.m_MeasureInfo as CANChnParam;
            // One serial number is computed for the channel and shared by every message algorithm
            // created in the loop.
            string serialNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(),
                hardchannel.m_nChannelStyle, hardchannel, false);

            // Removal of algorithms whose message IDs are no longer in canParam happens before the
            // loop, so the loop only sees IDs that still exist. Example: the group holds 100 and
            // 300 and canParam lists 100 and 200; 300 is deleted here, 100 is updated or replaced,
            // and 200 is created.
            canAlg.DeleteNotExistCANIDAlg(canParam);
            for (int j = 0; j < canParam.m_MessageParam.Count; j++)
            {
                CANMessageParam canMsgParam = canParam.m_MessageParam[j];
                // Algorithms are matched to messages by message ID only; whether the match can be
                // kept is decided by IsSameParam next.
                CANAlgorithm canAlgo = canAlg.FindCANAlgorithm(canMsgParam.m_nMsgID);

                bool bAddNew = false;
                if (null == canAlgo)
                {
                    bAddNew = true;
                }
                else if (false == canAlgo.IsSameParam(canMsgParam))
                {
                    bAddNew = true;
                    canAlg.DeleteAlgorithm(canAlgo);
                }


                if (bAddNew)
                {//添加新的信号
                    // New CAN algorithms are keyed by m_nMacChnID, not m_nChannelID as the RS422
                    // and audio algorithms are.
                    canAlgo = canAlg.CreateCANAlgorithm(hardchannel.m_nMachineID, hardchannel.m_nMacChnID);
                    canAlgo.LinkSourceSignal(groupchannel, hardchannel, canMsgParam, serialNumber);
                }
                else
                {//更新原信号

                    // Unchanged messages keep their existing algorithm and signal; only the signal
                    // parameters are refreshed from the channel and message.
                    canAlgo.UpdateSignalParam(groupchannel, hardchannel, canMsgParam);
                }
            }
            // Indices are reset after all deletions and additions, so they follow the final
            // message list from canParam.
            canAlg.ResetCanSignalIndex(canParam);

        }

        /// <summary>
        /// 微机电分组
        /// </summary>
        public void CreateMICSignal(Channel.ChannelGroup groupchannel, HardChannel hardchannel)
        {
            // Only makes sure a MIC group exists for the channel group; the hardware channel is
            // not used and no algorithm or signal is created.
            MICGroup micGroupAlg = FindGroup<MICGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.MIC);
            if (null == micGroupAlg)
            {
                micGroupAlg = CreateGroup<MICGroup>(groupchannel);
            }
        }

        /// <summary>
        /// PCI.1553b分组
        /// </summary>
        public void Create1553Signal(Channel.ChannelGroup groupchannel, HardChannel hardchannel)
        {
            // Like CreateMICSignal, this only finds or creates the PCI1553 group; no algorithm or
            // signal is added for the channel.
            PCI1553Group pciGroupAlg = FindGroup<PCI1553Group>(groupchannel, (int)DataConvert.DHAlgorithmType.PCI1553);
            if (null == pciGroupAlg)
            {
                pciGroupAlg = CreateGroup<PCI1553Group>(groupchannel);

            }
        }








        #endregion

        /// <summary>
        /// Returns the first signal GetSignalsBaseHardChannel finds for the channel, or null when
        /// that list is empty. For channels that map to several signals (torque, CAN, GPS, IO), the
        /// rest are dropped.
        /// </summary>
        public Signal GetSignalBaseHardChannel(HardChannel hardchannel)
        {
            Signal retSignalSignal = null;
            List<Signal> _lstSignals = GetSignalsBaseHardChannel(hardchannel);
            if (_lstSignals.Count != 0)
            {
                retSignalSignal = _lstSignals[0];
            }

            return retSignalSignal;

        }

        #region ITimeAnalysisQuery 成员
        /// <summary>
        /// 是否是时间类的信号
        /// </summary>
        public bool IsTimeAnalysisSignal(int signalType)
        {
            // Returns true only for the signal types listed in the switch and false for every
            // other value. The cases mix SIGNAL_TYPE constants with casts of the SignalType enum,
            // so no two of them may share a value or the switch will not compile.
            bool bRes = false;
            switch (signalType)
            {
                // 输出时间信号类型
                case SIGNAL_TYPE.SIGNAL_TYPE_GPS:
                case SIGNAL_TYPE.SIGNAL_TYPE_WIFI:
                case SIGNAL_TYPE.SIGNAL_TYPE_TIME:
                case (int)SignalType.SIGNAL_TYPE_RENNELIA:
                case SIGNAL_TYPE.SIGNAL_TYPE_TORQUE:
                case (int)SignalType.SIGNAL_TYPE_SIGNALSOURCE:
                case (int)SignalType.SIGNAL_TYPE_COUNTER:
                case SIGNAL_TYPE.SIGNAL_TYPE_AUDIO:
                case SIGNAL_TYPE.SIGNAL_TYPE_VIDEO:
                case (int)SignalType.SIGNAL_TYPE_RATE:
                case (int)SignalType.SIGNAL_TYPE_VIDEORATE:
                case (int)SignalType.SIGNAL_TYPE_PHASIC:
                case SIGNAL_TYPE.SIGNAL_TYPE_DIGITAL:
                case SIGNAL_TYPE.SIGNAL_TYPE_CAN:
                case (int)SignalType.SIGNAL_TYPE_EXTRAIO:
                case (int)SignalType.SIGNAL_TYPE_ANALOGIO:
                case (int)SignalType.SIGNAL_TYPE_EXTRATORQUE:
                case SIGNAL_TYPE.SIGNAL_TYPE_OUTDATA:
                case (int)SignalType.SIGNAL_TYPE_MOOGIO:
                case (int)SignalType.SIGNAL_TYPE_OUTSTAT:
                case (int)SignalType.SIGNAL_TYPE_NIOUTDATA:
                case SIGNAL_TYPE.SIGNAL_TYPE_PWM:
                case SIGNAL_TYPE.SIGNAL_TYPE_FORCE_SIGNAL:
                case SIGNAL_TYPE.SIGNAL_TYPE_RS422:
                case SIGNAL_TYPE.SIGNAL_TYPE_FLEXRAY:
                    {
                        bRes = true;
                    }
                    break;
                default:
                    break;
            }
            return bRes;
        }

        /// <summary>
        /// 查找信号
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="serialNumber">信号序列号</param>
        /// <returns>查找到的信号</returns>
        public Signal FindSourceSignal(int signalType, string serialNumber)
        {
            // Wraps the single type in a list because FindSignal takes a list of types and fills
            // the result through ref.
            List<int> typeList = new List<int>();
            List<Signal> signals = new List<Signal>();
            typeList.Add(signalType);
            //这里取所有的叶子数据信号，是因为合成分组信号内部朱信号是叶子而听分组信号的算法的源信号，
            //不是叶子，分组信号是用来记录目标信息的
            FindSignal(typeList, ref signals, true, true);

            // Linear search that returns the first signal of this type whose serial number matches
            // exactly; null when none does.
            for (int i = 0; i < signals.Count; i++)
            {
                if (signals[i].GetSerialNumber() == serialNumber)
                {
                    return signals[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 查找信号
        /// </summary>
        /// <param name="serialNumber">信号序列号</param>
        /// <returns>查找到的信号</returns>
        public Signal FindSourceSignal(string serialNumber)
        {
            // Unlike the overload above, this one ignores signal type and searches every signal
            // GetAllDesSignals returns, returning the first serial-number match or null.
            List<Signal> signals = GetAllDesSignals();

            for (int i = 0; i < signals.Count; i++)
            {
                if (signals[i].GetSerialNumber() == serialNumber)
                {
                    return signals[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Maps a hardware signal to the matching signal held by this analysis. Anything that is
        /// not a HardWareSignal gives null.
        /// </summary>
        public Signal FindSignalBaseSourceSignal(Signal signal)
        {
            HardWareSignal hdwSignal = signal as HardWareSignal;
            if (null == hdwSignal)
            {
                return null;
            }

            // The channel key, together with the signal's association flag, type and data index,
            // is what every algorithm is asked to match.
            Channel_Key ckey = hdwSignal.GetChannelKey();

            // Groups and algorithms are scanned in m_Groups order and the first hit is returned,
            // so earlier groups win if more than one would match.
            for (int i = 0; i < m_Groups.Count; i++)
            {
                for (int j = 0; j < m_Groups[i].Algorithms.Count; j++)
                {
                    // Only DHHardwareAlgorithm instances can resolve hardware signals; other
                    // algorithms in a group are skipped.
                    DHHardwareAlgorithm algo = m_Groups[i].Algorithms[j] as DHHardwareAlgorithm;
                    if (null != algo)
                    {
                        Signal retSig = algo.FindHardWareSignal(ckey,
                        signal.GetAttri().m_IsAssicate, signal.GetSignalType(), signal.GetDataIndex());
                        if (null != retSig)
                        {
                            return retSig;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the signals that belong to one hardware channel. A null channel, a channel
        /// matching none of the kinds below, or a failed single-signal lookup all give an empty
        /// list, never null.
        /// </summary>
        public List<Signal> GetSignalsBaseHardChannel(HardChannel hardchannel)
        {
            List<Signal> lstSignals = new List<Signal>();
            if (null == hardchannel) return lstSignals;

            // The channel-kind checks run in this order and only the first true one is used, so a
            // channel matching several predicates is handled by the earliest branch.
            if (hardchannel.IsAnalogChn())
            {
                TimeAlgorithm timeAlgo;
                TimeSignal timesignal;
                // Analog channels map to exactly one time signal, found by channel ID and cell ID
                // in the time group.
                if (!FindTimeSignal(hardchannel, out timesignal, out timeAlgo))
                {
                    return lstSignals;
                }
                lstSignals.Add(timesignal);
            }
            else if (hardchannel.IsRotateChn())
            {
                // The cast assumes a rotate channel carries RenneliaChnParam. A sensor type of 1
                // means a single rennelia signal. Any other value is treated as torque, which can
                // give several signals.
                RenneliaChnParam renneliaChnParam = hardchannel.m_MeasureInfo as RenneliaChnParam;
                if (1 == renneliaChnParam.m_nSensorType)
                {
                    OriRotateSignal origRotsignal;
                    RenneliaAlgorithm tachoalgo;
                    if (!FindRenneliaSignal(hardchannel, out origRotsignal, out tachoalgo))
                    {
                        return lstSignals;
                    }
                    lstSignals.Add(origRotsignal);
                }
                else
                {
                    List<TorqueAlgorithm> algo;
                    // Torque lookups replace lstSignals with the out list, so the result is
                    // whatever FindTorqueSignal collected; its bool result is ignored and the list
                    // may be empty.
                    FindTorqueSignal(hardchannel, out lstSignals, out algo);
                }
            }
            else if (hardchannel.IsGPS())
            {
                GPSAlgorithm gpsAlgo;
                // GPS returns every signal of the group's GPS algorithm, one list for the whole
                // channel.
                FindGPSSignal(hardchannel, out lstSignals, out gpsAlgo);
            }
            else if (hardchannel.IsSignalSource())
            {
                SignalSourceSignal ssSignal;
                SignalSourceAlgorithm ssalgo;
                if (!FindSignalSourceSignal(hardchannel, out ssSignal, out ssalgo))
                {
                    return lstSignals;
                }
                lstSignals.Add(ssSignal);

            }
            else if (hardchannel.IsCAN())
            {
                List<CANAlgorithm> algo;
                // CAN returns the signals of all algorithms in the channel's CAN group, not a
                // single message's signals.
                FindCANSignal(hardchannel, out lstSignals, out algo);
            }
            else if (hardchannel.IsPulseCounter())
            {
                // The sensor type picks counter, torque, or the resolver counter output. Any type
                // other than sensor or torque goes to the rennelia lookup.
                int nCounterChnType = (hardchannel.m_MeasureInfo as PulseCounterChnParam).GetSensorType();
                if (nCounterChnType == (int)PulseCounterChnParam.CHANNEL_TYPE.CHANNEL_TYPE_SENSOR)
                {
                    CounterAlgorithm countalgo;
                    // A sensor-type counter channel may produce several signals, taken as a whole
                    // list from FindCounterSignal.
                    FindCounterSignal(hardchannel, out lstSignals, out countalgo);
                }
                else if (nCounterChnType == (int)PulseCounterChnParam.CHANNEL_TYPE.CHANNEL_TYPE_TORQUE)
                {
                    List<TorqueAlgorithm> algo;
                    FindTorqueSignal(hardchannel, out lstSignals, out algo);

                }
                else  //旋变输出计数
                {
                    OriRotateSignal origRotsignal;
                    RenneliaAlgorithm tachoalgo;
                    // This resolver-counter branch uses the same rennelia lookup as a rotate
                    // channel with sensor type 1.
                    if (!FindRenneliaSignal(hardchannel, out origRotsignal, out tachoalgo))
                    {
                        return lstSignals;
                    }
                    lstSignals.Add(origRotsignal);

                }
            }
            else if (hardchannel.IsExtraIOChannel())
            {
                ExtraIOAlgorithm exiAlgo;
                // Extra IO and analog IO channels both search the IO group but through different
                // algorithm lookups.
                FindExtraIOSignal(hardchannel, out lstSignals, out exiAlgo);
            }
            else if (hardchannel.IsAnalogIOChannel())
            {
                AnalogIOAlgorithm analogioAlgo;
                FindIOSignal(hardchannel, out lstSignals, out analogioAlgo);
            }
            else if (hardchannel.IsForceSignalChn())
            {
                ForceSignal signal;
                ForceSignalSourceAlgorithm algo;
                if (!FindForceSignal(hardchannel, out signal, out algo))
                {
                    return lstSignals;
                }
                lstSignals.Add(signal);
            }
            else if (hardchannel.IsVideoChannel())
            {
                VideoSignal vSignal;
                VideoAlgorithm vAlgo;
                if (!FindVideoSignal(hardchannel, out vSignal, out vAlgo))
                {
                    return lstSignals;
                }
                lstSignals.Add(vSignal);
            }
            else if (hardchannel.IsAudioChannel())
            {
                AudioSignal aSignal;
                AudioAlgorithm aAlgo;
                if (!FindAudioSignal(hardchannel, out aSignal, out aAlgo))
                {
                    return lstSignals;
                }
                lstSignals.Add(aSignal);
            }
            else if (hardchannel.IsDHCOutDataChn())
            {
                OutDataSignal outData;
                OutDataAlgorithm outAlgo;
                // The DHC, Valrolor and NI out-data branches each use their own finder even though
                // all of them yield an OutDataSignal.
                if (!FindOutDataSignal(hardchannel, out outData, out outAlgo))
                {
                    return lstSignals;
                }
                lstSignals.Add(outData);
            }
            else if (hardchannel.IsValrolorDataChn())
            {
                OutDataSignal outData;
                OutDataAlgorithm outAlgo;
                if (!FindValrolorOutDataSignal(hardchannel, out outData, out outAlgo))
                {
                    return lstSignals;
                }
                lstSignals.Add(outData);
            }
            else if (hardchannel.IsNIDataChn())
            {
                OutDataSignal outData;
                OutDataAlgorithm outAlgo;
                if (!FindNIOutDataSignal(hardchannel, out outData, out outAlgo))
                {
                    return lstSignals;
                }
                lstSignals.Add(outData);

            }
            else if (hardchannel.IsDigitalChn())
            {
                DigitalAlgorithm algo;
                DigitalSignal dSignal;
                if (!FindDigitalSignal(hardchannel, out dSignal, out algo))
                {
                    return lstSignals;
                }
                lstSignals.Add(dSignal);
            }
            else if (hardchannel.IsWiFiChn())
            {
                WiFiAlgorithm algo;
                WiFiSignal wSignal;
                if (!FindWiFiSignal(hardchannel, out wSignal, out algo))
                {
                    return lstSignals;
                }
                lstSignals.Add(wSignal);
            }
            else if (hardchannel.IsValrolorIOChn())
            {
                ValrolorIOSignal miSignal;
                ValrolorIOAlgorithm iAlgo;
                if (!FindValrolorIOSignal(hardchannel, out miSignal, out iAlgo))
                {
                    return lstSignals;
                }
                lstSignals.Add(miSignal);
            }
            else if (hardchannel.IsOutStatChn())
            {
                OutStatSignal outSignal;
                OutStatAlgorithm outAlgo;
                if (!FindOutStatSignal(hardchannel, out outSignal, out outAlgo))
                {
                    return lstSignals;
                }
                lstSignals.Add(outSignal);

            }
            else if (hardchannel.IsRS422Chn())
            {
                RS422Algorithm outAlgo;
                // RS422 returns a list, which replaces lstSignals just like the torque, GPS and
                // CAN branches.
                FindRS422Signal(hardchannel, out lstSignals, out outAlgo);
            }
            else if (hardchannel.IsPWMChannel())
            {
                PWMAlgorithm pwmAlgo;
                PWMSignal pwmSignal;
                if (!FindPWMSignal(hardchannel, out pwmSignal, out pwmAlgo))
                {
                    return lstSignals;
                }
                lstSignals.Add(pwmSignal);
            }
            // The list returned here is the one last assigned; for out-parameter finders it is
            // their list rather than the one created at the top.
            return lstSignals;

        }


        #endregion

        #region 时间信号相关
        /// <summary>
        /// Time group, then time algorithm by channel ID, then time signal by cell ID. Returns true
        /// only when both the algorithm and the signal were found; otherwise the out values are
        /// left as far as the lookup got.
        /// </summary>
        public bool FindTimeSignal(HardChannel channel, out TimeSignal timesignal, out TimeAlgorithm timeAlgo)
        {
            timesignal = null;
            timeAlgo = null;
            TimeGroup timeGroupAlg = FindGroup<TimeGroup>(channel, (int)DataConvert.DHAlgorithmType.Time);
            if (null != timeGroupAlg)
            {
                timeAlgo = timeGroupAlg.FindTimeAlgorithm(channel.m_nChannelID);
                if (null != timeAlgo)
                {
                    timesignal = timeAlgo.FindTimeSignal(channel.m_nCellID);
                }
            }

            if (null == timeAlgo || null == timesignal)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same lookup as the HardChannel overload, but the group is located from the key's group
        /// ID and IP together with the caller's association flag.
        /// </summary>
        public bool FindTimeSignal(Channel_Key key, bool bAssicate, out TimeSignal timesignal, out TimeAlgorithm timeAlgo)
        {
            timesignal = null;
            timeAlgo = null;
            TimeGroup timeGroupAlg = FindGroup<TimeGroup>(key.m_nChannelGroupID, key.m_strIP, bAssicate, (int)DataConvert.DHAlgorithmType.Time);
            if (null != timeGroupAlg)
            {
                timeAlgo = timeGroupAlg.FindTimeAlgorithm(key.m_nChannelID);
                if (null != timeAlgo)
                {
                    timesignal = timeAlgo.FindTimeSignal(key.m_nCellID);
                }
            }

            if (null == timeAlgo || null == timesignal)
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// Follows the time-signal path (time group, algorithm by channel ID) but asks the
        /// algorithm for the key-phase signal of the cell; null if any step finds nothing.
        /// </summary>
        private KeyPhaseSignal FindKeySignal(HardChannel channel)
        {
            KeyPhaseSignal keysignal = null;
            TimeGroup timeGroupAlg = FindGroup<TimeGroup>(channel, (int)DataConvert.DHAlgorithmType.Time);
            if (null != timeGroupAlg)
            {
                TimeAlgorithm timeAlgo = timeGroupAlg.FindTimeAlgorithm(channel.m_nChannelID);
                if (null != timeAlgo)
                {
                    keysignal = timeAlgo.FindKeySignal(channel.m_nCellID);

                }
            }
            return keysignal;
        }

        /// <summary>
        /// Key-based variant of the lookup above, with the caller choosing the association flag for
        /// the group lookup.
        /// </summary>
        private KeyPhaseSignal FindKeySignal(Channel_Key key, bool bAssicate)
        {
            KeyPhaseSignal keysignal = null;
            TimeGroup timeGroupAlg = FindGroup<TimeGroup>(key.m_nChannelGroupID, key.m_strIP, bAssicate, (int)DataConvert.DHAlgorithmType.Time);
            if (null != timeGroupAlg)
            {
                TimeAlgorithm timeAlgo = timeGroupAlg.FindTimeAlgorithm(key.m_nChannelID);
                if (null != timeAlgo)
                {
                    keysignal = timeAlgo.FindKeySignal(key.m_nCellID);

                }
            }
            return keysignal;
        }

        /// <summary>
        /// Public variant that takes raw IDs and always looks the group up with the association
        /// flag set to true.
        /// </summary>
        public KeyPhaseSignal FindKeySignal(int groupID, string ip, int channelID, int cellID)
        {
            KeyPhaseSignal keysignal = null;
            TimeGroup timeGroupAlg = FindGroup<TimeGroup>(groupID, ip, true, (int)DataConvert.DHAlgorithmType.Time);
            if (null != timeGroupAlg)
            {
                TimeAlgorithm timeAlgo = timeGroupAlg.FindTimeAlgorithm(channelID);
                if (null != timeAlgo)
                {
                    keysignal = timeAlgo.FindKeySignal(cellID);

                }
            }
            return keysignal;
        }
        #endregion

        /// <summary>
        /// Rennelia algorithms live in the group looked up with TORQUE_ID. Extra rotate channels are
        /// found by machine ID, and normal ones by channel ID. The signal is then picked by channel
        /// and cell.
        /// </summary>
        public bool FindRenneliaSignal(HardChannel channel, out OriRotateSignal signal, out RenneliaAlgorithm alg)
        {
            alg = null;
            signal = null;
            RenneliaGroup renneliaGroupAlg = FindGroup<RenneliaGroup>(channel, (int)DataConvert.DHAlgorithmType.Rennelia);
            if (null != renneliaGroupAlg)
            {
                if (channel.IsExtraRotateChn())
                {
                    alg = renneliaGroupAlg.FindExtraRenneliaAlgo(channel.m_nMachineID);
                }
                else
                {
                    alg = renneliaGroupAlg.FindRenneliaAlgo(channel.m_nChannelID);
                }
                if (null != alg)
                {
                    // The signal is picked by channel ID and cell ID even when the algorithm
                    // itself was found by machine ID.
                    signal = alg.FindRenneliaSignal(channel.m_nChannelID, channel.m_nCellID);
                }
            }

            // Both the algorithm and the signal must be found for a true result; a found algorithm
            // with no matching cell still fails.
            if (null == signal || null == alg)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// A Channel_Key carries no channel kind, so the caller states through bExtraChn whether to
        /// look the algorithm up by machine ID or by channel ID.
        /// </summary>
        public bool FindRenneliaSignal(Channel_Key key, bool bAssicate, bool bExtraChn,
            out OriRotateSignal signal, out RenneliaAlgorithm alg)
        {
            alg = null;
            signal = null;
            RenneliaGroup renneliaGroupAlg = FindGroup<RenneliaGroup>(key.m_nChannelGroupID, key.m_strIP, bAssicate, (int)DataConvert.DHAlgorithmType.Rennelia);
            if (null != renneliaGroupAlg)
            {
                if (bExtraChn)
                {
                    alg = renneliaGroupAlg.FindExtraRenneliaAlgo(key.m_nMachineID);
                }
                else
                {
                    alg = renneliaGroupAlg.FindRenneliaAlgo(key.m_nChannelID);
                }

                if (null != alg)
                {
                    signal = alg.FindRenneliaSignal(key.m_nChannelID, key.m_nCellID);
                }
            }

            if (null == signal || null == alg)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取某一模拟量转速通道组的所有转速信号
        /// </summary>
        /// <param name="groupID">组ID</param>
        /// <param name="ip">组所在机箱的IP</param>
        private List<OriRotateSignal> FindAllAnalogRenneliaSignal(int groupID,string ip)
        {
            
            // Looks the rennelia group up with the association flag true and returns every
            // rennelia signal that group reports.
            RenneliaGroup renneliaGroupAlg = FindGroup<RenneliaGroup>(groupID, ip, true ,(int)DataConvert.DHAlgorithmType.Rennelia);
            List<OriRotateSignal> signallist=renneliaGroupAlg.FindAllRenneliaSignal();

            return signallist;
        }

        /// <summary>
        /// 获取某个组的某个模拟量转速通道中的转速信号
        /// </summary>
        /// <param name="groupID">组ID</param>
        /// <param name="ip">组所在机箱的IP</param>
        /// <param name="nChannelID">通道ID</param>
        /// <param name="nCellID">单元ID</param>
        public OriRotateSignal FindAnalogRenneliaSignal(int groupID, string ip, int nChannelID, int nCellID)
        {

            // Handles only the channel-ID path (non-extra channels) and always looks the group up
            // with the association flag true. It returns null when the group or the algorithm is
            // missing.
            RenneliaGroup renneliaGroupAlg = FindGroup<RenneliaGroup>(groupID, ip, true, (int)DataConvert.DHAlgorithmType.Rennelia);
            if (null != renneliaGroupAlg)
            {
                ChannelRenneliaAlg alg = renneliaGroupAlg.FindRenneliaAlgo(nChannelID);
                if (null != alg)
                {
                    return alg.FindRenneliaSignal(nChannelID, nCellID);
                }
            }

            return null;
        }

        /// <summary>
        /// Collects all torque signals and torque algorithms for the channel ID from the torque
        /// group. It returns false if the group is missing or if either list comes back empty; the
        /// out lists are never null.
        /// </summary>
        public bool FindTorqueSignal(HardChannel channel, out List<Signal> signals, out List<TorqueAlgorithm> algs)
        {
            signals = new List<Signal>();
            algs = new List<TorqueAlgorithm>();
            TorqueGroup torqueGroupAlg = FindGroup<TorqueGroup>(channel, (int)DataConvert.DHAlgorithmType.Torque);
            if (null == torqueGroupAlg)
            {
                return false;
            }
            // The group returns TorqueSignal items, which are added to a List<Signal> so the
            // result fits the generic signal lists used by GetSignalsBaseHardChannel.
            List<TorqueSignal> signalListList = torqueGroupAlg.FindTorqueSignal(channel.m_nChannelID);
            signals.AddRange(signalListList);
            algs = torqueGroupAlg.FindTorqueAlgo(channel.m_nChannelID);

            if (signals.Count == 0 || algs.Count == 0)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Key-based version of the torque lookup; the group is found by the key's group ID and IP
        /// with the caller's association flag.
        /// </summary>
        public bool FindTorqueSignal(Channel_Key key, bool bAssicate, out List<Signal> signals, out List<TorqueAlgorithm> algs)
        {
            signals = new List<Signal>();
            algs = new List<TorqueAlgorithm>();

            TorqueGroup torqueGroupAlg = FindGroup<TorqueGroup>(key.m_nChannelGroupID, key.m_strIP,
                bAssicate, (int)DataConvert.DHAlgorithmType.Torque);
            if (null == torqueGroupAlg)
            {
                return false;
            }
            List<TorqueSignal> signalListList = torqueGroupAlg.FindTorqueSignal(key.m_nChannelID);
            signals.AddRange(signalListList);

            algs = torqueGroupAlg.FindTorqueAlgo(key.m_nChannelID);

            if (signals.Count == 0 || algs.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Extra pulse channels find their counter algorithm by machine ID and others by channel
        /// ID; signals are then filtered by channel and cell. The signal list starts empty, so the
        /// Count check is valid even when no algorithm is found.
        /// </summary>
        public bool FindCounterSignal(HardChannel channel, out List<Signal> signal, out CounterAlgorithm alg)
        {
            alg = null;
            signal = new List<Signal>();
            PulseCounterGroup counterGroupAlg = FindGroup<PulseCounterGroup>(channel, (int)DataConvert.DHAlgorithmType.PulseCount);
            if (null != counterGroupAlg)
            {
                if (channel.IsExtraPlusChn())
                {
                    alg = counterGroupAlg.FindExtraCounterAlgo(channel.m_nMachineID);
                }
                else
                {
                    alg = counterGroupAlg.FindChannelCounterAlgo(channel.m_nChannelID);
                }

                if (null != alg)
                {
                    signal = alg.FindCounterSignal(channel.m_nChannelID, channel.m_nCellID);
                }
            }

            // Fails when there is no algorithm or when the algorithm has no signal for this
            // channel and cell.
            if (null == alg || signal.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Key-based counter lookup; bExtra replaces the IsExtraPlusChn check because the key does
        /// not carry the channel kind.
        /// </summary>
        public bool FindCounterSignal(Channel_Key key, bool bAssicate, bool bExtra, out List<Signal> signal, out CounterAlgorithm alg)
        {
            alg = null;
            signal = new List<Signal>();
            PulseCounterGroup counterGroupAlg = FindGroup<PulseCounterGroup>(key.m_nChannelGroupID, key.m_strIP,
                bAssicate, (int)DataConvert.DHAlgorithmType.PulseCount);
            if (null != counterGroupAlg)
            {
                if (bExtra)
                {
                    alg = counterGroupAlg.FindExtraCounterAlgo(key.m_nMachineID);
                }
                else
                {
                    alg = counterGroupAlg.FindChannelCounterAlgo(key.m_nChannelID);
                }

                if (null != alg)
                {
                    signal = alg.FindCounterSignal(key.m_nChannelID, key.m_nCellID);
                }
            }

            if (null == alg || signal.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gathers the signals of every algorithm in the channel's CAN group. It returns true
        /// whenever the group exists, even if it holds no algorithms or signals.
        /// </summary>
        public bool FindCANSignal(HardChannel channel, out List<Signal> signals, out List<CANAlgorithm> Algos)
        {
            signals = new List<Signal>();
            Algos = new List<CANAlgorithm>();
            CANGroup canGroupAlg = FindCANGroup(channel);
            if (null != canGroupAlg)
            {
                Algos = canGroupAlg.FindCANAlgorithm();
                foreach (CANAlgorithm algo in Algos)
                {
                    signals.AddRange(algo.FindCANSignal());
                }
            }
            if (null == canGroupAlg)
            {
                return false;
            }
            return true;

        }
        /// <summary>
        /// Key-based CAN lookup, using the FindCANGroup overload that takes the key and association
        /// flag; same success rule as above.
        /// </summary>
        public bool FindCANSignal(Channel_Key key, bool bAssicate, out List<Signal> signals, out List<CANAlgorithm> Algos)
        {
            signals = new List<Signal>();
            Algos = new List<CANAlgorithm>();
            CANGroup canGroupAlg = FindCANGroup(key, bAssicate);
            if (null != canGroupAlg)
            {
                Algos = canGroupAlg.FindCANAlgorithm();
                foreach (CANAlgorithm algo in Algos)
                {
                    signals.AddRange(algo.FindCANSignal());
                }
            }
            if (null == canGroupAlg)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// The GPS group is asked for its algorithm with no ID. The result is true once that
        /// algorithm exists, even if its signal list is empty.
        /// </summary>
        public bool FindGPSSignal(HardChannel channel, out List<Signal> signals, out GPSAlgorithm Algo)
        {
            Algo = null;
            signals = new List<Signal>();
            GPSGroup gpsGroupAlg = FindGroup<GPSGroup>(channel, (int)DataConvert.DHAlgorithmType.GPS);
            if (null != gpsGroupAlg)
            {
                Algo = gpsGroupAlg.FindGPSAlgorithm();
                if (null != Algo)
                {
                    signals = Algo.FindGPSSignal();
                }
            }

            if (null == Algo)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Key-based GPS lookup with the same rule: success depends on the algorithm, not on the
        /// number of signals.
        /// </summary>
        public bool FindGPSSignal(Channel_Key key, bool bAssicate, out List<Signal> signals, out GPSAlgorithm Algo)
        {
            Algo = null;
            signals = new List<Signal>();
            GPSGroup gpsGroupAlg = FindGroup<GPSGroup>(key.m_nChannelGroupID, key.m_strIP,
                bAssicate, (int)DataConvert.DHAlgorithmType.GPS);
            if (null != gpsGroupAlg)
            {
                Algo = gpsGroupAlg.FindGPSAlgorithm();
                if (null != Algo)
                {
                    signals = Algo.FindGPSSignal();
                }
            }

            if (null == Algo)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Extra signal sources use the group's single extra algorithm with no ID, and others are
        /// found by channel ID; the signal is then chosen by channel and cell.
        /// </summary>
        public bool FindSignalSourceSignal(HardChannel channel, out SignalSourceSignal signal, out SignalSourceAlgorithm alg)
        {
            signal = null;
            alg = null;
            SignalSourceGroup ssGroupAlg = FindGroup<SignalSourceGroup>(channel, (int)DataConvert.DHAlgorithmType.SignalSource);
            if (null != ssGroupAlg)
            {
                if (channel.IsExtraSignalSource())
                {
                    alg = ssGroupAlg.FindExtraSignalSourceAlgo();
                }
                else
                {
                    alg = ssGroupAlg.FindSignalSourceAlgo(channel.m_nChannelID);
                }
                if (null != alg)
                {
                    signal = alg.FindSignalSourceSignal(channel.m_nChannelID, channel.m_nCellID);
                }
            }
            if (null == alg || null == signal)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Key-based signal-source lookup; the caller supplies bExtra in place of the channel's
        /// IsExtraSignalSource check.
        /// </summary>
        public bool FindSignalSourceSignal(Channel_Key key, bool bAssicate, bool bExtra, out SignalSourceSignal signal, out SignalSourceAlgorithm alg)
        {
            signal = null;
            alg = null;
            SignalSourceGroup ssGroupAlg = FindGroup<SignalSourceGroup>(key.m_nChannelGroupID, key.m_strIP,
                bAssicate, (int)DataConvert.DHAlgorithmType.SignalSource);
            if (null != ssGroupAlg)
            {
                if (bExtra)
                {
                    alg = ssGroupAlg.FindExtraSignalSourceAlgo();
                }
                else
                {
                    alg = ssGroupAlg.FindSignalSourceAlgo(key.m_nChannelID);
                }
                if (null != alg)
                {
                    signal = alg.FindSignalSourceSignal(key.m_nChannelID, key.m_nCellID);
                }
            }
            if (null == alg || null == signal)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// The force algorithm is found by channel ID and holds one force signal, taken without any
        /// cell ID; both must exist for a true result.
        /// </summary>
        public bool FindForceSignal(HardChannel channel, out ForceSignal signal, out ForceSignalSourceAlgorithm alg)
        {
            signal = null;
            alg = null;
            ForceSignalSourceGroup ssGroupAlg = FindGroup<ForceSignalSourceGroup>(channel, (int)DataConvert.DHAlgorithmType.ForceSignal);
            if (null != ssGroupAlg)
            {
                alg = ssGroupAlg.FindSignalSourceAlgo(channel.m_nChannelID);

                if (null != alg)
                {
                    signal = alg.FindForceSignal();
                }

            }
            if (null == alg || null == signal)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Key-based force lookup, using the key's group ID, IP and the caller's association flag.
        /// </summary>
        public bool FindForceSignal(Channel_Key key, bool bAssicate, out ForceSignal signal, out ForceSignalSourceAlgorithm alg)
        {
            signal = null;
            alg = null;
            ForceSignalSourceGroup ssGroupAlg = FindGroup<ForceSignalSourceGroup>(key.m_nChannelGroupID, key.m_strIP,
                bAssicate, (int)DataConvert.DHAlgorithmType.ForceSignal);
            if (null != ssGroupAlg)
            {
                alg = ssGroupAlg.FindSignalSourceAlgo(key.m_nChannelID);

                if (null != alg)
                {
                    signal = alg.FindForceSignal();
                }

            }
            if (null == alg || null == signal)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Extra IO algorithms live in the same IO group as analog IO ones but are found through
        /// FindExtraIOAlgorithm by channel ID. Success needs only the algorithm, so an empty signal
        /// list still returns true.
        /// </summary>
        public bool FindExtraIOSignal(HardChannel channel, out List<Signal> signals, out ExtraIOAlgorithm Algo)
        {
            Algo = null;
            signals = new List<Signal>();
            IOGroup ioGroupAlg = FindGroup<IOGroup>(channel, (int)DataConvert.DHAlgorithmType.IO);
            if (null != ioGroupAlg)
            {
                Algo = ioGroupAlg.FindExtraIOAlgorithm(channel.m_nChannelID);
                if (null != Algo)
                {
                    signals = Algo.FindIOSignal();
                }
            }
            if (null == Algo)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Key-based extra IO lookup with the same success rule as the HardChannel overload.
        /// </summary>
        public bool FindExtraIOSignal(Channel_Key key, bool bAssicate, out List<Signal> signals, out ExtraIOAlgorithm Algo)
        {
            Algo = null;
            signals = new List<Signal>();
            IOGroup ioGroupAlg = FindGroup<IOGroup>(key.m_nChannelGroupID, key.m_strIP,
                bAssicate, (int)DataConvert.DHAlgorithmType.IO);
            if (null != ioGroupAlg)
            {
                Algo = ioGroupAlg.FindExtraIOAlgorithm(key.m_nChannelID);
                if (null != Algo)
                {
                    signals = Algo.FindIOSignal();
                }
            }
            if (null == Algo)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Analog IO lookup in the shared IO group, through FindIOAlgorithm by channel ID; true
        /// once the algorithm exists, whatever the size of its signal list.
        /// </summary>
        public bool FindIOSignal(HardChannel channel, out List<Signal> signals, out AnalogIOAlgorithm Algo)
        {
            Algo = null;
            signals = new List<Signal>();
            IOGroup ioGroupAlg = FindGroup<IOGroup>(channel, (int)DataConvert.DHAlgorithmType.IO);
            if (null != ioGroupAlg)
            {
                Algo = ioGroupAlg.FindIOAlgorithm(channel.m_nChannelID);
                if (null != Algo)
                {
                    signals = Algo.FindIOSignal();
                }
            }
            if (null == Algo)
            {
                return false;
            }
            return true;
        }
    }
}
