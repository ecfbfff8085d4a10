using System.Xml;
using ViewControl;
using Xunit;

namespace Tests.ViewControlInterfaceTests
{
    public class ViewControlParamTests
    {
        [Fact]
        public void ChartInputSignalTypes_AreReadFromTheChartConfig()
        {
            XmlDocument cfg = new XmlDocument();
            cfg.LoadXml("<Cfg><Wave><WaveShowSignal id='1'/><WaveShowSignal id='x'/></Wave><FFTShowSignal id='11'/></Cfg>");
            Assert.Equal(new[] { 1, 0 }, ViewControlParam.GetChatInputSignalID(cfg.DocumentElement.FirstChild, "Wave"));
            Assert.Empty(ViewControlParam.GetChatInputSignalID(null, "Wave"));
        }
    }
}
