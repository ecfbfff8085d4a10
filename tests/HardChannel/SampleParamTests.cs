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

        // A group's own stop condition (here team 2's block length) comes back from the soft
        // parameters' xml, as they are saved with the project and sent to the device.
        [Fact]
        public void GroupStopConditionSurvivesTheSoftParamXml()
        {
            SoftSampleParam soft = new SoftSampleParam();
            soft.SetInstantCount(2, (int)TRIGSET.TIME, 1000f, 4096);

            SoftSampleParam read = new SoftSampleParam();
            read.LoadSoftParamFromXML(soft.SaveSoftParamToXML());
            Assert.Equal(4096, read.GetInstantCount(2, (int)TRIGSET.TIME, 1000f));
        }

        // A stop on an IO input, bound to its channel as the IO trigger window binds it, loads
        // back from the soft parameters' xml.
        [Fact]
        public void IOInputStopTriggerSurvivesTheSoftParamXml()
        {
            SoftSampleParam soft = new SoftSampleParam();
            soft.m_StopStoreParam.m_InputTrigSignal.Add(new IOInputTrigCondition { m_IOIndex = 3,
                m_TrigType = IOInputTrigCondition.INPUT_TRIG_HIGH,
                m_IOChn = new Channel_Key { m_strIP = "10.0.0.5", m_nChannelGroupID = 1, m_nChannelID = 2 } });

            SoftSampleParam read = new SoftSampleParam();
            read.LoadSoftParamFromXML(soft.SaveSoftParamToXML());
            IOInputTrigCondition io = Assert.Single(read.m_StopStoreParam.m_InputTrigSignal);
            Assert.Equal(3, io.m_IOIndex);
            Assert.Equal(IOInputTrigCondition.INPUT_TRIG_HIGH, io.m_TrigType);
            Assert.Equal(2, io.m_IOChn.m_nChannelID);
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
