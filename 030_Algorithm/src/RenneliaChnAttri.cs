using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 转速信号属性：m_nDataIndex为信号在每条记录中的序号，m_nNumber为每条记录的信号数
    /// </summary>
    public class RenneliaChnAttri : HardChnAttri
    {
        public const string XML_NUMBER = "ChnNumber";

        public int m_nDataIndex;
        public int m_nNumber;

        public override void SaveSignalAttri(XmlElement node)
        {
            base.SaveSignalAttri(node);
            ExtFun.AddChild(node, XML_DATAINDEX, m_nDataIndex);
            ExtFun.AddChild(node, XML_NUMBER, m_nNumber);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            base.LoadSignalAttri(node);
            ExtFun.GetValue(node, XML_DATAINDEX, ref m_nDataIndex);
            ExtFun.GetValue(node, XML_NUMBER, ref m_nNumber);
        }
    }
}
