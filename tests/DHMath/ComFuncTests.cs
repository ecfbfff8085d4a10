using Algorithm;
using Xunit;

namespace Tests.DHMathTests
{
    public class ComFuncTests
    {
        [Fact]
        public void UpperBandForAnalysisBandwidthIsTheBandHoldingFsOver2Point56()
        {
            // fs 2560: 分析带宽 1000 Hz
            Assert.Equal(1000f, AcousticsConst.two[ComFunc.GetUpFreqIndex(2560, OCTAVE_TYPE.TYPE_ONE_OCTAVE)]);
            Assert.Equal(1000f, AcousticsConst.three[ComFunc.GetUpFreqIndex(2560, OCTAVE_TYPE.TYPE_THIRD_OCTAVE)]);
        }
    }
}
