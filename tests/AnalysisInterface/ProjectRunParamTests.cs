using System.Xml;
using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class ProjectRunParamTests
    {
        [Fact]
        public void SavesUnsetPathsAsEmptyElements()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("ProjectRunParam");
            doc.AppendChild(node);
            new ProjectRunParam().Save(node);
            Assert.Equal("", node.SelectSingleNode("UserSelectProjectPath").InnerText);
            Assert.Equal("", node.SelectSingleNode("CursorDataSavePath").InnerText);
        }
    }
}
