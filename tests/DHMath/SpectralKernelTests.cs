using System;
using Algorithm;
using Xunit;

namespace Tests.DHMathTests
{
    /// <summary>The block-analysis kernels stubs/arithmetic and stubs/MIMOTRF2010 through their wrappers.</summary>
    public class SpectralKernelTests
    {
        static float[] Noise(int n, int seed)
        {
            Random r = new Random(seed);
            float[] x = new float[n];
            for (int i = 0; i < n; i++) x[i] = (float)(r.NextDouble() - 0.5);
            return x;
        }

        // y[i] = x[i] + g x[i-1], circularly: H = 1 + g e^(-jw), impulse response {1, g, 0, ...}
        static float[] Echo(float[] x, float g)
        {
            float[] y = new float[x.Length];
            for (int i = 0; i < x.Length; i++) y[i] = x[i] + g * x[(i + x.Length - 1) % x.Length];
            return y;
        }

        [Fact]
        public void Arithmetic_TransferCoherenceAndImpulse_OfAKnownSystem()
        {
            int n = 256;
            int id = Arithmetic.InitArithmetic(-1, Arithmetic.ARITHMETIC_DHTRF, n, 0, 0);    // linear average, H1
            Assert.True(id > 0);
            Assert.True(Arithmetic.InitWinType(id, true, 5, 0, 1, 1000f, 0));                 // rectangle on both
            Assert.True(Arithmetic.InitWinType(id, false, 5, 0, 1, 1000f, 0));
            for (int b = 0; b < 3; b++)
            {
                float[] x = Noise(n, b);
                Assert.True(Arithmetic.AnalyzeArithmetic(id, Echo(x, 0.5f), x, n));
            }
            float[] h = new float[2 * n], coh = new float[n], imp = new float[n];
            int len = 0;
            Assert.True(Arithmetic.GetArithmeticData(id, Arithmetic.ARITHMETIC_DT_TRANSFER, h, ref len, 0));
            Assert.Equal(2 * 101, len);                                                          // 256/2.56 + 1 lines
            double w = 2 * Math.PI * 10 / n;
            Assert.Equal(1 + 0.5 * Math.Cos(w), h[20], 4);
            Assert.Equal(-0.5 * Math.Sin(w), h[21], 4);
            Assert.True(Arithmetic.GetArithmeticData(id, Arithmetic.ARITHMETIC_DT_COHE, coh, ref len, 0));
            Assert.Equal(1f, coh[10], 4);
            Assert.True(Arithmetic.GetArithmeticData(id, Arithmetic.ARITHMETIC_DT_IMPLUSE, imp, ref len, 0));
            Assert.Equal(new[] { 1f, 0.5f, 0f }, new[] { imp[0], imp[1], imp[2] }, new Close());
            Arithmetic.EraseObj(id);
            Assert.False(Arithmetic.AnalyzeArithmetic(id, imp, imp, n));
        }

        [Fact]
        public void Mimo_H1_SeparatesTwoReferences()
        {
            int n = 64;
            int nIn = 0, nOut = 0;
            MIMOTRFArithmetic.MIMOInit();
            MIMOTRFArithmetic.SetMIMOParams(n, 3, new[] { true, true, false }, new int[3], new float[3], new[] { 1f, 1f, 1f },
                1000f, (int)AVERAGE_TYPE.AVERAGE_MODE_LINEAR, ref nIn, ref nOut);
            Assert.Equal(new[] { 2, 1 }, new[] { nIn, nOut });
            fcomplex[] h = new fcomplex[2 * n];
            float[] coh = new float[2 * n], irf = new float[2 * n];
            for (int b = 0; b < 4; b++)
            {
                // response = ref1 + (ref2 echoed by 0.5)
                float[] x1 = Noise(n, 10 + b), x2 = Noise(n, 20 + b), e = Echo(x2, 0.5f), t = new float[3 * n];
                for (int i = 0; i < n; i++) { t[i] = x1[i]; t[n + i] = x2[i]; t[2 * n + i] = x1[i] + e[i]; }
                MIMOTRFArithmetic.GetMIMOTRFDATA2(t, coh, irf, ref h[0]);
            }
            double w = 2 * Math.PI * 5 / n;
            Assert.Equal(1f, h[5].re, 4);
            Assert.Equal(0f, h[5].im, 4);
            Assert.Equal(1 + 0.5 * Math.Cos(w), h[n + 5].re, 4);
            Assert.Equal(-0.5 * Math.Sin(w), h[n + 5].im, 4);
            Assert.Equal(new[] { 1f, 0.5f, 0f }, new[] { irf[n], irf[n + 1], irf[n + 2] }, new Close());
        }

        class Close : System.Collections.Generic.IEqualityComparer<float>
        {
            public bool Equals(float a, float b) { return Math.Abs(a - b) < 1e-4; }
            public int GetHashCode(float f) { return 0; }
        }
    }
}
