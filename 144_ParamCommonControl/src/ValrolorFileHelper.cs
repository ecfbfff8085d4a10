/*
 * Writes two lists of Channel_Key_Value to an XML file and reads them back. The file has a
 * VALROLOR root with a DAStoLCS section and an LCStoDAS section, and each section has a Count
 * attribute. Save builds each section with AddSecondLevelNode and then adds one child per entry
 * through SaveXmlAttribute. Load finds the sections by the same constant names and rebuilds each
 * entry with GetKeyValue. Only Bitmask and CmdID come back from the file; the Command text is
 * written but never read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObdeVio;
using Channel;
using ParamCommonControl.OutData;

namespace ParamCommonControl
{
    /// <summary>
    /// Stores the command-bit mappings in both directions as XML under a VALROLOR root, one child
    /// element per mapping.
    /// </summary>
    internal class ValrolorFileHelper
    {
        /// <summary>
        /// Save and Load share these element and attribute names, so renaming any of them stops
        /// older files from loading. XML names are case-sensitive, so the mixed-case "DaS" must
        /// match exactly.
        /// </summary>
        private const string XML_VALROLOR = "VALROLOR";
        private const string XML_DASTOLCS = "DAStoLCS";
        private const string XML_LCSTODAS = "LCStoDAS";
        private const string XML_COUNT = "Count";

        private const string XML_LCS = "LCS";
        private const string XML_DAS = "DaS";
        private const string XML_COMMAND = "Command";
        private const string XML_BITMASK = "Bitmask";
        private const string XML_CMDID = "CmdID";

        /// <summary>
        /// 写入预设moog
        /// </summary>
        /// <param name="fileName">文件路径（物理路径）</param>
        /// <param name="lstDASToLCS">DAS到LCS的命令</param>
        /// <param name="lstLCStoDAS">LCS到DAS的命令</param>
        /// <returns>写入是否成功</returns>
        public static bool Save(string fileName, List<Channel_Key_Value> lstDASToLCS, List<Channel_Key_Value> lstLCStoDAS)
        {
            // A null list is saved as an empty section with Count 0, so a saved file always has
            // both sections.
            if (lstDASToLCS == null)
                lstDASToLCS = new List<Channel_Key_Value>();
            if (lstLCStoDAS == null)
                lstLCStoDAS = new List<Channel_Key_Value>();

            XmlElement root;
            XmlDocument doc = ObdeVio.Utility.NewXmlDoc(XML_VALROLOR, out root);
            XmlElement elementDASToLCS = AddSecondLevelNode(root, XML_DASTOLCS, lstDASToLCS.Count);

            foreach (Channel_Key_Value value in lstDASToLCS)
            {
                List<string> lstAttriName = new List<string>() { XML_COMMAND, XML_BITMASK, XML_CMDID };
                // The values pair with the names by index: Command is the text
                // WpfDasLcs.GetCommand gives for the status, Bitmask is m_nValue3, and CmdID is
                // m_bStatus.
                List<string> lstValue = new List<string>() 
                                        { WpfDasLcs.GetCommand(BitType.DAStoLCS, value.m_bStatus)
                                          ,value.m_nValue3.ToString(),value.m_bStatus.ToString()
                                        };
                // DAStoLCS entries are written as LCS elements, and Load selects that same element
                // name inside that section.
                SaveXmlAttribute(elementDASToLCS, XML_LCS, lstAttriName, lstValue);
            }

            XmlElement elementLCStoDAS = AddSecondLevelNode(root, XML_LCSTODAS, lstLCStoDAS.Count);

            foreach (Channel_Key_Value value in lstLCStoDAS)
            {
                List<string> lstAttriName = new List<string>() { XML_COMMAND, XML_BITMASK, XML_CMDID };
                List<string> lstValue = new List<string>() 
                                        { WpfDasLcs.GetCommand(BitType.LCStoDAS, value.m_bStatus)
                                        ,value.m_nValue3.ToString(),value.m_bStatus.ToString()
                    };
                // LCStoDAS entries are written as DaS elements, the mirror of the section above.
                SaveXmlAttribute(elementLCStoDAS, XML_DAS, lstAttriName, lstValue);
            }

            // A failed write comes out as an exception from doc.Save; when the method does return,
            // the value is true.
            doc.Save(fileName);
            return true;
        }

        /// <summary>
        /// Creates a section element under the root with a Count attribute holding the entry total
        /// at save time. Load does not read Count; it counts the child elements.
        /// </summary>
        private static XmlElement AddSecondLevelNode(XmlElement root, string nodeName, int count)
        {
            XmlElement elementSecondLevelNode = root.OwnerDocument.CreateElement(nodeName);
            root.AppendChild(elementSecondLevelNode);

            XmlAttribute attributeCount = root.OwnerDocument.CreateAttribute(XML_COUNT);
            attributeCount.Value = count.ToString();
            elementSecondLevelNode.Attributes.Append(attributeCount);

            return elementSecondLevelNode;
        }

        private static void SaveXmlAttribute(XmlNode root, string nodeName, List<string> lstAttriName,
            List<string> lstValue)
        {
            if (root == null)
                return;
            // Each attribute name needs a value at the same index; with an empty or mismatched
            // list, no element is added.
            if (lstAttriName == null || lstAttriName.Count == 0 || lstValue == null || lstValue.Count == 0 ||
                lstAttriName.Count != lstValue.Count)
            {
                return;
            }
            XmlElement nodeNew = root.OwnerDocument.CreateElement(nodeName);
            root.AppendChild(nodeNew);

            for (int i = 0; i < lstAttriName.Count; i++)
            {
                string strAttributeName = lstAttriName[i];
                string strValue = lstValue[i];
                // The attribute is created from the root's owner document because nodes must come
                // from the document they are added to.
                XmlAttribute attri = root.OwnerDocument.CreateAttribute(strAttributeName);
                attri.Value = strValue;
                nodeNew.Attributes.Append(attri);
            }
        }

        public static void Load(string fileName,out List<Channel_Key_Value> lstDASToLCS, out List<Channel_Key_Value> lstLCStoDAS)
        {
           // Both out lists are created before the file is read, so the caller gets empty,
           // non-null lists when the root is not found.
           lstLCStoDAS = new List<Channel_Key_Value>();
           lstDASToLCS =new List<Channel_Key_Value>();
            XmlNode node = ObdeVio.Utility.GetXmlNode(fileName, XML_VALROLOR);
            if (node == null)
                return;
            XmlNode nodeDASToLCS = node.SelectSingleNode(XML_DASTOLCS);
            if (nodeDASToLCS != null)
            {
                // Only LCS children of the section are read; other elements there are ignored.
                XmlNodeList nodeList = nodeDASToLCS.SelectNodes(XML_LCS);
                if (nodeList != null && nodeList.Count > 0)
                {
                    for (int i = 0; i < nodeList.Count; i++)
                    {
                        XmlNode subNode = nodeList[i];
                        if (subNode != null)
                        {
                            Channel_Key_Value value = GetKeyValue(subNode);
                            lstDASToLCS.Add(value);
                        }
                    }
                }
            }

            XmlNode nodeLCSToDAS = node.SelectSingleNode(XML_LCSTODAS);
            if (nodeLCSToDAS != null)
            {
                XmlNodeList nodeList = nodeLCSToDAS.SelectNodes(XML_DAS);
                if (nodeList != null && nodeList.Count > 0)
                {
                    for (int i = 0; i < nodeList.Count; i++)
                    {
                        XmlNode subNode = nodeList[i];
                        if (subNode != null)
                        {
                            Channel_Key_Value value = GetKeyValue(subNode);
                            lstLCStoDAS.Add(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each entry must carry both Bitmask and CmdID attributes, which ExtFun.ToInt turns back
        /// into m_nValue3 and m_bStatus.
        /// </summary>
        private static Channel_Key_Value GetKeyValue(XmlNode node)
        {
            return new Channel_Key_Value(null)
            {
                m_nValue3 = ExtFun.ToInt(node.Attributes[XML_BITMASK].InnerText), m_bStatus = ExtFun.ToInt(node.Attributes[XML_CMDID].InnerText)
            };
        }
    }
}
