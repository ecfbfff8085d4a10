using System;
using Algorithm;
using Xunit;

namespace Tests.DHMathTests
{
    public class EnvelopeMathTests
    {
        [Fact]
        public void SteadyCarrier_GivesEvenEnvelopeLines_UpToTheLast()
        {
            // as EnvelopeAlgorithm sets it: 25600 Hz, 50 Hz lines, 100 lines, band 1000-3000 Hz; one block of 51200 samples
            EnvelopeMath math = new EnvelopeMath();
            math.SetParam(25600, 50, 100, 3000, 1000);
            Assert.Equal(51200, math.CalSrcDataCount());
            float[] x = new float[51200];
            for (int i = 0; i < x.Length; i++)
                x[i] = (float)Math.Sin(2 * Math.PI * 2000 * i / 25600.0);

            float[] env;
            Assert.Equal(256, math.CalcEnvelopeWave(x, out env));
            // a unit carrier gives lines of 1 / 1.1; the last line, filtered with fewer taps, stays near it
            Assert.Equal(1 / 1.1, env[128], 2);
            Assert.True(env[255] > 0.8 * env[128]);
        }
    }
}
