/*
 * Reads PlaneParam.xml from the configuration directory and turns each Node element under the Root
 * element into a Node object holding the text of its Type, Name and Value children. The objects
 * come back through the out list in document order. A missing file or a missing Root element gives
 * an empty list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using ObdeVio;

namespace ViewControl
{
    public class Node
    {
        public int Type;
        public string Name;
        public string Value;
    }

    class PlaneChannelLayOut
    {
        private const string XML_NODE = "Node";

        private const string XML_TYPE = "Type";

        private const string XML_Name = "Name";

        private const string XML_Value = "Value";
        public static void LoadLayOut(out List<Node> lstNode)
        {
            // The list is created before any early return, so callers get an empty list rather
            // than null when the file or the Root element is absent.
            lstNode = new List<Node>();

            string filename = Path.Combine(Utility.CfgDir, "PlaneParam.xml");
            if (!File.Exists(filename))
            {
                return;
            }
            XmlDocument m_dom = new XmlDocument();
            // With no resolver set, the loader does not fetch external resources that the document
            // refers to.
            m_dom.XmlResolver = null;

            m_dom.Load(filename);
            XmlNode devicenode = m_dom.SelectSingleNode("Root");
            if (devicenode == null)
            {
                return;
            }
            XmlNodeList mnodeList = devicenode.SelectNodes(XML_NODE);
            if (mnodeList != null && mnodeList.Count > 0)
            {
                for (int Index = 0; Index < mnodeList.Count; Index++)
                {
                    // If a child element is absent, its field keeps the default (Type 0, Name and
                    // Value null), and the node is still added to the list.
                    Node info = new Node();
                    XmlNode node = mnodeList[Index];
                    XmlNode spcialnode;
                    spcialnode = node.SelectSingleNode(XML_TYPE);
                    if (spcialnode != null)
                    {
                        info.Type = ObdeVio.ExtFun.ToInt( spcialnode.InnerText);
                    }

                    spcialnode = node.SelectSingleNode(XML_Name);
                    if (spcialnode != null)
                    {
                        info.Name = spcialnode.InnerText;
                    }

                    spcialnode = node.SelectSingleNode(XML_Value);
                    if (spcialnode != null)
                    {
                        info.Value = spcialnode.InnerText;
                    }

                    lstNode.Add(info);
                }
            }
        }
    }
}
