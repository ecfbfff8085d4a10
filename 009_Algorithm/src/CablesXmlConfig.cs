/*
 * Converts lists of CableInfo to and from an XML document rooted at LORDELIX. CreateXmlDoc writes
 * each cable's CableAlgParam as the attributes of one element under a NewCableAlgParams section.
 * LoadXMLFile reads a file back. It prefers the older CableAlgParams section, where density is
 * stored and weight is computed, and otherwise reads NewCableAlgParams, where weight is stored and
 * density is computed. Each parameter set is created through the CableGroup and wrapped in a new
 * CableInfo tied to that group.
 */
using System;
using ObdeVio;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace Algorithm
{
    public class CablesXmlConfig
    {
        #region 创建

        /// <summary>
        ///  创建CableAlgParam Xml配置文件
        /// </summary>
        public XmlDocument CreateXmlDoc(List<CableInfo> cables)
        {
            XmlElement root;
            XmlDocument doc;
            // Both the writer and the reader use "LORDELIX" as the root name, so this string must
            // stay the same on both sides.
            doc = Utility.NewXmlDoc("LORDELIX", out root);

            // The writer always uses the new section name, so a file saved here is read back
            // through LoadNewData.
            XmlElement muster = doc.CreateElement("NewCableAlgParams");
            root.AppendChild(muster);

            // SetData appends one child per cable in list order, so an empty list gives an empty
            // section.
            SetData(cables, doc, muster);

            return doc;
        }

        #endregion

        #region 读取
        /// <summary>
        /// 读取缆索参数信息
        /// </summary>
        /// <param name="path">CableAlgParam配置文件路径</param>
        public List<CableInfo> LoadXMLFile(string path, CableGroup group)
        {
            List<CableInfo> cables = new List<CableInfo>();
            try
            {
                // A missing file yields an empty list rather than null, while an unreadable file
                // returns null from the catch below.
                if (!File.Exists(path)) return cables;
                
                XmlNode rootNode = Utility.GetXmlNode(path, "LORDELIX");
                // The old section is tried first, so if both sections exist the new one is
                // ignored.
                XmlNode musterNode = rootNode.SelectSingleNode("CableAlgParams");
                if (musterNode != null)
                {
                    XmlNodeList nodes = musterNode.ChildNodes;
                    LoadData(nodes, cables, group);
                }
                else
                {
                    // If neither section exists, musterNode is null and the next line throws,
                    // which ends in the catch below.
                    musterNode = rootNode.SelectSingleNode("NewCableAlgParams");
                    XmlNodeList nodes = musterNode.ChildNodes;
                    LoadNewData(nodes, cables, group);
                }
            }
            catch
            {
                // Any exception while reading or parsing shows the error message and returns null,
                // dropping cables already read.
                FenbeVel.DHMsgBox.Show(MultiLanguage.GetText(5042), FenbeVel.DHMsgBoxIcon.Error, null, false, 9);
                return null;
            }
            return cables;
        }
        /// <summary>
        /// Load数据
        /// </summary>
        private void LoadNewData(XmlNodeList nodes, List<CableInfo> Cables, CableGroup group)
        {
            foreach (XmlNode node in nodes)
            {
                
                // The group creates each parameter object, which is then filled from the element's
                // attributes, with a default for each missing one.
                CableAlgParam param = group.CreateNewCableInfo();

                param.m_strCableName = node.Attributes["CableName"] == null ? "UnKnow" : node.Attributes["CableName"].Value;
                param.m_strCableSerialNumber = node.Attributes["CableSerialNumber"] == null ?
                                               System.Guid.NewGuid().ToString() : node.Attributes["CableSerialNumber"].Value;
                param.m_nCableType = node.Attributes["CableType"] == null ? 0 : ExtFun.ToInt(node.Attributes["CableType"].Value);
                param.m_ID = node.Attributes["CableID"] == null ? 0 : ExtFun.ToInt(node.Attributes["CableID"].Value);
                // Length falls back to 1 when it is missing or parses as 0, because it is the
                // divisor for density below. A negative length is kept.
                param.m_fltCableLength = node.Attributes["CableLength"] == null || ExtFun.ToFloat(node.Attributes["CableLength"].Value) == 0 ? 1 : ExtFun.ToFloat(node.Attributes["CableLength"].Value);
                param.m_fltCableDia = node.Attributes["CableDia"] == null ? 0.1f : ExtFun.ToFloat(node.Attributes["CableDia"].Value);
                param.m_fltCableElasticity = node.Attributes["CableElasticity"] == null ? 2 : ExtFun.ToFloat(node.Attributes["CableElasticity"].Value);
                param.m_strCableDescrip = node.Attributes["CableDescrip"] == null ? "" : node.Attributes["CableDescrip"].Value;
                param.m_strCableNUnit = node.Attributes["CableNUnit"] == null ? "" : node.Attributes["CableNUnit"].Value;
                param.m_strCableWeight = node.Attributes["CableWeight"] == null ? 1 : ExtFun.ToFloat(node.Attributes["CableWeight"].Value);
                // Example: CableWeight 30 and CableLength 60 give a density of 0.5. With no
                // CableWeight, the weight defaults to 1, so a length of 60 gives 1/60.
                param.m_fltCableDensity = param.m_strCableWeight / param.m_fltCableLength;
                    
                var cable = new CableInfo(group, param);
                Cables.Add(cable);
            }
        }

        /// <summary>
        /// Load数据,此处加载到的是老的算法文件中的数据，为了维护兼容性而将该函数继续保留。
        /// </summary>
        private void LoadData(XmlNodeList nodes, List<CableInfo> Cables, CableGroup group)
        {
            foreach (XmlNode node in nodes)
            {
                CableAlgParam param = group.CreateNewCableInfo();

                param.m_strCableName = node.Attributes["CableName"] == null ? "UnKnow" : node.Attributes["CableName"].Value;
                param.m_strCableSerialNumber = node.Attributes["CableSerialNumber"] == null ?
                                               System.Guid.NewGuid().ToString() : node.Attributes["CableSerialNumber"].Value;
                param.m_nCableType = node.Attributes["CableType"] == null ? 0 : ExtFun.ToInt(node.Attributes["CableType"].Value);
                param.m_ID = node.Attributes["CableID"] == null ? 0 : ExtFun.ToInt(node.Attributes["CableID"].Value);
                // Unlike the new format, a zero length is kept here. It is only multiplied, so the
                // weight becomes 0.
                param.m_fltCableLength = node.Attributes["CableLength"] == null ? 1 : ExtFun.ToFloat(node.Attributes["CableLength"].Value);
                param.m_fltCableDia = node.Attributes["CableDia"] == null ? 0.1f : ExtFun.ToFloat(node.Attributes["CableDia"].Value);
                param.m_fltCableDensity = node.Attributes["CableDensity"] == null ? 1 : ExtFun.ToFloat(node.Attributes["CableDensity"].Value);
                param.m_fltCableElasticity = node.Attributes["CableElasticity"] == null ? 2 : ExtFun.ToFloat(node.Attributes["CableElasticity"].Value);
                param.m_strCableDescrip = node.Attributes["CableDescrip"] == null ? "" : node.Attributes["CableDescrip"].Value;
                param.m_strCableNUnit = node.Attributes["CableNUnit"] == null ? "" : node.Attributes["CableNUnit"].Value;
                // Weight is derived: a density of 0.5 and a length of 60 give 30. SetData writes
                // this as CableWeight, so a re-saved old file loads through the new path with the
                // same weight and density.
                param.m_strCableWeight = param.m_fltCableDensity * param.m_fltCableLength;

                var cable = new CableInfo(group, param);
                Cables.Add(cable);
            } 
        }

        #endregion

        #region 设置
        /// <summary>
        /// 设置CableAlgParam类型的数据格式
        /// </summary>
        private void SetData(List<CableInfo> Cables, XmlDocument doc, XmlNode muster)
        {
            foreach (var temp in Cables)
            {
                CableAlgParam param = temp.CableParam;
                XmlAttribute attribute;

                // Density is not written. It is rebuilt as CableWeight divided by CableLength when
                // the file is loaded.
                XmlNode node = doc.CreateElement("CableAlgParam");

                attribute = doc.CreateAttribute("CableName");
                attribute.Value = param.m_strCableName;
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("CableID");
                attribute.Value = param.m_ID.ToString();
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("CableSerialNumber");
                attribute.Value = param.m_strCableSerialNumber;
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("CableType");
                attribute.Value = param.m_nCableType.ToString();
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("CableLength");
                // The float values are formatted with ToString(), which uses the current culture's
                // number format.
                attribute.Value = param.m_fltCableLength.ToString();
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("CableDia");
                attribute.Value = param.m_fltCableDia.ToString();
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("CableElasticity");
                attribute.Value = param.m_fltCableElasticity.ToString();
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("CableDescrip");
                attribute.Value = param.m_strCableDescrip;
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("CableNUnit");
                attribute.Value = param.m_strCableNUnit;
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("CableWeight");
                attribute.Value = param.m_strCableWeight.ToString();
                node.Attributes.Append(attribute);

                // Elements are appended in list order, and LoadNewData recreates cables in the
                // same order.
                muster.AppendChild(node);
            }
        }

        #endregion
    }
}
