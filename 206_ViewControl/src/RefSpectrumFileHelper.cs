/*
 * Writes a list of reference-spectrum entries to an XML file, and reads such a file back into
 * display points. Save builds a document under a RefSpectrum root with one Spectrum child element
 * per entry, storing frequency, target value, upper value and lower value as string attributes.
 * Load finds that root again and parses each Spectrum child's attributes into numbers. Both
 * directions share the name constants, so renaming one changes the file format for reading and
 * writing alike.
 */
using System;
using System.Collections.Generic;

namespace ViewControl
{
    internal class RefSpectrumFileHelper
    {
        private const string XML_REFSPECTRUM = "RefSpectrum";
        private const string XML_SPECTRUM = "Spectrum";
        private const string XML_FREQ = "Freq";
        private const string XML_TARGETVALUE = "TargetValue";
        private const string XML_UPFREQ = "UpFreq";
        private const string XML_LOWFREQ = "LowFreq";
        /// <summary>
        /// Entries are written in list order. The method has no path that returns false.
        /// </summary>
        public static bool Save(string fileName, List<WpfRefSpectrum> lstRefSpectrum)
        {
            System.Xml.XmlElement RootElement;
            System.Xml.XmlDocument XmlDoc = ObdeVio.Utility.NewXmlDoc(XML_REFSPECTRUM, out RootElement);

            List<string> xmlAttriName;
            List<string> xmlAttriValue;
            foreach (WpfRefSpectrum item in lstRefSpectrum)
            {
                xmlAttriName = new List<string>()
                {
                    XML_FREQ,
                    XML_TARGETVALUE,
                    XML_UPFREQ,
                    XML_LOWFREQ,
                };
                // Values must stay in the same order as the names above, because SaveXmlAttribute
                // pairs them by index.
                xmlAttriValue = new List<string>()
                {
                    item.Freq,
                    item.TargetValue,
                    item.UpFreq,
                    item.LowFreq,
                };
                SaveXmlAttribute(RootElement, XML_SPECTRUM, xmlAttriName, xmlAttriValue);
            }

            XmlDoc.Save(fileName);
            return true;
        }
        private static void SaveXmlAttribute(System.Xml.XmlNode root, string nodeName, List<string> lstAttriName, List<string> lstValue)
        {
            if (root == null)
            {
                return;
            }

            // Empty or mismatched lists add no element at all. For example, 4 names with 3 values
            // writes nothing for that entry.
            if (lstAttriName == null || lstAttriName.Count == 0 || lstValue == null || lstValue.Count == 0 || lstAttriName.Count != lstValue.Count)
            {
                return;
            }

            // Nodes are created from the root's owning document so that they can be appended under
            // it.
            System.Xml.XmlElement ele1 = root.OwnerDocument.CreateElement(nodeName);
            root.AppendChild(ele1);
            for (int i = 0; i < lstAttriName.Count; i++)
            {
                string xmlAttributeStr = lstAttriName[i];
                string xmlValueStr = lstValue[i];
                System.Xml.XmlAttribute xmlAttribute = root.OwnerDocument.CreateAttribute(xmlAttributeStr);
                xmlAttribute.Value = xmlValueStr;
                ele1.Attributes.Append(xmlAttribute);
            }
        }

        /// <summary>
        /// lstRefSpec is assigned first, so a missing root or no Spectrum children yields an empty
        /// list rather than null.
        /// </summary>
        public static void Load(string fileName, out List<Display.RefSpec> lstRefSpec)
        {
            lstRefSpec = new List<Display.RefSpec>();
            System.Xml.XmlNode NodeModel = ObdeVio.Utility.GetXmlNode(fileName, XML_REFSPECTRUM);
            if (NodeModel == null)
            {
                return;
            }

            System.Xml.XmlNodeList Nodes = NodeModel.SelectNodes(XML_SPECTRUM);
            if (Nodes == null || Nodes.Count == 0)
            {
                return;
            }

            for (int i = 0; i < Nodes.Count; i++)
            {
                System.Xml.XmlNode xmlNode = Nodes[i];
                if (xmlNode != null)
                {
                    Display.RefSpec refSpec = new Display.RefSpec();
                    // Freq and TargetValue become x and y, and UpFreq and LowFreq become the float
                    // levels. Each Spectrum element needs all four attributes for these reads to
                    // succeed.
                    refSpec.x = ObdeVio.ExtFun.ToDouble(xmlNode.Attributes[XML_FREQ].InnerText);
                    refSpec.y = ObdeVio.ExtFun.ToDouble(xmlNode.Attributes[XML_TARGETVALUE].InnerText);
                    refSpec.fltUpLevel = ObdeVio.ExtFun.ToFloat(xmlNode.Attributes[XML_UPFREQ].InnerText);
                    refSpec.fltLowLevel = ObdeVio.ExtFun.ToFloat(xmlNode.Attributes[XML_LOWFREQ].InnerText);
                    lstRefSpec.Add(refSpec);
                }
            }
        }
    }
}
