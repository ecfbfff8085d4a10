using System;
using Algorithm;
using Xunit;

namespace Tests.DHMathTests
{
    public class HarmonicAmpTests
    {
        [Fact]
        public void HarmonicAmplitudeCombinesSecondAndHigherHarmonicsButNotTheFundamental()
        {
            float[] x = new float[1000];
            for (int i = 0; i < x.Length; i++)
                x[i] = (float)(Math.Sin(2 * Math.PI * 50 * i / 1000) + 0.3 * Math.Sin(2 * Math.PI * 100 * i / 1000) + 0.4 * Math.Cos(2 * Math.PI * 150 * i / 1000));
            float h = 0;
            HarmonicAmp.CalcHarmonicAmp(x, 50, 1000, ref h);
            Assert.Equal(0.5, h, 3);
        }
    }
}
