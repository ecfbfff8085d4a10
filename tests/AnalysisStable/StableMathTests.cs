extern alias AnalysisStable;
using System;
using Xunit;
using StableMath = AnalysisStable::AnalysisStable.StableMath;

namespace Tests.AnalysisStableTests
{
    // Ride stability (Sperling index W and weighted acceleration Aw) from a measured car-body acceleration.
    public class StableMathTests
    {
        static float[] Sine(float amplitude, float freq, float sampleFreq, int count)
        {
            float[] data = new float[count];
            for (int i = 0; i < count; i++)
                data[i] = amplitude * (float)Math.Sin(2 * Math.PI * freq * i / sampleFreq);
            return data;
        }

        // A vertical 5 Hz sine of amplitude 1 sits in the flat band of the weighting (Aw = 1) and gives
        // W = 7.08 * (a^3 * F(f) / f)^0.1 with the vertical correction F(5 Hz) = 0.325 * 5^2.
        [Fact]
        public void AVerticalSineGivesTheSperlingIndexOfItsLine()
        {
            float law;
            float w = StableMath.GetCarAndTruckSW(Sine(1f, 5f, 256f, 1024), 256, 256f, 0, out law);

            Assert.Equal(1f, law, 2);
            Assert.Equal(7.08 * Math.Pow(0.325 * 25 / 5, 0.1), w, 2);
        }

        // Fewer samples than one block give no index.
        [Fact]
        public void ARecordShorterThanABlockGivesNothing()
        {
            float law;
            Assert.Equal(0f, StableMath.GetCarAndTruckSW(new float[100], 256, 256f, 0, out law));
            Assert.Equal(0f, law);
        }
    }
}
