using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// MTS状态通道：信号ID、名称和单位。保存为子元素SIGID、Name、Unit。
    /// 以定长记录写入MTS文件头(AnalysisMTS按Marshal.SizeOf读写)，布局与MTSData相同；长度32为选定值，文件未记录原值
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public class MTSChn
    {
        protected const string XML_SIGID = "SIGID";
        protected const string XML_NAME = "Name";
        protected const string XML_UNIT = "Unit";

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string m_SIGID = "";
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string m_Name = "";
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string m_Unit = "";

        public MTSChn Clone()
        {
            return (MTSChn)MemberwiseClone();
        }

        public void Save(XmlElement node)
        {
            node.AddChild(XML_SIGID, m_SIGID);
            node.AddChild(XML_NAME, m_Name);
            node.AddChild(XML_UNIT, m_Unit);
        }

        /// <summary>
        /// 值可以是子元素，也可以是同名属性
        /// </summary>
        public void Load(XmlNode node)
        {
            m_SIGID = ReadValue(node, XML_SIGID, m_SIGID);
            m_Name = ReadValue(node, XML_NAME, m_Name);
            m_Unit = ReadValue(node, XML_UNIT, m_Unit);
        }

        static string ReadValue(XmlNode node, string name, string value)
        {
            XmlNode attr = node.Attributes == null ? null : node.Attributes.GetNamedItem(name);
            if (attr != null)
                return attr.Value;
            if (node.SelectSingleNode(name) != null)
                return node.GetValue(name);
            return value;
        }

        /// <summary>
        /// 把硬件返回的MTS状态XML(根元素下每个元素一个通道)转换为通道列表
        /// </summary>
        public static void ConvertXMLToC(string strXML, ref List<MTSChn> lstChn)
        {
            lstChn = new List<MTSChn>();
            if (string.IsNullOrEmpty(strXML))
                return;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strXML);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                    continue;
                MTSChn chn = new MTSChn();
                chn.Load(node);
                lstChn.Add(chn);
            }
        }
    }
}
