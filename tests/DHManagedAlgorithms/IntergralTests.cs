using System;
using DHManagedAlgorithms;
using Xunit;

namespace Tests.DHManagedAlgorithmsTests
{
    public unsafe class IntergralTests
    {
        const int N = 64;
        const double Fs = 64;

        static double[] Run(Func<double, double> a, Func<Intergral, bool> setup)
        {
            double[] x = new double[N];
            for (int t = 0; t < N; t++) x[t] = a(t / Fs);
            using (Intergral it = new Intergral(N))
            fixed (double* p = x)
            {
                Assert.True(setup(it));
                Assert.True(it.GetIntergral(p));
            }
            return x;
        }

        [Fact]
        public void IntegratesOnceAndTwiceInPlace()
        {
            double w = 2 * Math.PI * 4;
            double[] v = Run(t => Math.Cos(w * t), it => it.SetParams(Fs));
            double[] d = Run(t => Math.Cos(w * t), it => it.SetParams(Fs, 0, 2));
            for (int i = 0; i < N; i++)
            {
                Assert.Equal(Math.Sin(w * i / Fs) / w, v[i], 9);
                Assert.Equal(-Math.Cos(w * i / Fs) / (w * w), d[i], 9);
            }
        }

        [Fact]
        public void CutoffAndDcAreRemoved()
        {
            double w1 = 2 * Math.PI, w8 = 2 * Math.PI * 8;
            double[] v = Run(t => 5 + Math.Cos(w1 * t) + Math.Cos(w8 * t), it => it.SetParams(Fs, 2));
            for (int i = 0; i < N; i++)
                Assert.Equal(Math.Sin(w8 * i / Fs) / w8, v[i], 9);
        }

        [Fact]
        public void RejectsBadParamsAndUnsetIntegrator()
        {
            double[] x = new double[N];
            using (Intergral it = new Intergral(N))
            fixed (double* p = x)
            {
                Assert.False(it.GetIntergral(p));
                Assert.False(it.SetParams(0));
                Assert.False(it.SetParams(Fs, Fs / 2));
                Assert.False(it.SetParams(Fs, -1));
                Assert.False(it.SetParams(Fs, 1, 0));
                Assert.False(it.GetIntergral(p));
            }
        }
    }
}
