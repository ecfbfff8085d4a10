using System.Globalization;
using System.Threading;
using System.Xml;
using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class NoteMarkTests
    {
        [Fact]
        public void FractionalValuesLoadBackUnderACommaDecimalCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                XmlDocument doc = new XmlDocument();
                XmlElement node = doc.CreateElement(NoteMark.NOTEMARK);
                doc.AppendChild(node);
                NoteMark mark = new NoteMark();
                mark.m_dpCoordValue.x = 1.5;
                mark.m_dpCoordValue.y = 2.25;
                mark.m_bSize.Width = 40.5f;
                mark.Save(node);

                NoteMark read = new NoteMark();
                read.Load(node);
                Assert.Equal(1.5, read.m_dpCoordValue.x);
                Assert.Equal(2.25, read.m_dpCoordValue.y);
                Assert.Equal(40.5f, read.m_bSize.Width);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
