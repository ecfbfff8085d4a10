/*
 * Holds the shear-wave settings (trigger value, delay and sample times, depth, distance,
 * calibration value) and the source signal's type and serial number. ReadAlgParam and SaveAlgParam
 * move them to and from XML, one child element per field, matched by name. The constructor
 * supplies defaults that remain in effect for fields the XML does not contain.
 */
using System.Xml;

namespace ViewControl
{
    public class ShearWaveSingleParam
    {
        public const string XML_SHEARWAVESINGLEPARAM = "ShearWaveSingleParam";

        /// <summary>
        /// xml node names
        /// </summary>
        protected const string TrigValue    = "TrigValue";
        /// <summary>
        /// Element names are matched exactly when reading, so renaming one orphans values saved
        /// under the old name.
        /// </summary>
        protected const string DelayTime    = "DelayTime";
        protected const string SampleTime   = "SampleTime";
        protected const string Depth        = "Depth";
        protected const string Distance     = "Distance";
        protected const string CalValue     = "CalValue";
        protected const string XML_SOURCESIGNALTYPE = "SourceSignalType";
        protected const string XML_STRSOURCESIGNALSERIALNUMBER = "strSourceSignalSerialNumber";

        public int m_nSourceSignalType;
        /// <summary>
        /// Not set by the constructor, so it is null until it is assigned or read from XML.
        /// </summary>
        public string m_strSourceSignalSerialNumber;

        public int m_nTrigValue;
        public float m_fltDelayTime;
        public float m_fltSampleTime;
        public int m_nDepth;
        public float m_fltDistance;
        public float m_fltCalValue;
        public ShearWaveSingleParam()
        {
            // Defaults used until XML or a setter overrides them: trigger value 5, delay 0.1 s,
            // sample time 0.6 s, depth 50, distance 1 and calibration value 0.2.
            m_nTrigValue = 5;
            m_fltDelayTime = 0.1f;
            m_fltSampleTime = 0.6f;
            m_nDepth = 50;
            m_fltDistance = 1;
            m_fltCalValue = 0.2f;
        }

        public bool IsSameParam(ShearWaveSingleParam param)
        {
            // Compares trigger value, delay time, sample time, depth and calibration value by
            // exact equality.
            if (m_nTrigValue != param.m_nTrigValue || m_fltDelayTime != param.m_fltDelayTime
                || m_fltSampleTime != param.m_fltSampleTime || m_nDepth != param.m_nDepth || m_fltCalValue != param.m_fltCalValue)
            {
                return false;
            }
            return true;
        }

        public ShearWaveSingleParam Clone()
        {
            // Every field is a value type or a string, so the memberwise copy can be changed
            // without affecting the original.
            ShearWaveSingleParam ret = (ShearWaveSingleParam)this.MemberwiseClone();
            return ret;
        }

        /// <summary>
        /// 使用XML配置ALG参数
        /// </summary>
        public void ReadAlgParam(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                // Each child is looked up by its element name, so element order does not matter
                // and unknown elements are skipped.
                SetValue(node.ChildNodes[i],node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }

        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case TrigValue:
                    // TryParse writes 0 to the field when the text does not parse, so a malformed
                    // value replaces the default with 0 rather than keeping it.
                    int.TryParse(strValue, out m_nTrigValue);
                    break;
                case DelayTime:
                    float.TryParse(strValue, out m_fltDelayTime);
                    break;
                case SampleTime:
                    // Float parsing uses the current culture, the same one ToString uses in
                    // SaveAlgParam, so "0.6" and "0,6" are read according to that culture.
                    float.TryParse(strValue, out m_fltSampleTime);
                    break;
                case Depth:
                    int.TryParse(strValue, out m_nDepth);
                    break;
                case Distance:
                    float.TryParse(strValue, out m_fltDistance);
                    break;
                case CalValue:
                    float.TryParse(strValue, out m_fltCalValue);
                    break;
                case XML_SOURCESIGNALTYPE:
                    int.TryParse(strValue, out m_nSourceSignalType);
                    break;
                case XML_STRSOURCESIGNALSERIALNUMBER:
                    m_strSourceSignalSerialNumber = strValue;
                    break;
                default:
                    break;
            }
            
        }

        /// <summary>
        /// 使用XML保存ALG参数
        /// </summary>
        public void SaveAlgParam(XmlElement node)
        {
            XmlElement xmlelem;
            // Appends eight child elements to the given node in a fixed order; the order does not
            // affect reading, which matches by name.
            xmlelem = node.OwnerDocument.CreateElement(DelayTime);
            xmlelem.InnerText = m_fltDelayTime.ToString();
            node.AppendChild(xmlelem);

            xmlelem = node.OwnerDocument.CreateElement(TrigValue);
            xmlelem.InnerText = m_nTrigValue.ToString();
            node.AppendChild(xmlelem);

            xmlelem = node.OwnerDocument.CreateElement(SampleTime);
            xmlelem.InnerText = m_fltSampleTime.ToString();
            node.AppendChild(xmlelem);

            xmlelem = node.OwnerDocument.CreateElement(Depth);
            xmlelem.InnerText = m_nDepth.ToString();
            node.AppendChild(xmlelem);

            xmlelem = node.OwnerDocument.CreateElement(Distance);
            xmlelem.InnerText = m_fltDistance.ToString();
            node.AppendChild(xmlelem);

            xmlelem = node.OwnerDocument.CreateElement(CalValue);
            xmlelem.InnerText = m_fltCalValue.ToString();
            node.AppendChild(xmlelem);

            xmlelem = node.OwnerDocument.CreateElement(XML_SOURCESIGNALTYPE);
            xmlelem.InnerText = m_nSourceSignalType.ToString();
            node.AppendChild(xmlelem);

            xmlelem = node.OwnerDocument.CreateElement(XML_STRSOURCESIGNALSERIALNUMBER);
            // The serial number is written as stored; it is null when SetTrigSignal was never
            // called and no XML supplied it.
            xmlelem.InnerText = m_strSourceSignalSerialNumber;
            node.AppendChild(xmlelem);
        }
    }
}
