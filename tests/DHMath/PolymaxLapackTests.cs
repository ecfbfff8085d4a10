using System;
using Algorithm;
using Xunit;

namespace Tests.DHMathTests
{
    /// <summary>The eigen and SVD entries of stubs/PolymaxDll through Polylscf's wrappers.</summary>
    public class PolymaxLapackTests
    {
        [Fact]
        public void EigByFortran_GivesTheEigenpairsOfAKnownMatrix()
        {
            // A = [1 -2 0; 2 1 0; 0 0 3], column-major: eigenvalues 1 +- 2i and 3.
            double[] rowMajor = { 1, -2, 0, 2, 1, 0, 0, 0, 3 };
            double[] a = new double[9];
            for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) a[j * 3 + i] = rowMajor[i * 3 + j];
            dcomplex[] w = new dcomplex[3], vl = new dcomplex[9], vr = new dcomplex[9];
            Polylscf.DH_EIGbyFortran(a, 3, w, vl, vr);

            Assert.Contains(w, x => Math.Abs(x.re - 3) < 1e-9 && Math.Abs(x.im) < 1e-9);
            Assert.Contains(w, x => Math.Abs(x.re - 1) < 1e-9 && Math.Abs(x.im - 2) < 1e-9);
            Assert.Contains(w, x => Math.Abs(x.re - 1) < 1e-9 && Math.Abs(x.im + 2) < 1e-9);
            for (int k = 0; k < 3; k++)          // A v = w v for each right vector (row block k)
                for (int i = 0; i < 3; i++)
                {
                    double re = 0, im = 0;
                    for (int j = 0; j < 3; j++) { re += rowMajor[i * 3 + j] * vr[k * 3 + j].re; im += rowMajor[i * 3 + j] * vr[k * 3 + j].im; }
                    Assert.Equal(w[k].re * vr[k * 3 + i].re - w[k].im * vr[k * 3 + i].im, re, 9);
                    Assert.Equal(w[k].re * vr[k * 3 + i].im + w[k].im * vr[k * 3 + i].re, im, 9);
                }
        }

        [Fact]
        public void SvdByFortran_GivesTheSingularValuesAndFactorsOfAKnownMatrix()
        {
            double[][] a = { new double[] { 3, 0 }, new double[] { 4, 5 } };
            double[][] u = { new double[2], new double[2] }, s = { new double[2], new double[2] }, v = { new double[2], new double[2] };
            Polylscf.DH_SVDbyFortran(2, 2, a, u, s, v);

            Assert.Equal(3 * Math.Sqrt(5), s[0][0], 9);
            Assert.Equal(Math.Sqrt(5), s[1][1], 9);
            Assert.Equal(0, s[0][1]);
            for (int i = 0; i < 2; i++)          // U S V^T = A
                for (int j = 0; j < 2; j++)
                    Assert.Equal(a[i][j], u[i][0] * s[0][0] * v[j][0] + u[i][1] * s[1][1] * v[j][1], 9);
        }
            [Fact]
        public void CalcShape_FitsTheResiduesOfAKnownPole()
        {
            // Two channels of one mode at 10 Hz, damping ratio 0.02, modal constants 2 and -1; 5..15 Hz.
            double wr = 2 * Math.PI * 10, z = 0.02;
            dcomplex pole = new dcomplex { re = -z * wr, im = wr * Math.Sqrt(1 - z * z) };
            int nf = 41;
            double[] x = new double[nf];
            dcomplex[] frf = new dcomplex[2 * nf];
            double[] a = { 2, -1 };
            for (int c = 0; c < 2; c++)
                for (int i = 0; i < nf; i++)
                {
                    x[i] = 5 + 0.25 * i;
                    double w = 2 * Math.PI * x[i], dr = wr * wr - w * w, di = 2 * z * wr * w, d = dr * dr + di * di;
                    frf[c * nf + i] = new dcomplex { re = a[c] * dr / d, im = -a[c] * di / d };
                }
            int flag = -1;
            dcomplex[] vec, fit;
            double[] m, k;
            Polylscf.DH_CALCSHAPE(new[] { 2, nf, 1 }, frf, x, new[] { pole }, new double[] { 10 }, 0, 0, ref flag, out vec, out m, out k, out fit);
            Assert.Equal(0, flag);
            Assert.Equal(1, vec[0].re, 6);                    // scaled to the input point
            Assert.Equal(-0.5, vec[1].re, 6);
            Assert.Equal(frf[nf + 20].im, fit[nf + 20].im, 9);
        }
    }
}
