/*
 * Stores the names, sample frequencies and units of the signal being calibrated and of the
 * standard signal, and persists them in XML. Unlike ReportData, SaveLayOut makes its own
 * SignalInfo element inside the element given. LoadLayOut looks that element up under the node
 * given, so both calls take the parent.
 */
using System.Xml;
using ObdeVio;
namespace CalibrateSystem
{
    public class SignalInfo
    {
        public const string Xml_SignalInfo = "SignalInfo";
        private const string Xml_CaliSignalName = "CaliSignalName";
        private const string Xml_CaliSignalSampleFreq = "CaliSignalSampleFreq";
        private const string Xml_CaliSignalUnit = "CaliSignalUnit";
        private const string Xml_StandardSignalName = "StandardSignalName";
        private const string Xml_StandardSampleFreq = "StandardSampleFreq";
        private const string Xml_StandardSignalUnit = "StandardSignalUnit";
        /// <summary>
        /// Names and units start empty, and both sample frequencies start at 1000.
        /// </summary>
        public SignalInfo()
        {
            m_CaliSignalName = "";
            m_CaliSampleFreq = 1000;
            m_CaliSignalUnit = "";
            m_StandardSignalName = "";
            m_StandardSampleFreq = 1000;
            m_StandardSignalUnit = "";
        }

        //待校信号名
        private string m_CaliSignalName;
        public void SetCaliSignalName(string name)
        {
            m_CaliSignalName = name;
        }
        public string GetCaliSignalName()
        {
            return m_CaliSignalName;
        }

        //待校信号采样频率
        private float m_CaliSampleFreq;
        public void SetCaliSampleFreq(float freq)
        {
            m_CaliSampleFreq = freq;
        }
        public float GetCaliSampleFreq()
        {
            return m_CaliSampleFreq;
        }

        //待校信号单位
        private string m_CaliSignalUnit;
        public void SetCaliSignalUnit(string name)
        {
            m_CaliSignalUnit = name;
        }
        public string GetCaliSignalUnit()
        {
            return m_CaliSignalUnit;
        }

        //标准信号名
        private string m_StandardSignalName;
        public void SetStandardSignalName(string name)
        {
            m_StandardSignalName = name;
        }
        public string GetStandardSignalName()
        {
            return m_StandardSignalName;
        }

        //标准信号采样频率
        private float m_StandardSampleFreq;
        public void SetStandardSampleFreq(float freq)
        {
            m_StandardSampleFreq = freq;
        }
        public float GetStandardSampleFreq()
        {
            return m_StandardSampleFreq;
        }

        //标准信号单位
        private string m_StandardSignalUnit;
        public void SetStandardSignalUnit(string unit)
        {
            m_StandardSignalUnit = unit;
        }
        public string GetStandardSignalUnit()
        {
            return m_StandardSignalUnit;
        }

        /// <summary>
        /// 保存信号信息
        /// </summary>
        /// <param name="element"></param>
        public void SaveLayOut(XmlElement element)
        {
            // The wrapper is built from the parent's document and attached only after all six
            // children are added.
            XmlElement layOut = element.OwnerDocument.CreateElement(Xml_SignalInfo);
            ExtFun.AddChild(layOut, Xml_CaliSignalName, m_CaliSignalName);
            ExtFun.AddChild(layOut, Xml_CaliSignalSampleFreq, m_CaliSampleFreq);
            ExtFun.AddChild(layOut, Xml_CaliSignalUnit, m_CaliSignalUnit);
            ExtFun.AddChild(layOut, Xml_StandardSignalName, m_StandardSignalName);
            ExtFun.AddChild(layOut, Xml_StandardSampleFreq, m_StandardSampleFreq);
            ExtFun.AddChild(layOut, Xml_StandardSignalUnit, m_StandardSignalUnit);
            element.AppendChild(layOut);          
        }

        /// <summary>
        /// 读取信号信息
        /// </summary>
        /// <param name="node"></param>
        public void LoadLayOut(XmlNode node)
        {
            // The child is found by name directly under node, and the six fields are read with the
            // same tag names SaveLayOut uses.
            XmlNode layOut = node.SelectSingleNode(Xml_SignalInfo);
            ExtFun.GetValue(layOut, Xml_CaliSignalName, ref m_CaliSignalName);
            ExtFun.GetValue(layOut, Xml_CaliSignalSampleFreq, ref m_CaliSampleFreq);
            ExtFun.GetValue(layOut, Xml_CaliSignalUnit, ref m_CaliSignalUnit);
            ExtFun.GetValue(layOut, Xml_StandardSignalName, ref m_StandardSignalName);
            ExtFun.GetValue(layOut, Xml_StandardSampleFreq, ref m_StandardSampleFreq);
            ExtFun.GetValue(layOut, Xml_StandardSignalUnit, ref m_StandardSignalUnit);
        }
    }
}
