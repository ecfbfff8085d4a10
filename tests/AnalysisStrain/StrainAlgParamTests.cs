extern alias AnalysisStrain;
using System.Xml;
using Xunit;
using StrainAlgParam = AnalysisStrain::Algorithm.StrainAlgParam;

namespace Tests.AnalysisStrainTests
{
    public class StrainAlgParamTests
    {
        [Fact]
        public void SavedParamReadsBackTheSameAndBadNumbersBecomeZero()
        {
            StrainAlgParam param = new StrainAlgParam { ChnId = 3, MinPPV = 1.5f, RealTimePackage = 20, CyclePackage = 4, TargetHostIp = "host", RealTimeTargetPort = 9001, CycleTargetPort = 9002 };
            XmlElement root = new XmlDocument().CreateElement("Alg");
            param.SaveAlgParam(root);
            StrainAlgParam loaded = new StrainAlgParam();
            loaded.ReadAlgParam(root.FirstChild);
            Assert.True(loaded.IsSameParam(param));

            root.FirstChild.FirstChild.InnerText = "x";
            loaded.ReadAlgParam(root.FirstChild);
            Assert.Equal(0, loaded.ChnId);
            Assert.False(loaded.IsSameParam(param));
        }
    }
}
