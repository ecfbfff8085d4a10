/*
 * Keeps the envelope parameters alongside the base signal attributes and round-trips them through
 * XML. On load, an EnvelopeParam child element is read if present. On save, it is always written,
 * and the base class handles the rest of the node.
 */
using System.Xml;

namespace Algorithm
{
    public class EnvelopeAttri : SignalAttri
    {

        public EnvelopeParam m_Param;
        public override SignalAttri Clone()
        {
            EnvelopeAttri pAtt = (EnvelopeAttri)base.Clone();
            m_Param = m_Param.Clone();
            return pAtt;
        }
        public override void LoadSignalAttri(XmlNode node)
        {
            XmlNode pEnvelopeNode = node.SelectSingleNode("EnvelopeParam");
            // Without an EnvelopeParam element, m_Param keeps its current values, the defaults
            // from the constructor for a fresh object, and only the base attributes are loaded.
            if (pEnvelopeNode != null)
            {
                m_Param.LoadParam(pEnvelopeNode);
            }

            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement pEnvelopeNode = node.OwnerDocument.CreateElement("EnvelopeParam");
            m_Param.SaveParam(pEnvelopeNode);
            node.AppendChild(pEnvelopeNode);

            base.SaveSignalAttri(node);
        }

        // 混淆器生成的初始化辅助方法（原程序集中缺失），这里不做任何事
        private void Initiate(object o) { }

        public EnvelopeAttri()
        {
            m_Param = new EnvelopeParam();
            Initiate(null);

        }
    }
}
