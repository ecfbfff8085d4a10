/*
 * Holds the UDP output settings and builds the package layout from the shared INI file.
 * ReadDataFromFile must run first: it keeps the real and virtual signal lists and reads the System
 * section. It then fills the channel-info list, attaches real signals, attaches virtual signals by
 * name and finally groups the channel infos into packages by UDP channel id. GetAllPackage exposes
 * the resulting list. SaveAlgParam writes only the target address and port to XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
   
    public class ExperimentUDPAlgParam
    {
        private const string XML_UDPALGPARAM = "UDPAlgParam";
        private const string XML_REALTIMEPACKAGE = "RealTimePackage";
        private const string XML_TARGETHOSTIP = "TargetHostIp";
        private const string XML_REALTIMETARGETPORT = "RealTimeTargetPort";

        /// <summary>
        /// 数据保存路径
        /// </summary>
        public string SavePath { get; set; }
        //UDP地址端口
        /// <summary>
        /// 目标主机端口地址，用于用户软件收取數據
        /// </summary>
        public string TargetHostIp { get; set; }
        /// <summary>
        /// 目标主机端口，用于用户软件收取數據
        /// </summary>
        public int TargetPort { get; set; }
        /// <summary>
        /// 发送主机端口地址，用于发送協議
        /// </summary>
        public string SendHostIp { get; set; }
        /// <summary>
        /// 发送数据的主机端口，用于发送協議
        /// </summary>
        public int SendPort { get; set; }

        /// <summary>
        /// 是否存在绝对时间文件
        /// </summary>
        public bool IsExistAbsoluteTime { get; set; }

        /// <summary>
        /// 单个文件存储的长度，单位秒
        /// </summary>
        public int SaveLengthOneFile { get; set; }
        /// <summary>
        /// 保存協議文件
        /// </summary>
        public bool IsSaveFile { get; set; }

        /// <summary>
        /// 通道组编号
        /// </summary>
        public List<int> SystemGroupID { get; set; }
       
        //包数量如果小于64进行组包，发送协议包列表
        private List<Package> m_lstAllPackage;
        //发送协议包列表，根据配置文件更新
        private List<UDPSignalInfo> m_lstUPDSignalInfo;

        /// <summary>
        /// These are the real and virtual signals passed to ReadDataFromFile. Both are kept by
        /// reference and read by the update steps below.
        /// </summary>
        private List<Signal> m_lstSignal;
        private List<Signal> m_lstVirchnSignal;
        public List<Package> GetAllPackage()
        {
            return this.m_lstAllPackage;
        }

        #region 构造、析构、复制

        //构造
        public ExperimentUDPAlgParam()
        {
            m_lstAllPackage = new List<Package>();
            m_lstUPDSignalInfo = new List<UDPSignalInfo>();
        }

        public void ReadDataFromFile(List<Signal> lstSignal, List<Signal> lstVirchnSignal)
        {
            m_lstSignal = lstSignal;
            m_lstVirchnSignal = lstVirchnSignal;
            //读取ini文件基础参数
            SavePath = CommonDefine.m_IniFile.ReadString("System", "SavePath", @"D:\1");
            //组播地址
            TargetHostIp = CommonDefine.m_IniFile.ReadString("System", XML_TARGETHOSTIP, "235.1.1.4");
            //发送端口
            TargetPort = CommonDefine.m_IniFile.ReadInt("System", "TargetPort", 8002);
            //是否存盘
            IsSaveFile = CommonDefine.m_IniFile.ReadInt("System", "IsSaveFile",  0) == 1;
            //是否使用绝对时间
            IsExistAbsoluteTime = CommonDefine.m_IniFile.ReadInt("System", "IsExistAbsoluteTime", 0) == 1;
            //保存文件大小
            SaveLengthOneFile = CommonDefine.m_IniFile.ReadInt("System", "SaveLengthOneFile", 60);
            //解析解調主機是否对輸出的通道組进行分类 
            string tmp = CommonDefine.m_IniFile.ReadString("System", "SystemGroupID", "");
            // The list is rebuilt on each call. A value such as "1,3" gives [1, 3], and empty
            // pieces from doubled or trailing commas are skipped. A non-numeric piece makes
            // int.Parse throw.
            SystemGroupID = new List<int>();
            foreach (string s in tmp.Split( ','))
            {
                if (!string.IsNullOrEmpty(s))
                {
                    SystemGroupID.Add(int.Parse(s));
                }
            }
            SendHostIp = CommonDefine.m_IniFile.ReadString("System", "SendHostIp", "0");
            SendPort = CommonDefine.m_IniFile.ReadInt("System", "SendPort", 8002);

            // The order matters. Channel infos must exist before signals are attached to them, and
            // UpdatePackage looks them up by UDPChnId, so packages only pick up infos created in
            // ReadUDPSignalInfo.
            ReadUDPSignalInfo();
            UpdateUDPSignal();
            UpdateVirchnSignal();
            UpdatePackage();
        }

        /// <summary>
        /// 从ini文件中读取通道组、协议包参数
        /// </summary>
        private void ReadUDPSignalInfo()
        {
            // Channel infos come from sections OutUdpGroup0 to OutUdpGroup(GroupCount-1). Each
            // channel j takes its UDP id from key OutudpChannel{j}, defaulting to j, and records
            // channel j and group i as the key that UpdateUDPSignal matches on. For example,
            // GroupCount=1 and ChannelCount=2 with no overrides give UDP ids 0 and 1.
            m_lstUPDSignalInfo.Clear();
            int groupCount = CommonDefine.m_IniFile.ReadInt("UDPGroup", "GroupCount", 0);
            for (int i = 0; i < groupCount; i++)
            {
                string groupSection = "OutUdpGroup" + i;
                int chnCount = CommonDefine.m_IniFile.ReadInt(groupSection, "ChannelCount", 0);
                for (int j = 0; j < chnCount; j++)
                {
                    UDPSignalInfo info = new UDPSignalInfo();
                    info.UDPChnId = (short)CommonDefine.m_IniFile.ReadInt(groupSection, "OutudpChannel" + j, j);
                    info.ChannelID = j;
                    info.ChannelGroupId = i;
                    m_lstUPDSignalInfo.Add(info);
                }
            }
            // Virtual channels are numbered from 1, so ChannelCount=2 reads VirChn1 and VirChn2,
            // each UDP id defaulting to its number. The name VirChnN is what UpdateVirchnSignal
            // compares with signal names. Real channels are added first, so when ids coincide, a
            // lookup by UDP id returns the real channel, because Find takes the first match.
            int virChnCount = CommonDefine.m_IniFile.ReadInt("VirtualChn", "ChannelCount", 0);
            for (int i = 1; i < virChnCount+1; i++)
            {
                UDPVirchnInfo info = new UDPVirchnInfo();
                info.Type = SignalInfoType.VIRCHN;
                info.UDPChnId = (short)CommonDefine.m_IniFile.ReadInt("VirtualChn", "VirChn" + i, i);
                info.VirchnName = "VirChn" + i;
                m_lstUPDSignalInfo.Add(info);
            }
        }
        private void UpdateUDPSignal()
        {
            foreach (Signal signal in m_lstSignal)
            {
                // Each signal is matched on channel id plus group id. Signals with no configured
                // channel are ignored, and for duplicate keys only the first info is filled.
                UDPSignalInfo udp = m_lstUPDSignalInfo.Find(F => F.ChannelID == signal.GetChannelID() && F.ChannelGroupId == signal.GetChannelGroupID());
                if (udp != null)
                {
                    udp.Signal = signal;
                    udp.MachineID = signal.GetMachineID();
                    udp.SignalType = signal.GetSignalType();
                }
            }
        }
        /// <summary>
        /// 更新虚拟通道中Signal
        /// </summary>
        private void UpdateVirchnSignal()
        {
            // Only virtual-channel entries are searched, and the early return skips the loop when
            // none are configured.
            List<UDPSignalInfo> lstSignal = m_lstUPDSignalInfo.FindAll(F => F.Type == SignalInfoType.VIRCHN);
            if (lstSignal.Count == 0)
            {
                return;
            }
            for (int i = 0; i < m_lstVirchnSignal.Count; i++)
            {
                UDPSignalInfo udpSignal = lstSignal.Find(F => F.VirchnName==m_lstVirchnSignal[i].GetName());
                if (udpSignal != null)
                {
                    udpSignal.Signal = m_lstVirchnSignal[i];
                }
            }
        }
        /// <summary>
        /// Each PacketN value reads "serial,maxChn,firstChn,freqType". For instance, "3,4,10,1"
        /// makes package 3 hold the infos whose UDP ids are 10 through 13, and an id with no
        /// configured channel just leaves a gap. Entries that are empty, have fewer than four
        /// fields or fail to parse are skipped without an error.
        /// </summary>
        private void UpdatePackage()
        {
            // Earlier packages are disposed and the list cleared, so a repeated read starts from
            // an empty list.
            RemoveAllPackage();
            //获取协议包的个数
            int packageCount = CommonDefine.m_IniFile.ReadInt("Packet", "PacketNumber", 0);
            for (int i = 0; i < packageCount; i++)
            {
                string key = "Packet" + i;
                string packageStr = CommonDefine.m_IniFile.ReadString("Packet", key,"");
                if (string.IsNullOrEmpty(packageStr))
                {
                    continue;
                }
                Package package = new Package();
                package.PackageID = 0;
                string[] strArr = packageStr.Split(new char[] { ',' });
                short packageSerialNumber;
                int firstChnID;
                int maxChnNum;
                int freqType;
                if (strArr.Length >= 4 && short.TryParse(strArr[0], out packageSerialNumber) && int.TryParse(strArr[1], out maxChnNum) && int.TryParse(strArr[2], out firstChnID) && int.TryParse(strArr[3], out freqType))
                {
                    package.PackageSerialNumber = packageSerialNumber;
                    package.FirstUDPChnId = firstChnID;
                    package.MaxChnNum = maxChnNum;
                    package.FreqType = freqType;
                    for (int j = firstChnID; j < firstChnID + maxChnNum; j++)
                    {
                        UDPSignalInfo udpSignal = m_lstUPDSignalInfo.Find(F => F.UDPChnId == j);
                        if (udpSignal != null)
                        {
                            package.m_lstSignalInfo.Add(udpSignal);
                        }
                    }
                    m_lstAllPackage.Add(package);
                }
            }
        }

        private void RemoveAllPackage()
        {
            foreach (Package package in this.m_lstAllPackage)
            {
                package.Dispose();
            }
            this.m_lstAllPackage.Clear();
        }
        /// <summary>
        /// MemberwiseClone copies field references, so the clone shares the same package,
        /// channel-info and signal lists as this instance.
        /// </summary>
        public ExperimentUDPAlgParam Clone()
        {
            return (ExperimentUDPAlgParam)this.MemberwiseClone();
        }
        public void ReadAlgParam(XmlNode node)
        {
        }
        /// <summary>
        /// param to XmlElement
        /// </summary>
        /// <param name="node"></param>
        public void SaveAlgParam(XmlElement node)
        {
            // Only TargetHostIp and TargetPort are written, under a UDPAlgParam child appended to
            // node. The node must belong to a document, because its OwnerDocument creates the
            // elements.
            XmlElement pNode = node.OwnerDocument.CreateElement(XML_UDPALGPARAM);
            XmlElement item = node.OwnerDocument.CreateElement(XML_TARGETHOSTIP);
            item.InnerText = this.TargetHostIp;
            pNode.AppendChild(item);
            item = node.OwnerDocument.CreateElement(XML_REALTIMETARGETPORT);
            item.InnerText = this.TargetPort.ToString();
            pNode.AppendChild(item);

            node.AppendChild(pNode);

        }
        /// <summary>
        /// 重载函数，相同算法的参数也是不同的，每个算法都应该有判断参数是否相同的函数
        /// </summary>
        /// <returns></returns>
        public bool IsSameParam(ExperimentUDPAlgParam param)
        {
           return true;
        }
        #endregion

    }
}
