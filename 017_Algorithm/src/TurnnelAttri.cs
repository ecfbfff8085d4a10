/*
 * Extends the signal attributes with a TunnelAlgParam and a list of signal names, written to XML
 * before the base attributes. Names are stored as a count under NameCount, followed by items
 * SignalNameItem0, SignalNameItem1 and so on. Loading reads the nested parameter element only if
 * it is present.
 */
using System.Xml;
using FlowDesigner;
using System.Windows.Forms;
using ObdeVio; 
namespace Algorithm
{
    public class TurnnelAttri : SignalAttri
    {
        public const string XML_COUNT = "NameCount";
        public const string XML_ITEM = "SignalNameItem";
        public TunnelAlgParam TunAlgParam;

        public string[] SignalNames;
 
       public override void LoadSignalAttri(XmlNode node)
        {
            XmlNode node2 = node.SelectSingleNode(TunnelAlgParam.XML_TUNALGPARAM);
            if (node2 != null)
            {
                TunAlgParam.ReadAlgParamEx(node2);
            }

            int nSignalCount = 0;

            node.GetValue(XML_COUNT, ref nSignalCount);
            // A count of 0 gives an empty name array.
            SignalNames = new string[nSignalCount]; 
            for (int i = 0; i < nSignalCount; i++)
            {
                node.GetValue(XML_ITEM + i, ref SignalNames[i]);
            }

            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            // The parameters go into their own child element named TunAlgParam, which
            // LoadSignalAttri looks up with SelectSingleNode.
            XmlElement node2 = node.OwnerDocument.CreateElement(TunnelAlgParam.XML_TUNALGPARAM);
            TunAlgParam.SaveAlgParamEx(node2);
            node.AppendChild(node2);

            if (GetSignalName() != null)
            {
                node.AddChild(XML_COUNT, SignalNames.Length);
                for (int i = 0; i < SignalNames.Length; i++)
                {
                    node.AddChild(XML_ITEM + i, SignalNames[i]);
                } 
            }

            base.SaveSignalAttri(node);
        }
         
    }
   

}
