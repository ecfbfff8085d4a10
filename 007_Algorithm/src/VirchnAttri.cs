/*
 * Signal attributes with a data index, which is saved and loaded as a DataIndex child before the
 * base attributes.
 */
using ObdeVio;
using System.Xml;

namespace Algorithm
{
    public class VirchnAttri : SignalAttri
    {
        public const string XML_DATAINDEX = "DataIndex";

        public int m_DataIndex;

        public VirchnAttri()
        {
        }
    
        public override SignalAttri Clone()
        {
            // Returns null if base.Clone yields an object of another class.
            VirchnAttri newAttri = base.Clone() as VirchnAttri;
            return newAttri;
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            ExtFun.AddChild(node, XML_DATAINDEX, m_DataIndex);

            base.SaveSignalAttri(node);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            ExtFun.GetValue(node, XML_DATAINDEX, ref m_DataIndex);

            base.LoadSignalAttri(node);
        }
    }
}
