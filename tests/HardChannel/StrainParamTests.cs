using Channel;
using Xunit;

namespace Tests.HardChannelTests
{
    public class StrainParamTests
    {
        [Fact]
        public void BridgeCorrectionSolvesTheQuarterBridgeExactly()
        {
            //120Ω应变片、120Ω补全电阻、无导线，2V桥压；ΔR=1.2Ω即K=2时5000με
            double rSum = 240, dR = 1.2, volt = 2;
            double outMV = volt * 120 * dR / (rSum * (rSum + dR)) * 1000;
            double strain = StrainParam.GetBridgeCorrect(outMV, rSum, rSum * rSum, volt * 120, 1.0E+6 / (120 * 2));
            Assert.Equal(5000, strain, 6);
        }

        [Fact]
        public void StrainmeterCoefDividesBySenseCoiefAndShowType()
        {
            StrainParam param = new StrainParam { m_fltSenseCoief = 2, m_fltElasticity = 200000 };
            Assert.Equal(0.001, param.GetStrainmeterCoef(0, false, "ue"), 9);
            //应力(MPa)：系数再除以 弹性模量/1000
            Assert.Equal(0.001 / 200, param.GetStrainmeterCoef(1, false, "MPa"), 12);
            Assert.Equal(0.001, param.GetStrainmeterCoef(1, true, "MPa"), 9);
            Assert.Equal(200, param.GetElasticityCoief(1, "MPa"), 9);
        }
    }
}
