using System.Collections.Generic;
using System.Xml;

namespace Channel
{
    /// <summary>
    /// 五网格(28000)仪器的通道集合，由仪器返回的通道xml串装载
    /// </summary>
    public class GroupChannel28000
    {
        private const string XML_ROOT = "GroupChannel28000";
        private const string XML_CHANNELINFO28000 = "ChannelInfo28000";

        public List<ChannelInfo28000> m_lstChn = new List<ChannelInfo28000>();

        public void Reset()
        {
            m_lstChn.Clear();
        }

        public void Load(string str)
        {
            if (string.IsNullOrEmpty(str))
                return;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.InnerXml = str;
            XmlNode xmlNode = xmlDoc.SelectSingleNode(XML_ROOT);
            if (xmlNode == null)
                return;
            Reset();
            foreach (XmlNode node in xmlNode.SelectNodes(XML_CHANNELINFO28000))
            {
                ChannelInfo28000 chn = new ChannelInfo28000();
                chn.Load(node);
                m_lstChn.Add(chn);
            }
        }

        public void Save(XmlElement node)
        {
            for (int i = 0; i < m_lstChn.Count; i++)
            {
                XmlElement chaNode = node.OwnerDocument.CreateElement(XML_CHANNELINFO28000);
                m_lstChn[i].Save(chaNode);
                node.AppendChild(chaNode);
            }
        }
    }
}
