using System;
using DHManagedAlgorithms;
using Xunit;

namespace Tests.DHManagedAlgorithmsTests
{
    public unsafe class FFTTests
    {
        static double[] Signal(int n, Func<int, double> f)
        {
            double[] x = new double[n];
            for (int t = 0; t < n; t++) x[t] = f(t);
            return x;
        }

        [Fact]
        public void OneSidedSpectrumGivesSignalAmplitudesAndPhases()
        {
            // 1.5 + 2cos(3ω) + 0.5sin(5ω) = 1.5 + 2cos(3ω) + 0.5cos(5ω - 90°), ω = 2πt/16
            double[] x = Signal(16, t => 1.5 + 2 * Math.Cos(2 * Math.PI * 3 * t / 16) + 0.5 * Math.Sin(2 * Math.PI * 5 * t / 16));
            double[] amp = new double[9], ph = new double[9], re = new double[9], im = new double[9];
            ComplexFloat[] spec = new ComplexFloat[9];
            using (FFT fft = new FFT(16))
            fixed (double* px = x, pa = amp, pp = ph, pr = re, pi = im)
            fixed (ComplexFloat* ps = spec)
            {
                Assert.True(fft.Transform(px));
                Assert.True(fft.GetAmple(pa) && fft.GetPhase(pp) && fft.GetReal(pr) && fft.GetImag(pi) && fft.GetSpec(ps));
            }
            for (int k = 0; k < 9; k++)
                Assert.Equal(k == 0 ? 1.5 : k == 3 ? 2 : k == 5 ? 0.5 : 0, amp[k], 9);
            Assert.Equal(0, ph[3], 6);
            Assert.Equal(-90, ph[5], 6);
            Assert.Equal(2, re[3], 9);
            Assert.Equal(-0.5, im[5], 9);
            Assert.Equal(-0.5f, spec[5].Imag, 5);
        }

        [Fact]
        public void TwoSidedAndNyquistLinesAndAnyLength()
        {
            // 12 points (not a power of two), two-sided: 3cos(2ω) splits into 1.5 at lines 2 and 10
            double[] x = Signal(12, t => 3 * Math.Cos(2 * Math.PI * 2 * t / 12));
            double[] amp = new double[12];
            using (FFT fft = new FFT(12, false))
            fixed (double* px = x, pa = amp)
                Assert.True(fft.Transform(px) && fft.GetAmple(pa));
            Assert.Equal(1.5, amp[2], 9);
            Assert.Equal(1.5, amp[10], 9);
            Assert.Equal(0, amp[5], 9);

            // one-sided Nyquist line keeps the signal amplitude: (-1)^t gives 1 at line 4 of 8
            double[] y = Signal(8, t => t % 2 == 0 ? 1 : -1);
            double[] a8 = new double[5];
            using (FFT fft = new FFT(8, true))
            fixed (double* py = y, pa = a8)
                Assert.True(fft.Transform(py) && fft.GetAmple(pa));
            Assert.Equal(1, a8[4], 9);
        }

        [Fact]
        public void FailsWithoutTransformOrData()
        {
            double[] buf = new double[4];
            FFT fft = new FFT(4);
            fixed (double* p = buf)
            {
                Assert.False(fft.GetAmple(p));
                Assert.False(fft.Transform(null));
            }
            fft.Dispose();
            using (FFT empty = new FFT(0))
            fixed (double* p = buf)
                Assert.False(empty.Transform(p));
        }
    }
}
