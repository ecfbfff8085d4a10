extern alias AnalysisDataBase;
extern alias AnalysisMath;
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

        [Fact]
        public void LayoutKeepsThePasswordUnreadableAndStillLoadsAPlainOne()
        {
            DataBaseParam param = new DataBaseParam { SerName = "db01", DbName = "Test", UserName = "u", PassWord = "secret" };
            XmlElement node = new XmlDocument().CreateElement(DataBaseParam.XML_DATABASEPARAM);
            param.SaveLayOut(node);
            Assert.DoesNotContain("secret", node.OuterXml);
            DataBaseParam loaded = new DataBaseParam();
            loaded.LoadLayOut(node);
            Assert.Equal("secret", loaded.PassWord);

            // 旧布局文件里的密码是原文，仍照原文读出
            node.SelectSingleNode("PassWord").InnerText = "secret";
            loaded.LoadLayOut(node);
            Assert.Equal("secret", loaded.PassWord);

            // 数学分析的数据库组在工程文件里同样保存密码
            var math = new AnalysisMath::Algorithm.DataBaseParam { SvrName = "db01", DbName = "Test", UserName = "u", PassWord = "secret" };
            node = new XmlDocument().CreateElement(AnalysisMath::Algorithm.DataBaseParam.DataBasePARAM);
            math.SaveAlgParam(node);
            Assert.DoesNotContain("secret", node.OuterXml);
            var mathLoaded = new AnalysisMath::Algorithm.DataBaseParam();
            mathLoaded.LoadAlgParam(node);
            Assert.Equal("secret", mathLoaded.PassWord);
        }
    }
}
