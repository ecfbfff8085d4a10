/*
 * Extends the base signal attribute with one integer data type, saved and loaded as a "DataType"
 * child element. ShearWaveDoubleSignal passes this value to the data operator when it reads
 * blocks.
 */
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    public class ShearWaveDoubleAttri : SignalAttri
    {
        protected const string XML_DATATYPE = "DataType";
        public int m_nDataType;
        public override void LoadSignalAttri(XmlNode node)
        {
            XmlNode xDataType = node.SelectSingleNode(XML_DATATYPE);
            if (xDataType != null)
            {
                // A missing element leaves the field unchanged; text that does not parse sets it
                // to 0 because TryParse zeroes its out argument.
                int.TryParse(xDataType.InnerText, out m_nDataType);
            }

            base.LoadSignalAttri(node);
        }
        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement xDataType = node.OwnerDocument.CreateElement(XML_DATATYPE);

            xDataType.InnerText = m_nDataType.ToString();

            node.AppendChild(xDataType);

            base.SaveSignalAttri(node);
        }
        public override SignalAttri Clone()
        {
            // The cast requires the base Clone to create a ShearWaveDoubleAttri instance.
            ShearWaveDoubleAttri attri = (ShearWaveDoubleAttri)base.Clone();
            return attri;
        }
    }
}
