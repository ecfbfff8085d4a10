extern alias AxisCoefficientSetup;
using Channel;
using Xunit;
using ShaftingParam = AxisCoefficientSetup::ParamSetup.ShaftingParam;

namespace Tests.AxisCoefficientSetupTests
{
    public class ShaftingParamTests
    {
        // The axis page writes each shaft's storage conditions and each channel's equipment, static
        // gap and message order into the shafting configuration it sends to the instrument; the text
        // the instrument hands back loads the same values.
        [Fact]
        public void ShaftSettingsAndChannelAssignmentsComeBackFromTheSavedText()
        {
            ShaftingParam param = new ShaftingParam();
            param.Load("");
            param.m_Spindle.m_nRenneliaLowerLimit = 20;
            param.m_Spindle.m_nRenneliaUpperLimit = 200;
            param.m_Spindle.m_bStat[2] = 1;
            param.m_LubricationOilPumpTwo.m_fltTimingSave = 6.5f;
            param.m_nPropellerBlade = 5;
            param.m_nBladeDirection = 1;
            Channel_Key_Value key = new Channel_Key_Value(new HardChannel());
            key.m_nChannelID = 7;
            key.m_bStatus = 2;          // 滑油泵2
            key.m_fltValue = 1.25;      // 静态间隙
            key.m_fltValue2 = -1;       // 报文发送顺序为空
            key.m_strInfo = "pump 2 radial";
            param.m_vecChnInfo.Add(key);

            ShaftingParam loaded = new ShaftingParam();
            loaded.Load(param.Save());

            Assert.Equal(20, loaded.m_Spindle.m_nRenneliaLowerLimit);
            Assert.Equal(200, loaded.m_Spindle.m_nRenneliaUpperLimit);
            Assert.Equal(new[] { 0, 0, 1, 0, 0, 0, 0, 0 }, loaded.m_Spindle.m_bStat);
            Assert.Equal(6.5f, loaded.m_LubricationOilPumpTwo.m_fltTimingSave);
            Assert.Equal(5, loaded.m_nPropellerBlade);
            Assert.Equal(1, loaded.m_nBladeDirection);
            Channel_Key_Value back = Assert.Single(loaded.m_vecChnInfo);
            Assert.Equal(7, back.m_nChannelID);
            Assert.Equal(2, back.m_bStatus);
            Assert.Equal(1.25, back.m_fltValue);
            Assert.Equal(-1, back.m_fltValue2);
            Assert.Equal("pump 2 radial", back.m_strInfo);
        }
    }
}
