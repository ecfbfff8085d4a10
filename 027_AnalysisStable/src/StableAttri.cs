using System.Runtime.InteropServices;
using System.Xml;
using Algorithm;

namespace AnalysisStable
{
    /// <summary>
    /// Attribute of a StableSignal: the test and vehicle settings it was computed with and which
    /// output (StableDefine.STAT_*) it carries.
    /// </summary>
    public class StableAttri : SignalAttri
    {
        private const string XML_DATATYPE = "StableDataType";
        public StableAlgParam m_StableAlgParam = new StableAlgParam();
        public StableSpecialParam m_StableSpecialParam = new StableSpecialParam();
        public int m_nDataType;

        public override SignalAttri Clone()
        {
            StableAttri attri = (StableAttri)base.Clone();
            attri.m_StableAlgParam = m_StableAlgParam.Clone();
            attri.m_StableSpecialParam = m_StableSpecialParam.Clone();
            return attri;
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_DATATYPE, ref m_nDataType);
            XmlNode child = node.SelectSingleNode(StableAlgParam.XML_STABLEALGPARAM);
            if (child != null)
            {
                m_StableAlgParam.ReadAlgParam(child);
            }
            child = node.SelectSingleNode(StableSpecialParam.XML_STABLESPECIALPARAM);
            if (child != null)
            {
                m_StableSpecialParam.ReadAlgParam(child);
            }
            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_DATATYPE, m_nDataType);
            XmlElement child = node.OwnerDocument.CreateElement(StableAlgParam.XML_STABLEALGPARAM);
            m_StableAlgParam.SaveAlgParam(child);
            node.AppendChild(child);
            child = node.OwnerDocument.CreateElement(StableSpecialParam.XML_STABLESPECIALPARAM);
            m_StableSpecialParam.SaveAlgParam(child);
            node.AppendChild(child);
            base.SaveSignalAttri(node);
        }
    }

    /// <summary>
    /// Data-file header of a StableSignal; it adds nothing to SignalHeader.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class StableHeader : SignalHeader
    {
    }
}
