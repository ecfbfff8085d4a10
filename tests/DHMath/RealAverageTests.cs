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

        [Fact]
        public void TakingBackMoreSetsThanMergedLeavesNoneAndTheNextSetsMakeANewLinearMean()
        {
            RealAverage avg = new RealAverage();
            avg.SetAttribute(1, AVERAGE_TYPE.AVERAGE_MODE_LINEAR, 0);
            avg.SetOrginalData(new[] { 10f });
            avg.SetOrginalData(new[] { 20f });
            for (int i = 0; i < 3; i++)
                avg.RebackData();
            avg.SetOrginalData(new[] { 30f });
            avg.SetOrginalData(new[] { 50f });
            float[] result = new float[1];
            avg.GetAverageData(result);
            Assert.Equal(40f, result[0]);
        }
    }
}
