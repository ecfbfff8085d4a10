using System.Collections.Generic;
using System.Xml;
using DHMedia;
using Xunit;

namespace Tests.DHMediaTests
{
    public class CameraInfoTests
    {
        [Fact]
        public void ConvertToXmlThenLoadRestoresEveryField()
        {
            CameraInfo a = new CameraInfo { m_bUse = 1, m_strDriveID = "cam:3000", m_strDetail = "Gate", m_nType = 2, m_nWidth = 800, m_nHeight = 600, m_nRate = 24, m_strPress = "dib " };
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(CameraInfo.ConvertToXML(new List<CameraInfo> { a }));
            CameraInfo b = new CameraInfo();
            b.Load(doc.SelectSingleNode("/Root/Camera"));
            Assert.Equal(new object[] { 1, "cam:3000", "Gate", 2, 800, 600, 24, "dib " },
                new object[] { b.m_bUse, b.m_strDriveID, b.m_strDetail, b.m_nType, b.m_nWidth, b.m_nHeight, b.m_nRate, b.m_strPress });
        }

        [Fact]
        public void LoadKeepsDefaultsForMissingElementsAndZeroesMalformedNumbers()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Camera><Rate>fast</Rate><Width>1024</Width></Camera>");
            CameraInfo b = new CameraInfo();
            b.Load(doc.DocumentElement);
            Assert.Equal(new object[] { 0, 1024, 640, "Xvid" }, new object[] { b.m_nRate, b.m_nWidth, b.m_nHeight, b.m_strPress });
        }
    }
}
