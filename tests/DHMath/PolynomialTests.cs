using Algorithm;
using Xunit;

namespace Tests.DHMathTests
{
    public class PolynomialTests
    {
        [Fact]
        public void LeastSquaresFitRecoversAQuadratic()
        {
            float[] x = { 0, 1, 2, 3, 4 };
            float[] y = new float[5];
            for (int i = 0; i < 5; i++)
                y[i] = 1 + 2 * x[i] + 3 * x[i] * x[i];
            Polynomial p = new Polynomial(2, x, y, 5).GetPoly();
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, new[] { p.m_coefficient[0], p.m_coefficient[1], p.m_coefficient[2] }, new Tol());
        }

        private class Tol : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) { return System.Math.Abs(a - b) < 1e-6; }
            public int GetHashCode(double d) { return 0; }
        }
    }
}
