extern alias LORDELIXUserControls;
using System.Xml;
using Xunit;
using ViewFormLayOut = LORDELIXUserControls::LORDELIX.UserControls.ViewFormLayOut;

namespace Tests.LORDELIXUserControlsTests
{
    public class ViewFormLayOutTests
    {
        // Layouts read from the project's layout node are kept by name and handed back with their size
        // and panels; one missing its width is dropped, and the current name falls back to "recorder".
        [Fact]
        public void ReadLayoutsAreLoadedByNameWithTheirSizeAndPanels()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<ChatManage>"
                + "<ViewForm LayoutType=\"A\" Height=\"300\" Width=\"400\"><Panel ViewControlID=\"x\" /><Panel ViewControlID=\"y\" /></ViewForm>"
                + "<ViewForm LayoutType=\"B\" Height=\"10\"><Panel /></ViewForm>"
                + "</ChatManage>");
            ViewFormLayOut layout = new ViewFormLayOut();
            layout.UpdateLayoutToNode(doc.DocumentElement);
            Assert.Equal("recorder", layout.GetLayOutName());

            XmlNodeList panels;
            int width, height;
            Assert.True(layout.ForceLoadLayOut("A", out panels, out width, out height));
            Assert.Equal(400, width);
            Assert.Equal(300, height);
            Assert.Equal(2, panels.Count);
            Assert.Equal("A", layout.GetLayOutName());
            Assert.False(layout.ForceLoadLayOut("B", out panels, out width, out height));
        }
    }
}
