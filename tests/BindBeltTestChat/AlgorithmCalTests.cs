extern alias BindBeltTestChat;
using System.Collections.Generic;
using BindBeltTestChat::ViewControl;
using Xunit;

namespace Tests.BindBeltTestChatTests
{
    public class AlgorithmCalTests
    {
        // one belt, one measure point, calibrated at loads 0/10/20 with strains 100/200/300
        static StruBindBeltCalibrateSetting Setting()
        {
            StruBindBeltCalibrateSetting setting = new StruBindBeltCalibrateSetting();
            setting.nBindBeltNumber = 1;
            setting.nMeasPointsCount = 1;
            setting.nCalibrationClass = 3;
            return setting;
        }

        static List<StruBindBeltCalibrateInfo> Calibration(params float[] strains)
        {
            StruBindBeltCalibrateInfo info = new StruBindBeltCalibrateInfo();
            foreach (float s in strains)
            {
                StrMeasPointsInfo level = new StrMeasPointsInfo();
                level.fltStrainMeasValue.Add(s);
                info.m_ListStrMeasPointsInfo.Add(level);
            }
            return new List<StruBindBeltCalibrateInfo> { info };
        }

        static float Force(float strain, bool beltUsed = true)
        {
            List<StruBindBeltChannelMapTable> map = new List<StruBindBeltChannelMapTable> { new StruBindBeltChannelMapTable() };
            if (beltUsed)
                map[0].m_bBindBeltUsedFlag = 0;
            StruBindBeltTestingInfo test = new StruBindBeltTestingInfo();
            test.m_ListBeltTestIndo.Add(new BeltTestInfo { fltMeasureValue = strain, fltForceValue = -1 });
            Assert.True(AlgorithmCal.CalcBindBeltForceData(Setting(), Calibration(100, 200, 300), map, new List<StruBindBeltTestingInfo> { test }));
            return test.m_ListBeltTestIndo[0].fltForceValue;
        }

        [Fact]
        public void MeasuredStrain_IsTurnedIntoForceBetweenTheCalibrationLevels()
        {
            Assert.Equal(15f, Force(250), 3);
            Assert.Equal(-5f, Force(-150), 3);
            // outside the calibrated range the force stays at the first or last load
            Assert.Equal(0f, Force(50), 3);
            Assert.Equal(20f, Force(900), 3);
        }

        [Fact]
        public void UnusedBeltOrMissingCalibration_LeavesTheForceAlone()
        {
            Assert.Equal(-1f, Force(250, false));

            StruBindBeltCalibrateSetting setting = Setting();
            setting.nBindBeltNumber = 2;
            Assert.False(AlgorithmCal.CalcBindBeltForceData(setting, Calibration(100, 200, 300),
                new List<StruBindBeltChannelMapTable>(), new List<StruBindBeltTestingInfo>()));
        }
    }
}
