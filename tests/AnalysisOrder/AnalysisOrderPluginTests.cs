extern alias AnalysisOrder;
extern alias OrderAlgorithm;
using System.IO;
using System.Xml;
using Xunit;
using AnalysisOrderPlugin = AnalysisOrder::Algorithm._AnalysisPlugin;
using AnalysisOrderAnalysis = AnalysisOrder::Algorithm.AnalysisOrder;
using OrderGroup = OrderAlgorithm::Algorithm.OrderGroup;

namespace Tests.AnalysisOrderTests
{
    // The plug-in the analysis manager creates from Imports/AnalysisOrder.dll hands out the order
    // analysis, whose one kind of group (type 14) is the order group of the OrderAlgorithm library.
    public class AnalysisOrderPluginTests
    {
        [Fact]
        public void ThePluginsAnalysisHoldsOrderGroups()
        {
            XmlElement cfg = new XmlDocument().CreateElement("Analysis");
            AnalysisOrderAnalysis analysis = new AnalysisOrderPlugin().GetAnalysis(cfg) as AnalysisOrderAnalysis;
            Assert.NotNull(analysis);
            analysis.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            analysis.m_Query = new MainController.AnalysisQuery { m_RotateValue = 5 };

            Assert.Null(analysis.GetOrderGroup());
            Assert.Null(analysis.CreateGroup(13));
            OrderGroup group = analysis.CreateGroup(14) as OrderGroup;
            Assert.NotNull(group);
            Assert.Same(group, analysis.GetOrderGroup());
        }
    }
}
