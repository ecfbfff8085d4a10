using DHManagedAlgorithms;
using Xunit;

namespace Tests.DHManagedAlgorithmsTests
{
    public unsafe class TPATests
    {
        [Fact]
        public void LoadForcesFromReferencesByLeastSquares()
        {
            // one line; H (3 refs × 2 loads) and F = [1+1j, -2]; X = H·F
            float[] h = { 1, 0, 2, 0, 0, 1, 1, 0, 1, 1, 0, 0 };   // [[1, 2], [j, 1], [1+j, 0]]
            float[] x = { -3, 1, -3, 1, 0, 2 };                  // [1+j-4, j·(1+j)-2, (1+j)²]
            float[] f = new float[4];
            using (TPA tpa = new TPA())
            fixed (float* ph = h, px = x, pf = f)
            {
                Assert.True(tpa.GetLoadForce(3, 2, 1, px, ph, pf));
                Assert.False(tpa.GetLoadForce(1, 2, 1, px, ph, pf));
                float[] zero = new float[12];
                fixed (float* pz = zero) Assert.False(tpa.GetLoadForce(3, 2, 1, px, pz, pf));
            }
            Assert.Equal(new[] { 1f, 1f, -2f, 0f }, System.Array.ConvertAll(f, v => (float)System.Math.Round(v, 4)));
        }

        [Fact]
        public void PathContributionIsFrfTimesLoad()
        {
            // 2 lines of one load into one target: 2j·(1+j) = -2+2j, 3·(0-1j) = -3j
            float[] h = { 0, 2, 3, 0 }, f = { 1, 1, 0, -1 }, y = new float[4];
            using (TPA tpa = new TPA())
            fixed (float* ph = h, pf = f, py = y)
                Assert.True(tpa.GetPathResponse(1, 1, 2, pf, ph, py));
            Assert.Equal(new[] { -2f, 2f, 0f, -3f }, y);
        }

        [Fact]
        public void AmplitudePhaseLinearAndDecibel()
        {
            float[] z = { 3, 4, -10, 0 }, a = new float[2], p = new float[2];
            using (TPA tpa = new TPA())
            fixed (float* pz = z, pa = a, pp = p)
            {
                Assert.True(tpa.GetAmpliPhase(2, pz, pa, pp));
                Assert.Equal(5f, a[0], 5);
                Assert.Equal(53.1301f, p[0], 3);
                Assert.Equal(180f, p[1], 3);
                Assert.True(tpa.GetAmpliPhase_DB(2, pz, pa, pp));
                Assert.Equal(13.9794f, a[0], 3);
                Assert.Equal(20f, a[1], 4);
                Assert.False(tpa.GetAmpliPhase(0, pz, pa, pp));
            }
        }
    }
}
