using System;
using Algorithm;
using Xunit;

namespace Tests.DHMathTests
{
    /// <summary>The single-mode fits and shape scaling of stubs/ModalFDFunc through 059's wrappers.</summary>
    public class ModalFDFuncTests
    {
        // Two channels of one mode at 10 Hz, damping ratio 0.02, modal constants 1e4 and -0.5e4; 0..40 Hz at 0.1 Hz.
        static void Frf(out double[] re, out double[] im)
        {
            int n = 401;
            double wr = 2 * Math.PI * 10, z = 0.02;
            double[] a = { 1e4, -0.5e4 };
            re = new double[2 * n]; im = new double[2 * n];
            for (int c = 0; c < 2; c++)
                for (int i = 0; i < n; i++)
                {
                    double w = 2 * Math.PI * 0.1 * i, dr = wr * wr - w * w, di = 2 * z * wr * w, d = dr * dr + di * di;
                    re[c * n + i] = a[c] * dr / d; im[c * n + i] = -a[c] * di / d;
                }
        }

        [Fact]
        public void PeakFit_GivesFrequencyDampingAndUnitMassShape()
        {
            double[] re, im;
            Frf(out re, out im);
            int ok = 0;
            PEAKFD.SetParams(ref ok, 2, 401, 1, 0.1, 21, 9.0);
            Assert.Equal(1, ok);
            PEAKFD.CalFreqDamp(ref ok, re, im, new[] { 100 });
            Assert.Equal(1, ok);
            double[] f = new double[1], d = new double[1], zr = new double[2], zi = new double[2];
            PEAKFD.GetFreqDamp(f, d);
            PEAKFD.GetShape(zr, zi);
            Assert.Equal(10, f[0], 6);
            Assert.Equal(0.02, d[0], 3);

            double[] nr = new double[2], ni = new double[2], mass = new double[1], rigid = new double[1];
            ShapeToNormed.ShapeNormed(3, 2, 1, 0, zr, zi, f, nr, ni, mass, rigid);
            Assert.Equal(-0.5, nr[1] / nr[0], 6);
            Assert.Equal(1, mass[0], 6);
            Assert.Equal(Math.Pow(2 * Math.PI * 10, 2), rigid[0], 3);
        }

        [Fact]
        public void NyquistFit_GivesFrequencyAndDamping()
        {
            double[] re, im;
            Frf(out re, out im);
            int ok = 0;
            NYQUISTFD.SetParams(ref ok, 2, 401, 1, 0.1, 21, 9.0);
            NYQUISTFD.CalFreqDamp(ref ok, re, im, new[] { 100 });
            Assert.Equal(1, ok);
            double[] f = new double[1], d = new double[1];
            NYQUISTFD.GetFreqDamp(f, d);
            Assert.Equal(10, f[0], 1);
            Assert.Equal(0.02, d[0], 3);
        }
    }
}
