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

        [Fact]
        public void DriveElecWithDipAfterLastFlatStepTakesDipValue()
        {
            float[] data = { 0, 10, 10, 20, 15, 20, 30 };
            StruDriveElecParam param = new StruDriveElecParam();

            CalEigenvalue.CalDriveElecValues(data, ref param);
            Assert.Equal(20f, param.Pcurrent);
            Assert.Equal(15f, param.Maxcurrent);
            Assert.Equal(15f, param.Mincurrent);
        }

        [Fact]
        public void InjrateVelRisePointsAreTheSamplesNearestEachPercent()
        {
            float[] data = { 0, 0, 20, 50, 80, 100, 60, 0 };
            StrucInjrateVelParam param = new StrucInjrateVelParam();

            CalEigenvalue.CalInjrateVelValues(data, ref param);
            Assert.Equal(20f, param.R20);
            Assert.Equal(2f, param.R20CA);
            Assert.Equal(50f, param.R50);
            Assert.Equal(3f, param.R50CA);
            Assert.Equal(80f, param.R80);
            Assert.Equal(4f, param.R80CA);
        }
    }
}
