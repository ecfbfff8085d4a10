extern alias AxisCoefficientSetup;
using System.Collections.Generic;
using Channel;
using DHHardWare;
using Xunit;
using BladeParam = AxisCoefficientSetup::ParamSetup.BladeParam;
using SaveConditionParam = AxisCoefficientSetup::ParamSetup.SaveConditionParam;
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

        // The main shaft's threshold type and the blade direction as the page's combo boxes set them (their texts),
        // downloaded as ModifyParam takes them, kept by the device and shown again by RefreshParam on a page opened
        // anew (InitSaveCondition and InitTab show the first entries): the type shows "relative" and the direction a
        // second download would send is counter-clockwise.
        [Fact]
        public void ThresholdTypeAndBladeDirectionComeBackFromTheDevice()
        {
            List<string> types = new List<string> { "绝对量", "相对量", "绝对量与相对量", "绝对量或相对量" };
            List<string> directions = new List<string> { "顺时针", "逆时针" };
            SaveConditionParam condition = new SaveConditionParam { RenneliaThresholdTypeList = types, RenneliaThresholdType = types[0] };
            BladeParam blade = new BladeParam { BladeDirectionList = directions, BladeDirection = directions[0] };
            condition.RenneliaThresholdType = types[1];
            blade.BladeDirection = directions[1];
            ShaftingParam param = new ShaftingParam();
            param.Load("");
            param.m_Spindle.m_nRenneliaThresholdType = condition.selectType;
            param.m_nBladeDirection = blade.BlandDirectionTypeNum;

            RenbeToDevice device = new RenbeToDevice();
            int nRet;
            string xml;
            device.SetShaftingParam(param.Save(), out nRet);
            device.GetShaftingParam(out xml, out nRet);
            ShaftingParam loaded = new ShaftingParam();
            loaded.Load(xml);
            condition = new SaveConditionParam { RenneliaThresholdTypeList = types, RenneliaThresholdType = types[0] };
            blade = new BladeParam { BladeDirectionList = directions, BladeDirection = directions[0] };
            condition.selectType = loaded.m_Spindle.m_nRenneliaThresholdType;
            blade.BladeDirection = directions[loaded.m_nBladeDirection];

            Assert.Equal("相对量", condition.RenneliaThresholdType);
            Assert.Equal(1, blade.BlandDirectionTypeNum);
        }
    }
}
