using System.Globalization;
using System.Threading;
using System.Xml;
using Display;
using Xunit;

namespace Tests.DisplayTests
{
    public class MiddleDataTests
    {
        [Fact]
        public void LimitEntriesWithFractionsLoadBackUnderADecimalCommaLocale()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                MiddleData data = new MiddleData();
                data.m_RefSpec.Add(new RefSpec { x = 1.5, y = 2, fltLowLevel = -0.25f, fltUpLevel = 3 });
                data.m_ThresHoldValue.Add(new RefSpec { x = 0.5, y = 1, fltLowLevel = 1, fltUpLevel = 2.5f });
                XmlElement node = new XmlDocument().CreateElement("MiddleData");
                node.OwnerDocument.AppendChild(node);
                data.Save(node);

                MiddleData loaded = new MiddleData();
                loaded.Load(node);
                Assert.Equal(1.5, Assert.Single(loaded.m_RefSpec).x);
                Assert.Equal(-0.25f, loaded.m_RefSpec[0].fltLowLevel);
                Assert.Equal(2.5f, Assert.Single(loaded.m_ThresHoldValue).fltUpLevel);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
