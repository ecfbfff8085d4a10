using System;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Channel
{
    /// <summary>
    /// NI外扫数据源的一个通道
    /// </summary>
    public class ChannelInfo
    {
        public int m_nChannelID;
        public int m_nSlotNumber = -1;      //槽号，-1为无效通道
        public string m_ChnName = "";
        public string m_strChnName = "";
        public int m_nEnabled;
        public int m_nNotOnLine;
        public int m_nMeasureType;
        public int m_nSensorType;
        public int m_nPFIID = -1;           //绑定的PFI
        public int m_VerticalCoupling;
        public int m_nInputImpedance;
        public double m_dVerticalRange;
        public double m_dVerticalOffset;
        public double m_dProbeAttenuation;
        public double m_dInputFrequencyMax;
        public double m_dSampleRateMin;
        public bool m_bTrigChn;
        public double m_dTriggerLevel;
        public double m_dHighLevel;
        public double m_dLowLevel;
        public double m_dTriggerHoldoff;
        public int m_nTriggerSlope;
        public int m_nTriggerCoupling;
        public int m_nTrigWinMode;
    }

    /// <summary>
    /// NI外扫数据源的采样设置和通道
    /// xml为"HardwareSampleInfo"节点，通道为其下的"ChannelInfo"节点，各字段以同名子节点保存
    /// </summary>
    public class HardwareSampleInfo
    {
        private const string XML_ROOT = "HardwareSampleInfo";
        private const string XML_CHANNELINFO = "ChannelInfo";

        public double m_dSampleRate;
        public double m_dTriggerDelay;
        public int m_nNumOfRecord;
        public int m_nDHSampleMode = 1;
        public int m_nTriggerType;
        public int m_nUnitIndex;
        public List<ChannelInfo> m_lstChannelInfo = new List<ChannelInfo>();

        public void Reset()
        {
            m_dSampleRate = 0;
            m_dTriggerDelay = 0;
            m_nNumOfRecord = 0;
            m_nDHSampleMode = 1;
            m_nTriggerType = 0;
            m_nUnitIndex = 0;
            m_lstChannelInfo.Clear();
        }

        public void Load(string strXML)
        {
            XmlNode root = ExtFun.ToXmlDoc(strXML).SelectSingleNode(XML_ROOT);
            if (root == null)
                return;
            Reset();
            ReadFields(root, this);
            foreach (XmlNode node in root.SelectNodes(XML_CHANNELINFO))
            {
                ChannelInfo info = new ChannelInfo();
                ReadFields(node, info);
                m_lstChannelInfo.Add(info);
            }
        }

        public string GetParamXML()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(XML_ROOT);
            doc.AppendChild(root);
            WriteFields(root, this);
            foreach (ChannelInfo info in m_lstChannelInfo)
            {
                XmlElement ele = doc.CreateElement(XML_CHANNELINFO);
                WriteFields(ele, info);
                root.AppendChild(ele);
            }
            return root.OuterXml;
        }

        //值类型和字符串字段以同名子节点保存
        private static void WriteFields(XmlElement node, object obj)
        {
            foreach (System.Reflection.FieldInfo field in obj.GetType().GetFields())
            {
                if (field.FieldType != typeof(string) && !field.FieldType.IsPrimitive)
                    continue;
                XmlElement ele = node.OwnerDocument.CreateElement(field.Name);
                ele.InnerText = Convert.ToString(field.GetValue(obj), System.Globalization.CultureInfo.InvariantCulture);
                node.AppendChild(ele);
            }
        }

        private static void ReadFields(XmlNode node, object obj)
        {
            foreach (System.Reflection.FieldInfo field in obj.GetType().GetFields())
            {
                if (field.FieldType != typeof(string) && !field.FieldType.IsPrimitive)
                    continue;
                XmlNode child = node.SelectSingleNode(field.Name);
                if (child == null)
                    continue;
                try
                {
                    field.SetValue(obj, Convert.ChangeType(child.InnerText, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                }
                catch (FormatException)
                {
                }
            }
        }
    }
}
