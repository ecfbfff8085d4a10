using TalveDor;
using System.Xml;
using System.Globalization;

namespace Algorithm
{
    /// <summary>
    /// Settings for a swept-frequency signal; adds one frequency value to the base signal settings.
    /// </summary>
    public class SaoFreqAttri : SignalAttri
    {
        public const string XML_FREQVALUE = "FreqValue";

        public float m_fltFreqValue;

        public SaoFreqAttri()
        {
            m_fltFreqValue = 0.0f;
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement subNode;

            subNode = node.OwnerDocument.CreateElement(XML_FREQVALUE);
            // Written with the current culture's number format; the load reads a decimal comma or
            // a decimal point, so the file parses the same under any culture.
            subNode.InnerText = m_fltFreqValue.ToString();
            node.AppendChild(subNode);

            base.SaveSignalAttri(node);
        }

        public override void LoadSignalAttri(System.Xml.XmlNode node)
        {
            XmlNode subNode;

            subNode = node.SelectSingleNode(XML_FREQVALUE);
            if (subNode != null)
            {
                // A missing element leaves the value unchanged; unparsable text sets it to 0.
                if (!float.TryParse(subNode.InnerText, NumberStyles.Float, CultureInfo.CurrentCulture, out m_fltFreqValue))
                    float.TryParse(subNode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out m_fltFreqValue);
            }

            base.LoadSignalAttri(node);
        }
    }
}
