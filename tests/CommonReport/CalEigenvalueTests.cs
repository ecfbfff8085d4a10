using CommonReport.TorreVia;
using Xunit;

namespace Tests.CommonReportTests
{
    public class CalEigenvalueTests
    {
        [Fact]
        public void InjrateStressFindsMainPeakLaterPeakAndHalfPoints()
        {
            float[] data = { 0, 20, 50, 100, 50, 20, 0, 30, 0 };
            StruInjrateStressParam param = new StruInjrateStressParam();

            Assert.True(CalEigenvalue.CalInjrateStressValues(data, ref param));
            Assert.Equal(100f, param.Pmax);
            Assert.Equal(0.3f, param.PmaxCAM, 4);
            Assert.Equal(30f, param.Oacole);
            Assert.Equal(0.7f, param.PacoleCAM, 4);
            Assert.Equal(20f, param.P20);
            Assert.Equal(50f, param.P50up);
            Assert.Equal(0.2f, param.P50upCA, 4);
            Assert.Equal(50f, param.P50down);
            Assert.Equal(0.4f, param.P50dpwnCA, 4);
            Assert.Equal(float.MinValue, param.Ccole);
        }

        [Fact]
        public void InjrateStressWithoutPeakReturnsFalse()
        {
            StruInjrateStressParam param = new StruInjrateStressParam();
            Assert.False(CalEigenvalue.CalInjrateStressValues(new float[0], ref param));
            Assert.False(CalEigenvalue.CalInjrateStressValues(new float[] { 1, 2, 3 }, ref param));
        }
    }
}
