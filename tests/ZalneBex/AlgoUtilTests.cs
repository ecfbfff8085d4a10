using Algorithm;
using ZalneBex;
using Xunit;

namespace Tests.ZalneBexTests
{
    public class AlgoUtilTests
    {
        [Fact]
        public void SpectrumXAxisStepsBySampleFrequencyOverBlockSizeAndWrapsAtTheBlock()
        {
            SignalAttri attri = new SignalAttri { m_AnalysisBlockSize = 1024 };
            attri.SetSampleFreq(2048);
            float[] x = null;
            Assert.Equal(3, AlgoUtil.CalXData(attri, 1025, 3, ref x));
            Assert.Equal(new[] { 2f, 4f, 6f }, x);
            // 超出块尾的点被截掉
            Assert.Equal(2, AlgoUtil.CalXData(attri, 1022, 5, ref x));
            Assert.Equal(2046f, x[1]);
        }
    }
}
