/*
 * Holds one instrument channel's parameters and moves them to and from XML. Type predicates test
 * the stored channel-style and measure-type codes, and CreateMeasureInfo uses the same two codes
 * to choose which measure-parameter object the channel carries. Save writes every field as a child
 * element, plus nested CalibrateParam and MeasureInfo elements. Load reads the children in any
 * order and only afterwards rebuilds and fills the measure parameters. DownChannel wraps Save in a
 * Channel root to produce the outgoing string, and ParseXML feeds a received string of that shape
 * into Load; static helpers sort and summarize channel lists.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Channel
{
    /// <summary>
    /// 硬件通道：仪器上的一个物理/数字通道，按通道类型(CHANNEL_STYLE)和测量类型(MEASURE_TYPE)分类
    /// 与仪器之间以"Channel"节点的xml串交换参数
    /// </summary>
    public partial class HardChannel : BaseChannel
    {
        /// <summary>
        /// Root element name shared by DownChannel and ParseXML, so a string built by one has the
        /// element the other looks for.
        /// </summary>
        public const string XML_CHANNEL = "Channel";

        /// <summary>
        /// Compares the stored integer style code with the enum's numeric value; every style
        /// predicate below goes through here.
        /// </summary>
        public bool IsStyle(CHANNEL_STYLE style)
        {
            return m_nChannelStyle == (int)style;
        }

        /// <summary>
        /// m_nMeasureType is a 16-bit unsigned field, so both sides are compared as int values.
        /// </summary>
        public bool IsMeasure(MEASURE_TYPE type)
        {
            return m_nMeasureType == (int)type;
        }

        public bool IsAnalogChn() { return IsStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE); }
        /// <summary>
        /// True for the dedicated rotation style or for a rotate-speed measurement on another
        /// style, mirroring the two routes by which CreateMeasureInfo reaches RenneliaChnParam.
        /// </summary>
        public bool IsRotateChn() { return IsStyle(CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE) || IsMeasure(MEASURE_TYPE.MEASURE_TYPE_ROTATE_SPEED); }
        public bool IsExtraSignalSource() { return IsStyle(CHANNEL_STYLE.EXTRA_SIGNAL_CHANNEL_STYLE); }
        /// <summary>
        /// Plain CAN and CAN-serial styles both count, matching the shared CANChnParam case in
        /// CreateMeasureInfo.
        /// </summary>
        public bool IsCAN() { return IsStyle(CHANNEL_STYLE.CAN_CHANNEL_STYLE) || IsStyle(CHANNEL_STYLE.CAN_SERIAL_CHANNEL_STYLE); }
        public bool IsGPS() { return IsStyle(CHANNEL_STYLE.GPS_CHANNEL_STYLE); }
        public bool IsExtraPlusChn() { return IsStyle(CHANNEL_STYLE.EXTRA_PLUS_CHANNEL_STYLE); }
        public bool IsAudioChannel() { return IsStyle(CHANNEL_STYLE.AUDIO_CHANNEL_STYLE); }
        public bool IsVideoChannel() { return IsStyle(CHANNEL_STYLE.VIDEO_CHANNEL_STYLE); }
        public bool IsIOChannel() { return IsStyle(CHANNEL_STYLE.IO_CHANNEL_STYLE); }
        public bool IsOutDataChn() { return IsStyle(CHANNEL_STYLE.OUT_CHANNEL_STYLE); }
        public bool IsDigitalChn() { return IsStyle(CHANNEL_STYLE.DIGITAL_CHANNEL_STYLE); }
        public bool IsWiFiChn() { return IsStyle(CHANNEL_STYLE.WIFIINTENSION_CHANNEL_STYLE); }
        public bool IsMICSignalChn() { return IsStyle(CHANNEL_STYLE.MIC_CHANNEL_STYLE); }
        public bool Is1553SignalChn() { return IsStyle(CHANNEL_STYLE.PCI1553_CHANNEL_STYLE); }
        public bool IsValrolorIOChn() { return IsStyle(CHANNEL_STYLE.VALROLOR_IO_STYLE); }
        public bool IsOutStatChn() { return IsStyle(CHANNEL_STYLE.EXTRA_STAT_CHANNEL_STYLE); }
        public bool IsRS422Chn() { return IsStyle(CHANNEL_STYLE.RS422_CHANNEL_STYLE); }
        public bool IsPWMChannel() { return IsStyle(CHANNEL_STYLE.PWM_CHANNEL_STYLE); }
        public bool IsFlexRay() { return IsStyle(CHANNEL_STYLE.FLEXRAY_CHANNEL_STYLE); }

        //信号源输出通道
        public bool IsSignalSource() { return IsMeasure(MEASURE_TYPE.MEASURE_TYPE_SIGNAL); }
        public bool IsForceSignalChn() { return IsMeasure(MEASURE_TYPE.MEASURE_TYPE_FORCE_SIGNAL); }
        /// <summary>
        /// Two measure types count as pulse counters, and CreateMeasureInfo gives both a
        /// PulseCounterChnParam.
        /// </summary>
        public bool IsPulseCounter() { return IsMeasure(MEASURE_TYPE.MEASURE_PULSE_COUNTER) || IsMeasure(MEASURE_TYPE.MEASURE_TYPE_COUNTER_EX); }
        public bool IsStrainMeter()
        {
            // Any of three strain measure types; GetStatInfo and IsExistBalanceChannel use this
            // test to find bridge channels.
            return IsMeasure(MEASURE_TYPE.MEASURE_TYPE_STRAINMETER) || IsMeasure(MEASURE_TYPE.MEASURE_TWIST_STRAIN)
                || IsMeasure(MEASURE_TYPE.MEASURE_TYPE_STRAIN);
        }

        //电机(舵机输出)通道
        public bool IsMotor
        {
            get { return IsMeasure(MEASURE_TYPE.MEASUER_TYPE_MOOGOUT); }
        }

        //舵机类通道：舵机IO通道或舵机IO测量
        public bool IsValrolorType
        {
            // Matches by style or by measure type, so a channel of another style whose measure
            // type is the IO measurement also qualifies.
            get { return IsValrolorIOChn() || IsMeasure(MEASURE_TYPE.MEASURE_TYPE_VALROLOR_IO); }
        }

        public bool IsHideChn() { return m_bHideChn; }
        /// <summary>
        /// Reads the flag from the CalibrateParam object, so after Clone each copy answers from its
        /// own copy of that object.
        /// </summary>
        public bool IsCalibrateChn() { return m_CalibrateParam.m_bCalibrate; }
        public bool IsChannelUsed() { return m_bChanUsedFlag; }
        public bool IsBalance() { return m_bBalanceLock; }

        //显示灵敏度系数开关和系数(m_nUseCoiefType 0-不使用 1-线性系数 2-标定参数)：模拟通道
        public bool IsShowCoief()
        {
            return IsAnalogChn();
        }

        public int GetInterfaceType() { return m_nInterfaceType; }
        public int GetSampleRate() { return m_nSampleRate; }
        /// <summary>
        /// Only changes the stored rate; it reaches XML as the SampleRate element on the next Save.
        /// </summary>
        public void SetSampleRate(int nSampleRate) { m_nSampleRate = nSampleRate; }

        public string GetDetail() { return m_cDetail; }

        //通道编号，如仪器0通道3为"1-4"
        public string GetChannelName()
        {
            // Passes this channel's zero-based machine and in-machine indices to the static
            // overload.
            return GetChannelName(m_nInstrumentType, m_nMachineID, m_nMacChnID);
        }

        //各类仪器的通道编号写法相同
        public static string GetChannelName(int nInstrumentType, int nMachineID, int nMacChnID)
        {
            // Both indices are shown one-based; machine 2, channel 0 gives "3-1".
            return string.Format("{0}-{1}", nMachineID + 1, nMacChnID + 1);
        }

        //桥路方式：应变测量时为仪器桥路编号，否则为-1
        public int GetBridgeType()
        {
            // The as cast yields null for any other measure-parameter class, which maps to -1;
            // CreateMeasureInfo creates StrainParam for the three strain measure types unless the
            // channel style matched first.
            StrainParam strain = m_MeasureInfo as StrainParam;
            return strain == null ? -1 : strain.m_nBridgeType;
        }

        public void SetMeasureType(int nMeasureType, int nMeterageType)
        {
            // Only the codes change here; m_MeasureInfo keeps its current class until Load
            // rebuilds it through CreateMeasureInfo, so GetBridgeType still answers from the old
            // parameter object.
            m_nMeasureType = (ushort)nMeasureType;
            m_nMeterageType = nMeterageType;
        }

        public void SetCalbirateProcessValue(List<CalibrateValue> lstValue)
        {
            // The list is copied so later changes to the caller's list do not reach the channel,
            // and the calibrate count is set from the full list length, including points whose
            // bCalibrate is false.
            m_lstCalibrateValue = new List<CalibrateValue>(lstValue);
            m_CalibrateParam.SetCalibrateCount(lstValue.Count);
        }

        public List<CalibrateValue> GetCalbrateProcessValue()
        {
            // Returns a new list, so callers that add or remove points do not change the stored
            // list.
            return new List<CalibrateValue>(m_lstCalibrateValue);
        }

        //标定过程值的导出文字：每点"标准值,测量值"一行
        public string GetExportProcessValue()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (CalibrateValue value in m_lstCalibrateValue)
            {
                // Points not flagged as calibrated are left out. For flagged points (0, 0.01) and
                // (10, 10.02) the text is "0,0.01\r\n10,10.02\r\n"; an empty list yields an empty
                // string.
                if (!value.bCalibrate)
                    continue;
                sb.Append(value.fltStandValue).Append(',').Append(value.fltMeasureValue).Append("\r\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Calibration process points; Clone and the get/set methods copy this list rather than
        /// share it.
        /// </summary>
        protected List<CalibrateValue> m_lstCalibrateValue = new List<CalibrateValue>();

        //--------------------------------------------------
        // Function Name: sort
        // Abstract:按组、仪器、仪器内通道号排序
        //--------------------------------------------------
        public static int sort(HardChannel first, HardChannel second)
        {
            // Fits List.Sort as a Comparison and returns at the first key that differs; the
            // channel ID only breaks a tie on all three keys. Example: (group 0, machine 1, chn 0)
            // sorts before (group 0, machine 1, chn 2) whatever their channel IDs.
            int nRes = first.m_nChannelGroupID.CompareTo(second.m_nChannelGroupID);
            if (nRes != 0) return nRes;
            nRes = first.m_nMachineID.CompareTo(second.m_nMachineID);
            if (nRes != 0) return nRes;
            nRes = first.m_nMacChnID.CompareTo(second.m_nMacChnID);
            if (nRes != 0) return nRes;
            return first.m_nChannelID.CompareTo(second.m_nChannelID);
        }

        public HardChannel Clone()
        {
            // MemberwiseClone copies only references for object fields, so each nested parameter
            // object below is cloned to keep edits on the copy from reaching this channel.
            HardChannel channel = (HardChannel)MemberwiseClone();
            channel.m_MeasureInfo = m_MeasureInfo.Clone();
            channel.m_TrigInfo = m_TrigInfo.Clone();
            channel.m_CalibrateParam = m_CalibrateParam.Clone();
            channel.m_CalirateCoief = m_CalirateCoief.Clone();
            channel.m_AmplifierInfo = m_AmplifierInfo.Clone();
            channel.m_AcquisitionInfo = m_AcquisitionInfo.Clone();
            // A new list, so adding or removing points on the copy leaves the original's list
            // unchanged.
            channel.m_lstCalibrateValue = new List<CalibrateValue>(m_lstCalibrateValue);
            return channel;
        }

        #region xml
        public void Save(XmlElement node)
        {
            // Each scalar field becomes a child element whose name matches a case in Load's
            // switch; a field added here needs a matching case there to be read back.
            CalibrateParam.AddChild(node, "MachineIP", m_strMachineIP);
            CalibrateParam.AddChild(node, "ChannelGroupID", m_nChannelGroupID.ToString());
            CalibrateParam.AddChild(node, "ChannelStyle", m_nChannelStyle.ToString());
            CalibrateParam.AddChild(node, "ChannelID", m_nChannelID.ToString());
            CalibrateParam.AddChild(node, "CellID", m_nCellID.ToString());
            CalibrateParam.AddChild(node, "MachineID", m_nMachineID.ToString());
            CalibrateParam.AddChild(node, "MacChnID", m_nMacChnID.ToString());
            CalibrateParam.AddChild(node, "InstrumentType", m_nInstrumentType.ToString());
            CalibrateParam.AddChild(node, "InterfaceType", m_nInterfaceType.ToString());
            CalibrateParam.AddChild(node, "EID", m_strEID);
            CalibrateParam.AddChild(node, "MeaName", m_cMeaName);
            CalibrateParam.AddChild(node, "Detail", m_cDetail);
            CalibrateParam.AddChild(node, "MeasureType", m_nMeasureType.ToString());
            CalibrateParam.AddChild(node, "MeterageType", m_nMeterageType.ToString());
            CalibrateParam.AddChild(node, "FullValue", m_fltFullValue.ToString());
            CalibrateParam.AddChild(node, "TransFactor", m_fltTransFactor.ToString());
            CalibrateParam.AddChild(node, "ZeroValue", m_fltZeroValue.ToString());
            CalibrateParam.AddChild(node, "RectifyCoief", m_fltRectifyCoief.ToString());
            CalibrateParam.AddChild(node, "UseCoiefType", m_nUseCoiefType.ToString());
            CalibrateParam.AddChild(node, "SampleRate", m_nSampleRate.ToString());
            // The round-trip "R" format is used so the sample frequency text parses back to the
            // same float in Load.
            CalibrateParam.AddChild(node, "SampleFreq", m_fltHardSampleFreq.ToString("R"));
            CalibrateParam.AddChild(node, "TeamID", m_TeamID.ToString());
            CalibrateParam.AddChild(node, "Color", m_Color.ToString());
            CalibrateParam.AddChild(node, "Used", m_bChanUsedFlag.ToString());
            CalibrateParam.AddChild(node, "OnLine", m_bOnLineFlag.ToString());
            CalibrateParam.AddChild(node, "Hide", m_bHideChn.ToString());
            CalibrateParam.AddChild(node, "RepairMachineIP", m_strRepairMachineIP);
            CalibrateParam.AddChild(node, "RepairChannelGroupID", m_nRepairChannelGroupID.ToString());
            CalibrateParam.AddChild(node, "RepairChannelID", m_nRepairChannelID.ToString());
            CalibrateParam.AddChild(node, "Trigger", m_TrigInfo.m_bTrigger.ToString());
            CalibrateParam.AddChild(node, "TriggerLevel", m_TrigInfo.m_fltTriggerLevel.ToString());
            CalibrateParam.AddChild(node, "DBTrigValue", m_TrigInfo.m_fltDBTrigValue.ToString());
            CalibrateParam.AddChild(node, "TriggerPolarity", m_TrigInfo.m_nTriggerPolarity.ToString());
            CalibrateParam.AddChild(node, "DealType", m_TrigInfo.m_nDealType.ToString());
            CalibrateParam.AddChild(node, "Unit", m_strEngiUnit);
            CalibrateParam.AddChild(node, "UpFrequency", m_AmplifierInfo.m_cUpFrequency.ToString());
            CalibrateParam.AddChild(node, "DnFrequency", m_AmplifierInfo.m_cDnFrequency.ToString());
            CalibrateParam.AddChild(node, "AntiFilter", m_AcquisitionInfo.m_nAntiFilter.ToString());
            CalibrateParam.AddChild(node, "InputMode", m_AcquisitionInfo.m_cSignalInputMode.ToString());
            // The calibration and measure parameters go into nested elements filled by their own
            // Save methods; Load hands the CalibrateParam element straight to
            // m_CalibrateParam.Load but defers the MeasureInfo element.
            XmlElement ele = node.OwnerDocument.CreateElement("CalibrateParam");
            m_CalibrateParam.Save(ele);
            node.AppendChild(ele);
            ele = node.OwnerDocument.CreateElement(XML_MEASUREINFO);
            m_MeasureInfo.Save(ele);
            node.AppendChild(ele);
        }

        public const string XML_MEASUREINFO = "MeasureInfo";

        //通道类型对应的测量参数：CAN通道带报文(CANChnParam)，RS422/RS485通道带串口设置(RS422Param)，
        //转速通道(IsRotateChn：转速通道类型或转速测量)带转速参数(RenneliaChnParam)，IO、视频、1553、PWM、数字通道各带其参数；
        //其他通道按测量类型：应变(IsStrainMeter)、热电阻、热电偶、热流、静态转速、静态热电阻、脉冲计数(IsPulseCounter)、压力、
        //信号源(IsSignalSource)、IO(IsAnalogIOChannel)、激光距离、数据输出(IsDHCOutDataChn、IsValrolorDataChn、NI输出)各带其参数
        public static MeasureInfo CreateMeasureInfo(int nChannelStyle, int nMeasureType)
        {
            // Channel style is checked first, so a CAN-style channel gets CANChnParam even if its
            // measure type is strain; only styles not listed here fall through to the measure-type
            // switch.
            switch ((CHANNEL_STYLE)nChannelStyle)
            {
                case CHANNEL_STYLE.CAN_CHANNEL_STYLE:
                case CHANNEL_STYLE.CAN_SERIAL_CHANNEL_STYLE:
                    return new CANChnParam();
                case CHANNEL_STYLE.RS422_CHANNEL_STYLE:
                    return new RS422Param();
                case CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE:
                    return new RenneliaChnParam();
                case CHANNEL_STYLE.IO_CHANNEL_STYLE:
                    return new IOChnParam();
                case CHANNEL_STYLE.VIDEO_CHANNEL_STYLE:
                    return new VideoChnParam();
                case CHANNEL_STYLE.PCI1553_CHANNEL_STYLE:
                    return new PCI1553ChnParam();
                case CHANNEL_STYLE.PWM_CHANNEL_STYLE:
                    return new PWMChnParam();
                case CHANNEL_STYLE.DIGITAL_CHANNEL_STYLE:
                    return new DigitalChnParam();
            }
            switch ((MEASURE_TYPE)nMeasureType)
            {
                // Rotate speed on a style without its own case still gets the rotation parameters,
                // matching IsRotateChn.
                case MEASURE_TYPE.MEASURE_TYPE_ROTATE_SPEED:
                    return new RenneliaChnParam();
                case MEASURE_TYPE.MEASURE_TYPE_STRAINMETER:
                case MEASURE_TYPE.MEASURE_TWIST_STRAIN:
                case MEASURE_TYPE.MEASURE_TYPE_STRAIN:
                    return new StrainParam();
                case MEASURE_TYPE.MEASURE_TYPE_TEMPERATURE_PT:
                    return new PtTemperatureChnParam();
                case MEASURE_TYPE.MEASURE_TYPE_TEMPERATURE_THERMO:
                    return new ThermoTemperatureChnParam();
                case MEASURE_TYPE.MEASURE_HEAT_FLOW:
                    return new ResistanceHeatChnParam();
                case MEASURE_TYPE.MEASURE_TYPE_STATIC_SPEED:
                    return new AnalogStaticRenneliaMeasure();
                case MEASURE_TYPE.MEASURE_TYPE_STATIC_PT:
                    return new AnalogStaticPTMeasure();
                case MEASURE_TYPE.MEASURE_PULSE_COUNTER:
                case MEASURE_TYPE.MEASURE_TYPE_COUNTER_EX:
                    return new PulseCounterChnParam();
                case MEASURE_TYPE.MEASURE_PRESSURE_TEST:
                case MEASURE_TYPE.MEASURE_TYPE_PRESS:
                case MEASURE_TYPE.MEASURE_PRESSURE_IEPE:
                    return new PressChnParam();
                case MEASURE_TYPE.MEASURE_TYPE_SIGNAL:
                    return new WaveChanParam();
                case MEASURE_TYPE.MEASURE_TYPE_IO:
                    return new IOChnParam();
                case MEASURE_TYPE.MEASURE_TYPE_LASERDISTANCE:
                    return new DistanceChnParam();
                case MEASURE_TYPE.MEASUER_TYPE_DHCOUT:
                case MEASURE_TYPE.MEASUER_TYPE_MOOGOUT:
                case MEASURE_TYPE.MEASURE_TYPE_OUT_VLT:
                case MEASURE_TYPE.MEASURE_TYPE_OUT_PRESSURE_TEST:
                case MEASURE_TYPE.MEASURE_TYPE_OUT_HEAT_FLOW:
                case MEASURE_TYPE.MEASURE_TYPE_OUT_TEMP_HEAT:
                case MEASURE_TYPE.MEASURE_TYPE_OUT_PE:
                case MEASURE_TYPE.MEASURE_TYPE_OUT_IEPE:
                    return new OutMeasureChnParam();
            }
            // Null means this combination has no specific class; Load then keeps whatever measure
            // object the channel already has.
            return null;
        }

        public void Load(XmlNode node)
        {
            // The MeasureInfo element is only remembered during the loop, because its class
            // depends on ChannelStyle and MeasureType, which may appear later among the children.
            XmlNode measureNode = null;
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode child = node.ChildNodes[i];
                // Unknown element names are ignored. A value that fails TryParse sets the field to
                // its type's default (0 or false) rather than keeping its previous value.
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "MachineIP": m_strMachineIP = strValue; break;
                    case "ChannelGroupID": Int32.TryParse(strValue, out m_nChannelGroupID); break;
                    case "ChannelStyle": Int32.TryParse(strValue, out m_nChannelStyle); break;
                    case "ChannelID": Int32.TryParse(strValue, out m_nChannelID); break;
                    case "CellID": Int32.TryParse(strValue, out m_nCellID); break;
                    case "MachineID": Int32.TryParse(strValue, out m_nMachineID); break;
                    case "MacChnID": Int32.TryParse(strValue, out m_nMacChnID); break;
                    case "InstrumentType": Int32.TryParse(strValue, out m_nInstrumentType); break;
                    case "InterfaceType": Int32.TryParse(strValue, out m_nInterfaceType); break;
                    case "EID": m_strEID = strValue; break;
                    case "MeaName": m_cMeaName = strValue; break;
                    case "Detail": m_cDetail = strValue; break;
                    case "MeasureType": UInt16.TryParse(strValue, out m_nMeasureType); break;
                    case "MeterageType": Int32.TryParse(strValue, out m_nMeterageType); break;
                    case "FullValue": Single.TryParse(strValue, out m_fltFullValue); break;
                    case "TransFactor": Single.TryParse(strValue, out m_fltTransFactor); break;
                    case "ZeroValue": Single.TryParse(strValue, out m_fltZeroValue); break;
                    case "RectifyCoief": Single.TryParse(strValue, out m_fltRectifyCoief); break;
                    case "UseCoiefType": Int32.TryParse(strValue, out m_nUseCoiefType); break;
                    case "SampleRate": Int32.TryParse(strValue, out m_nSampleRate); break;
                    case "SampleFreq": Single.TryParse(strValue, out m_fltHardSampleFreq); break;
                    case "TeamID": Int32.TryParse(strValue, out m_TeamID); break;
                    case "Color": Int32.TryParse(strValue, out m_Color); break;
                    case "Used": Boolean.TryParse(strValue, out m_bChanUsedFlag); break;
                    case "OnLine": Boolean.TryParse(strValue, out m_bOnLineFlag); break;
                    case "Hide": Boolean.TryParse(strValue, out m_bHideChn); break;
                    case "RepairMachineIP": m_strRepairMachineIP = strValue; break;
                    case "RepairChannelGroupID": Int32.TryParse(strValue, out m_nRepairChannelGroupID); break;
                    case "RepairChannelID": Int32.TryParse(strValue, out m_nRepairChannelID); break;
                    // Trigger, amplifier and acquisition values are written into the existing
                    // nested objects, so those objects must already be assigned when Load runs.
                    case "Trigger": Boolean.TryParse(strValue, out m_TrigInfo.m_bTrigger); break;
                    case "TriggerLevel": Single.TryParse(strValue, out m_TrigInfo.m_fltTriggerLevel); break;
                    case "DBTrigValue": Single.TryParse(strValue, out m_TrigInfo.m_fltDBTrigValue); break;
                    case "TriggerPolarity": Int32.TryParse(strValue, out m_TrigInfo.m_nTriggerPolarity); break;
                    case "DealType": Int32.TryParse(strValue, out m_TrigInfo.m_nDealType); break;
                    case "Unit": m_strEngiUnit = strValue; break;
                    case "UpFrequency": Int32.TryParse(strValue, out m_AmplifierInfo.m_cUpFrequency); break;
                    case "DnFrequency": Int32.TryParse(strValue, out m_AmplifierInfo.m_cDnFrequency); break;
                    case "AntiFilter": Int32.TryParse(strValue, out m_AcquisitionInfo.m_nAntiFilter); break;
                    case "InputMode": Int32.TryParse(strValue, out m_AcquisitionInfo.m_cSignalInputMode); break;
                    // The calibration element is loaded in place as soon as it is met, since its
                    // class does not depend on style or measure type.
                    case "CalibrateParam": m_CalibrateParam.Load(child); break;
                    case XML_MEASUREINFO: measureNode = child; break;
                }
            }
            //测量参数按通道类型建立后再读入
            MeasureInfo info = CreateMeasureInfo(m_nChannelStyle, m_nMeasureType);
            // The object is replaced only when the required class differs, so an existing object
            // of the right class keeps its values until the stored element overwrites them; a
            // newly created object keeps its defaults if no MeasureInfo element was found.
            if (info != null && info.GetType() != m_MeasureInfo.GetType())
                m_MeasureInfo = info;
            if (measureNode != null)
                m_MeasureInfo.Load(measureNode);
        }

        //还原Save保存的通道参数（编辑取消时把通道还原为打开窗口前的设置），调用处均传true，还原与Load相同
        public void Load(XmlNode node, bool bRestore)
        {
            Load(node);
        }

        //仪器返回的通道参数串
        public bool ParseXML(string strXML)
        {
            // Only a top-level Channel element is accepted; on false nothing has been loaded and
            // the channel is unchanged.
            XmlNode root = ExtFun.ToXmlDoc(strXML).SelectSingleNode(XML_CHANNEL);
            if (root == null)
                return false;
            Load(root);
            return true;
        }

        //下发给仪器的通道参数串
        public object DownChannel()
        {
            // A fresh document gives Save an owner document for creating the nested elements; the
            // result is the Channel element's outer XML as a string, the same shape ParseXML
            // reads.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(XML_CHANNEL);
            doc.AppendChild(root);
            Save(root);
            return root.OuterXml;
        }
        #endregion

        //通道列表的统计信息(通道数，其中使用中/平衡电桥通道数)：045 通道模块的试验详情
        public static string GetStatInfo(List<HardChannel> lstChannel)
        {
            // Bridge counts channels passing IsStrainMeter whatever their used flag, so one
            // channel can add to both counts; an empty list gives "Channels: 0  Used: 0  Bridge:
            // 0".
            int used = 0, bridge = 0;
            foreach (HardChannel chn in lstChannel)
            {
                if (chn.IsChannelUsed()) used++;
                if (chn.IsStrainMeter()) bridge++;
            }
            return string.Format("Channels: {0}  Used: {1}  Bridge: {2}", lstChannel.Count, used, bridge);
        }

        //是否存在平衡电桥(应变)通道
        public static bool IsExistBalanceChannel(List<HardChannel> lstChannel)
        {
            // Stops at the first strain channel; false for an empty list.
            return lstChannel.Exists(chn => chn.IsStrainMeter());
        }
    }
}
