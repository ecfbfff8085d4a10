/*
 * Extends SignalAttri with an integer data type stored in a DataType child element. Loading reads
 * that element before delegating to the base class, and saving appends it before the base class
 * writes its own content.
 */
using Algorithm;
using System.Xml;

namespace ViewControl
{
    public class ShearWaveSingleAttri : SignalAttri
    {
        protected const string XML_DATATYPE = "DataType";

        /// <summary>
        /// 0 剪切波原始数据，1 表示ratio数据
        /// </summary>
        public int m_nDataType = 0;

        public override void LoadSignalAttri(XmlNode node)
        {
            XmlNode datatypeNode = node.SelectSingleNode(XML_DATATYPE);
            if (datatypeNode != null)
            {
                // If the element is missing, the current value stays. If its text fails to parse,
                // TryParse sets the value to 0.
                int.TryParse(datatypeNode.InnerText, out m_nDataType);
            }
            base.LoadSignalAttri(node);
        }
        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement datatypeNode = node.OwnerDocument.CreateElement(XML_DATATYPE);
            datatypeNode.InnerText = m_nDataType.ToString();
            node.AppendChild(datatypeNode);
            base.SaveSignalAttri(node);
        }
        public override SignalAttri Clone()
        {
            // The cast throws InvalidCastException unless base.Clone returns an instance of this
            // runtime type.
            ShearWaveSingleAttri attri = (ShearWaveSingleAttri)base.Clone();
            return attri;
        }
    }
}
