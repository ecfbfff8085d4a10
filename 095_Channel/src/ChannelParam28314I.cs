using System;
using System.Xml;

namespace Channel
{
    /// <summary>
    /// 28314调理卡IEPE采集的通道参数：IEPE激励和输入配置
    /// </summary>
    public class ChannelParam28314I : ChannelBaseParam28000
    {
        private const string XML_IEPE = "IEPE";
        private const string XML_INPUTCONFIG = "InputConfig";

        public Single m_fltIEPE;            // IEPE激励
        public String m_strInputConfig;     // 输入配置

        public override void Reset()
        {
            base.Reset();

            m_fltIEPE = 0.0f;
            m_strInputConfig = "";
        }

        public override void Save(XmlElement node)
        {
            base.Save(node);

            XmlElement xe = node.OwnerDocument.CreateElement(XML_IEPE);
            xe.InnerText = m_fltIEPE.ToString();
            node.AppendChild(xe);

            xe = node.OwnerDocument.CreateElement(XML_INPUTCONFIG);
            xe.InnerText = m_strInputConfig;
            node.AppendChild(xe);
        }

        protected override void SetValue(XmlNode node, String strName, String strValue)
        {
            base.SetValue(node, strName, strValue);

            switch (strName)
            {
                case XML_IEPE:
                    Single.TryParse(strValue, out m_fltIEPE);
                    break;
                case XML_INPUTCONFIG:
                    m_strInputConfig = strValue;
                    break;
            }
        }
    }
}
