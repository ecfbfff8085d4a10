using System.Xml;
using ObdeVio;
using Algorithm;

namespace ZalneBex
{
    /// <summary>
    /// 触发时域信号的属性：加窗参数、重叠率和存储类型
    /// </summary>
    public class TrigTimeAttri : SignalAttri
    {
        protected const string XML_OVERLAP = "Overlap";
        protected const string XML_STORETYPE = "StoreType";
        protected const string XML_WINDOWPARAM = "WindowParam";

        /// <summary>
        /// 加窗参数
        /// </summary>
        public WindowParam m_WindowParam = new WindowParam();
        /// <summary>
        /// 重叠率
        /// </summary>
        public int m_nOverlap;
        /// <summary>
        /// 存储类型：0为时间窗(有重叠)，其它不重叠
        /// </summary>
        public int m_nStoreType;

        public override void SaveSignalAttri(XmlElement node)
        {
            ExtFun.AddChild(node, XML_OVERLAP, m_nOverlap);
            ExtFun.AddChild(node, XML_STORETYPE, m_nStoreType);
            XmlElement child = node.OwnerDocument.CreateElement(XML_WINDOWPARAM);
            m_WindowParam.Save(child);
            node.AppendChild(child);
            base.SaveSignalAttri(node);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            ExtFun.GetValue(node, XML_OVERLAP, ref m_nOverlap);
            ExtFun.GetValue(node, XML_STORETYPE, ref m_nStoreType);
            XmlNode child = node.SelectSingleNode(XML_WINDOWPARAM);
            if (child != null)
            {
                m_WindowParam.Load(child);
            }
            base.LoadSignalAttri(node);
        }

        public override SignalAttri Clone()
        {
            TrigTimeAttri attri = (TrigTimeAttri)base.Clone();
            attri.m_WindowParam = m_WindowParam.Clone();
            return attri;
        }
    }
}
