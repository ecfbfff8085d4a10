using System.Xml;
using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class WindowParamTests
    {
        [Fact]
        public void SavedWindowLoadsBackEqualAndMissingItemsKeepTheirValues()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("WindowParam");
            WindowParam param = new WindowParam { m_nWinType = WIN_TYPE.WIN_TYPE_FLATTOP, m_fltStartWinWidth = 0.25f };
            param.Save(node);

            WindowParam read = new WindowParam();
            Assert.False(read.IsSameParam(param));
            read.Load(node);
            Assert.True(read.IsSameParam(param));

            read.m_fltEndWinWidth = 0.5f;
            read.Load(doc.CreateElement("Empty"));
            Assert.Equal(0.5f, read.m_fltEndWinWidth);
        }
    }
}
