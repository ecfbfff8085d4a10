/*
 * Binds an algorithm to one hardware acquisition channel, identified by channel group ID, machine
 * ID, machine IP and channel ID. An instrument type and an interface type select how rotation data
 * is parsed and which test frequency applies. The identity fields are filled from a HardChannel or
 * from explicit values, written to and read from XML, copied on Clone and compared in IsSameParam.
 * Loading runs in two passes: LoadDHAlgorithm restores the fields, then LoadDHAlgorithmEx matches
 * saved destination-signal settings onto existing HardWareSignal objects. Protected helpers
 * rewrite static records, each an 8-byte position followed by one data value, to delete, cut out
 * or resample position ranges.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Channel;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// channel对应的算法，一个channel对应一个或多个算法
    /// </summary>
    public class DHHardwareAlgorithm: DHAlgorithm
    {
        /// <summary>
        /// These strings are the XML element names that SaveAlgorithm, LoadDHAlgorithm,
        /// LoadDHAlgorithmEx and HardWareGroup.LoadGroupEx write and read. Saved files are matched
        /// by these exact spellings, so renaming one stops existing files from loading that value.
        /// </summary>
        public const string XML_CHANNELID = "ChannelID";
        public const string XML_CHANGROUPID = "ChannelGroupID";
        public const string XML_MACHINEIP = "MachineIP";
        public const string XML_MACHINEID = "MachineID";
        public const string XML_ASSICATE = "AssicateInstrChn";
        protected const string XML_INSTRUMENT_TYPE = "InstrumentType";
        protected const string XML_INTERFACE_TYPE = "InterfaceType";



        /// <summary>
        /// 算法是否绑定仪器
        /// </summary>
        protected bool m_bAssicateInstrChn = true;
        /// <summary>
        /// 硬件算法所在的通道组ID
        /// </summary>
        protected int m_nChannelGroupID = 0;
        /// <summary>
        /// 硬件算法对应的测试仪ID
        /// </summary>
        protected int m_nMachineID = 0;
        /// <summary>
        /// 硬件算法所在的机器的IP，如果这个算法的数据要传送到另一台机器上计算，那么我们可以用这个IP了启动通道的计算线程。
        /// </summary>
        protected string m_strIP = "";

        /// <summary>
        /// 对应的channelID
        /// </summary>
        public int m_nChannelID = 0;

        /// <summary>
        /// Instrument type code. It is saved, loaded, cloned and compared, and passed with
        /// m_nInterfaceType to the static checks. When the XML has no interface type,
        /// LoadDHAlgorithm derives the interface type from this value.
        /// </summary>
        protected int m_nInstrumentType;

        /// <summary>
        /// Interface type code. IsNewParseRotateValue compares it both against DHINTERFACE_TYPE
        /// values and against the plain numbers 2, 7 and 8.
        /// </summary>
        protected int m_nInterfaceType;

        /// <summary>
        /// Sets the same values as the field initializers. The interface type starts as
        /// INTERFACE_TYPE_ORIGINALU1 and the instrument type as 0, so a fresh algorithm counts as
        /// an ORIGINALU1 device until it is loaded or configured.
        /// </summary>
        public DHHardwareAlgorithm()
        {
            m_nChannelGroupID = 0;
            m_nChannelID = 0;
            m_nMachineID = 0;
            m_strIP = "";
            m_bAssicateInstrChn = true;
            m_nInstrumentType = 0;
            m_nInterfaceType = (int)ObdeVio.CoreGlobal.DHINTERFACE_TYPE.INTERFACE_TYPE_ORIGINALU1;
        }

        /// <summary>
        /// Instance shortcut that passes this algorithm's own instrument and interface types to
        /// IsAllDataValidRenneliaValue.
        /// </summary>
        public virtual bool IsAllDataRotateValue()
        {
            return IsAllDataValidRenneliaValue(m_nInstrumentType, m_nInterfaceType);
        }

        /// <summary>
        /// Returns true for every pair that IsNewParseRotateValue accepts, for instrument types 38,
        /// 103, 141 and 155 on any interface, and for interface type 4 with any other instrument.
        /// Example: instrument 8 on interface 2 is rejected by IsNewParseRotateValue, is not listed
        /// in the switch, and 2 is not 4, so the result is false. Instrument 50 on interface 2
        /// returns true at the first check.
        /// </summary>
        public static bool IsAllDataValidRenneliaValue(int nInstrumentType, int nInterfaceType)
        {
            // A pair accepted by IsNewParseRotateValue counts as fully valid rennelia data before the
            // instrument switch is checked.
            bool bAllDataValidRotate = false;
            if (IsNewParseRotateValue(nInstrumentType, nInterfaceType))
            {
                return true;
            }
            switch (nInstrumentType)
            {
                case 38:
                    {
                        bAllDataValidRotate = true;
                    }
                    break;
                case 103:
                    {
                        bAllDataValidRotate = true;
                    }
                    break;
                case 141:
                case 155:
                    {
                        bAllDataValidRotate = true;
                    } 
                    break;
                default:
                    {
                        if (nInterfaceType == 4)
                        {
                            bAllDataValidRotate = true;
                        }
                    }
                    break;
            }

            return bAllDataValidRotate;
        }

        /// <summary>
        /// The instrument type is checked before the interface type. Instrument 120 or 131 gets
        /// 4800000000 even on a WiFi interface, a WiFi interface with any other instrument gets
        /// 1200000000, and every other pair keeps the default.
        /// </summary>
        public static Int64 GetRenneliaTestFreq(int nInstrumentType, int nInterfaceType)
        {
            // This is the default rennelia test frequency. Only the instrument and interface checks
            // below replace it.
            Int64 TestRenneliaFreq = 3932160000L;

            if (nInstrumentType == 120 || nInstrumentType == 131)//动态多功能分析仪才用80M
            {
                TestRenneliaFreq = 4800000000L;
            }
            else if (nInterfaceType == (int)ObdeVio.CoreGlobal.DHINTERFACE_TYPE.INTERFACE_TYPE_WiFi)//WiFi电机健康诊断系统使用12M
            {
                TestRenneliaFreq = 1200000000L;
            }

            return TestRenneliaFreq;
        }

        /// <summary>
        /// Decides per interface type whether the newer rotate-value parsing applies. WiFi always
        /// does; interface 2 does for any instrument except 8 and 103; optical fibre only for
        /// instruments 27, 93 and 121; interface 7 for any instrument except 124; interface 8 and
        /// all others never. Example: (124, 7) sets bNew to true, then clears it and returns false;
        /// (125, 7) returns true. C# rejects duplicate case labels, so the WiFi and optical-fibre
        /// enum values differ from 2, 7 and 8.
        /// </summary>
        public static bool IsNewParseRotateValue(int nInstrumentType, int nInterfaceType)
        {
            bool bNew = false;
            switch (nInterfaceType)
            { 
                case (int)ObdeVio.CoreGlobal.DHINTERFACE_TYPE.INTERFACE_TYPE_WiFi://wifi系统
                    {
                        bNew = true;
                    }
                    break;
                case 2:
                    {
                        switch (nInstrumentType)
                        {
                            case 8:
                            case 103:
                                {

                                }
                                break;
                            default:
                                {
                                    bNew = true;
                                }
                                break;
                        }
                    }
                    break;
                case (int)ObdeVio.CoreGlobal.DHINTERFACE_TYPE.INTERFACE_TYPE_OPTICALFIBRE:
                    {
                        switch (nInstrumentType)
                        {
                            case 27:
                            case 93:
                            case 121:
                                {
                                    bNew = true;
                                }
                                break;
                            default:
                                {
                                }
                                break;
                        }
                    }
                    break;
                case 7:
                    {
                        bNew = true;
                        if (nInstrumentType == 124)
                        {
                            bNew = false;
                        }
                    }
                    break;
                case 8:
                    break;
                default:
                    break;
            }

            return bNew;
        }

        //获取通道ID
        public int GetChannelID()
        {
            return m_nChannelID;
        }

        public int GetMachineID()
        {
            return m_nMachineID;
        }

        /// <summary>
        /// Moves the algorithm to another channel group and machine IP, and pushes the same pair
        /// into every destination signal that is a HardWareSignal. Other destination signals, the
        /// machine ID and the channel ID stay as they are. HardWareGroup.ChangeChannelGroupID calls
        /// this for each of its hardware algorithms.
        /// </summary>
        public void ChangeChannelGroupID(int nGroupID, string strIP)
        {
            m_nChannelGroupID = nGroupID;
            m_strIP = strIP;

            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                HardWareSignal hardsignal = m_DesSignals[i] as HardWareSignal;
                if (hardsignal != null)
                {
                    hardsignal.ChangeChannelGroupID(nGroupID, strIP);
                }
            }
        }

        /// <summary>
        /// Copies the channel's identity into the five identity fields. The instrument and
        /// interface types are not touched, so they keep whatever the constructor, the XML or Clone
        /// last set.
        /// </summary>
        public void InitBaseInfo(HardChannel channel)
        {
            this.m_nChannelGroupID = channel.m_nChannelGroupID;
            this.m_nMachineID = channel.m_nMachineID;
            this.m_nChannelID = channel.m_nChannelID;
            this.m_strIP = channel.m_strMachineIP;
            this.m_bAssicateInstrChn = channel.m_bAssicateInstrument;
        }

        /// <summary>
        /// Explicit-value counterpart of InitBaseInfo that sets the same five fields.
        /// WiFiGroup.CreateWiFiAlgorithm uses it with channel ID 0.
        /// </summary>
        public void SetChannelGroupID(int nChannelGroupID, int nMachineID, string strIP, int nChannelID, bool bAssicateInstrChn)
        {
            m_nChannelGroupID = nChannelGroupID;
            m_nMachineID = nMachineID;
            m_nChannelID = nChannelID;
            m_strIP = strIP;
            m_bAssicateInstrChn = bAssicateInstrChn;
        }

        //保存信号到Xml文件中
        public override void SaveAlgorithm(XmlElement node)
        {
            // The base content is written first and the identity fields follow as child elements.
            // LoadDHAlgorithm reads them back by name through the same constants, so any field
            // added here needs a matching read there.
            base.SaveAlgorithm(node);
            ExtFun.AddChild(node, XML_CHANNELID, m_nChannelID);
            ExtFun.AddChild(node, XML_CHANGROUPID, m_nChannelGroupID);
            ExtFun.AddChild(node, XML_MACHINEIP, m_strIP);
            ExtFun.AddChild(node, XML_MACHINEID, m_nMachineID);
            ExtFun.AddChild(node, XML_ASSICATE, m_bAssicateInstrChn);
            ExtFun.AddChild(node, XML_INSTRUMENT_TYPE, m_nInstrumentType);
            ExtFun.AddChild(node, XML_INTERFACE_TYPE, m_nInterfaceType);
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // The identity fields are restored first and the base loader is called last, so these
            // values are already set when base loading runs.
            ExtFun.GetValue(node, XML_CHANNELID, ref m_nChannelID);
            ExtFun.GetValue(node, XML_CHANGROUPID, ref m_nChannelGroupID);
            ExtFun.GetValue(node, XML_MACHINEIP, ref m_strIP);
            ExtFun.GetValue(node, XML_ASSICATE, ref m_bAssicateInstrChn);
            // When the machine ID element cannot be read, the channel group ID is used instead, so
            // a file without MachineID loads with a machine ID equal to its group ID.
            if(!ExtFun.GetValue(node, XML_MACHINEID, ref m_nMachineID))
            {
                m_nMachineID = m_nChannelGroupID;
            }

            XmlNode nodeInstrumentType = node.SelectSingleNode(XML_INSTRUMENT_TYPE);
            if (nodeInstrumentType != null)
            {
                // int.TryParse writes 0 to the out field when the text does not parse, so a
                // malformed InstrumentType becomes 0. A missing element leaves the current value.
                int.TryParse(nodeInstrumentType.InnerText, out m_nInstrumentType);
            }
            XmlNode xmlnodeInterface = node.SelectSingleNode(XML_INTERFACE_TYPE);
            if (xmlnodeInterface != null)
            {
                int.TryParse(xmlnodeInterface.InnerText, out m_nInterfaceType);
            }
            else
            {
                // Without a stored interface type, the type is inferred from the instrument type:
                // the long list of codes maps to optical fibre, while 4, 8, 12, 19, 27 and every
                // unlisted code map to ORIGINALU1. Example: a file with InstrumentType 93 and no
                // InterfaceType loads as optical fibre, and IsNewParseRotateValue then accepts it
                // for instrument 93.
                switch (m_nInstrumentType)
                {
                    case 4:
                    case 8:
                    case 12:
                    case 19:
                    case 27:
                        {
                            m_nInterfaceType = (int)ObdeVio.CoreGlobal.DHINTERFACE_TYPE.INTERFACE_TYPE_ORIGINALU1;
                        }
                        break;
                    case 13:
                    case 14:
                    case 17:
                    case 18:
                    case 21:
                    case 23:
                    case 26:
                    case 28:
                    case 30:
                    case 31:
                    case 32:
                    case 33:
                    case 34:
                    case 35:
                    case 36:
                    case 37:
                    case 38:
                    case 39:
                    case 40:
                    case 41:
                    case 88:
                    case 93:
                    case 94:
                    case 126:
                    case 140:
                        {
                            m_nInterfaceType = (int)ObdeVio.CoreGlobal.DHINTERFACE_TYPE.INTERFACE_TYPE_OPTICALFIBRE;
                        }
                        break;
                    default:
                        {
                            m_nInterfaceType = (int)ObdeVio.CoreGlobal.DHINTERFACE_TYPE.INTERFACE_TYPE_ORIGINALU1;
                        }
                        break;
                }
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }
        //读取了源信号，可以通过源信号初始化目标信号
        public virtual void LoadDHAlgorithmEx(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Second load pass, called by HardWareGroup.LoadGroupEx once the signals exist. For
            // each destination-signal element with type and name attributes and the six key
            // elements, the saved channel key locates an existing HardWareSignal, whose display
            // settings are then overwritten. Source-signal and other elements are skipped, and an
            // element with no matching signal changes nothing.
            XmlNode childnode = null;
            //如果能找到信号对象
            int nSignalType = SIGNAL_TYPE.SIGNAL_TYPE_TIME;
            for (int i = 0; i < node.ChildNodes.Count; ++i)
            {
                childnode = node.ChildNodes[i];
                switch (childnode.Name)
                {
                    case DHAlgorithm.XML_ALG_DESSIGNAL:
                        {
                            XmlNode xmlnodetype = childnode.Attributes.GetNamedItem(SignalAttri.SIGNALTYPE);
                            XmlNode xmlnodeName = childnode.Attributes.GetNamedItem(SignalAttri.SIGNALNAME);

                            if (xmlnodetype != null && xmlnodeName != null)
                            {
                                // The type is read from each element before it is used, so the
                                // initial SIGNAL_TYPE_TIME value never reaches FindHardWareSignal.
                                nSignalType = ExtFun.ToInt(xmlnodetype.InnerText);
                                XmlNode xmlnodeChannelStyle = childnode.SelectSingleNode(HardChnAttri.XML_CHANNEL_STYLE);
                                XmlNode xmlnodeChannelGroupID = childnode.SelectSingleNode(HardChnAttri.GROUPCHANNELID);
                                XmlNode xmlnodeIP = childnode.SelectSingleNode(DHHardwareAlgorithm.XML_MACHINEIP);
                                XmlNode xmlnodeChannelID = childnode.SelectSingleNode(DHHardwareAlgorithm.XML_CHANNELID);
                                XmlNode xmlnodeMacCellID = childnode.SelectSingleNode(HardChnAttri.MACCELLID);
                                XmlNode xmlnodeTag = childnode.SelectSingleNode(HardChnAttri.TAG);
                                XmlNode xmlnodeColor = childnode.SelectSingleNode(HardChnAttri.COLOR);
                                XmlNode xmlnodeUnit = childnode.SelectSingleNode(HardChnAttri.UNIT);
                                XmlNode xmlnodeMaxScaleValue = childnode.SelectSingleNode(HardChnAttri.MAXSCALEVALUE);
                                XmlNode xmlnodeMinScaleValue = childnode.SelectSingleNode(HardChnAttri.MINSCALEVALUE);
                                XmlNode xmlnodeAutoGetScale = childnode.SelectSingleNode(HardChnAttri.AUTOGETSCALE);
                                XmlNode xmlnodeDataIndex = childnode.SelectSingleNode(HardChnAttri.XML_DATAINDEX);
                                XmlNode xmlnodeModalParam = childnode.SelectSingleNode(HardChnAttri.XML_MODALPARAM);
                                // A ModalParam is created even when its element is absent, and
                                // SetModalParam always runs for a matched signal. A missing
                                // element therefore replaces the signal's modal settings with a
                                // newly constructed ModalParam.
                                ModalParam modalparam = new ModalParam();
                                if (xmlnodeModalParam != null)
                                {
                                    modalparam.Load(xmlnodeModalParam);
                                }
                                // Tag, unit, scale, auto-scale, data index and modal parameters
                                // are optional, but these six elements must all be present or the
                                // element is ignored.
                                if (xmlnodeChannelStyle != null && xmlnodeChannelGroupID != null
                                    && xmlnodeIP != null && xmlnodeChannelID != null && xmlnodeMacCellID != null
                                    && xmlnodeColor != null)
                                {
                                    Channel_Key channelkey = new Channel_Key();
                                    channelkey.m_strIP = xmlnodeIP.InnerText;
                                    channelkey.m_nCellID = ExtFun.ToInt(xmlnodeMacCellID.InnerText);
                                    channelkey.m_nChannelID = ExtFun.ToInt(xmlnodeChannelID.InnerText);
                                    channelkey.m_nChannelStyle = ExtFun.ToInt(xmlnodeChannelStyle.InnerText);
                                    channelkey.m_nChannelGroupID = ExtFun.ToInt(xmlnodeChannelGroupID.InnerText);
                                    // A value of -1 tells FindHardWareSignal to ignore the data
                                    // index. Without a DataIndex element, the first signal with
                                    // the same channel key and type is the one updated.
                                    int nDataIndex = -1;
                                    if (xmlnodeDataIndex != null)
                                    {
                                        nDataIndex = ExtFun.ToInt(xmlnodeDataIndex.InnerText);
                                    }
                                    Signal signal = FindHardWareSignal(channelkey, nSignalType, nDataIndex);
                                    if (signal != null)
                                    {
                                        signal.ChangeSignalName(xmlnodeName.InnerText);
                                        signal.SetColor(ExtFun.ToInt(xmlnodeColor.InnerText));
                                        if (xmlnodeTag != null)
                                        {
                                            signal.SetSignalDetail(xmlnodeTag.InnerText);
                                        }
                                        if (xmlnodeUnit != null)
                                        {
                                            signal.SetUnit(xmlnodeUnit.InnerText);
                                        }
                                        // The max and min scale values are applied only when both elements are present.
                                        if (xmlnodeMaxScaleValue != null && xmlnodeMinScaleValue != null)
                                        {
                                            signal.ChangeMaxMinValue(
                                                ExtFun.ToFloat(xmlnodeMaxScaleValue.InnerText),
                                                ExtFun.ToFloat(xmlnodeMinScaleValue.InnerText));
                                        }
                                        if (xmlnodeAutoGetScale != null)
                                        {
                                            signal.SetAutoGetScale(ExtFun.ToBool(xmlnodeAutoGetScale.InnerText));
                                        }
                                        signal.SetModalParam(modalparam);
                                    }
                                }
                            }
                        }
                        break;
                    case DHAlgorithm.XML_ALG_SOURCESIGNAL:
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// Returns the first HardWareSignal in destination-list order whose channel key matches (as
        /// IsSameSignal decides) and whose signal type equals signalType. A negative dataIndex
        /// matches any data index; zero or more needs an exact match. Returns null when nothing
        /// matches, including when the list holds no HardWareSignal.
        /// </summary>
        public Signal FindHardWareSignal(Channel_Key channelkey, int signalType, int dataIndex)
        {
            for (int i = 0; i < m_DesSignals.Count; ++i)
            {
                HardWareSignal hardsignal = m_DesSignals[i] as HardWareSignal;
                if (hardsignal != null)
                {
                    if (dataIndex < 0)
                    {
                        if (hardsignal.IsSameSignal(channelkey)
                            && hardsignal.GetSignalType() == signalType)
                        {
                            return hardsignal;
                        }

                    }
                    else
                    {
                        if (hardsignal.IsSameSignal(channelkey)
                            && hardsignal.GetSignalType() == signalType
                            && hardsignal.GetDataIndex() == dataIndex)
                        {
                            return hardsignal;
                        }
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Same search as the other overload, except that only signals whose attribute m_IsAssicate
        /// equals bAssicate take part. This lets an associated signal and a non-associated signal
        /// on the same channel key be told apart.
        /// </summary>
        public Signal FindHardWareSignal(Channel_Key channelkey, bool bAssicate, int signalType, int dataIndex)
        {
            for (int i = 0; i < m_DesSignals.Count; ++i)
            {
                HardWareSignal hardsignal = m_DesSignals[i] as HardWareSignal;
                if (hardsignal != null
                    && hardsignal.GetAttri().m_IsAssicate == bAssicate)
                {
                    if (dataIndex < 0)
                    {
                        if (hardsignal.IsSameSignal(channelkey)
                            && hardsignal.GetSignalType() == signalType)
                        {
                            return hardsignal;
                        }

                    }
                    else
                    {
                        if (hardsignal.IsSameSignal(channelkey)
                            && hardsignal.GetSignalType() == signalType
                            && hardsignal.GetDataIndex() == dataIndex)
                        {
                            return hardsignal;
                        }
                    }
                }

            }
            return null;
        }

        //克隆算法
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone must be a DHHardwareAlgorithm or a subclass, because the direct cast
            // throws InvalidCastException otherwise. The seven fields below are then copied so the
            // clone keeps the same channel binding and device types.
            DHHardwareAlgorithm clonealg = (DHHardwareAlgorithm)(base.Clone(cloneParentGroup, passparam, strDirectory, bNew));

            clonealg.m_nChannelGroupID = this.m_nChannelGroupID;
            clonealg.m_strIP = this.m_strIP;
            clonealg.m_nChannelID = this.m_nChannelID;
            clonealg.m_nMachineID = this.m_nMachineID;
            clonealg.m_bAssicateInstrChn = this.m_bAssicateInstrChn;
            clonealg.m_nInstrumentType = this.m_nInstrumentType;
            clonealg.m_nInterfaceType = this.m_nInterfaceType;

            return clonealg;
        }

        /// <summary>
        /// Returns null at this level. Subclasses that create signals override it.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            return null;
        }

        /// <summary>
        /// Empty hook that HardWareGroup.PrePareRebackData calls on each hardware algorithm.
        /// RebackDataEnd below is the matching hook that closes the sequence.
        /// </summary>
        public virtual void PrePareRebackData(bool bKeepSample)
        {

        }

        /// <summary>
        /// Empty hook that HardWareGroup.RebackDataEnd calls for each hardware algorithm.
        /// </summary>
        public virtual void RebackDataEnd()
        { 

        }

        public override bool IsSameParam(DHAlgorithm alg)
        {
            // Two algorithms count as the same when the other one is a DHHardwareAlgorithm, has
            // equal destination and source signal counts, and has equal values in all seven
            // identity and device fields. Signals are compared only by count, not by content.
            DHHardwareAlgorithm hardalg1 = alg as DHHardwareAlgorithm;
            if (hardalg1 == null)
            {
                return false;
            }
            if (hardalg1.m_DesSignals.Count != this.m_DesSignals.Count)
            {
                return false;
            }
            if (hardalg1.m_SourceSignals.Count != this.m_SourceSignals.Count)
            {
                return false;
            }
            if (hardalg1.m_bAssicateInstrChn != this.m_bAssicateInstrChn
                || hardalg1.m_nChannelGroupID != this.m_nChannelGroupID
                || hardalg1.m_nMachineID != this.m_nMachineID
                || hardalg1.m_strIP != this.m_strIP
                || hardalg1.m_nChannelID != this.m_nChannelID
                || hardalg1.m_nInstrumentType != this.m_nInstrumentType
                || hardalg1.m_nInterfaceType != this.m_nInterfaceType)//非绑定和绑定仪器不是一个算法类型
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Empty hook that HardWareGroup.OneInstantSampleEnd calls for each hardware algorithm.
        /// </summary>
        public virtual void OneInstantSampleEnd()
        {
        }

        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // Header saving is left to the parent group. When the parent is a HardWareGroup, its
            // SaveFileHeader runs with the same flag; otherwise nothing happens. The HardWareGroup
            // base version is empty, so only subclasses that override it write anything.
            HardWareGroup hardgroup = this.m_ParentGroup as HardWareGroup;
            if (hardgroup == null)
            {
                return;
            }
            hardgroup.SaveFileHeader(bCorectSaveFlag);
        }

        /// <summary>
        /// Re-applies the channel group's sampling settings to every destination signal. A
        /// HardWareSignal whose channel key the group still holds takes its frequency and rate from
        /// that HardChannel. Any other signal takes the group's sampling frequency and keeps its
        /// own sample rate. Block size and delay points always come from the group, and each signal
        /// fires FireSampleParamChange once, after all its values are set.
        /// HardWareGroup.InitHardGroup calls this for each hardware algorithm.
        /// </summary>
        public virtual void ReSetSampleParam(ChannelGroup channelgroup)
        {
            SampleParam sampleparam = channelgroup.GetSampleParam();
            for (int i = 0; i < this.DesSignals.Count; ++i)
            {
                HardWareSignal hardsignal = this.DesSignals[i] as HardWareSignal;
                if (hardsignal == null)
                {
                    int sampleRate = this.DesSignals[i].GetSampleRate();
                    this.DesSignals[i].SetSampleFreq(sampleparam.GetSampleFreq(), sampleRate);
                }
                else
                {
                    HardChannel hardchannel;
                    if (channelgroup.GetChannel(hardsignal.GetChannelKey(), out hardchannel))
                    {
                        this.DesSignals[i].SetSampleFreq(hardchannel.GetHardSampleFreq(), hardchannel.GetSampleRate());
                    }
                    else
                    {
                        int sampleRate = this.DesSignals[i].GetSampleRate();
                        this.DesSignals[i].SetSampleFreq(sampleparam.GetSampleFreq(), sampleRate);
                    }
                }
                this.DesSignals[i].SetSampleBlockSize(sampleparam.m_nSampleBlockSize, false);
                this.DesSignals[i].SetDelayPoints(sampleparam.GetDelayPoints(), sampleparam.m_bPositive, false);
                this.DesSignals[i].FireSampleParamChange();
            }
        }

        protected bool IsCustom5923()
        {
            // True only when m_Query is set and its Custom5923 value parses as the integer 1. A
            // null query, text that does not parse as an integer, or any other number such as 2
            // gives false.
            bool bCustom5923 = false;
            if (m_Query != null)
            {
                string strust5923 = m_Query.GetDataValue("Custom5923");
                int nCorrect = 0;
                if (int.TryParse(strust5923, out nCorrect))
                {
                    if (nCorrect == 1)
                    {
                        bCustom5923 = true;
                    }
                }
            }
            return bCustom5923;
        }

        /// <summary>
        /// Propagates a sampling-parameter change from one of this algorithm's source signals to
        /// all destination signals. Block size, sample mode, clock mode, trigger mode, delay
        /// points, and the channel group, channel, machine and machine channel IDs are copied from
        /// the source. Each destination keeps its own machine cell ID, and sample frequency and
        /// rate are not copied. The change event fires only after all values are set.
        /// </summary>
        protected override void signal_EventSampleParamChanged(object sender, SignalEventArgs e)
        {
            //如果这个改变了参数的源信号不是本算法的源信号
            if (!IsExistSourceSignal(e.datachangesignal))
            {
                return;
            }

            int nBlockSize = e.datachangesignal.GetSampleBlockSize();
            int samplemode = e.datachangesignal.GetSampleMode();
            int trigmode = e.datachangesignal.GetTrigMode();
            int trigdelaypoints = e.datachangesignal.GetTrigDelayCount();
            bool bPostive = e.datachangesignal.IsPostiveDelay();
            int nChangeChannelGroup = e.datachangesignal.GetChannelGroupID();
            int nChangeChannelID = e.datachangesignal.GetChannelID();
            int nChangeMachineID = e.datachangesignal.GetMachineID();
            int nMacChnID = e.datachangesignal.GetMacChnID();
            int nMacCellID = e.datachangesignal.GetMacCellID();
            int nSampleClockMode = e.datachangesignal.GetSampleClockMode();
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].SetSampleBlockSize(nBlockSize, false);
                m_DesSignals[i].SetSampleMode(samplemode, false);
                m_DesSignals[i].SetClockMode(nSampleClockMode, false);
                m_DesSignals[i].SetTrigMode(trigmode, false);
                m_DesSignals[i].SetDelayPoints(trigdelaypoints, bPostive, false);
                m_DesSignals[i].SetMacAndChnID(nChangeChannelGroup, nChangeChannelID, nChangeMachineID, nMacChnID, m_DesSignals[i].GetMacCellID());
                m_DesSignals[i].FireSampleParamChange();
            }
        }
    
        #region 静态数据（8字节位置+数据）的删除、截取和重采样
        /// <summary>
        /// 静态数据每条记录的字节数：8字节位置加上一次数据的字节数
        /// </summary>
        protected int GetStaticRecordSize()
        {
            // Example: if the data operator reports 4 bytes per value, a record is 12 bytes, and
            // record i starts at byte i * 12 of the buffer.
            return m_DataOperator.GetDataByteSize() + 8;
        }

        /// <summary>
        /// 读记录位置：连续采样时0..3为高32位、4..7为低32位，否则只用4..7的Int32
        /// </summary>
        protected long GetStaticRecordPos(byte[] aData, int nOffset)
        {
            // Example for continuous sampling: bytes 0..3 holding 1 and bytes 4..7 holding 5 give
            // (1 << 32) | 5 = 4294967301. BitConverter reads in the machine's byte order. In the
            // other mode, bytes 0..3 are not read at all.
            if (m_SampleDataCollect.IsContinueSample())
            {
                return ((long)BitConverter.ToUInt32(aData, nOffset) << 32) | BitConverter.ToUInt32(aData, nOffset + 4);
            }
            return BitConverter.ToInt32(aData, nOffset + 4);
        }

        protected void SetStaticRecordPos(byte[] aData, int nOffset, long nPos)
        {
            // Mirror of GetStaticRecordPos and must use the same mode check. In non-continuous
            // mode only bytes 4..7 are written, holding the low 32 bits of the position through
            // the int cast, and bytes 0..3 keep what the record already held.
            if (m_SampleDataCollect.IsContinueSample())
            {
                Array.Copy(BitConverter.GetBytes((UInt32)(nPos >> 32)), 0, aData, nOffset, 4);
                Array.Copy(BitConverter.GetBytes((UInt32)(nPos & 0xFFFFFFFF)), 0, aData, nOffset + 4, 4);
            }
            else
            {
                Array.Copy(BitConverter.GetBytes((int)nPos), 0, aData, nOffset + 4, 4);
            }
        }

        /// <summary>
        /// 逐条处理记录：pick返回新位置，返回负数表示丢掉该记录；保留的记录写到desOperator
        /// </summary>
        private void ProcessStaticRecord(SourceDataOperator desOperator, int nReadCount, byte[] aData, Func<long, long> pick)
        {
            // Shared engine for the four range operations. Positions are read in the current
            // sampling mode, and data bytes are copied unchanged. Kept records are packed from the
            // front of a buffer sized for all records, each with its rewritten position, and only
            // the first index bytes are saved in one SaveStaticData call. A new position of 0 is
            // kept; only a negative one drops a record. Nothing is saved when every record is
            // dropped or desOperator is null.
            int nRecordSize = GetStaticRecordSize();
            byte[] aTemp = new byte[nReadCount * nRecordSize];
            int index = 0;
            for (int i = 0; i < nReadCount; i++)
            {
                long nPos = pick(GetStaticRecordPos(aData, i * nRecordSize));
                if (nPos < 0)
                {
                    continue;
                }
                Array.Copy(aData, i * nRecordSize, aTemp, index, nRecordSize);
                SetStaticRecordPos(aTemp, index, nPos);
                index += nRecordSize;
            }
            if (index > 0 && desOperator != null)
            {
                desOperator.SaveStaticData(aTemp, index);
            }
        }

        /// <summary>
        /// 删除(nStart, nEnd]内的记录，之后的记录前移nEnd - nStart
        /// </summary>
        protected void ProcessWriteData(SourceDataOperator desOperator, long nStart, long nEnd, int nReadCount, byte[] aData)
        {
            // Example with nStart 100 and nEnd 150: position 80 stays 80, 100 stays 100, 120 and
            // 150 are dropped, and 200 becomes 150.
            ProcessStaticRecord(desOperator, nReadCount, aData, delegate(long nPos)
            {
                if (nPos <= nStart)
                {
                    return nPos;
                }
                return nPos > nEnd ? nPos - (nEnd - nStart) : -1;
            });
        }

        /// <summary>
        /// 删除多段(start, end]内的记录，其余记录前移它之前被删除的点数，结果写到关联算法的文件
        /// </summary>
        protected void ProcessDeleteData(float fltSampleFreq, List<Start_End> lstStartEnd, int nReadCount, byte[] aData)
        {
            // Results go to the associated algorithm's data operator. When m_AssicateAlgorithm is
            // not a DHHardwareAlgorithm, null is passed and ProcessStaticRecord saves nothing.
            DHHardwareAlgorithm assoAlg = m_AssicateAlgorithm as DHHardwareAlgorithm;
            ProcessStaticRecord(assoAlg == null ? null : assoAlg.m_DataOperator, nReadCount, aData, delegate(long nPos)
            {
                // Each range is converted to positions with the sampling frequency. A record
                // inside any (start, end] is dropped at the first such range; otherwise the widths
                // of all ranges lying wholly before it are summed and subtracted. Example with
                // ranges (10, 20] and (50, 60]: position 30 becomes 20, 55 is dropped, and 70
                // becomes 50.
                long nShift = 0;
                foreach (Start_End range in lstStartEnd)
                {
                    long nStart = range.GetStartPos(fltSampleFreq);
                    long nEnd = range.GetEndPos(fltSampleFreq);
                    if (nPos > nStart && nPos <= nEnd)
                    {
                        return -1;
                    }
                    if (nPos > nEnd)
                    {
                        nShift += nEnd - nStart;
                    }
                }
                return nPos - nShift;
            });
        }

        /// <summary>
        /// 截取[nStart, nEnd]内的记录，位置改为从0开始
        /// </summary>
        protected void ProcessInterceptData(SourceDataOperator desOperator, long nStart, long nEnd, int nReadCount, byte[] aData)
        {
            // Both ends are inclusive. Example with nStart 100 and nEnd 200: 99 is dropped, 100
            // becomes 0, 200 becomes 100, and 201 is dropped.
            ProcessStaticRecord(desOperator, nReadCount, aData, delegate(long nPos)
            {
                return (nPos >= nStart && nPos <= nEnd) ? nPos - nStart : -1;
            });
        }

        /// <summary>
        /// 重采样[nStart, nEnd]内的记录：位置从0开始再乘以新旧频率之比，结果写到关联算法的文件
        /// </summary>
        protected void ProcessResampleData(long nStart, long nEnd, double dbCoief, int nReadCount, byte[] aData)
        {
            // As in ProcessDeleteData, output goes to the associated algorithm's operator, and
            // nothing is saved without one.
            DHHardwareAlgorithm assoAlg = m_AssicateAlgorithm as DHHardwareAlgorithm;
            ProcessStaticRecord(assoAlg == null ? null : assoAlg.m_DataOperator, nReadCount, aData, delegate(long nPos)
            {
                // The long cast truncates the scaled offset toward zero. Example with nStart 1000
                // and dbCoief 0.5: 1002 and 1003 both become 1, and 1004 becomes 2. With dbCoief
                // 2, 1003 becomes 6.
                return (nPos >= nStart && nPos <= nEnd) ? (long)((nPos - nStart) * dbCoief) : -1;
            });
        }
        #endregion
}
}
