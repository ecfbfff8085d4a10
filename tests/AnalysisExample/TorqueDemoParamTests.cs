extern alias AnalysisExample;
using System.Globalization;
using System.Threading;
using System.Xml;
using Xunit;
using TorqueDemoParam = AnalysisExample::Algorithm.TorqueDemoParam;

namespace Tests.AnalysisExampleTests
{
    public class TorqueDemoParamTests
    {
        // A shaft saved in a project on a system whose decimal separator is a comma loads the same on one that uses a dot.
        [Fact]
        public void AShaftSavedWithADecimalCommaLoadsTheSameWithADecimalDot()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                TorqueDemoParam saved = new TorqueDemoParam { m_Posion = 0.3f, m_Elasticity = 206.5f, m_OutsideDia = 40.5f, m_InsideDia = 20.25f };
                XmlElement node = new XmlDocument().CreateElement(TorqueDemoParam.TORQUEPARAM);
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                saved.SaveParamNode(node);

                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                TorqueDemoParam loaded = new TorqueDemoParam();
                loaded.LoadParamNode(node);

                Assert.Equal(new[] { 0.3f, 206.5f, 40.5f, 20.25f }, new[] { loaded.m_Posion, loaded.m_Elasticity, loaded.m_OutsideDia, loaded.m_InsideDia });
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
