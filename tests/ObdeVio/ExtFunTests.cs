using System;
using System.Xml;
using ObdeVio;
using Xunit;

namespace Tests.ObdeVioTests
{
    public class ExtFunTests
    {
        [Fact]
        public void TextConversionsFallBackInsteadOfThrowing()
        {
            Assert.Equal(42, "42".ToInt());
            Assert.Equal(0, "4x".ToInt());
            Assert.Equal(2.5, "2.5".ToDouble());
            Assert.True("1".ToBool());
            Assert.False("0".ToBool());
            Assert.True("True".ToBool());
            Assert.Equal(Guid.Empty, "not a guid".ToGuid());
            Guid id = Guid.NewGuid();
            Assert.Equal(id, id.ToString().ToGuid());
            Assert.Equal(DayOfWeek.Friday, "friday".ToEnum<DayOfWeek>());
            Assert.Equal(1.24, 1.2351.Round(2));
        }

        [Fact]
        public void XmlChildrenWrittenWithAddChildReadBackWithGetValue()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Param");
            doc.AppendChild(root);
            root.AddChild("Count", 7);
            root.AddChild("Name", null);
            root.AddChild("Ratio", 0.5);

            Assert.Equal("7", root.GetValue("Count"));
            Assert.Equal("", root.GetValue("Name"));
            Assert.Equal("", root.GetValue("Missing"));
            int count = 0;
            root.GetValue("Count", ref count);
            Assert.Equal(7, count);
            double ratio = 0;
            root.GetValue("Ratio", ref ratio);
            Assert.Equal(0.5, ratio);
            Assert.Equal("7", root.OuterXml.ToXmlNode("//Count").InnerText);
        }
    }
}
