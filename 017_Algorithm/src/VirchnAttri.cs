/*
 * Signal attribute that adds an expression string, stored as an Express child element next to the
 * base attributes.
 */
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    public class VirchnAttri : SignalAttri
    {
        public const string XML_EXPRESS = "Express";
        public string strExpress;

        public VirchnAttri()
        {
        }

        public override SignalAttri Clone()
        {
            // The as cast gives null if the base clone is not a VirchnAttri.
            VirchnAttri attr = base.Clone() as VirchnAttri;
            return attr;
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            // Express is written before the base fields, and LoadSignalAttri reads it in the same
            // order.
            ExtFun.AddChild(node, XML_EXPRESS, strExpress);
            base.SaveSignalAttri(node);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            ExtFun.GetValue(node, XML_EXPRESS, ref strExpress);
            base.LoadSignalAttri(node);
        }
    }
}
