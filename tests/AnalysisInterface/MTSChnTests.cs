using System.Collections.Generic;
using System.Xml;
using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class MTSChnTests
    {
        [Fact]
        public void DeviceXmlAndSavedChannelsReadTheSameFields()
        {
            List<MTSChn> lst = null;
            MTSChn.ConvertXMLToC("<MTS><Chn SIGID=\"7\" Name=\"Force\" Unit=\"kN\"/><Chn><SIGID>8</SIGID><Name>Disp</Name></Chn></MTS>", ref lst);
            Assert.Equal(2, lst.Count);
            Assert.Equal("kN", lst[0].m_Unit);
            Assert.Equal("8", lst[1].m_SIGID);
            Assert.Equal("", lst[1].m_Unit);

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("MTSChn");
            lst[0].Save(node);
            MTSChn read = new MTSChn();
            read.Load(node);
            Assert.Equal("Force", read.m_Name);
            Assert.Equal("7", read.m_SIGID);
        }
    }
}
