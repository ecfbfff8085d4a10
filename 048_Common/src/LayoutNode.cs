/*
 * Reads one layout entry from an XML element's attributes and exposes its command ID, layout ID,
 * display name and an image loaded on demand. ParseNode must run first, since it fills the fields
 * that the read-only properties return and the image name that the Image getter later loads from.
 */
using System.Xml;
using System.Windows.Media.Imaging;
using ObdeVio;

namespace Common
{
    public class LayoutNode
    {
        private const string XML_LAYOUTID = "ID";
        private const string XML_NAME = "name";
        private const string XML_NAMEKEY = "namekey";
        private const string XML_CMD = "cmdID";
        private const string XML_IMAGE = "image";

        protected string m_CmdID = null;
        protected string m_LayoutID = null;
        protected string m_Name = null;
        protected string m_ImageName = null;
        public BitmapImage m_Image;

        public string CmdID
        {
            get { return m_CmdID; }
        }
        public string LayoutID
        {
            get { return m_LayoutID; }
        }
        public string Name
        {
            get { return m_Name; }

        }

        public BitmapImage Image
        {
            get         {                 
                // The bitmap is loaded on first access and cached in m_Image; if loading yields
                // null, the next read tries again.
                if (m_Image == null)
                    m_Image = DHNode.LoadBitmap(1, m_ImageName);

                return m_Image;
            }
        }

        /// <summary>
        /// Returns false with no fields changed when the node is null or its ID or cmdID attribute
        /// is missing or empty; otherwise stores the values and returns true.
        /// </summary>
        public bool ParseNode(XmlNode node)
        {
            if(node != null)
            {
                XmlNode eLayoutId = node.Attributes.GetNamedItem(XML_LAYOUTID);
                XmlNode eName = node.Attributes.GetNamedItem(XML_NAME);
                XmlNode eNamekey = node.Attributes.GetNamedItem(XML_NAMEKEY);
                XmlNode eCmdid = node.Attributes.GetNamedItem(XML_CMD);
                XmlNode eImage = node.Attributes.GetNamedItem(XML_IMAGE);

                if (eLayoutId == null || string.IsNullOrEmpty(eLayoutId.InnerText))
                    return false;

                if (eCmdid == null || string.IsNullOrEmpty(eCmdid.InnerText))
                    return false;

                m_CmdID = eCmdid.InnerText;
                m_LayoutID = eLayoutId.InnerText;

                // The name key is applied first so that a non-empty name attribute overrides it:
                // namekey="5" with name="Main" gives "Main". A non-numeric key is ignored.
                if (eNamekey != null)
                {
                    int mnamekey = 0;

                    if (int.TryParse(eNamekey.InnerText, out mnamekey))
                    {
                        m_Name = MultiLanguage.GetText(mnamekey);
                    }
                }

                if (eName != null)
                {
                    if (!string.IsNullOrEmpty(eName.InnerText))
                        m_Name = eName.InnerText;
                }

                // Unlike the name, an empty image attribute is still stored.
                if (eImage != null)
                {
                    m_ImageName = eImage.InnerText;
                }
                return true;
            }

            return false;
        }
    }
}
