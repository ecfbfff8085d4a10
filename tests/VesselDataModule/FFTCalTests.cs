extern alias VesselDataModule;
using System;
using Xunit;

namespace Tests.VesselDataModuleTests
{
    public class FFTCalTests
    {
        // FFTCal is internal: the data view and the modify window run each result's block of a vessel signal
        // through it (SetParam, CalFFT in place, GetXData) and draw the spectrum against the frequencies
        static object NewFFTCal(int blockSize, float sampleFreq)
        {
            Type type = typeof(VesselDataModule::MilaRix.VesselDataModule).Assembly.GetType("MilaRix.FFTCal");
            object cal = Activator.CreateInstance(type, true);
            type.GetMethod("SetParam").Invoke(cal, new object[] { blockSize, sampleFreq });
            return cal;
        }

        [Fact]
        public void ASineOnAnOffsetPeaksAtItsFrequencyAndTheOffsetIsRemoved()
        {
            const int n = 256;
            const float fs = 512;
            object cal = NewFFTCal(n, fs);
            float[] y = new float[n];
            for (int i = 0; i < n; i++)
                y[i] = 5 + 2 * (float)Math.Sin(2 * Math.PI * 64 * i / fs);

            Assert.True((bool)cal.GetType().GetMethod("CalFFT").Invoke(cal, new object[] { y }));
            float[] x = (float[])cal.GetType().GetMethod("GetXData").Invoke(cal, null);

            int peak = 0;
            for (int i = 1; i < n / 2; i++)
                if (y[i] > y[peak]) peak = i;
            Assert.Equal(64f, x[peak]);
            Assert.Equal(2.0, y[peak], 1);
            Assert.True(y[0] < 0.01f, "the offset is removed before the transform");
        }

        [Fact]
        public void NoBlockIsRefused()
        {
            object cal = NewFFTCal(256, 512);
            Assert.False((bool)cal.GetType().GetMethod("CalFFT").Invoke(cal, new object[] { null }));
        }
    }
}
