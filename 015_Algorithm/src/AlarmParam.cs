/*
 * Holds one alarm setting (a type code and two float thresholds) and moves it to and from XML.
 * Save writes only the values that differ from the constructor defaults. Load walks the child
 * elements and passes each name and text to SetValue, which ignores names it does not know. Load
 * overwrites only the fields it finds, so call it on a fresh instance for the others to keep their
 * defaults.
 */
using System.Globalization;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 告警参数
    /// </summary>
    public class AlarmParam
    {
        public const string XML_ALARM_PARAM = "AlarmParam";
        protected const string XML_TYPE = "AlarmType";
        protected const string XML_LEVEL1 = "Level1";
        protected const string XML_LEVEL2 = "Level2";

        /// <summary>
        /// These are the codes stored in m_AlarmType; NONE is also what a new instance holds, since
        /// the byte field starts at zero.
        /// </summary>
        public const int NONE_ALARM_TYPE = 0;
        public const int LOW_ALARM_TYPE = 1;
        public const int HIGH_ALARM_TYPE = 2;
        public const int WINDOWIN_ALARM_TYPE = 3;
        public const int WINDOWOUT_ALARM_TYPE = 4;

        public byte m_AlarmType;
        public float m_Level1, m_Level2;

        public AlarmParam()
        {
            m_Level1 = 1;
            m_Level2 = 2;
        }

        /// <summary>
        /// Every field is a value type, so the copy shares no state with the source.
        /// </summary>
        public AlarmParam Clone()
        {
            return this.MemberwiseClone() as AlarmParam;
        }

        /// <summary>
        /// Compares exactly against the constructor defaults, so true means Save would write no
        /// child elements.
        /// </summary>
        public bool IsDefaultParam()
        {
            return (m_AlarmType == NONE_ALARM_TYPE && m_Level1 == 1 && m_Level2 == 2);
        }

        public bool IsSameParam(AlarmParam param)
        {
            if (m_AlarmType != param.m_AlarmType)
                return false;
            if (!SignalAttri.IsValueEqual(m_Level1, param.m_Level1))
                return false;
            if (!SignalAttri.IsValueEqual(m_Level2, param.m_Level2))
                return false;
            return true;
        }

        /// <summary>
        /// Appends child elements to node and adds nothing for a default instance.
        /// </summary>
        public void Save(XmlElement node)
        {
            XmlElement element;
            if (m_AlarmType != NONE_ALARM_TYPE)
            {
                element = node.OwnerDocument.CreateElement(XML_TYPE);
                element.InnerText = m_AlarmType.ToString();
                node.AppendChild(element);
            }
            if (m_Level1 != 1)
            {
                element = node.OwnerDocument.CreateElement(XML_LEVEL1);
                // Levels are written with the current culture; Load reads a decimal comma or a
                // decimal point, so a file reads back the same under another locale.
                element.InnerText = m_Level1.ToString();
                node.AppendChild(element);
            }
            if (m_Level2 != 2)
            {
                element = node.OwnerDocument.CreateElement(XML_LEVEL2);
                element.InnerText = m_Level2.ToString();
                node.AppendChild(element);
            }
        }

        public void Load(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
                SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
        }

        protected bool SetValue(string nodeName, string nodeValue)
        {
            switch (nodeName)
            {
                case XML_TYPE:
                    // If the text is not a valid byte, TryParse sets the type to zero, which is
                    // NONE.
                    byte.TryParse(nodeValue, out m_AlarmType);
                    break;
                case XML_LEVEL1:
                    // For example, "1,5" under a decimal-point culture fails the first parse, then
                    // reads as 1.5 after the comma swap; if both parses fail, the level becomes 0.
                    if (!float.TryParse(nodeValue, NumberStyles.Float, CultureInfo.CurrentCulture, out m_Level1))
                        float.TryParse(nodeValue.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out m_Level1);
                    break;
                case XML_LEVEL2:
                    if (!float.TryParse(nodeValue, NumberStyles.Float, CultureInfo.CurrentCulture, out m_Level2))
                        float.TryParse(nodeValue.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out m_Level2);
                    break;
            }
            // Always returns true; unmatched element names are skipped without error.
            return true;
        }
    }
}
