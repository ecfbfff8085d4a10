using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Algorithm;
using ObdeVio;

namespace Channel
{
    /// <summary>
    /// 通道组：一台仪器(机器IP + 组号)上的通道集合及其采样参数、连接状态
    /// xml节点下有MachineIP、GroupChannelID等项，每个通道一个"Channel"节点，采样参数一个"SampleParam"节点
    /// 二进制记录为Int32字节数 + 同样内容的UTF-8 xml
    /// </summary>
    public partial class ChannelGroup
    {
        public const string DEMO_CLIENTSN = "DEMO";

        private const string XML_MACHINEIP = "MachineIP";
        private const string XML_VERSION = "Version";   //仪器版本；节点名树中无记载，选定
        private const string XML_GROUPID = "GroupChannelID";
        private const string XML_TEAMID = "TeamID";
        private const string XML_INSTRUMENTTYPE = "InstrumentType";
        private const string XML_INTERFACETYPE = "InterfaceType";
        private const string XML_OPERATETYPE = "OperateType";
        private const string XML_SERVERIP = "ServerIP";
        private const string XML_CLIENTSN = "ClientSN";
        private const string XML_ASSICATE = "AssicateInstrument";
        private const string XML_LINK = "Link";         //仪器连接状态
        private const string XML_NEEDREBACK = "NeedRebackData";
        private const string XML_DATATYPE = "DataType";
        private const string XML_GROUPCHANNEL = "GroupChannel";

        public string m_strMachineIP = "";
        protected int m_nChannelGroupID;
        protected int m_nTeamID;
        protected int m_nInstrumentType;
        protected int m_nInterfaceType;
        protected int m_nOperateType;               //1-本机操作
        protected string m_strServerIP = "";
        protected string m_strClientSN = "";
        protected bool m_bAssicateInstrument = true;
        protected bool m_bLink;
        protected bool m_bServerLink;
        protected bool m_bNeedRebackData;           //组需要补发数据
        protected bool m_bRebackDataStatus;         //正在补发
        protected bool m_bWireless;
        protected bool m_bHighSpeedStore;
        protected bool m_bRebackEnable;
        protected long m_nExistRebackCount;
        public bool m_bTeamBack;                    //队列允许补发
        public SampleParam m_SampleParam = new SampleParam();
        protected List<HardChannel> m_lstChannel = new List<HardChannel>();
        protected HashSet<int> m_NeedRebackChn = new HashSet<int>();
        protected Dictionary<int, int> m_dicMachineChnNumber = new Dictionary<int, int>();

        public int GroupID
        {
            get { return m_nChannelGroupID; }
            set { ChangeChannelGroupID(value); }
        }

        public string IP
        {
            get { return m_strMachineIP; }
            set { m_strMachineIP = value; }
        }

        public int TeamID
        {
            get { return m_nTeamID; }
            set { m_nTeamID = value; }
        }

        //采集站已有的通道数量
        public long ExistCount { get; set; }

        #region 基本信息
        public int GetChannelGroupID() { return m_nChannelGroupID; }
        public string GetMachineIP() { return m_strMachineIP; }
        public string m_strVersion = "";
        public string GetVersion() { return m_strVersion; }
        public int GetInstrumentType() { return m_nInstrumentType; }
        public int GetInterfaceType() { return m_nInterfaceType; }
        public int GetOperateType() { return m_nOperateType; }
        public string GetServerIP() { return m_strServerIP; }
        public string GetClientSN() { return m_strClientSN; }
        public bool IsDemoSN() { return m_strClientSN == DEMO_CLIENTSN; }
        public bool IsOperateClient() { return m_nOperateType == 1; }
        public bool IsAssicateInstrument() { return m_bAssicateInstrument; }

        public void ChangeChannelGroupID(int nNewGroupID)
        {
            m_nChannelGroupID = nNewGroupID;
            foreach (HardChannel channel in m_lstChannel)
            {
                channel.m_nChannelGroupID = nNewGroupID;
            }
        }

        //补偿通道引用的组号由旧组号改为新组号
        public void ChangeAssicateChnGroupID(int nOldGroupID, int nNewGroupID)
        {
            foreach (HardChannel channel in m_lstChannel)
            {
                if (channel.m_nRepairChannelGroupID == nOldGroupID)
                    channel.m_nRepairChannelGroupID = nNewGroupID;
            }
        }

        public static int IPSort(ChannelGroup first, ChannelGroup second)
        {
            if (string.IsNullOrEmpty(first.m_strMachineIP) || string.IsNullOrEmpty(second.m_strMachineIP))
                return first.m_nChannelGroupID.CompareTo(second.m_nChannelGroupID);
            int nRes = Channel_Key.IPSortCommon(Channel_Key.GetIp(first.m_strMachineIP), Channel_Key.GetIp(second.m_strMachineIP));
            if (nRes != 0)
                return nRes;
            return first.m_nChannelGroupID.CompareTo(second.m_nChannelGroupID);
        }
        #endregion

        #region 连接状态
        public bool IsLink() { return m_bLink; }
        public void ChangeLink(bool bLink) { m_bLink = bLink; }
        public bool IsServerLink() { return m_bServerLink; }
        public void ChangeServerLink(bool bLink) { m_bServerLink = bLink; }
        public void ChangeWireless(bool bWireless) { m_bWireless = bWireless; }
        public void ChangeHighSpeedStoreStatus(bool bHighStore) { m_bHighSpeedStore = bHighStore; }
        public void ChangeRebackEnableGroup(bool bEnable) { m_bRebackEnable = bEnable; }
        #endregion

        #region 补发数据
        public bool IsNeedRebackData() { return m_bNeedRebackData; }
        public void SetNeedRebackData(bool bNeed) { m_bNeedRebackData = bNeed; }
        public void SetNeedRebackDataStatus(bool bStatus) { m_bRebackDataStatus = bStatus; }
        public long GetExistRebackCount() { return m_nExistRebackCount; }
        public void SetExistRebackCount(long nCount) { m_nExistRebackCount = nCount; }

        public bool IsChnNeedRebackData(int nChnID)
        {
            return m_NeedRebackChn.Contains(nChnID);
        }

        public void ChangeNeedRebackData(int nChnID, bool bNeed)
        {
            if (bNeed)
                m_NeedRebackChn.Add(nChnID);
            else
                m_NeedRebackChn.Remove(nChnID);
        }

        public List<HardChannel> GetAllNeedRebackDataChn()
        {
            return m_lstChannel.FindAll(c => m_NeedRebackChn.Contains(c.m_nChannelID));
        }

        //组的补发标志：有通道需要补发时为真
        public void CheckAllNeedRebackDataStatus()
        {
            m_bNeedRebackData = m_lstChannel.Exists(c => m_NeedRebackChn.Contains(c.m_nChannelID));
        }
        #endregion

        #region 通道
        public List<HardChannel> GetAllChannel()
        {
            return new List<HardChannel>(m_lstChannel);
        }

        public void AddChannel(HardChannel channel)
        {
            channel.m_OwnerGroup = this;
            m_lstChannel.Add(channel);
        }

        public int GetChannelCount() { return m_lstChannel.Count; }

        //使用中且未隐藏的通道数
        public int GetRealChannelCount()
        {
            return m_lstChannel.FindAll(c => c.IsChannelUsed() && !c.IsHideChn()).Count;
        }

        public int GetAnalogChannelCount()
        {
            return m_lstChannel.FindAll(c => c.IsAnalogChn()).Count;
        }

        public bool GetChannel(Channel_Key key, out HardChannel channel)
        {
            channel = m_lstChannel.Find(c => key.IsTheSameChannel(c));
            return channel != null;
        }

        //CS_UNKNOW取全部通道
        public List<HardChannel> GetChannelBaseChannelStyle(CHANNEL_STYLE nChannelStyle)
        {
            if (nChannelStyle == CHANNEL_STYLE.CS_UNKNOW)
                return GetAllChannel();
            return m_lstChannel.FindAll(c => c.m_nChannelStyle == (int)nChannelStyle);
        }

        public List<Channel_Key> GetChannelKeyBaseChannelStyle(CHANNEL_STYLE nChannelStyle)
        {
            return GetChannelBaseChannelStyle(nChannelStyle).ConvertAll(c => new Channel_Key(c));
        }

        public List<HardChannel> GetAllIOChannel() { return m_lstChannel.FindAll(c => c.IsIOChannel()); }
        public List<HardChannel> GetIOChannel() { return m_lstChannel.FindAll(c => c.IsIOChannel() && c.IsChannelUsed()); }

        //一级放大器通道：带放大器的模拟通道
        public List<HardChannel> GetFirstLevelAmpChannel()
        {
            return m_lstChannel.FindAll(c => c.IsAnalogChn() && c.m_AmplifierInfo.m_nAmpChannelType != 0);
        }

        public List<HardChannel> GetAllCalibrateAcqChannel()
        {
            return m_lstChannel.FindAll(c => c.IsAnalogChn() && c.IsCalibrateChn());
        }

        public bool HaveChannelTrigger() { return m_lstChannel.Exists(c => c.m_TrigInfo.m_bTrigger); }
        public bool ExistAudioChannel() { return m_lstChannel.Exists(c => c.IsAudioChannel()); }
        public bool IsExistAudio() { return ExistAudioChannel(); }
        public bool IsExistCAN() { return m_lstChannel.Exists(c => c.IsCAN()); }
        public bool IsExistPlus() { return m_lstChannel.Exists(c => c.IsExtraPlusChn()); }
        public bool IsExistLineVolPlus() { return m_lstChannel.Exists(c => c.IsExtraPlusChn() && c.IsChannelUsed()); }
        public bool IsExistForceSignal() { return m_lstChannel.Exists(c => c.IsForceSignalChn()); }
        public bool IsExistHideChn() { return m_lstChannel.Exists(c => c.IsHideChn()); }
        public bool IsExistHide() { return IsExistHideChn(); }
        public bool IsExistGPS() { return m_lstChannel.Exists(c => c.IsGPS()); }
        public bool IsExistMICChn() { return m_lstChannel.Exists(c => c.IsMICSignalChn()); }
        public bool IsExistMIC() { return IsExistMICChn(); }
        public bool IsExist1553Chn() { return m_lstChannel.Exists(c => c.Is1553SignalChn()); }
        public bool IsExist1553() { return IsExist1553Chn(); }
        public bool IsExistWiFiChn() { return m_lstChannel.Exists(c => c.IsWiFiChn()); }
        public bool IsExistOutDataChn() { return m_lstChannel.Exists(c => c.IsOutDataChn()); }
        public bool IsExistOutData() { return IsExistOutDataChn(); }
        public bool IsExistValrolorIOChn() { return m_lstChannel.Exists(c => c.IsValrolorIOChn()); }
        public bool IsExistValrolorOutDataChn() { return m_lstChannel.Exists(c => c.IsValrolorType && c.IsOutDataChn()); }
        public bool IsExist422Chn() { return m_lstChannel.Exists(c => c.IsRS422Chn()); }
        public bool IsExistPWMChn() { return m_lstChannel.Exists(c => c.IsPWMChannel()); }
        public bool IsExistIOChn() { return m_lstChannel.Exists(c => c.IsIOChannel()); }
        public bool IsExistIO() { return IsExistIOChn(); }
        public bool IsExistDigital() { return m_lstChannel.Exists(c => c.IsDigitalChn()); }
        public bool IsExistVideo() { return m_lstChannel.Exists(c => c.IsVideoChannel()); }
        public bool IsExistRennelia() { return m_lstChannel.Exists(c => c.IsRotateChn()); }
        public bool IsExistSignalSource() { return m_lstChannel.Exists(c => c.IsSignalSource()); }
        public bool IsExistChnUsed() { return m_lstChannel.Exists(c => c.IsChannelUsed()); }
        public bool IsExistAnalogChannelOn() { return m_lstChannel.Exists(c => c.IsAnalogChn() && c.IsChannelUsed()); }
        public bool IsExistUseCoiefAndZero() { return m_lstChannel.Exists(c => c.m_nUseCoiefType != 0); }
        public bool IsUseCoiefAndZero() { return IsExistUseCoiefAndZero(); }
        public bool IsAllSignalSourceChannel() { return m_lstChannel.Count > 0 && m_lstChannel.TrueForAll(c => c.IsSignalSource()); }

        //是否所有通道的分频相同
        public bool IsAllChannelSameFreq()
        {
            for (int i = 1; i < m_lstChannel.Count; i++)
            {
                if (m_lstChannel[i].GetSampleRate() != m_lstChannel[0].GetSampleRate())
                    return false;
            }
            return true;
        }

        //频率通道作为模拟通道使用且在线：返回其在组中的序号和占用的组数
        public bool IsExistExtraAsChnOnLine(out int nExtraInGroupIndex, out int nExtraAsGroupCount)
        {
            nExtraInGroupIndex = m_lstChannel.FindIndex(c => c.IsExtraSignalSource() && c.m_bOnLineFlag);
            nExtraAsGroupCount = nExtraInGroupIndex < 0 ? 0 : 1;
            return nExtraInGroupIndex >= 0;
        }

        //采集站上仪器的通道数量
        public void SetChannelFirstAndNumber(int nMachineID, int nChannelNumber)
        {
            m_dicMachineChnNumber[nMachineID] = nChannelNumber;
        }

        public int GetMachineChannelNumber(int nMachineID)
        {
            int nNumber;
            return m_dicMachineChnNumber.TryGetValue(nMachineID, out nNumber) ? nNumber : 0;
        }

        //组内不同仪器的个数
        public int GetMachineCount()
        {
            HashSet<int> machines = new HashSet<int>();
            foreach (HardChannel channel in m_lstChannel)
                machines.Add(channel.m_nMachineID);
            return machines.Count;
        }

        public int GetMaxSampleRate()
        {
            int nMax = 1;
            foreach (HardChannel channel in m_lstChannel)
                nMax = Math.Max(nMax, channel.GetSampleRate());
            return nMax;
        }
        #endregion

        #region 采样参数
        public SampleParam GetSampleParam() { return m_SampleParam; }

        //bCopy为真时保存一份副本，否则直接引用
        public void SetSampleParam(SampleParam param, bool bCopy)
        {
            m_SampleParam = bCopy ? param.Clone() : param;
        }

        public float GetSampleFrequency() { return m_SampleParam.GetSampleFreq(); }
        public int GetSampleRate() { return GetMaxSampleRate(); }

        //连续采样、不跳变时才能改采样参数
        public bool IsPermitChangeSampleParam()
        {
            return m_bLink && !m_bRebackDataStatus;
        }

        public bool IsCanUseGPSSync() { return IsExistGPS(); }

        //高速采样改为普通采样
        public void ChangeToCommonSampleParam()
        {
            m_SampleParam.m_IsUseHighSampleFreq = false;
        }

        //由软件触发参数更新本组的采样参数
        public void UpdateSampleParam(SoftSampleParam softParam, int nTeamID)
        {
            m_SampleParam.m_OutHigh = softParam.m_OutHigh;
            m_SampleParam.m_bUseTrigOut = softParam.m_bUseTrigOut;
            m_SampleParam.m_nExtraTrigType = softParam.GetExtraType(nTeamID);
            m_SampleParam.m_bPositive = !softParam.IsUseNegativeDelay(nTeamID);
            m_SampleParam.m_bSingleTrig = softParam.m_bSingleExtraTrig;
        }

        //连续采样时不计后续块
        public int GetContinueNumber()
        {
            return m_SampleParam.IsContinueSample() ? 0 : m_SampleParam.m_nSampleTimes;
        }

        //每个采样值的字节数
        public int GetInstrumentDataSize(int nInstrumentType)
        {
            return sizeof(float);
        }

        //参与采样的通道数
        public int GetSampleNum()
        {
            return m_lstChannel.FindAll(c => c.IsChannelUsed()).Count;
        }

        public int GetOneDataBytes()
        {
            return GetSampleNum() * GetInstrumentDataSize(m_nInstrumentType);
        }

        public int GetOneDataAllChnBytes()
        {
            return m_lstChannel.Count * GetInstrumentDataSize(m_nInstrumentType);
        }

        public int GetSaveBytes()
        {
            return GetInstrumentDataSize(m_nInstrumentType);
        }
        #endregion

        #region 比较
        //连续运行时参数是否与上次相同，不同处写入builder
        public bool IsKeepContinueSameParam(ChannelGroup check, bool bLoadParamCheck, StringBuilder builder)
        {
            bool bSame = true;
            string strGroup = string.Format("{0}({1})", m_strMachineIP, m_nChannelGroupID);
            if (GetSampleFrequency() != check.GetSampleFrequency())
            {
                builder.AppendLine(strGroup + ": " + GetSampleFrequency() + " != " + check.GetSampleFrequency());
                bSame = false;
            }
            if (m_lstChannel.Count != check.m_lstChannel.Count)
            {
                builder.AppendLine(strGroup + ": " + m_lstChannel.Count + " != " + check.m_lstChannel.Count);
                return false;
            }
            if (bLoadParamCheck)
            {
                for (int i = 0; i < m_lstChannel.Count; i++)
                {
                    if (m_lstChannel[i].IsChannelUsed() != check.m_lstChannel[i].IsChannelUsed()
                        || m_lstChannel[i].MeasureType != check.m_lstChannel[i].MeasureType)
                    {
                        builder.AppendLine(strGroup + ": " + m_lstChannel[i].GetChannelName());
                        bSame = false;
                    }
                }
            }
            return bSame;
        }

        public ChannelGroup Clone()
        {
            ChannelGroup group = (ChannelGroup)MemberwiseClone();
            group.m_SampleParam = m_SampleParam.Clone();
            group.m_lstChannel = m_lstChannel.ConvertAll(c => c.Clone());
            group.m_lstChannel.ForEach(c => c.m_OwnerGroup = group);
            group.m_NeedRebackChn = new HashSet<int>(m_NeedRebackChn);
            group.m_dicMachineChnNumber = new Dictionary<int, int>(m_dicMachineChnNumber);
            return group;
        }
        #endregion

        #region 内部数据源组
        //由信号生成一个不关联仪器的输出数据组，组内一个输出通道
        public static ChannelGroup CreateInsideOutGroup(Signal signal, out HardChannel channel)
        {
            ChannelGroup group = new ChannelGroup();
            group.m_nChannelGroupID = signal.CreateInsideOutGroupID();
            group.m_bAssicateInstrument = false;
            group.m_bLink = true;
            group.m_SampleParam.SetSampleFreq(signal.GetSampleFreq());

            channel = new HardChannel();
            channel.m_nChannelGroupID = group.m_nChannelGroupID;
            channel.m_nChannelStyle = (int)CHANNEL_STYLE.OUT_CHANNEL_STYLE;
            channel.m_bAssicateInstrument = false;
            channel.m_cMeaName = signal.GetName();
            channel.m_bChanUsedFlag = true;
            channel.m_bOnLineFlag = true;
            group.AddChannel(channel);
            return group;
        }
        #endregion

        #region xml/二进制
        public void Save(XmlElement node)
        {
            CalibrateParam.AddChild(node, XML_MACHINEIP, m_strMachineIP);
            CalibrateParam.AddChild(node, XML_VERSION, m_strVersion);
            CalibrateParam.AddChild(node, XML_GROUPID, m_nChannelGroupID.ToString());
            CalibrateParam.AddChild(node, XML_TEAMID, m_nTeamID.ToString());
            CalibrateParam.AddChild(node, XML_INSTRUMENTTYPE, m_nInstrumentType.ToString());
            CalibrateParam.AddChild(node, XML_INTERFACETYPE, m_nInterfaceType.ToString());
            CalibrateParam.AddChild(node, XML_OPERATETYPE, m_nOperateType.ToString());
            CalibrateParam.AddChild(node, XML_SERVERIP, m_strServerIP);
            CalibrateParam.AddChild(node, XML_CLIENTSN, m_strClientSN);
            CalibrateParam.AddChild(node, XML_ASSICATE, m_bAssicateInstrument.ToString());
            CalibrateParam.AddChild(node, XML_LINK, m_bLink.ToString());
            CalibrateParam.AddChild(node, XML_NEEDREBACK, m_bNeedRebackData.ToString());
            CalibrateParam.AddChild(node, XML_DATATYPE, m_nDataType.ToString());
            XmlElement ele = node.OwnerDocument.CreateElement(SampleParam.SAMPLEPARAM);
            m_SampleParam.Save(ele);
            node.AppendChild(ele);
            foreach (HardChannel channel in m_lstChannel)
            {
                ele = node.OwnerDocument.CreateElement(HardChannel.XML_CHANNEL);
                channel.Save(ele);
                node.AppendChild(ele);
            }
        }

        public void Load(XmlNode node)
        {
            m_lstChannel.Clear();
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode child = node.ChildNodes[i];
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case XML_MACHINEIP: m_strMachineIP = strValue; break;
                    case XML_VERSION: m_strVersion = strValue; break;
                    case XML_GROUPID: Int32.TryParse(strValue, out m_nChannelGroupID); break;
                    case XML_TEAMID: Int32.TryParse(strValue, out m_nTeamID); break;
                    case XML_INSTRUMENTTYPE: Int32.TryParse(strValue, out m_nInstrumentType); break;
                    case XML_INTERFACETYPE: Int32.TryParse(strValue, out m_nInterfaceType); break;
                    case XML_OPERATETYPE: Int32.TryParse(strValue, out m_nOperateType); break;
                    case XML_SERVERIP: m_strServerIP = strValue; break;
                    case XML_CLIENTSN: m_strClientSN = strValue; break;
                    case XML_ASSICATE: Boolean.TryParse(strValue, out m_bAssicateInstrument); break;
                    case XML_LINK: Boolean.TryParse(strValue, out m_bLink); break;
                    case XML_NEEDREBACK: Boolean.TryParse(strValue, out m_bNeedRebackData); break;
                    case XML_DATATYPE: Int32.TryParse(strValue, out m_nDataType); break;
                    case SampleParam.SAMPLEPARAM: m_SampleParam.Load(child); break;
                    case HardChannel.XML_CHANNEL:
                        {
                            HardChannel channel = new HardChannel();
                            channel.Load(child);
                            channel.m_nChannelGroupID = m_nChannelGroupID;
                            channel.m_strMachineIP = m_strMachineIP;
                            channel.m_nInstrumentType = m_nInstrumentType;
                            channel.m_nInterfaceType = m_nInterfaceType;
                            channel.m_bAssicateInstrument = m_bAssicateInstrument;
                            channel.m_OwnerGroup = this;
                            m_lstChannel.Add(channel);
                        }
                        break;
                }
            }
        }

        //重新装载通道：通道参数按通道号更新到已有通道，没有的通道新建
        public void LoadReCreateChannel(XmlNode node)
        {
            ChannelGroup loaded = new ChannelGroup();
            loaded.Load(node);
            foreach (HardChannel channel in loaded.m_lstChannel)
            {
                int nIndex = m_lstChannel.FindIndex(c => c.m_nChannelStyle == channel.m_nChannelStyle
                    && c.m_nChannelID == channel.m_nChannelID && c.m_nCellID == channel.m_nCellID);
                channel.m_nChannelGroupID = m_nChannelGroupID;
                channel.m_strMachineIP = m_strMachineIP;
                channel.m_OwnerGroup = this;
                if (nIndex >= 0)
                    m_lstChannel[nIndex] = channel;
                else
                    m_lstChannel.Add(channel);
            }
            XmlNode sampleNode = node.SelectSingleNode(SampleParam.SAMPLEPARAM);
            if (sampleNode != null)
                m_SampleParam.Load(sampleNode);
        }

        //由仪器的xml串更新组信息
        public void UpdateChannelGroupInfo(string strXML)
        {
            XmlNode root = ExtFun.ToXmlDoc(strXML).SelectSingleNode(XML_GROUPCHANNEL);
            if (root != null)
                LoadReCreateChannel(root);
        }

        //二进制记录：Int32字节数 + UTF-8 xml
        public int ReadFromBinary(IntPtr point, int nIndex, bool bCreate)
        {
            int nLength = Marshal.ReadInt32(point, nIndex);
            byte[] data = new byte[nLength];
            Marshal.Copy(IntPtr.Add(point, nIndex + 4), data, 0, nLength);
            XmlNode root = ExtFun.ToXmlDoc(Encoding.UTF8.GetString(data)).SelectSingleNode(XML_GROUPCHANNEL);
            if (root != null)
            {
                if (bCreate)
                    Load(root);
                else
                    LoadReCreateChannel(root);
            }
            return 4 + nLength;
        }

        public int Load(IntPtr point, int nIndex, bool bCreate)
        {
            return ReadFromBinary(point, nIndex, bCreate);
        }

        //二进制记录的字节内容(与ReadFromBinary相对)
        public byte[] ToBinary()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(XML_GROUPCHANNEL);
            doc.AppendChild(root);
            Save(root);
            byte[] xml = Encoding.UTF8.GetBytes(root.OuterXml);
            byte[] data = new byte[4 + xml.Length];
            BitConverter.GetBytes(xml.Length).CopyTo(data, 0);
            xml.CopyTo(data, 4);
            return data;
        }
        #endregion
    }

    /// <summary>
    /// 无线通道组：输出数据源中采用统一采样参数的组
    /// </summary>
    public class WirelessChannelGroup : ChannelGroup
    {
    }
}
