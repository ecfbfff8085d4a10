using System.Drawing;
using System.Xml;
using Display;
using Xunit;

namespace Tests.DisplayTests
{
    public class GraphAttributeTests
    {
        [Fact]
        public void StyleSurvivesSaveAndLoad()
        {
            GraphAttribute attribute = new GraphAttribute();
            attribute.m_clrGrid = Color.FromArgb(10, 20, 30);
            attribute.SetLineColor(Color.Red);
            attribute.m_nLineWidth = 3;
            attribute.m_lfCursor = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold | FontStyle.Italic);

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("Graph");
            doc.AppendChild(node);
            attribute.Save(node);

            GraphAttribute loaded = new GraphAttribute();
            loaded.Load(node);
            Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), loaded.m_clrGrid.ToArgb());
            Assert.Equal(Color.Red.ToArgb(), loaded.GetLineColor().ToArgb());
            Assert.Equal(3, loaded.m_nLineWidth);
            Assert.Equal(11f, loaded.m_lfCursor.Size);
            Assert.Equal(FontStyle.Bold | FontStyle.Italic, loaded.m_lfCursor.Style);
        }
    }
}
