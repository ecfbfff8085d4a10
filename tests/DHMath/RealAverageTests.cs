using Algorithm;
using Xunit;

namespace Tests.DHMathTests
{
    public class RealAverageTests
    {
        private static float[] Average(AVERAGE_TYPE type, params float[] sets)
        {
            RealAverage avg = new RealAverage();
            avg.SetAttribute(1, type, 0);
            foreach (float v in sets)
                avg.SetOrginalData(new[] { v });
            float[] result = new float[1];
            avg.GetAverageData(result);
            return result;
        }

        [Fact]
        public void LinearIsTheMeanExponentialMovesByOneOverTheFactorPeakHoldKeepsTheMax()
        {
            Assert.Equal(20f, Average(AVERAGE_TYPE.AVERAGE_MODE_LINEAR, 10, 20, 30)[0]);
            Assert.Equal(17.5f, Average(AVERAGE_TYPE.AVERAGE_MODE_EXPONENT, 10, 20, 20)[0]);
            Assert.Equal(30f, Average(AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD, 10, 30, 20)[0]);
        }
    }
}
