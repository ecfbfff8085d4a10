extern alias AnalysisDataBase;
using System.Xml;
using Xunit;
using DataBaseParam = AnalysisDataBase::Algorithm.DataBaseParam;

namespace Tests.AnalysisDataBaseTests
{
    public class DataBaseParamTests
    {
        [Fact]
        public void LayoutRoundTripsAndBuildsAQuotedConnectionString()
        {
            DataBaseParam param = new DataBaseParam { SerName = "db01", DbName = "Test", UserName = "u", PassWord = "a;b" };
            XmlElement node = new XmlDocument().CreateElement(DataBaseParam.XML_DATABASEPARAM);
            param.SaveLayOut(node);
            DataBaseParam loaded = new DataBaseParam();
            loaded.LoadLayOut(node);

            // 分号在值中被引起来，不能多出关键字
            Assert.Equal("Data Source=db01;Initial Catalog=Test;User ID=u;Password=\"a;b\"", loaded.ToString());
        }
    }
}
