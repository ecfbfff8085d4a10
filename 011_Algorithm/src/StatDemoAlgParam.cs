/*
 * Holds the settings for a statistics algorithm: a block size and two flags for whether to compute
 * the maximum and the minimum. It can compare two settings objects, copy one, and write and read
 * the settings as child elements of an XML node. Elements that are missing on load leave the
 * current values unchanged.
 */
using System.Xml;

namespace Algorithm
{
    public class StatDemoAlgParam
    {
        public const string XML_STATALGPARAM = "StatAlgParam";
        protected const string XML_BLOCKSIZE = "BlockSize";
        protected const string XML_STATMAX = "StatMax";
        protected const string XML_STATMIN = "StatMin";

        public int m_BlockSize;
        public bool m_StatMax;
        public bool m_StatMin;

        /// <summary>
        /// These defaults stay in place for any element that LoadAlgParam does not find.
        /// </summary>
        public StatDemoAlgParam()
        {
            m_BlockSize = 1024;
            m_StatMax = true;
            m_StatMin = true;
        }

        /// <summary>
        /// param must be non-null. Returns true only when all three fields match.
        /// </summary>
        public bool IsSameParam(StatDemoAlgParam param)
        {
            if ((m_BlockSize != param.m_BlockSize) || 
                (m_StatMax != param.m_StatMax) ||
                (m_StatMin != param.m_StatMin)) return false;

            return true;
        }

        public StatDemoAlgParam Clone()
        {
            // MemberwiseClone makes a shallow copy, but every field is a value type, so the copy
            // shares no state with the original.
            return MemberwiseClone() as StatDemoAlgParam;
        }

        public void SaveAlgParam(XmlElement node)
        {
            XmlElement eleBlockSize = node.OwnerDocument.CreateElement(XML_BLOCKSIZE);
            eleBlockSize.InnerText = m_BlockSize.ToString();
            node.AppendChild(eleBlockSize);

            XmlElement eleMax = node.OwnerDocument.CreateElement(XML_STATMAX);
            // bool.ToString writes "True" or "False", which bool.TryParse reads back without
            // regard to case.
            eleMax.InnerText = m_StatMax.ToString();
            node.AppendChild(eleMax);

            XmlElement eleMin = node.OwnerDocument.CreateElement(XML_STATMIN);
            eleMin.InnerText = m_StatMin.ToString();
            node.AppendChild(eleMin);
        }

        public void LoadAlgParam(XmlNode node)
        {
            XmlNode xmlNodeTmp;

            xmlNodeTmp = node.SelectSingleNode(XML_BLOCKSIZE);
            if (xmlNodeTmp != null)
            {
                // When TryParse fails, it sets the out field to 0 (or false for the flags), so
                // text that is present but malformed replaces the existing value.
                int.TryParse(xmlNodeTmp.InnerText, out m_BlockSize);
            }

            xmlNodeTmp = node.SelectSingleNode(XML_STATMAX);
            if (xmlNodeTmp != null)
            {
                bool.TryParse(xmlNodeTmp.InnerText, out m_StatMax);
            }

            xmlNodeTmp = node.SelectSingleNode(XML_STATMIN);
            if (xmlNodeTmp != null)
            {
                bool.TryParse(xmlNodeTmp.InnerText, out m_StatMin);
            }
        }
    }
}
