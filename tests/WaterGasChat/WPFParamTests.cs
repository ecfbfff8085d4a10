extern alias WaterGasChat;
using Channel;
using Xunit;
using ParamType = WaterGasChat::ViewControl.ParamType;
using WPFParam = WaterGasChat::ViewControl.WPFParam;

namespace Tests.WaterGasChatTests
{
    public class WPFParamTests
    {
        // The steps MainPanel takes to arm an IO output on the two pressures BP1/BP2 (value ± band),
        // as an over-range output: the limits land in alarm entries 1 and 2 of the output's trigger.
        [Fact]
        public void PressureLimits_GoToAlarmEntriesOneAndTwo_AsBeyondRangeOutput()
        {
            OutTrigParam trig = new OutTrigParam();
            WPFParam param = new WPFParam { m_OutTrigParam = trig };

            param.RefChn1 = 5;
            param.ModifyOutTrigParam(ParamType.RefChn1);
            param.RefUpValue1 = 10f + 2f;
            param.ModifyOutTrigParam(ParamType.RefUpValue1);
            param.RefLowValue1 = 10f - 2f;
            param.ModifyOutTrigParam(ParamType.RefLowValue1);
            param.AlarmValue1 = 11f;
            param.ModifyOutTrigParam(ParamType.AlarmValue1);
            param.RefChn2 = 6;
            param.ModifyOutTrigParam(ParamType.RefChn2);
            param.RefUpValue2 = 4f + 1f;
            param.ModifyOutTrigParam(ParamType.RefUpValue2);
            param.RefLowValue2 = 4f - 1f;
            param.ModifyOutTrigParam(ParamType.RefLowValue2);
            param.DataType = (int)WPFParam.enDataType.DT_BeyondRange;
            param.ModifyOutTrigParam(ParamType.DataType);
            param.OutputType = 0;
            param.ModifyOutTrigParam(ParamType.OutputType);

            Assert.Equal(1, trig.m_nDataType);
            Assert.False(trig.m_bTrigOutOne);
            Assert.Equal(5, trig.m_lstAlarmInfo[1].m_nChannelID);
            Assert.Equal(12f, trig.m_lstAlarmInfo[1].m_fltRefUpValue);
            Assert.Equal(8f, trig.m_lstAlarmInfo[1].m_fltRefLowValue);
            Assert.Equal(11f, trig.m_lstAlarmInfo[1].m_fltAlarmValue);
            Assert.Equal(6, trig.m_lstAlarmInfo[2].m_nChannelID);
            Assert.Equal(5f, trig.m_lstAlarmInfo[2].m_fltRefUpValue);
            Assert.Equal(3f, trig.m_lstAlarmInfo[2].m_fltRefLowValue);
            // entry 0 (the trigger source) is left alone
            Assert.Equal(0, trig.m_lstAlarmInfo[0].m_nChannelID);
            Assert.Equal(0f, trig.m_lstAlarmInfo[0].m_fltRefUpValue);
        }
    }
}
