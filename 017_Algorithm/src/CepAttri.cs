/*
 * Extends the base signal attributes with a window parameter set that is carried through cloning
 * and XML save and load. Clone, save and load all call members on m_WindowParam, so it must be set
 * before any of them runs.
 */
using System.Xml;

namespace Algorithm
{
    public class CepAttri : SignalAttri
    {
        public WindowParam m_WindowParam;

        public override SignalAttri Clone()
        {
            CepAttri Attri = (CepAttri)base.Clone();
            // The cloned window parameters are assigned to the copy.
            Attri.m_WindowParam = m_WindowParam.Clone();

            return Attri;
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement ChildNode;

            // The WindowParam element is appended to the node before the base attributes are
            // written.
            ChildNode = node.OwnerDocument.CreateElement("WindowParam");
            m_WindowParam.Save(ChildNode);
            node.AppendChild(ChildNode);

            base.SaveSignalAttri(node);
        }
        public override void LoadSignalAttri(System.Xml.XmlNode node)
        {
            XmlNode ChildNode;
            ChildNode = node.SelectSingleNode("WindowParam");
            // When the element is absent, m_WindowParam keeps its current values.
            if (ChildNode != null)
            {
                m_WindowParam.Load(ChildNode);
            }

            base.LoadSignalAttri(node);
        }
    }
}
