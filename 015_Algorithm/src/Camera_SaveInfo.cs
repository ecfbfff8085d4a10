/*
 * Converts a list of camera settings to an XML string and reads one camera's settings back from a
 * node. ConvertToXML builds a document with a declaration and a Root element, gives each item its
 * own Camera element, and lets Save fill that element. Save writes use, DriveID, Width, Height and
 * Rate children as text. Load reads the same child names, so both methods must keep them in step.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Algorithm
{
    public class Camera_SaveInfo
    {
        public const string XML_CAMERA = "Camera";
        public const string XML_USE = "use";
        public const string XML_DRIVEID = "DriveID";
        public const string XML_WIDTH = "Width";
        public const string XML_HEIGHT = "Height";
        public const string XML_RATE = "Rate";

        /// <summary>
        /// Stored as an int and written as its decimal text; zero until set or loaded.
        /// </summary>
        public int m_IsUse = 0;
        public string m_DriveID;        // 캠 핸들
        public int m_Height;
        public int m_Width;
        public int m_Rate;

        /// <summary>
        /// Items are written in list order; an empty list yields an empty Root element.
        /// </summary>
        public static String ConvertToXML(List<Camera_SaveInfo> cameraInfos)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, null, null)); // xm 문서선언
            XmlElement root = xmlDoc.CreateElement("Root");//root 생성
            xmlDoc.AppendChild(root);

            foreach (var cameraInfo in cameraInfos)
            {
                XmlElement element = root.OwnerDocument.CreateElement(XML_CAMERA);
                cameraInfo.Save(element);
                root.AppendChild(element);
            }

            // Only the root's markup is returned, so the declaration node added above is not part
            // of the string.
            return root.OuterXml;
        }

        /// <summary>
        /// The element must belong to a document, because every child is created through its
        /// OwnerDocument.
        /// </summary>
        public void Save(System.Xml.XmlElement node)
        {
            XmlElement element;

            // use
            element = node.OwnerDocument.CreateElement(XML_USE);
            element.InnerText = m_IsUse.ToString();
            node.AppendChild(element);

            // id
            element = node.OwnerDocument.CreateElement(XML_DRIVEID);
            element.InnerText = m_DriveID;
            node.AppendChild(element);

            // width
            element = node.OwnerDocument.CreateElement(XML_WIDTH);
            element.InnerText = m_Width.ToString();
            node.AppendChild(element);

            // height
            element = node.OwnerDocument.CreateElement(XML_HEIGHT);
            element.InnerText = m_Height.ToString();
            node.AppendChild(element);

            // rate
            element = node.OwnerDocument.CreateElement(XML_RATE);
            element.InnerText = m_Rate.ToString();
            node.AppendChild(element);
        }

        /// <summary>
        /// Only direct children with matching names are found. A missing child leaves the field
        /// unchanged.
        /// </summary>
        public void Load(XmlNode node)
        {
            XmlNode element;

            // isUse
            element = node.SelectSingleNode(XML_USE);
            // TryParse sets the field to zero when the text is not a valid int, so a bad value
            // overwrites the old one.
            if (element != null)
                int.TryParse(element.InnerText, out m_IsUse);

            // driveID
            element = node.SelectSingleNode(XML_DRIVEID);
            if (element != null)
                m_DriveID = element.InnerText;

            // width
            element = node.SelectSingleNode(XML_WIDTH);
            if (element != null)
                int.TryParse(element.InnerText, out m_Width);

            // height
            element = node.SelectSingleNode(XML_HEIGHT);
            if (element != null)
                int.TryParse(element.InnerText, out m_Height);

            // rate
            element = node.SelectSingleNode(XML_RATE);
            if (element != null)
                int.TryParse(element.InnerText, out m_Rate);
        }
    }
}
