extern alias AnalysisMath;
using Xunit;
using MathIntergral = AnalysisMath::Algorithm.MathIntergral;

namespace Tests.AnalysisMathTests
{
    public class MathIntergralTests
    {
        // The 16-line spectrum (16 Hz, 1 Hz a line) of a cosine at 4 Hz, integrated once with a 3 Hz cutoff, which
        // removes lines 0-3: the 4 Hz line is kept at +4 and -4 Hz alike, so the integral is still a real signal.
        [Fact]
        public void IntegrationKeepsTheLineAboveTheCutoffAtBothItsFrequencies()
        {
            float[] spectrum = new float[32];
            spectrum[2 * 4] = 1;
            spectrum[2 * 12] = 1;
            float[] result = new float[32];
            Assert.True(MathIntergral.CalIntergral(16, spectrum, 1, 16f, 3f, 1f, ref result));
            Assert.NotEqual(0f, result[2 * 4 + 1]);
            Assert.Equal(result[2 * 4], result[2 * 12]);
            Assert.Equal(-result[2 * 4 + 1], result[2 * 12 + 1]);
        }
    }
}
