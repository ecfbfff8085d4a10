/*
 * Holds the acoustic base settings as public fields with defaults: reference sound pressure and
 * intensity, temperature, pressure, humidity and analysis block size. It compares them, copies
 * them, and reads or writes them as child elements of an XML node. LoadParam passes each child to
 * SetValue, which matches it by element name, so SaveParam's element names and SetValue's cases
 * must stay aligned.
 */
using System.Linq;
using System.Xml;
using System.Collections.Generic;

namespace Algorithm
{
    public class SoundBaseParam
    {
        /// <summary>
        /// Element name for the whole parameter block; LoadParam and SaveParam do not use it and
        /// work on the node they are given.
        /// </summary>
        public const string XML_SOUNDBASEPARAM = "SoundBaseParam";

        /// <summary>
        /// A copy taken from AcousticsParams.avaliableAnalysisCount when the type is first
        /// initialized.
        /// </summary>
        public static readonly List<int> AnalysisBlockSizeList = AcousticsParams.avaliableAnalysisCount.ToList();

        protected const string XML_BASESOUND = "BaseSoundPress";
        protected const string XML_BASESTRENG = "BaseSoundStreng";

        //气温
        protected const string XML_ENVIROTEMPERATURE = "EnviroTemperature";
        //气压
        protected const string XML_ENVIROPRESSURE = "EnviroPressure";
        //湿度
        protected const string XML_HUMIDITY = "Humidity";
        //分析块大小
        protected const string XML_ANALYSISBLOCKSIZE = "AnalysisBlockSize";

        //声压
        public float m_fltBaseSoundPress = 20f;

        //声强
        public float m_fltBaseSoundStreng = 1f;

        //气温
        public float m_fltEnviroTemperature = 23;

        //气压
        public double m_dbEnviroPressure = 1.01325;

        //湿度
        public float m_fltHumidity = 50;

        //分析块大小
        public int m_AnalysisBlockSize = 1024;

        /// <summary>
        /// The reference intensity field is left out of the comparison, so two sets that differ
        /// only there count as the same.
        /// </summary>
        public bool IsSameParam(SoundBaseParam param)
        {
            if (!(SignalAttri.IsValueEqual(m_fltBaseSoundPress, param.m_fltBaseSoundPress)
                && SignalAttri.IsValueEqual(m_fltEnviroTemperature, param.m_fltEnviroTemperature)
                && SignalAttri.IsValueEqual(m_dbEnviroPressure, param.m_dbEnviroPressure)
                && SignalAttri.IsValueEqual(m_fltHumidity, param.m_fltHumidity)
                && SignalAttri.IsValueEqual(m_AnalysisBlockSize, param.m_AnalysisBlockSize)
                ))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A memberwise copy is enough because every instance field is a value type, so the clone
        /// shares nothing with the original.
        /// </summary>
        public SoundBaseParam Clone()
        {
            SoundBaseParam par = MemberwiseClone() as SoundBaseParam;
            return par;
        }

        #region//文件读写
        public void LoadParam(XmlNode node)
        {
            // Children with unknown names are ignored and missing ones keep their current values,
            // so a partial node overrides only what it contains.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                this.SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }

        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case XML_BASESOUND:
                    // A malformed value becomes zero instead of keeping the default.
                    m_fltBaseSoundPress = (float)SPWHelper.ReadNumber(strValue);
                    break;

                case XML_BASESTRENG:
                    m_fltBaseSoundStreng = (float)SPWHelper.ReadNumber(strValue);
                    break;
                case XML_ENVIROTEMPERATURE:
                    m_fltEnviroTemperature = (float)SPWHelper.ReadNumber(strValue);
                    break;
                case XML_ENVIROPRESSURE:
                    m_dbEnviroPressure = SPWHelper.ReadNumber(strValue);
                    break;
                case XML_HUMIDITY:
                    m_fltHumidity = (float)SPWHelper.ReadNumber(strValue);
                    break;
                case XML_ANALYSISBLOCKSIZE:
                    // TryParse sets the block size to 0 on a non-integer value, and no check
                    // against AnalysisBlockSizeList happens here.
                    int.TryParse(strValue, out m_AnalysisBlockSize);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Values are written with the current culture; SetValue reads them with that culture or
        /// else with a decimal comma or point, so a file moved between such locales reads the same.
        /// </summary>
        public void SaveParam(XmlElement node)
        {
            // Each field becomes one child element named by the same constant that SetValue
            // switches on; existing children of the node are left in place.
            XmlElement element = node.OwnerDocument.CreateElement(XML_BASESOUND);
            element.InnerText = m_fltBaseSoundPress.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_BASESTRENG);
            element.InnerText = m_fltBaseSoundStreng.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_ENVIROTEMPERATURE);
            element.InnerText = m_fltEnviroTemperature.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_ENVIROPRESSURE);
            element.InnerText = m_dbEnviroPressure.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_HUMIDITY);
            element.InnerText = m_fltHumidity.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_ANALYSISBLOCKSIZE);
            element.InnerText = m_AnalysisBlockSize.ToString();
            node.AppendChild(element);
        }
        #endregion
    }
}
