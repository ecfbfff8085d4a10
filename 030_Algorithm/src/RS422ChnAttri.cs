/*
 * RS422 channel attributes add a data index and a split count to the base hardware attributes.
 * Both are stored as XML child elements after the base ones.
 */
using ObdeVio;
using System.Xml;
using System.Windows.Forms;

namespace Algorithm
{
    //RS422通道属性
    public class RS422ChnAttri : HardChnAttri
    {
        public const string XML_SPLITCOUNT = "SplitCount";

        public int m_nDataIndex;
        public int m_nSplitCount;

        public RS422ChnAttri()
        {
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            base.SaveSignalAttri(node);
            // LoadSignalAttri reads these same element names, so the two methods must stay in
            // step.
            ExtFun.AddChild(node, XML_DATAINDEX, m_nDataIndex);
            ExtFun.AddChild(node, XML_SPLITCOUNT, m_nSplitCount);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            base.LoadSignalAttri(node);
            ExtFun.GetValue(node, XML_DATAINDEX, ref m_nDataIndex);
            ExtFun.GetValue(node, XML_SPLITCOUNT, ref m_nSplitCount);
        }
    }
}
