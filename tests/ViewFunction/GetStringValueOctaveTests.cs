using Display;
using Xunit;

namespace Tests.ViewFunctionTests
{
    public class GetStringValueOctaveTests
    {
        [Fact]
        public void MarkerValuesShowTheWeightingLabel()
        {
            GetStringValue_Octave get = new GetStringValue_Octave();
            get.m_Condition = new Condition();
            get.m_Condition.m_WeightType = (int)OctaveWeightType.Wk;
            get.m_Condition.m_YSignalType = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE;
            Assert.Equal("wk", get.GetValue(-10000.0, 2, 0));

            // sound octaves use the acoustic labels: the linear weighting is Z
            get.m_Condition.m_YSignalType = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE_SOUND;
            get.m_Condition.m_WeightType = (int)OctaveWeightType.Unweighted;
            Assert.Equal("Z", get.GetValue(-20000.0, 2, 0));

            Assert.Equal("SUM", get.GetValue(-30000.0, 2, 0));
        }
    }
}
