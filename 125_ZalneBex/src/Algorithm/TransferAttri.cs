using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 传递函数类信号的属性：算法参数、数据索引和参考点的模态参数
    /// </summary>
    public class TransferAttri : SignalAttri
    {
        protected const string XML_DATAINDEX = "DataIndex";
        protected const string XML_FRFALGPARAM = "FrfAlgParam";
        protected const string XML_REFMODALPARAM = "RefModalParam";

        /// <summary>
        /// 传递函数算法参数
        /// </summary>
        public FRFAlgParam m_FRFAlgParam = new FRFAlgParam();
        /// <summary>
        /// 数据索引
        /// </summary>
        public int m_nDataIndex;
        /// <summary>
        /// 参考点的模态参数
        /// </summary>
        public ModalParam m_RefModalInfo = new ModalParam();

        public override void SaveSignalAttri(XmlElement node)
        {
            ExtFun.AddChild(node, XML_DATAINDEX, m_nDataIndex);
            XmlElement child = node.OwnerDocument.CreateElement(XML_FRFALGPARAM);
            m_FRFAlgParam.SaveAlgParam(child);
            node.AppendChild(child);
            child = node.OwnerDocument.CreateElement(XML_REFMODALPARAM);
            m_RefModalInfo.Save(child);
            node.AppendChild(child);
            base.SaveSignalAttri(node);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            ExtFun.GetValue(node, XML_DATAINDEX, ref m_nDataIndex);
            XmlNode child = node.SelectSingleNode(XML_FRFALGPARAM);
            if (child != null)
            {
                m_FRFAlgParam.ReadAlgParam(child);
            }
            child = node.SelectSingleNode(XML_REFMODALPARAM);
            if (child != null)
            {
                m_RefModalInfo.Load(child);
            }
            base.LoadSignalAttri(node);
        }

        public override SignalAttri Clone()
        {
            TransferAttri attri = (TransferAttri)base.Clone();
            attri.m_FRFAlgParam = m_FRFAlgParam.Clone();
            attri.m_RefModalInfo = m_RefModalInfo.Clone();
            return attri;
        }
    }
}
