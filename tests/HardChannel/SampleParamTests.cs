using Channel;
using Xunit;

namespace Tests.HardChannelTests
{
    public class SampleParamTests
    {
        [Fact]
        public void SampleParamSurvivesItsXmlAndRejectsOtherText()
        {
            SampleParam param = new SampleParam();
            param.SetSampleFreq(2560);
            param.SetSampleMode((int)enumSampleMode.MODE_INSTANT);
            param.SetDelayPoints(-100);
            param.m_nSampleBlockSize = 4096;

            SampleParam read = new SampleParam();
            Assert.True(read.LoadXML(param.ConvertToXML()));
            Assert.Equal(2560f, read.GetSampleFreq());
            Assert.Equal(-100, read.GetDelayPoints());
            Assert.Equal(4096, read.m_nSampleBlockSize);
            Assert.False(read.IsContinueSample());

            Assert.False(read.LoadXML("<Root/>"));
        }

        [Fact]
        public void TeamDelaySettingsUseTheScalarForTeamZeroAndUnknownTeams()
        {
            SoftSampleParam soft = new SoftSampleParam();
            soft.ChangeUseNegativeDelay(2, false);
            Assert.False(soft.IsUseNegativeDelay(2));
            Assert.True(soft.IsUseNegativeDelay(0));

            soft.ChangeUseNegativeDelay(9, false);
            Assert.False(soft.IsUseNegativeDelay(0));
        }

        [Fact]
        public void GroupTakesTriggerSettingsFromTheSoftParam()
        {
            SoftSampleParam soft = new SoftSampleParam();
            soft.ChangeExtraType(0, 3);
            soft.ChangeUseNegativeDelay(0, true);
            ChannelGroup group = new ChannelGroup();
            group.UpdateSampleParam(soft, 0);
            Assert.Equal(3, group.GetSampleParam().m_nExtraTrigType);
            Assert.False(group.GetSampleParam().m_bPositive);
        }

        [Fact]
        public void PolynomialFormulaListsTheTerms()
        {
            CalibrateParam param = new CalibrateParam();
            param.m_nCalPower = 2;
            param.m_fltCalCoef = new float[] { 0.5f, 2f, -1f };
            Assert.Equal("y=0.5+2x-1x^2", param.GetMultinomiaFormula(true));
            Assert.Equal(1.5, param.GetValue(1), 6);
        }

        [Fact]
        public void DelayAndInstantCountsAlignToWholeKilo()
        {
            long delay = 1023, instant = 1000;
            SoftSampleParam.CheckDelayInstantCount(4096, true, ref delay, ref instant);
            Assert.Equal(1024, delay);
            Assert.Equal(1024, instant);

            // a negative delay may not take the whole block
            delay = 1023; instant = 1000;
            SoftSampleParam.CheckDelayInstantCount(4096, false, ref delay, ref instant);
            Assert.Equal(0, delay);

            delay = 3000; instant = 5000;
            SoftSampleParam.CheckDelayInstantCount(4096, true, ref delay, ref instant);
            Assert.Equal(2048, delay);
            Assert.Equal(4096, instant);

            delay = 500; instant = 0;
            SoftSampleParam.CheckDelayInstantCount(4096, true, ref delay, ref instant);
            Assert.Equal(1024, delay);
            Assert.Equal(4096, instant);
        }
    }
}
