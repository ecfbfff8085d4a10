extern alias AnalysisShake;
using System.IO;
using System.Xml;
using Xunit;
using ShakeGroup = AnalysisShake::Algorithm.ShakeGroup;
using ShakeAlgParam = AnalysisShake::Algorithm.ShakeAlgParam;

namespace Tests.AnalysisShakeTests
{
    // The whole-body vibration group: one weighting per indicator, each with 23 one-third-octave band
    // weights taken from the weighting curve its indicator uses.
    public class ShakeGroupTests
    {
        [Fact]
        public void EachIndicatorGetsTheBandWeightsOfItsCurve()
        {
            ShakeGroup group = new ShakeGroup();
            group.InitParam();

            Assert.Equal(9, group.GetAllShakeParam().Count);
            ShakeAlgParam displacement = group.GetShakeInfo(0);
            ShakeAlgParam acceleration = group.GetShakeInfo(2);
            ShakeAlgParam kurtosis = group.GetShakeInfo(3);
            // curve 0 (Wd-like, horizontal), 1 and 2: the first band's weights of the three tables
            Assert.Equal(0, displacement.m_nShakeType);
            Assert.Equal(0.853f, displacement.GetFltNum(0));
            Assert.Equal(1, acceleration.m_nShakeType);
            Assert.Equal(0.418f, acceleration.GetFltNum(0));
            Assert.Equal(0.132f, acceleration.GetFltNum(22));
            Assert.Equal(2, kurtosis.m_nShakeType);
            Assert.Equal(0.843f, kurtosis.GetFltNum(0));
            Assert.Equal(0.8f, kurtosis.m_fltWeight);
        }

        // What is saved with the project comes back the same: block size, averaging and each weighting.
        [Fact]
        public void ASavedGroupLoadsWithTheSameWeightings()
        {
            ShakeGroup group = new ShakeGroup();
            group.InitParam();
            group.SetAnalysisBlockSize(2048);
            group.GetShakeInfo(4).m_fltWeight = 0.25f;

            XmlElement node = new XmlDocument().CreateElement("Group");
            group.SaveGroup(node);
            ShakeGroup loaded = new ShakeGroup();
            loaded.LoadGroup(node, Path.Combine(Path.GetTempPath(), "AnalysisShakeTests"), false, false);

            Assert.Equal(2048, loaded.GetAnalysisBlockSize());
            Assert.Equal(0.25f, loaded.GetShakeInfo(4).m_fltWeight);
            Assert.True(group.IsSameParamGroup(loaded));
        }
    }
}
