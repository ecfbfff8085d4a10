extern alias SoundStatChat;
using System.Linq;
using System.Xml;
using Xunit;
using OctaveParam = SoundStatChat::ViewControl.OctaveParam;

namespace Tests.SoundStatChatTests
{
    public class OctaveParamTests
    {
        [Fact]
        public void Layout_KeepsCheckedFrequenciesBlockSizeAndOverlap()
        {
            OctaveParam saved = new OctaveParam();
            saved.m_AnalysisBlockSize = 4096;
            saved.m_Overlap = 50;
            saved.m_Freqs.First(f => f.CenterFreq == 1000).IsChecked = true;
            saved.m_Freqs.First(f => f.CenterFreq == 125).IsChecked = true;
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement(OctaveParam.XML_OCTAVEPARAM);
            doc.AppendChild(element);
            saved.SaveLayOut(element);

            OctaveParam loaded = new OctaveParam();
            loaded.LoadLayOut(element);
            Assert.Equal(4096, loaded.m_AnalysisBlockSize);
            Assert.Equal(50, loaded.m_Overlap);
            Assert.Equal(new[] { 125.0, 1000.0 }, loaded.m_Freqs.Where(f => f.IsChecked).Select(f => f.CenterFreq));
        }
    }
}
