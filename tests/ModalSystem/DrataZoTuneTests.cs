using System;
using MilaRix;
using Xunit;

namespace Tests.ModalSystemTests
{
    /// <summary>The P-modal tuning sweep of stubs/DHMath_c through DrataZo.</summary>
    public class DrataZoTuneTests
    {
        static float[] Wave(int n, float amp, bool sine)
        {
            float[] x = new float[n];
            for (int i = 0; i < n; i++) x[i] = (float)(amp * (sine ? Math.Sin(2 * Math.PI * 4 * i / n) : Math.Cos(2 * Math.PI * 4 * i / n)));
            return x;
        }

        [Fact]
        public void TuneSweep_PlansTheStepWithTheResponsesInQuadrature()
        {
            int n = 64;
            DrataZo pm = new DrataZo();
            Assert.True(pm.Init(1, 2, 1, 0, new float[] { 1, 1 }, new float[] { 25 }, new float[] { 0.02f }));
            pm.SetSweepParam(2, n);
            float[] force = Wave(n, 1, false);

            float[] inPhase = new float[2 * n];
            Wave(n, 2, false).CopyTo(inPhase, 0); Wave(n, 1, false).CopyTo(inPhase, n);
            Assert.Equal(0f, pm.GetSweepIndicator(20, force, inPhase), 4);

            float[] quadrature = new float[2 * n];
            Wave(n, 2, true).CopyTo(quadrature, 0); Wave(n, -1, true).CopyTo(quadrature, n);
            Assert.Equal(1f, pm.GetSweepIndicator(25, force, quadrature), 4);

            float[] freq = new float[1], purity = new float[1], shape = new float[8];
            Assert.True(pm.GetFreqPlan(1, freq, purity, shape));
            Assert.Equal(25f, freq[0]);
            Assert.Equal(1f, purity[0], 4);
            // per response |X/F|, phase in degrees, Re, Im
            Assert.Equal(new[] { 2f, -90f, 0f, -2f, 1f, 90f, 0f, 1f }, shape, new Close());
            pm.Dispose();
        }

        class Close : System.Collections.Generic.IEqualityComparer<float>
        {
            public bool Equals(float a, float b) { return Math.Abs(a - b) < 1e-3; }
            public int GetHashCode(float f) { return 0; }
        }
    }
}
