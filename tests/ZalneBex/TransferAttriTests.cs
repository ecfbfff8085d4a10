using System.Xml;
using Algorithm;
using ZalneBex;
using Xunit;

namespace Tests.ZalneBexTests
{
    public class TransferAttriTests
    {
        static XmlElement Node() { return new XmlDocument().CreateElement("Attri"); }

        [Fact]
        public void TransferSettingsSurviveSaveLoadAndCloneIsIndependent()
        {
            TransferAttri attri = new TransferAttri { m_nDataIndex = 3 };
            attri.m_FRFAlgParam.m_nTransType = 4;
            attri.m_RefModalInfo.MeaNodeID = 7;
            XmlElement node = Node();
            attri.SaveSignalAttri(node);

            TransferAttri read = new TransferAttri();
            read.LoadSignalAttri(node);
            Assert.Equal(3, read.m_nDataIndex);
            Assert.Equal(4, read.m_FRFAlgParam.m_nTransType);
            Assert.Equal(7, read.m_RefModalInfo.MeaNodeID);

            TransferAttri clone = (TransferAttri)attri.Clone();
            clone.m_FRFAlgParam.m_nTransType = 0;
            clone.m_RefModalInfo.MeaNodeID = 1;
            Assert.Equal(4, attri.m_FRFAlgParam.m_nTransType);
            Assert.Equal(7, attri.m_RefModalInfo.MeaNodeID);
        }

        [Fact]
        public void TrigTimeWindowAndStorageSurviveSaveLoad()
        {
            TrigTimeAttri attri = new TrigTimeAttri { m_nOverlap = 25, m_nStoreType = 1 };
            attri.m_WindowParam.m_nWinType = WIN_TYPE.WIN_TYPE_FORCE;
            XmlElement node = Node();
            attri.SaveSignalAttri(node);

            TrigTimeAttri read = new TrigTimeAttri();
            read.LoadSignalAttri(node);
            Assert.Equal(25, read.m_nOverlap);
            Assert.Equal(1, read.m_nStoreType);
            Assert.Equal(WIN_TYPE.WIN_TYPE_FORCE, read.m_WindowParam.m_nWinType);
        }
    }
}
