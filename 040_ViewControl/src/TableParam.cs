/*
 * Holds one exported table entry: a level number, two lists of cell strings, and a low and a high
 * float. SaveToXml appends these as five child elements, joining each list with commas.
 * LoadFromXML reads the same element names back and splits the lists on commas. A missing element
 * leaves its field unchanged.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ViewControl
{
    public class TableParam
    {
        /// <summary>
        /// Element names shared by SaveToXml and LoadFromXML; both methods must use the same names
        /// or values are skipped on load.
        /// </summary>
        const String XML_JIAZAI_LEVEL = "nJiaZaiLevel";
        const String XML_YBPERLINE_PARAM = "YBPerLineParam";
        const String XML_LIPERLINE_PARAM = "LiPerLineParam";
        const String XML_JUNYUNDUL = "fJunYunDuL";
        const String XML_JUNYUNDUH = "fJunYunDuH";
        public int JiaZaiLevel;
        /// <summary>
        /// Cell texts for the two sheet rows ExportToExcel writes per entry; that writer reads
        /// measure-point count + 2 items from each list.
        /// </summary>
        public List<string> YBPerLineParam=null;
        public List<string> LiPerLineParam = null;
        public float JunYunDuL;
        public float JunYunDuH;
        public TableParam()
        {
            JiaZaiLevel = 0;
            YBPerLineParam = new List<string>();
            LiPerLineParam = new List<string>();
            JunYunDuL = 0;
            JunYunDuH = 0;
        }

        public void SaveToXml(XmlElement node)
        {
            // Children are created from node's owner document and appended in this fixed order.
            XmlElement LevelNode = node.OwnerDocument.CreateElement(XML_JIAZAI_LEVEL);
            LevelNode.InnerText = JiaZaiLevel.ToString();
            node.AppendChild(LevelNode);
            // Joins items with commas, e.g. ["1.2","3"] becomes "1.2,3"; an item that itself
            // contains a comma comes back as two items on load.
            String strTemp = "";
            XmlElement YBPerLineNode = node.OwnerDocument.CreateElement(XML_YBPERLINE_PARAM);
            for (int i = 0; i < YBPerLineParam.Count; i++)
            {
                strTemp += YBPerLineParam[i].ToString();
                if (i != YBPerLineParam.Count - 1)
                {
                    strTemp += ",";
                }
            }
            YBPerLineNode.InnerText = strTemp;
            node.AppendChild(YBPerLineNode);

            strTemp = string.Empty;
            XmlElement LiPerLineNode = node.OwnerDocument.CreateElement(XML_LIPERLINE_PARAM);
            for (int i = 0; i < LiPerLineParam.Count; i++)
            {
                strTemp += LiPerLineParam[i].ToString();
                if (i != LiPerLineParam.Count - 1)
                {
                    strTemp += ",";
                }
            }
            LiPerLineNode.InnerText = strTemp;
            node.AppendChild(LiPerLineNode);

            XmlElement LowNode = node.OwnerDocument.CreateElement(XML_JUNYUNDUL);
            // float.ToString here and float.TryParse on load both use the current culture, so the
            // text round-trips only under the same culture settings.
            LowNode.InnerText = JunYunDuL.ToString();
            node.AppendChild(LowNode);

            XmlElement HignNode = node.OwnerDocument.CreateElement(XML_JUNYUNDUH);
            HignNode.InnerText = JunYunDuH.ToString();
            node.AppendChild(HignNode);
        }

        public void LoadFromXML(XmlNode node)
        {
            XmlNode LevelNode = node.SelectSingleNode(XML_JIAZAI_LEVEL);
            if (LevelNode != null)
            {
                 // On unparsable text TryParse sets JiaZaiLevel to 0 instead of keeping the old
                 // value.
                 int.TryParse(LevelNode.InnerText, out JiaZaiLevel);
            }

            XmlNode YBPerLineNode = node.SelectSingleNode(XML_YBPERLINE_PARAM);
            if (YBPerLineNode != null)
            {
                // Cleared only when the element exists. An empty element gives one empty string,
                // not an empty list, because splitting "" returns a single item.
                YBPerLineParam.Clear();
                String strTemp = YBPerLineNode.InnerText;
                String[] strTempArray = strTemp.Split(',');
                for (int i = 0; i < strTempArray.Length; i++)
                {
                    YBPerLineParam.Add(strTempArray[i]);
                }
            }

            XmlNode LiPerLineNode = node.SelectSingleNode(XML_LIPERLINE_PARAM);
            if (LiPerLineNode != null)
            {
                LiPerLineParam.Clear();
                String strTemp = LiPerLineNode.InnerText;
                String[] strTempArray = strTemp.Split(',');
                for (int i = 0; i < strTempArray.Length; i++)
                {
                    LiPerLineParam.Add(strTempArray[i]);
                }
            }

            XmlNode LowNode = node.SelectSingleNode(XML_JUNYUNDUL);
            if (LowNode != null)
            {
                // As with the level, text that does not parse stores 0.
                float.TryParse(LowNode.InnerText, out JunYunDuL);
            }
            XmlNode HignNode = node.SelectSingleNode(XML_JUNYUNDUH);
            if (HignNode != null)
            {
                float.TryParse(HignNode.InnerText, out JunYunDuH);
            }
        }
    }
}
