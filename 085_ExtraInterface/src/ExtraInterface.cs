/*
 * Reads an XML configuration that maps machine and channel numbers to outgoing identifier strings
 * and status numbers to status text, then connects a single DauAuto client. Signals registered by
 * InitDataInfoDeal raise data changes that pass through ProcessData into a one-second
 * OverlapBlockData buffer. Each completed block is sent with its start time, sample interval and
 * comma-joined values. Channel-group link states are sent when a link change was flagged or the
 * resend period has passed, and only while the main controller is not sampling. All state is
 * static, and Connect must run before InitDataInfoDeal, which does nothing while disconnected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Common;
using Channel;
using Algorithm;
using DauCom;

namespace ExtraInterface
{
    public class ExtraInterface
    {
        #region 私有成员变量

        /// <summary>
        /// Resend period in seconds, compared with TotalSeconds in SendMacInfo: states are resent
        /// once more than 600 seconds have passed since the last send.
        /// </summary>
        private const int SendDelay = 600;
        private static string InstanceName = "DORVAREN";
        /// <summary>
        /// Set only by dauConnect, from the client's return code, and checked before every send and
        /// by InitDataInfoDeal.
        /// </summary>
        private static bool m_IsConnect = false;
        /// <summary>
        /// Raised by the link-change handler and cleared by SendMacInfo after a pass, so several
        /// changes in between cause one send.
        /// </summary>
        private static bool m_NeedSendMacInfo = false;
        /// <summary>
        /// Starts at type initialisation, so the first timed resend comes 600 seconds later unless
        /// a link change is flagged first.
        /// </summary>
        private static DateTime m_LastTimeSendMacInfo = DateTime.Now;

        //配置文件路径
        public readonly static string ConfigFilePath = Path.Combine(ObdeVio.Utility.CfgDir, "ExtraInterfaceConfig.xml");
        /// <summary>
        /// Lookup lists filled by LoadXmlInfo and searched linearly, with the first matching entry
        /// winning.
        /// </summary>
        private static List<ChannelInfo> m_LstChannelInfo = new List<ChannelInfo>();
        private static List<MachineInfo> m_LstMachineInfo = new List<MachineInfo>();
        private static List<MachineStatus> m_LstMachineStatus = new List<MachineStatus>();
        /// <summary>
        /// One entry per distinct machine/channel pair, built by InitDataInfoDeal and found again
        /// per data change by GetDataInfoDeal.
        /// </summary>
        private static List<DataInfoDeal> m_LstDataInfoDeal = new List<DataInfoDeal>();
        /// <summary>
        /// A non-null client also serves as the guard that makes Connect run only once.
        /// </summary>
        private static DauAuto m_da = null;
        #endregion 私有成员变量

        #region 公共成员变量

        public static GroupChannelManage m_OnlineGroupChannelManage;
        public static IMainController m_MainController;
        private static IHardWareCtrl _HardWareCtl;
        public static IHardWareCtrl HardWareCtl
        {
            // Each assignment subscribes the handler on the new controller; a controller assigned
            // earlier keeps its own subscription.
            set
            {
                _HardWareCtl = value;
                _HardWareCtl.MacLinkChanged += new EventHandler<EventArgs>(_HardWareCtl_MacLinkChanged);
            }
        }

        #endregion 公共成员变量

        /// <summary>
        /// Only flags the change; the states are sent later by SendMacInfo.
        /// </summary>
        private static void _HardWareCtl_MacLinkChanged(object sender, EventArgs e)
        {
            m_NeedSendMacInfo = true;
        }

        #region 私有方法

        private static void dauConnect(string instanceName)
        {
            if (m_da == null)
                return;

            int dauConnect;
            // A return of 0 counts as connected; any other value leaves the sends disabled.
            dauConnect = m_da.dauConnect(instanceName);
            if (dauConnect == 0)
            {
                m_IsConnect = true;
            }
            else
            {
                m_IsConnect = false;
            }
        }

        private static void sendData(string channel, string dataUnit, string t0, string dt, int dataCount, string dataStr)
        {
            // Data is dropped without error while disconnected.
            if (!m_IsConnect || m_da == null)
                return;

            int result = m_da.sendData(channel, dataUnit, t0, dt, dataCount, dataStr);

        }

        /// <summary>
        /// 有配置文件时读入通道、采集机的编号并连接 DauCom
        /// </summary>
        public static void Connect()
        {
            // Without a configuration file no client is created, so every send is skipped. Once a
            // client exists, later calls return here even if its connection failed.
            if (m_da != null || !File.Exists(ConfigFilePath))
                return;
            // The lookups are loaded before connecting, so the identifiers are ready when the
            // first data arrives.
            LoadXmlInfo();
            m_da = new DauAuto();
            dauConnect(InstanceName);
        }

        /// <summary>
        /// 通道的新数据装入其一秒的缓冲，每满一秒以配置文件中的通道编号发出
        /// </summary>
        private static void Signal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            Signal signal = e.datachangesignal;
            DataInfoDeal dataInfo = GetDataInfoDeal(signal);
            float[] data = null;
            int instantIndex;
            List<DATAPOS> lstPos;
            bool isContinue;
            // A signal with no buffer, or data that ProcessData does not accept, sends nothing.
            if (dataInfo == null || !dataInfo.m_ProcessData.GetProcessData(signal, ref data, 0, out instantIndex, out lstPos, out isContinue))
                return;
            // The end position is the last segment's start plus its length. For example, a last
            // segment at 9000 holding 1000 samples gives 10000.
            dataInfo.m_ProcessData.SetPosCount(instantIndex, lstPos[lstPos.Count - 1].nTotalDataPos + lstPos[lstPos.Count - 1].nPerDataCount);
            // The segments lie one after another in the flat data array, and offset is where the
            // current one starts.
            int offset = 0;
            foreach (DATAPOS pos in lstPos)
            {
                // A positive result means a block is complete. Since the wrap size is the sample
                // rate, a 1000 Hz signal completes a block every 1000 samples.
                if (dataInfo.m_BlockData.FillData(pos.nTotalDataPos, data, pos.nPerDataCount, offset) > 0)
                {
                    float[] block = dataInfo.m_BlockData.GetProcessBlockData()[0];
                    // The start block index is added as seconds to the signal's start time, which
                    // is stored as a binary DateTime.
                    string t0 = DateTime.FromBinary(signal.GetStartSampleTime(instantIndex)).AddSeconds(dataInfo.m_BlockData.GetStartBlockIndex()).ToString("yyyy-MM-dd HH:mm:ss.fff");
                    // A pair missing from the configuration is sent with an empty channel
                    // identifier.
                    sendData(GetChannelIdInfo(dataInfo.MachineId, dataInfo.ChannelId), signal.GetUnit(), t0, (1 / signal.GetSampleFreq()).ToString(), block.Length, string.Join(",", block));
                }
                offset += (int)pos.nPerDataCount;
            }
        }

        /// <summary>
        /// Builds one buffer per distinct machine/channel pair while connected, fed as its signal's data
        /// change; a later signal with a pair already seen is ignored, so the first signal's sample rate
        /// decides the wrap size.
        /// </summary>
        public static void InitDataInfoDeal(List<Signal> lstSignal)
        {
            // The buffers are cleared before the connection check, so a call while disconnected
            // leaves every later data change ignored.
            m_LstDataInfoDeal.Clear();
            if (!m_IsConnect)
                return;
            foreach (Signal signal in lstSignal)
            {
                // Unsubscribing first keeps repeated calls from stacking handlers on the same
                // signal.
                signal.EventDataChanged -= Signal_EventDataChanged;
                bool isExist = IsExistDataInfoDeal(signal.GetMachineID(), signal.GetMacChnID());
                if (!isExist)
                {
                    signal.EventDataChanged += Signal_EventDataChanged;
                    DataInfoDeal dataInfo = new DataInfoDeal();
                    dataInfo.m_ProcessData = new ProcessData();
                    dataInfo.MachineId = signal.GetMachineID();
                    dataInfo.ChannelId = signal.GetMacChnID();
                    dataInfo.m_BlockData = new OverlapBlockData();
                    // The wrap size is the sample frequency cut to an integer, e.g. 2560.7 becomes
                    // 2560.
                    dataInfo.m_BlockData.SetWrapInfo((int)(signal.GetSampleFreq()), 0, 1);
                    dataInfo.m_BlockData.ReSet();
                    m_LstDataInfoDeal.Add(dataInfo);
                }
            }

        }

        /// <summary>
        /// Returns the first buffer that matches the signal's pair, or null if none does.
        /// </summary>
        private static DataInfoDeal GetDataInfoDeal(Signal signal)
        {
            DataInfoDeal dataInfo = null;
            foreach (DataInfoDeal data in m_LstDataInfoDeal)
            {
                if (data.MachineId == signal.GetMachineID() && data.ChannelId == signal.GetMacChnID())
                {
                    dataInfo = data;
                    break;
                }
            }
            return dataInfo;
        }

        private static void SendMacInfo()
        {
            // A send happens when either the period has elapsed or a link change has been flagged.
            if (((DateTime.Now - m_LastTimeSendMacInfo).TotalSeconds > SendDelay) || m_NeedSendMacInfo)
            {
                string dt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                List<ChannelGroup> lstGroup = m_OnlineGroupChannelManage.GetAllChannelGroup();
                foreach (ChannelGroup group in lstGroup)
                {
                    // Linked groups are reported with status value 0 and others with 1, each
                    // turned into text through the MachineStatus list.
                    if (group.IsLink())
                    {
                        // The channel-group ID is looked up as a machine number, so a group
                        // missing from the configuration is sent with an empty code.
                        string macIdInfo = GetMachineIdInfo(group.GetChannelGroupID());
                        sendDeviceState(macIdInfo, dt, GetMachineStatus(0));
                    }
                    else
                    {
                        string macIdInfo = GetMachineIdInfo(group.GetChannelGroupID());
                        sendDeviceState(macIdInfo, dt, GetMachineStatus(1));
                    }
                }
                // The timestamp and flag are reset even when sendDeviceState skipped the send, so
                // a skipped state waits for the next due pass.
                m_LastTimeSendMacInfo = DateTime.Now;
                m_NeedSendMacInfo = false;
            }
        }

        private static void sendDeviceState(string deviceCode, string dt, string deviceState)
        {
            if (!m_IsConnect || m_da == null)
                return;

            // Device states are suppressed while sampling runs.
            if (m_MainController.IsSampling() == false)
            {
                int result = m_da.sendDeviceState(deviceCode, dt, deviceState);
            }
        }

        public static void Disconnect()
        {
            // m_IsConnect and m_da stay unchanged afterwards, so a later Connect returns without
            // creating a new client.
            if (!m_IsConnect || m_da == null)
                return;

            int result = m_da.dauDisconnect();
        }

        /// <summary>
        /// The file must hold Root with Channel, Machine and MachineStatus sections of item nodes.
        /// A missing section or attribute throws a NullReferenceException, while non-integer
        /// numbers only skip that item.
        /// </summary>
        public static void LoadXmlInfo()
        {
            m_LstChannelInfo.Clear();
            m_LstMachineInfo.Clear();
            m_LstMachineStatus.Clear();

            XmlDocument xDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            xDoc.XmlResolver = null;
            xDoc.Load(ConfigFilePath);

            XmlNodeList nodeList = xDoc.SelectSingleNode("Root").SelectSingleNode("Channel").SelectNodes("item");
            foreach (XmlNode node in nodeList)
            {
                int machineId = -1, channelId = -1;
                string sMachineId = node.Attributes["machineid"].Value;
                string sChannelId = node.Attributes["channelid"].Value;
                string idInfo = node.Attributes["id"].Value;
                // An item needs both numbers to parse; for example machineid="2" with
                // channelid="x" is skipped.
                if (int.TryParse(sMachineId, out machineId) && int.TryParse(sChannelId, out channelId))
                {
                    ChannelInfo channelInfo = new ChannelInfo();
                    channelInfo.MachineId = machineId;
                    channelInfo.ChannelId = channelId;
                    channelInfo.IdInfo = idInfo;
                    m_LstChannelInfo.Add(channelInfo);
                }
            }

            XmlNodeList nodeList2 = xDoc.SelectSingleNode("Root").SelectSingleNode("Machine").SelectNodes("item");
            foreach (XmlNode node in nodeList2)
            {
                int machineId = -1;
                string sMachineId = node.Attributes["machineid"].Value;
                string idInfo = node.Attributes["id"].Value;
                if (int.TryParse(sMachineId, out machineId))
                {
                    MachineInfo machineInfo = new MachineInfo();
                    machineInfo.MachineId = machineId;
                    machineInfo.IdInfo = idInfo;
                    m_LstMachineInfo.Add(machineInfo);
                }
            }

            XmlNodeList nodeList3 = xDoc.SelectSingleNode("Root").SelectSingleNode("MachineStatus").SelectNodes("item");
            foreach (XmlNode node in nodeList3)
            {
                int stausValue = -1;
                string text = node.Attributes["text"].Value;
                string sValue = node.Attributes["value"].Value;
                // The parsed value is what SendMacInfo matches against 0 and 1.
                if (int.TryParse(sValue, out stausValue))
                {
                    MachineStatus mac = new MachineStatus();
                    mac.Text = text;
                    mac.Value = stausValue;
                    m_LstMachineStatus.Add(mac);
                }
            }
        }

        /// <summary>
        /// Returns an empty string when no entry matches, and the first entry when there are
        /// duplicates.
        /// </summary>
        private static string GetChannelIdInfo(int machineId, int channelId)
        {
            string idInfo = "";
            foreach (ChannelInfo info in m_LstChannelInfo)
            {
                if (info.MachineId == machineId && info.ChannelId == channelId)
                {
                    idInfo = info.IdInfo;
                    break;
                }
            }
            return idInfo;
        }

        private static string GetMachineIdInfo(int machineId)
        {
            string idInfo = "";
            foreach (MachineInfo info in m_LstMachineInfo)
            {
                if (info.MachineId == machineId)
                {
                    idInfo = info.IdInfo;
                    break;
                }
            }
            return idInfo;
        }

        /// <summary>
        /// Returns the text of the first entry with this value, or an empty string if there is
        /// none.
        /// </summary>
        private static string GetMachineStatus(int value)
        {
            string status = "";
            foreach (MachineStatus sta in m_LstMachineStatus)
            {
                if (sta.Value == value)
                {
                    status = sta.Text;
                    break;
                }
            }
            return status;
        }

        /// <summary>
        /// Keeps one buffer per machine/channel pair when several signals share that pair.
        /// </summary>
        private static bool IsExistDataInfoDeal(int machineId, int channelId)
        {
            bool isExist = false;
            foreach (DataInfoDeal data in m_LstDataInfoDeal)
            {
                if (data.ChannelId == channelId && data.MachineId == machineId)
                {
                    isExist = true;
                    break;
                }
            }
            return isExist;
        }

        #endregion 私有方法


    }

    /// <summary>
    /// One Channel item from the configuration.
    /// </summary>
    class ChannelInfo
    {
        public int MachineId;
        public int ChannelId;
        public string IdInfo;
    }

    class MachineInfo
    {
        public int MachineId;
        public string IdInfo;
    }

    class MachineStatus
    {
        public string Text;
        public int Value;
    }

    /// <summary>
    /// Processing state and one-second buffer for one machine/channel pair.
    /// </summary>
    class DataInfoDeal
    {
        public ProcessData m_ProcessData;
        public OverlapBlockData m_BlockData;
        public int MachineId;
        public int ChannelId;
    }
}
