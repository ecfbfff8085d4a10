/*
 * Parses an XML document whose Root element holds ProjectInfo children into a list of
 * RebackPrjInfo objects, each carrying a name, size, converted time, ID and per-channel statuses.
 * ConvertXMLToString walks the ProjectInfo nodes, and each new object's Load passes every child
 * element's name and text to SetValue, which fills the matching field.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Channel
{
    /// <summary>
    /// Pairs a channel name with the integer status parsed for it from a CheckChnStatus entry.
    /// </summary>
    public struct ChannelStatusInfo
    {
        public string m_ChannelName;
        public int m_ChannelStatus;

        public ChannelStatusInfo(string channelName, int status)
        {
            m_ChannelName = channelName;
            m_ChannelStatus = status;
        }
    }        

    public class RebackPrjInfo
    {
        protected const string XML_PROJECTINFO = "ProjectInfo";
        protected const string XML_PRJNAME = "PrjName";
        protected const string XML_SIZE = "Size";
        protected const string XML_CREATE = "CreateTime";
        protected const string XML_ID = "ID";
        protected const string XML_CHECKCHN_STATUS = "CheckChnStatus";

        public string m_strPrjName;
        public Int64 m_uSize;
        public Int64 m_tmTime;
        public int m_ID;
        public List<ChannelStatusInfo> m_lstChannelStatusInfo;

        public RebackPrjInfo()
        {
            m_lstChannelStatusInfo = new List<ChannelStatusInfo>();
        }

        /// <summary>
        /// Children are applied in document order, so when an element name repeats, the later value
        /// overwrites the earlier one; names SetValue does not match are ignored.
        /// </summary>
        public void Load(XmlNode node)
        {
            for(int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);                
            }
        }

        private void SetValue(string strName, string strText)
        {
            switch (strName)
            {
                case XML_PRJNAME:
                    m_strPrjName = strText;
                    break;
                case XML_SIZE:
                    // A failed parse sets the field to 0, replacing any earlier value.
                    Int64.TryParse(strText, out m_uSize);
                    break;
                case XML_CREATE:
                    Int64.TryParse(strText, out m_tmTime);
                    // Zero, including an unparsable value, stays zero; otherwise the value is
                    // multiplied by 10,000,000 and the fixed offset added, so 1 becomes
                    // 621355968010000000.
                    if (m_tmTime != 0)
                    {
                        m_tmTime = (m_tmTime * (1000 * 1000 * 10) + 621355968000000000);
                    }
                    break;
                case XML_ID:
                    int.TryParse(strText, out m_ID);
                    break;
                case XML_CHECKCHN_STATUS:
                    // Clearing first means only the last CheckChnStatus element counts. Text
                    // "A,1|B,x|C" yields A with 1 and B with 0, while C is skipped because it
                    // lacks exactly one comma.
                    m_lstChannelStatusInfo.Clear();
                    string[] chnInfo_0 = strText.Split('|');
                    if (chnInfo_0 != null)
                    {
                        for (int i = 0; i < chnInfo_0.Length; i++)
                        {
                            string[] chnInfo_1 = chnInfo_0[i].Split(',');
                            if (chnInfo_1 != null)
                            {
                                if (chnInfo_1.Length == 2)
                                {
                                    int iStatus = 0;
                                    int.TryParse(chnInfo_1[1], out iStatus);
                                    ChannelStatusInfo info = new ChannelStatusInfo(chnInfo_1[0], iStatus);
                                    m_lstChannelStatusInfo.Add(info);
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The out list is always created, even when false is returned for null input or a missing
        /// Root element; true with an empty list means Root had no ProjectInfo children.
        /// </summary>
        public static bool ConvertXMLToString(string strXML, out List<RebackPrjInfo> lstPrjInfo)
        {			
            lstPrjInfo = new List<RebackPrjInfo>();
            if (strXML == null)
                return false;
            XmlDocument xmlDoc = ObdeVio.ExtFun.ToXmlDoc(strXML);
            XmlNode root = xmlDoc.SelectSingleNode("Root");
            if (root == null)
                return false;

            System.Collections.IEnumerator xmlList = root.SelectNodes(XML_PROJECTINFO).GetEnumerator();
            RebackPrjInfo prjInfo = null;

            try
            {
                while (xmlList.MoveNext())
                {
                    XmlNode node = (XmlNode)xmlList.Current;
                    prjInfo = new RebackPrjInfo();
                    prjInfo.Load(node);
                    lstPrjInfo.Add(prjInfo);
                }
            }
            finally
            {
                // Disposes the node enumerator if it supports disposal, even when loading a node
                // throws.
                if (xmlList is IDisposable)
                {
                    ((IDisposable)xmlList).Dispose();
                }
            }
            return true;
        }
    }
}
