extern alias LoadExperimentChat;
using System.Xml;
using Xunit;
using LE = LoadExperimentChat::ViewControl;

namespace Tests.LoadExperimentChatTests
{
    public class LoadExperimentParamTests
    {
        // MainPanel.SaveLayOut writes the parameters under a "LoadExperimentParam" element, and MainPanel.LoadLayOut
        // hands that element to the same parameter object each time SetParam runs in analysis mode.
        [Fact]
        public void SampleStatusesComeBackFromTheLayout_OnceEachWhenItIsLoadedAgain()
        {
            LE.LoadExperimentParam saved = new LE.LoadExperimentParam();
            saved.m_SampleStatus.Add("Loading");
            saved.m_SampleStatus.Add("Unloading");

            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Root");
            doc.AppendChild(root);
            XmlElement element = doc.CreateElement("LoadExperimentParam");
            saved.SaveLayOut(element);
            root.AppendChild(element);

            LE.LoadExperimentParam loaded = new LE.LoadExperimentParam();
            loaded.LoadLayOut(root.SelectSingleNode("LoadExperimentParam"));
            Assert.Equal(new[] { "Loading", "Unloading" }, loaded.m_SampleStatus);

            loaded.LoadLayOut(root.SelectSingleNode("LoadExperimentParam"));
            Assert.Equal(new[] { "Loading", "Unloading" }, loaded.m_SampleStatus);
        }
    }
}
