/*
 * Holds the settings for cable vibration measurements and saves and loads them as XML.
 * CableSignalAttri extends SignalAttri with a data-type selector and an overlap count.
 * CableAlgParam stores one cable's identity, geometry and material values. On save, each class
 * appends child elements to the XmlElement it is given. On load, CableSignalAttri looks up its
 * single DataType child and then hands the node to the base class. CableAlgParam walks every child
 * of the node it receives and assigns each value by element name.
 */
using System;
using System.Xml;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Threading;

namespace Algorithm
{
    /// <summary>
    /// 信号特征类型
    /// </summary>
    public class CableSignalAttri:SignalAttri
    {
        /// <summary>
        /// These are the values m_nDataType takes, and SetDefault starts every new instance at
        /// DATA_TYPE_BASE_FREQ.
        /// </summary>
        public const int DATA_TYPE_BASE_FREQ = 0;//基频
        public const int DATA_TYPE_CABLE = 1;//索力
        private const string xml_DataType = "DataType";

        public int m_nDataType;//若属于拉吊杆/索
        /// <summary>
        /// The constructor sets this to 50, and Clone copies it.
        /// </summary>
        public int m_nOverlap;                                  //叠加次数或平均次数
        public override SignalAttri Clone()
        {
            // The cast only succeeds if the base Clone creates an object of the runtime type. The
            // two cable fields are then copied over explicitly.
            CableSignalAttri Param = (CableSignalAttri)base.Clone();
            Param.m_nDataType = m_nDataType;
            Param.m_nOverlap = m_nOverlap;
            return Param;
        }
        public override void LoadSignalAttri(XmlNode node)//设置signalattri属性
        {
            XmlNode pNode;
            // A bare name selects a direct child element named DataType. If it is absent,
            // m_nDataType keeps its current value. If it is present but not an integer, TryParse
            // writes 0, which equals DATA_TYPE_BASE_FREQ.
            pNode = node.SelectSingleNode(xml_DataType);
            if (pNode != null)
            {
                int.TryParse(pNode.InnerText, out m_nDataType);
            }
            base.LoadSignalAttri(node);

        }
        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement pEle;
            // The element must come from the node's owner document to be appendable. The DataType
            // child is appended before anything the base adds.
            pEle = node.OwnerDocument.CreateElement(xml_DataType);
            pEle.InnerText = m_nDataType.ToString();
            node.AppendChild(pEle);
            base.SaveSignalAttri(node);
        }

        public CableSignalAttri():base()
        {
            m_nOverlap = 50;
            SetDefault();
        }

        /// <summary>
        /// 默认为基频信号
        /// </summary>
        private void SetDefault()
        {
            m_nDataType = DATA_TYPE_BASE_FREQ;
        }

    }
    /// <summary>
    /// Save the parameter of a cable: quality of unit length , elasticity modulus and so on.
    /// </summary>
    public class CableAlgParam
    {
        public const string  XML_CableALGPARAM="CableAlgParam";

        private const string xml_CableName = "CableName";
        private const string xml_CableTyoe = "CableTyoe";//第一种为桥吊杆
        private const string xml_CableID = "CableID";//在桥上的编号
        private const string xml_CableSerialNumber = "CableSerialNumber";
        /// <summary>
        /// These are the values of m_nCableType. The constructor never sets that field, so a new
        /// instance has type 0, CABLE_TYPE_ARCH_BRIDGE.
        /// </summary>
        public const int CABLE_TYPE_ARCH_BRIDGE = 0;//拱桥吊杆
        public const int CABLE_TYPE_SKEW_BRIDGE = 1;//斜拉桥
        public const int CABLE_TYPE_POISE_BRIDGE_MAIN = 2;//自锚式悬索桥 主缆
        public const int CABLE_TYPE_POISE_BRIDGE_DROP= 3;//自锚式悬索桥吊杆

        private const string xml_CableLength = "CableLength";
        private const string xml_CableDia = "CableDia";
        private const string xml_CableDensity = "CableDensity";
        private const string xml_CableElasticity = "CableElasticity";//弹性模量
        private const string xml_CableDescrip = "CableDescrip";
        private const string xml_CableNUnit = "CableNUnit";
        private const string xml_CableWeight = "CableWeight";

        public string m_strCableName;
        public int m_nCableType;//指明是桥吊杆或自锚式悬索桥
        public string m_strCableSerialNumber;
        public int m_ID;//在桥梁中的编号
        public float m_fltCableLength;
        public float m_fltCableDia;
        public float m_fltCableDensity;
        public float m_fltCableElasticity;
        public string m_strCableDescrip;
        public string m_strCableNUnit;
        /// <summary>
        /// Written and read under the CableWeight element, with a default of 1.
        /// </summary>
        public float m_strCableWeight;
        public string GetCableName()
        {
            string strCableName;
            strCableName = "";
            // With no name set, a label is built from the ID followed by CablePanel._dCableINDEX.
            // For example, m_ID 3 gives "3" plus that value's text. A stored name is returned
            // unchanged.
            if (string.IsNullOrEmpty(m_strCableName))
            {
                strCableName = string.Format("{0}{1}", m_ID, CablePanel._dCableINDEX);
            }
            else
                strCableName = m_strCableName;
            return strCableName;
        }
        public bool IsSameParam(CableAlgParam param)
        {
            // Only the ID, type, length, diameter, density and elasticity are compared. Two cables
            // that differ only in name, serial number, description, unit or weight count as the
            // same. A null argument throws NullReferenceException here.
            if (m_ID != param.m_ID)
                return false;
            if (!SignalAttri.IsValueEqual(m_fltCableLength, param.m_fltCableLength))
                return false;
            if (!SignalAttri.IsValueEqual(m_fltCableDia, param.m_fltCableDia))
                return false;
            if (!SignalAttri.IsValueEqual(m_fltCableDensity, param.m_fltCableDensity))
                return false;
            if (!SignalAttri.IsValueEqual(m_fltCableElasticity, param.m_fltCableElasticity))
                return false;
            if (m_nCableType != param.m_nCableType)
                return false;
            return true;
        }
        public CableAlgParam Clone()
        {
            // This is a shallow copy. Every field is a number or an immutable string, so later
            // changes to the copy do not reach the original. The copy keeps the same serial
            // number.
            return (CableAlgParam)this.MemberwiseClone();
        }
        public void ReadAlgParam(XmlNode node)
        {
            // This expects the CableAlgParam element written by SaveAlgParam, not its parent.
            // Every child node is visited, and text or comment nodes match no case and are
            // skipped. If an element name repeats, the last one wins.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);

            }
        }
        protected void SetValue(string strName, string strValue)
        {
            switch (strName)
            {
                case xml_CableTyoe:
                    // On malformed text, TryParse writes 0 into the field rather than leaving the
                    // old value, so a bad CableID becomes ID 0.
                    int.TryParse(strValue, out m_nCableType);
                    break;
                case xml_CableID:
                    int.TryParse(strValue, out m_ID);
                    break;
                case xml_CableName:
                    m_strCableName = strValue;
                    break;
                case xml_CableSerialNumber:
                    m_strCableSerialNumber = strValue;
                    break;
                case xml_CableLength:
                    // float.TryParse uses the current culture, the same culture ToString uses in
                    // SaveAlgParam. A file written under a culture with a comma decimal separator
                    // may therefore parse differently elsewhere.
                    float.TryParse(strValue, out m_fltCableLength);
                    break;
                case xml_CableDia:
                    float.TryParse(strValue, out m_fltCableDia);
                    break;
                case xml_CableDensity:
                    float.TryParse(strValue, out m_fltCableDensity);
                    break;
                case xml_CableElasticity:
                    float.TryParse(strValue, out m_fltCableElasticity);
                    break;
                case xml_CableDescrip:
                    m_strCableDescrip = strValue;
                    break;
                case xml_CableNUnit:
                    m_strCableNUnit = strValue;
                    break;
                case xml_CableWeight:
                    float .TryParse(strValue, out m_strCableWeight );
                    break;
                // Names not listed here are ignored, so unknown elements in the file do no harm.
                default:
                    break;
            }

        }
        public void SaveAlgParam(XmlElement node)
        {
            XmlElement xmlEle, xmlPa;
            // All fields go inside one CableAlgParam wrapper element, and ReadAlgParam must be
            // handed that wrapper.
            xmlPa = node.OwnerDocument.CreateElement(XML_CableALGPARAM);
            {
                // Each block reuses xmlEle for one field. The write order matches no requirement
                // of ReadAlgParam, which looks up fields by name.
                xmlEle = node.OwnerDocument.CreateElement(xml_CableTyoe);
                xmlEle.InnerText = m_nCableType.ToString();
                xmlPa.AppendChild(xmlEle);
            }
            {
                xmlEle = node.OwnerDocument.CreateElement(xml_CableID);
                xmlEle.InnerText = m_ID.ToString();
                xmlPa.AppendChild(xmlEle);
            }
            {
                xmlEle = node.OwnerDocument.CreateElement(xml_CableName);
                xmlEle.InnerText = m_strCableName;
                xmlPa.AppendChild(xmlEle);
            }
            {
                xmlEle = node.OwnerDocument.CreateElement(xml_CableSerialNumber);
                xmlEle.InnerText = m_strCableSerialNumber;
                xmlPa.AppendChild(xmlEle);
            }
            {
                xmlEle = node.OwnerDocument.CreateElement(xml_CableLength);
                xmlEle.InnerText = m_fltCableLength.ToString();
                xmlPa.AppendChild(xmlEle);
            }
            {
                xmlEle = node.OwnerDocument.CreateElement(xml_CableDia);
                xmlEle.InnerText = m_fltCableDia.ToString();
                xmlPa.AppendChild(xmlEle);
            }
            {
                xmlEle = node.OwnerDocument.CreateElement(xml_CableDensity);
                xmlEle.InnerText = m_fltCableDensity.ToString();
                xmlPa.AppendChild(xmlEle);
            }
            {
                xmlEle = node.OwnerDocument.CreateElement(xml_CableElasticity);
                xmlEle.InnerText = m_fltCableElasticity.ToString();
                xmlPa.AppendChild(xmlEle);
            }
            {
                xmlEle = node.OwnerDocument.CreateElement(xml_CableDescrip);
                xmlEle.InnerText = m_strCableDescrip;
                xmlPa.AppendChild(xmlEle);
            }
            {
                xmlEle = node.OwnerDocument.CreateElement(xml_CableNUnit);
                xmlEle.InnerText = m_strCableNUnit;
                xmlPa.AppendChild(xmlEle);
            }
            {
                xmlEle = node.OwnerDocument.CreateElement(xml_CableWeight);
                xmlEle.InnerText = m_strCableWeight.ToString();
                xmlPa.AppendChild(xmlEle);
            }
            // The wrapper is attached to node only after all its children are filled in.
            node.AppendChild(xmlPa);
        }
        public CableAlgParam()
        {
            m_strCableName = "";
            // Each new instance gets a fresh GUID string as its serial number. ReadAlgParam
            // replaces it when the XML carries CableSerialNumber.
            m_strCableSerialNumber = Guid.NewGuid().ToString();
            // These starting values are length 1, diameter 0.1, density 1, elasticity 2 and weight
            // 1. They remain in effect for any element the loaded XML lacks.
            m_fltCableLength = 1;
            m_fltCableDia = 0.1f;
            m_fltCableDensity = 1;
            m_fltCableElasticity = 2;
            m_strCableDescrip = "";
            m_strCableNUnit = "";
            m_strCableWeight = 1;
        }

    }

}
