using System;
using System.Xml;

namespace Channel
{
    /// <summary>
    /// 五网格(28000)一个通道的信息：通道号、调理卡类型、采集类型和该卡的通道参数
    /// </summary>
    public class ChannelInfo28000
    {
        private const string XML_CHNID = "ChnID";
        private const string XML_CARDTYPE = "CardType";         //CARD_TYPE_28000
        private const string XML_MEASURETYPE = "MeasureType";   //CARD_MEASURE_TYPE_28000
        private const string XML_PARAM = "Param";

        public int m_nChnID;
        public int m_nCardType;
        public int m_nMeasureType;
        public ChannelBaseParam28000 m_pChannelParam;

        public ChannelInfo28000()
        {
            m_nChnID = -1;
            m_pChannelParam = new ChannelBaseParam28000();
        }

        /// <summary>
        /// 按调理卡类型和采集类型得到该通道的参数类
        /// </summary>
        public static ChannelBaseParam28000 CreateParam(int nCardType, int nMeasureType)
        {
            if (nCardType == (int)CARD_TYPE_28000.CARD_TYPE_28314)
                return nMeasureType == (int)CARD_MEASURE_TYPE_28000.CARD_MEASURE_TYPE_IEPE ? new ChannelParam28314I() : new ChannelParam28314C();
            if (nMeasureType == (int)CARD_MEASURE_TYPE_28000.CARD_MEASURE_TYPE_CURRENT)
                return new ChannelParam28144I();
            return new ChannelParam28144V();
        }

        /// <summary>
        /// 由仪器返回的通道xml串装载
        /// </summary>
        public void Load(string str)
        {
            if (string.IsNullOrEmpty(str))
                return;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.InnerXml = str;
            Load(xmlDoc.DocumentElement);
        }

        public void Load(XmlNode node)
        {
            XmlNode xn = node.SelectSingleNode(XML_CHNID);
            if (xn != null) Int32.TryParse(xn.InnerText, out m_nChnID);
            xn = node.SelectSingleNode(XML_CARDTYPE);
            if (xn != null) Int32.TryParse(xn.InnerText, out m_nCardType);
            xn = node.SelectSingleNode(XML_MEASURETYPE);
            if (xn != null) Int32.TryParse(xn.InnerText, out m_nMeasureType);

            m_pChannelParam = CreateParam(m_nCardType, m_nMeasureType);
            xn = node.SelectSingleNode(XML_PARAM);
            if (xn != null) m_pChannelParam.Load(xn);
        }

        public void Save(XmlElement node)
        {
            XmlElement xe = node.OwnerDocument.CreateElement(XML_CHNID);
            xe.InnerText = m_nChnID.ToString();
            node.AppendChild(xe);
            xe = node.OwnerDocument.CreateElement(XML_CARDTYPE);
            xe.InnerText = m_nCardType.ToString();
            node.AppendChild(xe);
            xe = node.OwnerDocument.CreateElement(XML_MEASURETYPE);
            xe.InnerText = m_nMeasureType.ToString();
            node.AppendChild(xe);
            xe = node.OwnerDocument.CreateElement(XML_PARAM);
            m_pChannelParam.Save(xe);
            node.AppendChild(xe);
        }
    }
}
