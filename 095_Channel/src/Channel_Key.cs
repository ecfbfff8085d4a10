using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Algorithm;
using ObdeVio;

namespace Channel
{
    /// <summary>
    /// 通道的唯一标识：机器IP + 组号 + 通道类型 + 通道号(+ 仪器号/仪器内通道号/单元号)
    /// 与仪器之间以xml串交换("Root"下的"ChannelKey"节点)
    /// </summary>
    public class Channel_Key
    {
        public const string XML_CHANNELKEY = "ChannelKey";
        //通道标识
        protected const string XML_IP = "MachineIP";
        protected const string XML_GROUPID = "ChannelGroupID";
        protected const string XML_CHANNELSTYLE = "ChannelStyle";
        protected const string XML_CHANNELID = "ChannelID";
        protected const string XML_CELLID = "CellID";
        protected const string XML_MACHINEID = "MachineID";
        protected const string XML_MACCHNID = "MacChnID";
        protected const string XML_CHANNELTYPE = "ChannelType";
        protected const string XML_COIEF1 = "Coief1";
        protected const string XML_COIEF2 = "Coief2";
        //Channel_Key_Value的数值项
        protected const string XML_STATUS = "Status";
        protected const string XML_VALUE = "Value";
        protected const string XML_VALUE2 = "Value2";
        protected const string XML_VALUE3 = "Value3";
        protected const string XML_VALUE4 = "Value4";
        protected const string XML_PATH = "Path";
        protected const string XML_INFO = "Info";
        protected const string XML_SECOND_INFO = "SecondInfo";
        protected const string XML_THIRD_INFO = "ThirdInfo";

        public string m_strIP;
        public int m_nChannelGroupID;
        public int m_nChannelStyle;
        public int m_nChannelID;
        public int m_nCellID;
        public int m_nMachineID;
        public int m_nMacChnID;
        public int m_nChannelType;
        public float m_fltCoief1;
        public float m_fltCoief2;

        public Channel_Key()
        {
            Reset();
        }

        //--------------------------------------------------
        // Function Name: Channel_Key
        // Abstract:由硬通道得到通道标识；channel为null时为空标识
        //--------------------------------------------------
        public Channel_Key(HardChannel channel)
        {
            Reset();
            if (channel != null)
                Init(channel);
        }

        public virtual void Reset()
        {
            m_strIP = "";
            m_nChannelGroupID = 0;
            m_nChannelStyle = 0;
            m_nChannelID = 0;
            m_nCellID = 0;
            m_nMachineID = 0;
            m_nMacChnID = 0;
            m_nChannelType = 0;
            m_fltCoief1 = 0;
            m_fltCoief2 = 0;
        }

        public void Init(HardChannel channel)
        {
            m_strIP = channel.m_strMachineIP;
            m_nChannelGroupID = channel.m_nChannelGroupID;
            m_nChannelStyle = channel.m_nChannelStyle;
            m_nChannelID = channel.m_nChannelID;
            m_nCellID = channel.m_nCellID;
            m_nMachineID = channel.m_nMachineID;
            m_nMacChnID = channel.m_nMacChnID;
            m_nChannelType = channel.MeasureType;
        }

        public void Init(Channel_Key key)
        {
            m_strIP = key.m_strIP;
            m_nChannelGroupID = key.m_nChannelGroupID;
            m_nChannelStyle = key.m_nChannelStyle;
            m_nChannelID = key.m_nChannelID;
            m_nCellID = key.m_nCellID;
            m_nMachineID = key.m_nMachineID;
            m_nMacChnID = key.m_nMacChnID;
            m_nChannelType = key.m_nChannelType;
            m_fltCoief1 = key.m_fltCoief1;
            m_fltCoief2 = key.m_fltCoief2;
        }

        public void Init(XmlNode node)
        {
            Load(node);
        }

        public bool IsSame(Channel_Key key)
        {
            if (m_strIP != key.m_strIP) return false;
            if (m_nChannelGroupID != key.m_nChannelGroupID) return false;
            if (m_nChannelStyle != key.m_nChannelStyle) return false;
            if (m_nChannelID != key.m_nChannelID) return false;
            if (m_nCellID != key.m_nCellID) return false;
            return true;
        }

        public bool IsTheSameChannel(HardChannel channel)
        {
            if (channel == null) return false;
            return m_strIP == channel.m_strMachineIP
                && m_nChannelGroupID == channel.m_nChannelGroupID
                && m_nChannelStyle == channel.m_nChannelStyle
                && m_nChannelID == channel.m_nChannelID
                && m_nCellID == channel.m_nCellID;
        }

        public Analog_Key ConvertToAnalogKey()
        {
            Analog_Key key = new Analog_Key();
            key.m_strIP = m_strIP;
            key.m_nChannelGroupID = m_nChannelGroupID;
            key.m_nChannelStyle = m_nChannelStyle;
            key.m_nChannelID = m_nChannelID;
            key.m_nCellID = m_nCellID;
            key.m_nMachineID = m_nMachineID;
            key.m_nMacChnID = m_nMacChnID;
            key.m_nChannelType = m_nChannelType;
            key.m_fltCoief1 = m_fltCoief1;
            key.m_fltCoief2 = m_fltCoief2;
            return key;
        }

        public virtual void Save(XmlElement node)
        {
            AddChild(node, XML_IP, m_strIP);
            AddChild(node, XML_GROUPID, m_nChannelGroupID.ToString());
            AddChild(node, XML_CHANNELSTYLE, m_nChannelStyle.ToString());
            AddChild(node, XML_CHANNELID, m_nChannelID.ToString());
            AddChild(node, XML_CELLID, m_nCellID.ToString());
            AddChild(node, XML_MACHINEID, m_nMachineID.ToString());
            AddChild(node, XML_MACCHNID, m_nMacChnID.ToString());
            AddChild(node, XML_CHANNELTYPE, m_nChannelType.ToString());
            if (m_fltCoief1 != 0)
                AddChild(node, XML_COIEF1, m_fltCoief1.ToString());
            if (m_fltCoief2 != 0)
                AddChild(node, XML_COIEF2, m_fltCoief2.ToString());
        }

        public void SaveKeytoNode(XmlElement node)
        {
            Save(node);
        }

        public virtual void Load(XmlNode node)
        {
            Reset();
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }

        protected void SetValue(string strName, string strValue)
        {
            switch (strName)
            {
                case XML_IP: m_strIP = strValue; break;
                case XML_GROUPID: Int32.TryParse(strValue, out m_nChannelGroupID); break;
                case XML_CHANNELSTYLE: Int32.TryParse(strValue, out m_nChannelStyle); break;
                case XML_CHANNELID: Int32.TryParse(strValue, out m_nChannelID); break;
                case XML_CELLID: Int32.TryParse(strValue, out m_nCellID); break;
                case XML_MACHINEID: Int32.TryParse(strValue, out m_nMachineID); break;
                case XML_MACCHNID: Int32.TryParse(strValue, out m_nMacChnID); break;
                case XML_CHANNELTYPE: Int32.TryParse(strValue, out m_nChannelType); break;
                case XML_COIEF1: Single.TryParse(strValue, out m_fltCoief1); break;
                case XML_COIEF2: Single.TryParse(strValue, out m_fltCoief2); break;
            }
        }

        protected static void AddChild(XmlElement node, string strName, string strValue)
        {
            XmlElement ele = node.OwnerDocument.CreateElement(strName);
            ele.InnerText = strValue;
            node.AppendChild(ele);
        }

        //--------------------------------------------------
        // Function Name: ConvertToXML
        // Abstract: 将通道集合转换为XML串
        //--------------------------------------------------
        public static string ConvertToXML(List<Channel_Key> lstkey)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Root");
            doc.AppendChild(root);
            for (int i = 0; i < lstkey.Count; i++)
            {
                XmlElement e = doc.CreateElement(XML_CHANNELKEY);
                lstkey[i].Save(e);
                root.AppendChild(e);
            }
            return root.OuterXml;
        }

        //--------------------------------------------------
        // Function Name: ConvertXMLToC
        // Abstract: 将XML串转换为通道集合，没有Root节点时返回false
        //--------------------------------------------------
        public static bool ConvertXMLToC(string strXML, out List<Channel_Key> lstChnKey)
        {
            lstChnKey = new List<Channel_Key>();
            if (string.IsNullOrEmpty(strXML))
                return false;
            XmlDocument xd = ExtFun.ToXmlDoc(strXML);
            XmlNode root = xd.SelectSingleNode("Root");
            if (root == null)
                return false;
            foreach (XmlNode xn in root.SelectNodes(XML_CHANNELKEY))
            {
                Channel_Key ch = new Channel_Key();
                ch.Load(xn);
                lstChnKey.Add(ch);
            }
            return true;
        }

        //--------------------------------------------------
        // Function Name: GetIp
        // Abstract: IP分段；"192.168.0.10" -> {"192","168","0","10"}
        //--------------------------------------------------
        public static string[] GetIp(string strIP)
        {
            if (string.IsNullOrEmpty(strIP))
                return new string[0];
            return strIP.Split('.');
        }

        //--------------------------------------------------
        // Function Name: IPSortCommon
        // Abstract: 按IP各段的数值排序，段数少的在前
        //--------------------------------------------------
        public static int IPSortCommon(string[] arrfirst, string[] arrsecond)
        {
            int nCount = Math.Min(arrfirst.Length, arrsecond.Length);
            for (int i = 0; i < nCount; i++)
            {
                int nFirst, nSecond;
                if (!Int32.TryParse(arrfirst[i], out nFirst) || !Int32.TryParse(arrsecond[i], out nSecond))
                {
                    int nRes = string.Compare(arrfirst[i], arrsecond[i], StringComparison.Ordinal);
                    if (nRes != 0)
                        return nRes > 0 ? 1 : -1;
                    continue;
                }
                if (nFirst > nSecond) return 1;
                if (nFirst < nSecond) return -1;
            }
            return arrfirst.Length.CompareTo(arrsecond.Length);
        }

        public static int Keysort(Channel_Key first, Channel_Key second)
        {
            return first.m_nChannelGroupID.CompareTo(second.m_nChannelGroupID);
        }

        //--------------------------------------------------
        // Function Name: IPSort
        // Abstract: 按IP排序，IP为空时按组号排序
        //--------------------------------------------------
        public static int IPSort(Channel_Key first, Channel_Key second)
        {
            if (string.IsNullOrEmpty(first.m_strIP) || string.IsNullOrEmpty(second.m_strIP))
                return Keysort(first, second);
            return IPSortCommon(GetIp(first.m_strIP), GetIp(second.m_strIP));
        }

        //--------------------------------------------------
        // Function Name: GetMacSpaceNotEngoughInfo
        // Abstract: 空间不足的仪器提示信息，每台仪器一行
        //--------------------------------------------------
        public static string GetMacSpaceNotEngoughInfo(List<Channel_Key> lstKeys)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < lstKeys.Count; i++)
            {
                sb.Append(lstKeys[i].m_strIP);
                sb.Append("(").Append(lstKeys[i].m_nChannelGroupID).Append(")");
                Channel_Key_Value value = lstKeys[i] as Channel_Key_Value;
                if (value != null)
                    sb.Append(": ").Append(value.m_fltValue).Append("M");
                sb.AppendLine();
            }
            sb.Append("剩余空间不足");
            return sb.ToString();
        }
    }

    public partial class Channel_Key_Value
    {
        public Channel_Key_Value()
        {
            Reset();
        }

        public Channel_Key_Value(HardChannel channel)
            : base(channel)
        {
        }
    }
}
