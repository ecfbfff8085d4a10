using System.Xml;
using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class ModalParamTests
    {
        [Fact]
        public void SavesOnlyChangedValuesAndLoadsThemBack()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("ModalParam");
            ModalParam param = new ModalParam { MeaNodeID = 12, Direction = 3 };
            Assert.False(param.IsDefaultParam());
            param.Save(node);
            Assert.Equal(2, node.ChildNodes.Count);

            ModalParam read = new ModalParam();
            read.Load(node);
            Assert.Equal(12, read.GetMeaNodeID());
            Assert.Equal(3, read.Direction);
            Assert.False(read.IsRef);
        }

        [Fact]
        public void DirectionTextDependsOnTheCoordinateSystem()
        {
            Assert.Equal("Y+", ModalParam.GetDir(2, 0));
            Assert.Equal("θ-", ModalParam.GetDir(3, 1));
            Assert.Equal("φ+", ModalParam.GetDir(4, 2));
            Assert.Equal("", ModalParam.GetDir(6, 0));
        }
    }
}
