using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 转速信号属性：m_nDataIndex为信号在每条记录中的序号，m_nNumber为每条记录的信号数；
    /// m_fltDiameter(直径，毫米)和m_fltTrigValue(触发值)取自通道的转速参数(RenneliaChnParam)
    /// </summary>
    public class RenneliaChnAttri : OutStatAttri
    {
        public const string XML_DIAMETER = "Diameter";
        public const string XML_TRIGVALUE = "TrigValue";
        public float m_fltDiameter;
        public float m_fltTrigValue;

        public override void SaveSignalAttri(XmlElement node)
        {
            base.SaveSignalAttri(node);
            ExtFun.AddChild(node, XML_DIAMETER, m_fltDiameter);
            ExtFun.AddChild(node, XML_TRIGVALUE, m_fltTrigValue);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            base.LoadSignalAttri(node);
            ExtFun.GetValue(node, XML_DIAMETER, ref m_fltDiameter);
            ExtFun.GetValue(node, XML_TRIGVALUE, ref m_fltTrigValue);
        }
    }
}
