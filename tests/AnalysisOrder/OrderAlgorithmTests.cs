extern alias OrderAlgorithm;
using System;
using System.Xml;
using Xunit;
using OrderAlgorithmHelper = OrderAlgorithm::Algorithm.OrderAlgorithmHelper;
using OrderAlgorithmParam = OrderAlgorithm::Algorithm.OrderAlgorithmParam;
using SpeedStatus = OrderAlgorithm::Algorithm.SpeedStatus;
using FFT = Algorithm.FFT;

namespace Tests.AnalysisOrderTests
{
    // AnalysisOrder's order analysis (OrderAlgorithm library): a vibration channel is resampled at a
    // fixed count of points per revolution of the reference speed, then its spectrum is read in orders.
    public class OrderAlgorithmTests
    {
        // A 150 Hz tone on a shaft turning at 3000 rpm is order 3: with orders up to 10 the channel is
        // resampled at 20 points a revolution, and a block of 8 revolutions puts it on line 3 * 8.
        [Fact]
        public void AToneOfTheThirdOrderPeaksOnTheThirdOrderLine()
        {
            const float sampleFreq = 10000f, rpm = 3000f;
            const int orderUpLimit = 10, resolution = 8;
            float[] tone = new float[20000];
            for (int i = 0; i < tone.Length; i++)
                tone[i] = (float)Math.Sin(2 * Math.PI * 150 * i / sampleFreq);

            double step = OrderAlgorithmHelper.GetResampleStep(orderUpLimit, sampleFreq, rpm);
            int orderLen = orderUpLimit * resolution * 2;
            double used = 0;
            float[] resampled = OrderAlgorithmHelper.GetReampData(tone, step, orderLen, ref used);

            Assert.Equal(10.0, step, 6);
            Assert.Equal(orderLen, resampled.Length);
            Assert.Equal(orderLen * 10.0, used, 6);

            FFT fft = new FFT();
            Assert.True(fft.fft(resampled.Length, resampled));
            float[] amp = new float[resampled.Length];
            fft.GetAmple(amp);
            int peak = 0;
            for (int i = 1; i < orderLen / 2; i++)
                if (amp[i] > amp[peak]) peak = i;
            Assert.Equal(3 * resolution, peak);
        }

        // A block needing more samples than the record holds gives only the whole points that fit,
        // and a speed of zero keeps the step at one sample.
        [Fact]
        public void AShortRecordGivesOnlyItsWholePointsAndNoSpeedGivesStepOne()
        {
            double used = 0;
            Assert.Equal(105, OrderAlgorithmHelper.GetReampData(new float[1050], 10, 640, ref used).Length);
            Assert.Equal(1.0, OrderAlgorithmHelper.GetResampleStep(10, 10000f, 0f));
        }

        // The speed range chosen in the panel is saved as its number and read back as the same range.
        [Theory]
        [InlineData(SpeedStatus.Up)]
        [InlineData(SpeedStatus.Down)]
        [InlineData(SpeedStatus.UpAndDown)]
        public void TheSpeedRangeIsSavedAndReadBack(SpeedStatus status)
        {
            OrderAlgorithmParam param = new OrderAlgorithmParam();
            param.CanSpeedStatus = status;
            XmlElement node = new XmlDocument().CreateElement("Algorithm");
            param.Save(node);

            OrderAlgorithmParam loaded = new OrderAlgorithmParam();
            loaded.Load(node);
            Assert.Equal(status, loaded.CanSpeedStatus);
        }
    }
}
