extern alias SeaRouteXYRecorderChat;
using System.Drawing;
using System.Xml;
using Algorithm;
using Display;
using SeaRouteXYRecorderChat::ViewControl;
using Xunit;

namespace Tests.SeaRouteXYRecorderChatTests
{
    public class SeaRouteXYRecorderTests
    {
        [Fact]
        public void Param_SavedAndLoadedWithLayout()
        {
            SeaRouteXYRecorderParam p = new SeaRouteXYRecorderParam();
            p.m_ReferenceType = REFERENCETYPE.REFERENCE_CYCLE;
            p.m_Length = 5; p.m_BaseAngle = 30; p.m_CentrePointX = 1.5; p.m_CentrePointY = -2;
            p.m_ReferenceLine.LineColor = Color.Blue;
            p.m_ReferenceLine.Points.Add(new DbPOS { x = 1, y = 2 });
            p.m_ReferenceLine.Points.Add(new DbPOS { x = 3, y = 4 });
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("ReferenceMiddleData");
            doc.AppendChild(node);
            p.SaveToXML(node);

            SeaRouteXYRecorderParam q = new SeaRouteXYRecorderParam();
            q.LoadXML(node);
            Assert.Equal(REFERENCETYPE.REFERENCE_CYCLE, q.m_ReferenceType);
            Assert.Equal(new[] { 5, 30, 1.5, -2 }, new[] { q.m_Length, q.m_BaseAngle, q.m_CentrePointX, q.m_CentrePointY });
            Assert.Equal(Color.Blue.ToArgb(), q.m_ReferenceLine.LineColor.ToArgb());
            Assert.Equal(2, q.m_ReferenceLine.Points.Count);
            Assert.Equal(3, q.m_ReferenceLine.Points[1].x);
        }

        [Fact]
        public void Chat_KeepsReferenceInLayout()
        {
            SeaRouteXYRecorderChat::ViewControl.SeaRouteXYRecorderChat chat = new SeaRouteXYRecorderChat::ViewControl.SeaRouteXYRecorderChat();
            chat.GetSeaRouteXYRecorderParam().m_BaseAngle = 45;
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("Chat");
            doc.AppendChild(node);
            chat.SaveLayOut(node, new ReplaceOnlineSignalInfo());
            Assert.NotNull(node.SelectSingleNode("ReferenceMiddleData"));

            SeaRouteXYRecorderChat::ViewControl.SeaRouteXYRecorderChat loaded = new SeaRouteXYRecorderChat::ViewControl.SeaRouteXYRecorderChat();
            loaded.LoadLayOut(node);
            Assert.Equal(45, loaded.GetSeaRouteXYRecorderParam().m_BaseAngle);
        }
    }
}
