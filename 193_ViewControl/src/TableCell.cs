/*
 * Holds one table cell's text, width, brush and font. Only the text and the brush colour, as an
 * ARGB integer, are written as child elements of a TableCell XML element. Loading builds a new
 * brush from that colour and leaves width and font to be set later.
 */
using System.Drawing;
using System.Xml;

using ObdeVio;

namespace ViewControl
{
    struct TableCell
    {
        public string m_Content;
        public float m_Width;
        public SolidBrush m_Brush;
        public Font m_Font;

        private const string XML_CONTENT = "Content";
        private const string XML_COLOR = "Color";
        public const string XML_TABLECELL = "TableCell";

        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_CONTENT, m_Content);

            ObdeVio.ExtFun.AddChild(element, XML_COLOR, m_Brush.Color.ToArgb());
        }

        public static TableCell LoadLayOut(XmlNode node)
        {
            TableCell tableCell = new TableCell();

            string content = "";
            ObdeVio.ExtFun.GetValue(node, XML_CONTENT, ref content);

            int argb = 0;
            ObdeVio.ExtFun.GetValue(node, XML_COLOR, ref argb);

            tableCell.m_Content = content;
            tableCell.m_Brush = new SolidBrush(Color.FromArgb(argb));

            return tableCell;
        }

        /// <summary>
        /// Because this is a struct, copies share one brush object, and setting the field to null
        /// affects only this copy.
        /// </summary>
        public void Dispose()
        {
            if (m_Brush != null)
            {
                m_Brush.Dispose();
                m_Brush = null;
            }
        }
    }
}
