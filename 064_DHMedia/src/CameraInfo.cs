/*
 * Holds one camera's settings (enable flag, device id, detail text, type, frame size, rate and
 * compression name) and converts them to and from XML. ConvertToXML builds a Root element with one
 * Camera child per list entry, and Save fills each entry with child elements named by the XML_
 * constants. Load reads those same child names back from a node. Save and Load depend on the same
 * constants, so renaming one makes earlier saved XML unreadable for that field.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace DHMedia
{
    public class CameraInfo
    {
        public int m_bUse;
        public string m_strDriveID;
        public string m_strDetail;
        public int m_nType;
        /// <summary>
        /// These defaults stay in place when Load finds no matching child element.
        /// </summary>
        public int m_nHeight = 640;
        public int m_nWidth = 480;
        public int m_nRate = 12;
        public string m_strPress = "Xvid";


        #region xml操作
        public const string XML_CAMERA = "Camera";
        public const string XML_USE = "use";
        public const string XML_DRIVEID = "DriveID";
        public const string XML_DETAIL = "Detail";
        public const string XML_TYPE = "Type";
        public const string XML_WIDTH = "Width";
        public const string XML_HEIGHT = "Height";
        public const string XML_RATE = "Rate";
        public const string XML_COM = "Compress";

        /// <summary>
        /// Returns only the Root element's OuterXml, so the declaration added to the document is
        /// not part of the string; an empty list gives "&lt;Root /&gt;".
        /// </summary>
        public static string ConvertToXML(List<CameraInfo> cameraInfos)
        {
            XmlDocument document = new XmlDocument();
            document.AppendChild(document.CreateNode(XmlNodeType.XmlDeclaration, null, null));

            XmlElement node = document.CreateElement("Root");
            document.AppendChild(node);
            foreach (var item in cameraInfos)
            {
                // Each Camera element comes from the same document as Root, which Save relies on
                // when it creates children through OwnerDocument.
                XmlElement nodecamera = node.OwnerDocument.CreateElement(XML_CAMERA);
                item.Save(nodecamera);
                node.AppendChild(nodecamera);
            }

            return node.OuterXml;
        }

        /// <summary>
        /// Appends one child element per field in a fixed order; node must belong to a document
        /// because all children are created through its OwnerDocument. Integers are written as
        /// their decimal text, e.g. m_nRate 12 becomes "12".
        /// </summary>
        public void Save(XmlElement node)
        {
            XmlElement nodeItem = node.OwnerDocument.CreateElement(XML_USE);
            nodeItem.InnerText = m_bUse.ToString();
            node.AppendChild(nodeItem);
            nodeItem = node.OwnerDocument.CreateElement(XML_DRIVEID);
            nodeItem.InnerText = m_strDriveID;
            node.AppendChild(nodeItem);
            nodeItem = node.OwnerDocument.CreateElement(XML_DETAIL);
            nodeItem.InnerText = m_strDetail;
            node.AppendChild(nodeItem);
            nodeItem = node.OwnerDocument.CreateElement(XML_TYPE);
            nodeItem.InnerText = m_nType.ToString();
            node.AppendChild(nodeItem);


            nodeItem = node.OwnerDocument.CreateElement(XML_WIDTH);
            nodeItem.InnerText = m_nWidth.ToString();
            node.AppendChild(nodeItem);

            nodeItem = node.OwnerDocument.CreateElement(XML_HEIGHT);
            nodeItem.InnerText = m_nHeight.ToString();
            node.AppendChild(nodeItem);
            nodeItem = node.OwnerDocument.CreateElement(XML_RATE);
            nodeItem.InnerText = m_nRate.ToString();
            node.AppendChild(nodeItem);
            nodeItem = node.OwnerDocument.CreateElement(XML_COM);
            nodeItem.InnerText = m_strPress;
            node.AppendChild(nodeItem);

        }

        /// <summary>
        /// Each field changes only if a direct child element with the matching name exists; missing
        /// elements leave the current value.
        /// </summary>
        public void Load(XmlNode node)
        {
            XmlNode nodeItem = node.SelectSingleNode(XML_USE);
            if (nodeItem != null)
            {
                // A failed parse still writes 0 through the out parameter, so an unreadable value
                // replaces the current one with 0.
                int.TryParse(nodeItem.InnerText, out this.m_bUse);
            }
            nodeItem = node.SelectSingleNode(XML_DRIVEID);
            if (nodeItem != null)
            {
                this.m_strDriveID = nodeItem.InnerText;
            }
            nodeItem = node.SelectSingleNode(XML_DETAIL);
            if (nodeItem != null)
            {
                this.m_strDetail = nodeItem.InnerText;
            }
            nodeItem = node.SelectSingleNode(XML_TYPE);
            if (nodeItem != null)
            {
                int.TryParse(nodeItem.InnerText, out this.m_nType);
            }
            nodeItem = node.SelectSingleNode(XML_WIDTH);
            if (nodeItem != null)
            {
                // Example: "<Width>abc</Width>" sets m_nWidth to 0 instead of keeping 480, while a
                // missing Width element keeps 480.
                int.TryParse(nodeItem.InnerText, out this.m_nWidth);
            }
            nodeItem = node.SelectSingleNode(XML_HEIGHT);
            if (nodeItem != null)
            {
                int.TryParse(nodeItem.InnerText, out this.m_nHeight);
            }
            nodeItem = node.SelectSingleNode(XML_RATE);
            if (nodeItem != null)
            {
                int.TryParse(nodeItem.InnerText, out this.m_nRate);
            }
            nodeItem = node.SelectSingleNode(XML_COM);
            if (nodeItem != null)
            {
                // An empty Compress element sets m_strPress to an empty string rather than keeping
                // "Xvid".
                this.m_strPress = nodeItem.InnerText;
            }

        }
        #endregion

        /// <summary>
        /// 视频设置插件的编号（同 ParamSetup 的 VideoDefines.SerialNumber）
        /// </summary>
        public const string ADD_IN_ID = "E9279C3D-6BA5-4268-ABDD-17B59A15A9A4";
    }
}
