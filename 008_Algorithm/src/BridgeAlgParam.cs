/*
 * Holds the sending target and the list of output channels, all read from the shared ini file.
 * ReadDataFromFile must run first: it reads host, port and pack count, builds one BridgeSignalInfo
 * per configured machine channel, attaches the matching live Signal to each, and expands the pack
 * definitions into a set of allowed indexes. GetAllOutputSignalinfo and GetAllSignal then return
 * only entries whose index is allowed and whose Signal was found. SaveAlgParam writes the host and
 * port into XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
namespace Algorithm
{
    /// <summary>
    /// UDP发送算法参数
    /// </summary>
    public class BridgeAlgParam
    {
        #region 常量

        /// <summary>
        /// UDP发送实时数据参数
        /// </summary>
        private const string XML_UDPALGPARAM = "UDPAlgParam";
        /// <summary>
        /// 实时数据包配置信息
        /// </summary>
        private const string XML_REALTIMEPACKAGE = "RealTimePackage";
        /// <summary>
        /// 实时数据目标地址（IP地址）
        /// </summary>
        private const string XML_TARGETHOSTIP = "TargetHostIp";
        /// <summary>
        /// Element name used by SaveAlgParam for the port; the ini file uses the key TargetPort
        /// instead.
        /// </summary>
        private const string XML_REALTIMETARGETPORT = "RealTimeTargetPort";
        #endregion

        #region 成员变量

        public string TargetHostIp { get; set; }
        public int TargetPort { get; set; }
        /// <summary>
        /// 输出传感器包数
        /// </summary>
        public int OutputSignalPackCount { get; set; }

        /// <summary>
        /// 输入传感器信息
        /// </summary>
        List<Signal> m_lstSignal;
        /// <summary>
        /// One entry per configured machine channel, in ini order; its Index is the running
        /// position across all machines.
        /// </summary>
        List<BridgeSignalInfo> m_lstUPDSignalInfo;

        /// <summary>
        /// Flat list of output indexes allowed by the PackDefine entries.
        /// </summary>
        List<int> m_lstIndex;
        #endregion

        /// <summary>
        /// 构造
        /// </summary>
        public BridgeAlgParam()
        {
            m_lstUPDSignalInfo = new List<BridgeSignalInfo>();
            m_lstIndex = new List<int>();
        }

        /// <summary>
        /// 从算法中获取算法参数信息
        /// </summary>
        /// <param name="lstSignal">算法参数信息</param>
        public void ReadDataFromFile(List<Signal> lstSignal)
        {
            // The list is kept by reference and matched against in UpdateBridgeSignal.
            m_lstSignal = lstSignal;
            TargetHostIp = BridgeCommonDefine.m_IniFile.ReadString(BridgeCommonDefine.System, XML_TARGETHOSTIP, "10.187.18.134");
            TargetPort = BridgeCommonDefine.m_IniFile.ReadInt(BridgeCommonDefine.System, "TargetPort", 8080);
            OutputSignalPackCount = BridgeCommonDefine.m_IniFile.ReadInt(BridgeCommonDefine.System, "OutputSignalPackCount", 1);
            // Order matters: the signal infos must exist before signals are attached, and the
            // index set is built last for later filtering.
            ReadBridgeSignalInfo();
            UpdateBridgeSignal();
            UpdateOutSignalPack();
        }

        private void ReadBridgeSignalInfo()
        {
            m_lstUPDSignalInfo.Clear();
            int count = 0;
            int machineCount = BridgeCommonDefine.m_IniFile.ReadInt("MachineInfo", "MachineCount", 0);
            for (int j = 0; j < machineCount; j++)
            {
                string machineIndex = "OutMachine" + j;
                int machineId = BridgeCommonDefine.m_IniFile.ReadInt("MachineInfo", "Machine" + j, 0);
                int channelCount = BridgeCommonDefine.m_IniFile.ReadInt(machineIndex, "ChannelCount", 0);
                for (int k = 0; k < channelCount; k++)
                {
                    BridgeSignalInfo info = new BridgeSignalInfo();
                    info.SensorID = BridgeCommonDefine.m_IniFile.ReadInt(machineIndex, "OutChannel" + k, 0);
                    info.ChannelID = k;
                    info.MachineID = machineId;
                    // Index keeps counting across machines: two machines with 3 and 2 channels
                    // give indexes 0 to 4, while ChannelID restarts at 0 for the second machine.
                    info.Index = count;
                    count++;
                    m_lstUPDSignalInfo.Add(info);
                }

            }
        }

        private void UpdateBridgeSignal()
        {

            foreach (Signal signal in m_lstSignal)
            {
                // A signal is matched by machine ID plus channel number within that machine; with
                // duplicate entries Find takes the first.
                var signalInfo = m_lstUPDSignalInfo.Find(F => F.ChannelID == signal.GetMacChnID() && F.MachineID == signal.GetMachineID());
                if (signalInfo != null)
                {
                    signalInfo.Signal = signal;
                    signalInfo.SignalType = signal.GetSignalType();
                }
            }
        }

        private void UpdateOutSignalPack()
        {
            m_lstIndex.Clear();
            for (int i = 0; i < OutputSignalPackCount; i++)
            {
                string defineIndex = BridgeCommonDefine.m_IniFile.ReadString("OutputSignalPack", "PackDefine" + i, "");
                string[] defineTmp = defineIndex.Split(',');
                // Each PackDefine is "start,count", so "10,3" adds indexes 10, 11 and 12. Entries
                // without exactly one comma are skipped, while non-numeric parts make int.Parse
                // throw.
                if (defineTmp.Length == 2)
                {
                    int start = int.Parse(defineTmp[0]);
                    int count = int.Parse(defineTmp[1]);
                    for (int j = 0; j < count; j++)
                    {
                        m_lstIndex.Add(j + start);
                    }
                }
            }
        }
        public List<BridgeSignalInfo> GetAllOutputSignalinfo()
        {
            var lst = m_lstUPDSignalInfo;
            // RemoveAll works on the held list itself, so filtered-out entries stay gone until
            // ReadDataFromFile rebuilds the list.
            lst.RemoveAll(F => !m_lstIndex.Contains(F.Index)||F.Signal==null);
            return lst;
        }

        public List<Signal> GetAllSignal()
        {
            List<Signal> lst = new List<Signal>();
            // Signals follow the filtered info order, so item i here lines up with entry i of
            // GetAllOutputSignalinfo.
            var udpInfoLst = GetAllOutputSignalinfo();
            foreach (var signalinfo in udpInfoLst)
            {
                lst.Add(signalinfo.Signal);
            }
            return lst;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public BridgeAlgParam Clone()
        {
            // MemberwiseClone copies references, so the clone shares the signal, info and index
            // lists with this instance.
            return this.MemberwiseClone() as BridgeAlgParam;
        }

        /// <summary>
        /// 读取UDP算法参数曲线信息
        /// </summary>
        /// <param name="node"></param>
        public void ReadAlgParam(XmlNode node)
        {
          
        }

        /// <summary>
        /// 保存UDP算法参数曲线到XML
        /// </summary>
        /// <param name="node"></param>
        public void SaveAlgParam(XmlElement node)
        {
            // Host and port go under a child element named UDPAlgParam, which is appended to the
            // given node.
            XmlElement paramNode = node.OwnerDocument.CreateElement(XML_UDPALGPARAM);
            //目标主机
            XmlElement targetHostIp = node.OwnerDocument.CreateElement(XML_TARGETHOSTIP);
            targetHostIp.InnerText = TargetHostIp;
            paramNode.AppendChild(targetHostIp);

            targetHostIp = node.OwnerDocument.CreateElement(XML_REALTIMETARGETPORT);
            targetHostIp.InnerText = TargetPort.ToString();
            paramNode.AppendChild(targetHostIp);
 
            //添加参数节点
            node.AppendChild(paramNode);
        }
    }
}
