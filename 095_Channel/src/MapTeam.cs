/*
 * Converts lists of team records to and from an XML string in which a Root element holds one Team
 * element per record, each with TeamID, TeamName, TeamMacCount and a comma-separated TeamMacID
 * child. ConvertToXML calls Save on each record to fill its element, while ConvertXMLToC builds a
 * new record per Team element and calls Load, which passes each child element to SetValue by name.
 * Each record keeps its IDs in a 128-slot array, and only the first m_Count entries are written or
 * compared. IsSameMapTeam compares the same fields that are serialized.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Channel
{
    /// <summary>
    /// 多频点跳频队列参数设置类
    /// </summary>
    public partial class MapTeam
    {
        private const string XML_TEAM_MACID = "TeamMacID";

        //Team
        public string m_TeamName;
        public int m_TeamID;

        //Map
        public int m_Count;
        /// <summary>
        /// Sized to 128 by the constructor; entries at or beyond m_Count are neither written to XML
        /// nor compared.
        /// </summary>
        public int[] m_ID;

        public const string XML_TEAM = "Team";
        private const string XML_TEAMNAME = "TeamName";
        private const string XML_TEAMID = "TeamID";
        private const string XML_TEAM_MACCOUNT = "TeamMacCount";

        //大节点 
        public static string ConvertToXML(List<MapTeam> lstChnKey)
        {
            // A null list yields an empty string, while an empty list yields an empty Root
            // element.
            if (lstChnKey == null)
            {
                return "";
            }

            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Root");

            doc.AppendChild(root);

            for (int i = 0; i < lstChnKey.Count; i++)
            {
                // The element is created from the document that owns root so that Save can append
                // children created from the same document.
                XmlElement xmlMacID = root.OwnerDocument.CreateElement(XML_TEAM);
                lstChnKey[i].Save(xmlMacID);
                root.AppendChild(xmlMacID);
            }


            // Only the Root element's markup is returned, without an XML declaration.
            return root.OuterXml;
        }

        //大节点
        /// <summary>
        /// 大节点输出 
        /// </summary>
        /// <param name="strXML"></param>
        /// <param name="lstChnKey"></param>
        /// <returns></returns>
        public static bool ConvertXMLToC(string strXML, out List<MapTeam> lstChnKey)
        {
            lstChnKey = new List<MapTeam>();

            XmlDocument doc = ExtFun.ToXmlDoc(strXML);

            XmlNode root = doc.SelectSingleNode("Root");
            doc = null;
            // Without a Root element the method fails and leaves the out list empty.
            if (root == null)
            {
                return false;
            }

            // Only Team elements directly under Root are read.
            foreach (XmlNode xmlNode in root.SelectNodes(XML_TEAM))
            {
                MapTeam macID = new MapTeam();

                macID.Load(xmlNode);

                lstChnKey.Add(macID);
            }

            return true;
        }

        //一个key
        public virtual void Save(XmlElement node)
        {
            XmlElement xmlChid;
            string str;

            xmlChid = node.OwnerDocument.CreateElement(XML_TEAMID);
            xmlChid.InnerText = m_TeamID.ToString();
            node.AppendChild(xmlChid);

            xmlChid = node.OwnerDocument.CreateElement(XML_TEAMNAME);
            xmlChid.InnerText = m_TeamName;
            node.AppendChild(xmlChid);

            //子元素 存Map信息
            xmlChid = node.OwnerDocument.CreateElement(XML_TEAM_MACCOUNT);
            xmlChid.InnerText = m_Count.ToString();
            node.AppendChild(xmlChid);

            xmlChid = node.OwnerDocument.CreateElement(XML_TEAM_MACID);

            // For m_Count 3 and IDs 5, 7, 9 this builds "5,7,9", with no trailing comma; a count
            // of zero or less writes an empty string.
            str = "";
            for (int i = 0; i < m_Count; i++)
            {
                str = str + m_ID[i].ToString();

                if (i != m_Count - 1)
                {
                    str = str + ",";
                }
            }

            xmlChid.InnerText = str;
            node.AppendChild(xmlChid);
        }

        /// <summary>
        /// 第一级子节点
        /// </summary>
        /// <param name="node"></param>
        public virtual void Load(XmlNode node)
        {
            int i;
            // Clears all 128 slots so that IDs from an earlier load cannot remain when a reused
            // instance reads a shorter list.
            for (i = 0; i < 128; i++)
            {
                m_ID[i] = 0;
            }

            for (i = 0; i < node.ChildNodes.Count; i++)
            {
                // Each child is handled on its own, so the count and the ID list can appear in
                // either order.
                SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }

        protected void SetValue(string strName, string strValue)
        {
            string[] array;

            switch (strName)
            {
                case XML_TEAM_MACID:
                    // A list shorter than the array leaves the remaining slots at zero, values
                    // past slot 128 are dropped, and an entry that fails to parse becomes 0.
                    array = strValue.Split(',');
                    for (int i = 0; i < array.Length && i < m_ID.Length; i++)
                    {
                        Int32.TryParse(array[i], out m_ID[i]);
                    }
                    break;
                case XML_TEAM_MACCOUNT:
                    // A value that fails to parse sets the count to 0; a count of 200 is clamped
                    // to 128, so the count never exceeds the array size.
                    Int32.TryParse(strValue, out m_Count);
                    if (m_Count > m_ID.Length)
                    {
                        m_Count = m_ID.Length;
                    }
                    break;
                case XML_TEAMID:
                    Int32.TryParse(strValue, out m_TeamID);
                    break;
                case XML_TEAMNAME:
                    m_TeamName = strValue;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 判断是否是显示相同的队列
        /// </summary>
        /// <param name="mapTeam"></param>
        /// <returns></returns>
        public bool IsSameMapTeam(MapTeam mapTeam)
        {
            // Names are compared by string value, so two null names count as equal.
            if (
               m_TeamName != mapTeam.m_TeamName ||
               m_TeamID != mapTeam.m_TeamID ||
               m_Count != mapTeam.m_Count)
            {
                return false;
            }

            // Only the first m_Count IDs are compared, and any differences in later slots are
            // ignored.
            for (int i = 0; i < m_Count; i++)
            {
                if (m_ID[i] != mapTeam.m_ID[i])
                {
                    return false;
                }
            }

            return true;

        }

        public MapTeam()
        {
            m_ID = new int[128];

            Clear();
        }
    }
}
