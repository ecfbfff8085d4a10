/*
 * Writes a list of hammer-hit rows to an XML file and reads such a file back as reference-spec
 * records. Save builds a document with a HammerHit root. It adds one Item element per row through
 * SaveXmlAttribute, each carrying Frequency, High and LowRisk attributes, and then writes the
 * file. Load finds the HammerHit node, walks its Item children and turns those three attributes
 * into RefSpec values. The attribute names are therefore the contract between writing and reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;

using Display;

namespace ViewControl
{
    /// <summary>
    /// 来访问、写入文本信息
    /// </summary>
    class HammerHitFileHelper
    {
        /// <summary>
        /// Element and attribute names shared by Save and Load; renaming one stops Load from
        /// reading files already written with the old name.
        /// </summary>
        private const string XML_HAMMERHIT = "HammerHit";
        private const string Item = "Item";
        private const string XML_FREQUENCY = "Frequency";
        private const string XML_HIGH = "High";
        private const string XML_LOWRISK = "LowRisk";

        /// <summary>
        /// 写全局文本信息
        /// </summary>
        public static bool Save(string fileName, List<WpfHammerHit> lstHammerHit)
        {
            XmlElement objHammerHit;
            // objHammerHit receives the element from NewXmlDoc that every Item row is appended
            // under.
            XmlDocument objDoc = ObdeVio.Utility.NewXmlDoc(XML_HAMMERHIT, out objHammerHit);
            foreach (var item in lstHammerHit)
            {
                // Names and values are paired by index, so both lists must keep the same order.
                List<string> lstAttribleName = new List<string> {XML_FREQUENCY, XML_HIGH, XML_LOWRISK};
                List<string> lstAattrble = new List<string> { item.Frequency, item.High, item.LowRisk };
                SaveXmlAttribute(objHammerHit, Item, lstAttribleName, lstAattrble);
            }
            //保存成XML文件
            objDoc.Save(fileName);
            // True whenever Save returns; a failure to write surfaces as an exception from
            // XmlDocument.Save rather than as false.
            return true;
        }


        /// <summary>
        /// 给定一个节点来编辑这个节点：创建属性数据；
        /// </summary>
        /// <param name="root">根节点，为空时直接返回</param>
        /// <param name="lstAttriName">写入的属性向量</param>
        /// <param name="lstValue">这些属性的属性值</param>
        private static void SaveXmlAttribute(XmlNode root, string nodeName, List<string> lstAttriName, List<string> lstValue)
        {
            if (root == null)
            {
                return;
            }
            // Nothing is written when either list is null or empty or their lengths differ, so
            // such a row is dropped rather than partly written.
            if (lstAttriName == null || lstAttriName.Count == 0 ||
                lstValue == null || lstValue.Count == 0 || lstAttriName.Count != lstValue.Count)
            {
                return;
            }

            // The element is attached first, then receives one attribute per index: name ii gets
            // value ii.
            XmlElement objNewNode = root.OwnerDocument.CreateElement(nodeName);
            root.AppendChild(objNewNode);

            for (int ii = 0; ii < lstAttriName.Count; ii++)
            {
                string strATTRIBUTE = lstAttriName[ii];
                string strValue = lstValue[ii];
                XmlAttribute objAttribute = root.OwnerDocument.CreateAttribute(strATTRIBUTE);
                objAttribute.Value = strValue;
                objNewNode.Attributes.Append(objAttribute);
            }
        }

        /// <summary>
        /// 读取全局文本信息
        /// </summary>
        public static void Load(string fileName, out List<RefSpec> lstRefSpec)
        {
            // The list is created before any check, so callers get an empty list, never null, when
            // the file or its items are absent.
            lstRefSpec = new List<RefSpec>();
            XmlNode node = ObdeVio.Utility.GetXmlNode(fileName, XML_HAMMERHIT);
            if (node == null)
            {//文件不存在
                return;
            }
            XmlNodeList items = node.SelectNodes(Item);
            if (items == null || items.Count == 0)
            {
                return;
            }
            for (int ii = 0; ii < items.Count; ii++)
            {
                XmlNode child = items[ii];
                if (child != null)
                {
                    RefSpec item = default(RefSpec);
                    // Frequency becomes x, High the upper level and LowRisk the lower level; every
                    // Item needs all three attributes for this to read.
                    item.x = ObdeVio.ExtFun.ToDouble(child.Attributes[XML_FREQUENCY].InnerText);
                    item.fltUpLevel = ObdeVio.ExtFun.ToFloat(child.Attributes[XML_HIGH].InnerText);
                    item.fltLowLevel = ObdeVio.ExtFun.ToFloat(child.Attributes[XML_LOWRISK].InnerText);
                    lstRefSpec.Add(item);
                }
            }
        }
    }
}
