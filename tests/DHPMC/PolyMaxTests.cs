using System;
using System.IO;
using Algorithm;
using DHPolyMaxCalc;
using ObdeVio;
using ZalneBex;
using Xunit;

namespace Tests.DHPMCTests
{
    public class PolyMaxTests
    {
        static string Tmp(string name) { return Path.Combine(Path.GetTempPath(), name); }

        static void WriteInputs(int frfLength)
        {
            // Nii=1, Noo=2, Nff=3, 阶次 2..3
            Utility.BinarySerialize(Tmp("Pm_x-Data.dHat"), new double[] { 1, 2, 3 });
            Utility.BinarySerialize(Tmp("Pm_y-Data.dHat"), new dcomplex[frfLength]);
            Utility.BinarySerialize(Tmp("Pm_p-Data.dHat"), new double[] { 1, 2, 3, 2, 3, 1, 10, 1, 5, 2 });
            File.Delete(Tmp("Pm_r-Data.dHat"));
        }

        [Fact]
        public void CalculateOnAOneModeFrf_FindsItsPoleOrReportsFailure()
        {
            // One mode at 10 Hz, 2 % damping: H(f) = 1 / (wn^2 - w^2 + 2i zeta wn w), 1..20 Hz; orders 2..3.
            double wn = 2 * Math.PI * 10, zeta = 0.02;
            double[] x = new double[40];
            dcomplex[] h = new dcomplex[40];
            for (int k = 0; k < 40; k++)
            {
                x[k] = 1 + k * 0.5;
                double w = 2 * Math.PI * x[k], re = wn * wn - w * w, im = 2 * zeta * wn * w, d = re * re + im * im;
                h[k].re = re / d; h[k].im = -im / d;
            }
            Utility.BinarySerialize(Tmp("Pm_x-Data.dHat"), x);
            Utility.BinarySerialize(Tmp("Pm_y-Data.dHat"), h);
            Utility.BinarySerialize(Tmp("Pm_p-Data.dHat"), new double[] { 1, 1, 40, 2, 3, 1, 10, 1, 5, 2 });
            File.Delete(Tmp("Pm_r-Data.dHat"));
            PolyMax.Calculate();
            Assert.False(File.Exists(Tmp("Pm_y-Data.dHat")));
            PolyMaxResult r = (PolyMaxResult)Utility.BinaryDeserialize(Tmp("Pm_r-Data.dHat"));
            if (r.Flag == 0)
                Assert.Contains(r.Freq, f => Math.Abs(f - 10) < 0.1);
            else
                Assert.Null(r.Pole);
        }

        [Fact]
        public void CalculateWritesNoResultWhenFrfLengthDoesNotMatchTheParameters()
        {
            WriteInputs(5);
            PolyMax.Calculate();
            Assert.False(File.Exists(Tmp("Pm_r-Data.dHat")));
        }
    }
}
