using System;
using Algorithm;
using Xunit;

namespace Tests.DHMathTests
{
    /// <summary>The native libraries behind DHMath (stubs/RFFTW2dll, DHMath_c, RainFlow, PtAndThermoCalc) through its wrappers.</summary>
    public class NativeLibsTests
    {
        [Fact]
        public void Fft_OfASine_GivesItsAmplitudeAtItsBin()
        {
            int n = 64;
            float[] x = new float[n], amp = new float[n];
            for (int i = 0; i < n; i++) x[i] = (float)(3 * Math.Sin(2 * Math.PI * 5 * i / n));
            FFT fft = new FFT();
            Assert.True(fft.fft(n, x));
            Assert.True(fft.GetAmple(amp));
            Assert.Equal(3f, amp[5], 4);
            Assert.Equal(3f, amp[n - 5], 4);
            Assert.Equal(0f, amp[6], 4);
        }

        [Fact]
        public void SmoothingFilters_GiveKnownValues()
        {
            // Savitzky-Golay over 5 points keeps a parabola and writes the window centre at its newest point.
            float[] y = new float[10];
            for (int i = 0; i < y.Length; i++) y[i] = i * i;
            VABaseFilter sg = VAFilterFactroy.CreateFilter(SmoothDefine.SGSmooth);
            sg.SetSmoothCount(5);
            sg.Cal(y, 0, y.Length);
            Assert.Equal(new float[] { 0, 1, 4, 9, 4, 9, 16, 25, 36, 49 }, y, new Close());

            // The sliding mean of 3 points: the previous output, this point and the next one.
            float[] z = { 0, 3, 6, 3, 0 };
            VABaseFilter mean = VAFilterFactroy.CreateFilter(SmoothDefine.AveSmooth);
            mean.SetSmoothCount(3);
            mean.Cal(z, 0, z.Length);
            Assert.Equal(new float[] { 0, 3, 4, 7f / 3, 0 }, z, new Close());
        }

        [Fact]
        public void RainFlow_CountsTheClosedCycle_AndKeepsTheResidueForTheNextBlock()
        {
            RainFlow.InitRainFlowInfo(true);
            float[] load = { 0, 10, 2, 8, 0 };
            float[] range = new float[8], mean = new float[8], left = new float[8];
            int count = 0;
            int leftCount = RainFlow.CalcDHRainFlow(load.Length, load, false, range, mean, ref count, left);
            Assert.Equal(1, count);
            Assert.Equal(new[] { 6f, 5f }, new[] { range[0], mean[0] });
            Assert.Equal(3, leftCount);
            Assert.Equal(new[] { 0f, 10f, 0f }, new[] { left[0], left[1], left[2] });

            // The last block closes the residue: the 0-10-0 excursion is one more cycle.
            leftCount = RainFlow.CalcDHRainFlow(load.Length, load, true, range, mean, ref count, left);
            Assert.Equal(0, leftCount);
            Assert.Equal(2, count);
            Assert.Equal(new[] { 10f, 5f }, new[] { range[1], mean[1] });

            RainFlow bins = new RainFlow();
            bins.SetMagBinCount(2); bins.SetRangeMin(0); bins.SetRangeMax(10);
            bins.SetAveBinCount(1); bins.SetAveMin(0); bins.SetAveMax(10);
            bins.PrepareCal();
            bins.CalcOneDimensionResult(count, range, mean);
            Assert.Equal(new[] { 0f, 2f }, bins.pTimeMag);
            Assert.Equal(new[] { 1f }, bins.pProbAve);
        }

        [Fact]
        public void Temperature_TypeKAndPt100_MatchTheTables()
        {
            Assert.Equal(4.096f, TemperatureCalc.DH_ThermoTemperatureToVoltage(0, 100f), 3);
            Assert.Equal(41.276f, TemperatureCalc.DH_ThermoTemperatureToVoltage(0, 1000f), 3);
            Assert.Equal(-3.554f, TemperatureCalc.DH_ThermoTemperatureToVoltage(0, -100f), 3);
            Assert.Equal(500f, TemperatureCalc.DH_ThermoVoltageToTemperature(0, 20.644f), 1);
            Assert.Equal(100f, TemperatureCalc.DH_PtVoltageToTemperature(100f, 138.506f), 1);
            Assert.Equal(-100f, TemperatureCalc.DH_PtVoltageToTemperature(100f, 60.256f), 1);
        }

        class Close : System.Collections.Generic.IEqualityComparer<float>
        {
            public bool Equals(float a, float b) { return Math.Abs(a - b) < 1e-3; }
            public int GetHashCode(float f) { return 0; }
        }
    }
}
