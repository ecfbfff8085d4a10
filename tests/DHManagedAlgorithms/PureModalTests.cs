using System;
using System.Linq;
using System.Numerics;
using DHManagedAlgorithms;
using Xunit;

namespace Tests.DHManagedAlgorithmsTests
{
    public unsafe class PureModalTests
    {
        const int N = 32, K = 3;

        // rows of a·cos(2πKt/N + φ): one row per (amplitude, phase in degrees)
        static float[] Rows(params double[] ampPhase)
        {
            int rows = ampPhase.Length / 2;
            float[] s = new float[rows * N];
            for (int r = 0; r < rows; r++)
                for (int t = 0; t < N; t++)
                    s[r * N + t] = (float)(ampPhase[2 * r] * Math.Cos(2 * Math.PI * K * t / N + ampPhase[2 * r + 1] * Math.PI / 180));
            return s;
        }

        // modes 10 Hz [1, 0.5, 1] (main) and 14 Hz [1, 0, -1]
        static PureModal Model(int exciters)
        {
            float[] shape = { 1, 0.5f, 1, 1, 0, -1 }, freq = { 10, 14 }, damp = { 0.02f, 0.02f };
            PureModal pm = new PureModal();
            fixed (float* ps = shape, pf = freq, pd = damp)
                Assert.True(pm.Init(exciters, 3, 2, 0, ps, pf, pd));
            return pm;
        }

        [Fact]
        public void ExciterPlanPrefersNodeOfOtherMode()
        {
            int[] pos = new int[3];
            float[] ratio = new float[3], purity = new float[3];
            using (PureModal pm = Model(1))
            fixed (int* pp = pos)
            fixed (float* pr = ratio, pu = purity)
                Assert.True(pm.GetExciterPlan(3, pp, pr, pu));
            // at point 1 the 14 Hz mode has a node, so the response at 10 Hz is in quadrature
            Assert.Equal(1, pos[0]);
            Assert.Equal(1f, ratio[0]);
            Assert.Equal(1, purity[0], 5);
            Assert.True(purity[1] < 0.999 && purity[1] >= purity[2]);
        }

        [Fact]
        public void IndicatorAndPhaseDifferenceFromTimeData()
        {
            float[] force = Rows(1, 0), resp = Rows(2, -90, 1, 0);
            using (PureModal pm = new PureModal())
            fixed (float* pf = force, pr = resp)
            {
                // 1 - (0·2 + 1·1) / (4 + 1)
                Assert.Equal(0.8f, pm.GetSweepIndicator_Independent(N, pf, 2, pr), 5);
                Assert.Equal(-90f, pm.GetPhaseDiff(N, pf, pr), 3);
                Assert.Equal(0f, pm.GetSweepIndicator_Independent(N, pf, 0, pr));
            }
        }

        [Fact]
        public void TuneSweepGivesPeakFrequencyShapeAndRatios()
        {
            float[] force = Rows(1, 0);
            float[] f = { 0 }, pur = { 0 }, shape = new float[3], ratio = new float[1];
            int[] arrangement = { 2 };
            using (PureModal pm = Model(1))
            fixed (float* pf = force, pF = f, pp = pur, ps = shape, pr = ratio)
            fixed (int* pa = arrangement)
            {
                Assert.True(pm.SetSweepParam4Tune(3, N));
                fixed (float* r = Rows(1, -60, 1, -60, 1, -60)) pm.GetSweepIndicator(9, pf, r);
                fixed (float* r = Rows(2, -90, 1, -90, 4, -90)) Assert.Equal(1f, pm.GetSweepIndicator(10, pf, r), 5);
                fixed (float* r = Rows(1, -30, 1, -30, 1, -30)) pm.GetSweepIndicator(11, pf, r);
                Assert.True(pm.GetFreqPlan(1, pF, pp, ps));
                Assert.False(pm.GetFreqPlan(2, pF, pp, ps));
                fixed (float* r = Rows(2, 90, 1, -90, 4, 90)) Assert.True(pm.RecalForceRatio(pf, pa, r, pr));
            }
            Assert.Equal(10f, f[0]);
            Assert.Equal(1f, pur[0], 5);
            Assert.Equal(new[] { -0.5f, -0.25f, -1f }, shape.Select(v => (float)Math.Round(v, 4)));
            Assert.Equal(1f, ratio[0], 5);
        }

        [Fact]
        public void ComplexPowerIdentifiesFrequencyAndDamping()
        {
            // single DOF, fn = 10 Hz, ζ = 0.02: velocity V = jf / (fn² - f² + 2jζ·fn·f) per unit force
            float re = 0, im = 0, fn = 0, zeta = 0;
            float[] force = Rows(1, 0), one = { 1 };
            using (PureModal pm = Model(1))
            fixed (float* pf = force, po = one)
            {
                Assert.True(pm.SetSweepParam4Identi(2, N, 0));
                foreach (double f in new[] { 9.9, 10.1 })
                {
                    Complex v = new Complex(0, f) / new Complex(100 - f * f, 2 * 0.02 * 10 * f);
                    fixed (float* pv = Rows(v.Magnitude, v.Phase * 180 / Math.PI))
                        Assert.True(pm.CalcComplexPower((float)f, po, pf, pv, &re, &im));
                    Assert.True(re > 0);
                }
                Assert.True(pm.GetComplexPower(&fn, &zeta));
            }
            Assert.Equal(10.0, fn, 2);
            Assert.Equal(0.02, zeta, 3);
        }

        [Fact]
        public void RejectsBadConfiguration()
        {
            float[] a = new float[6];
            int[] n = new int[3];
            using (PureModal pm = new PureModal())
            fixed (float* p = a)
            fixed (int* pn = n)
            {
                Assert.False(pm.GetExciterPlan(1, pn, p, p));
                Assert.False(pm.Init(1, 3, 2, 2, p, p, p));
                Assert.False(pm.Init(4, 3, 2, 0, p, p, p));
            }
            using (PureModal pm = Model(1))
            fixed (float* p = a)
            fixed (int* pn = n)
            {
                Assert.False(pm.SetSweepParam4Identi(2, N, 1));
                Assert.False(pm.GetExciterPlan(4, pn, p, p));
                Assert.False(pm.GetComplexPower(p, p));
            }
        }
    }
}
