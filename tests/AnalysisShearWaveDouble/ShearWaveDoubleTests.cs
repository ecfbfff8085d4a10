extern alias AnalysisShearWaveDouble;
using System.IO;
using System.Xml;
using Xunit;
using ShearWaveDoubleAlgorithm = AnalysisShearWaveDouble::Algorithm.ShearWaveDoubleAlgorithm;
using ParamDefine = AnalysisShearWaveDouble::Algorithm.ParamDefine;

namespace Tests.AnalysisShearWaveDoubleTests
{
    // The down-hole shear-wave capture: each hammer blow triggers a record of the sample time after the
    // delay; the trigger settings the panel hands in are kept with the project.
    public class ShearWaveDoubleTests
    {
        [Fact]
        public void TriggerSettingsAreSavedAndLoadedWithTheAlgorithm()
        {
            ShearWaveDoubleAlgorithm alg = new ShearWaveDoubleAlgorithm();
            Assert.True(alg.SetParamValue(ParamDefine.SetTrigValue, 200));
            Assert.True(alg.SetParamValue(ParamDefine.SetSampleTime, 0.05f));
            Assert.True(alg.SetParamValue(ParamDefine.SetDelayTime, 0.002f));
            alg.SetDepth(12);

            XmlElement node = new XmlDocument().CreateElement("DHAlgorithm");
            alg.SaveAlgorithm(node);
            ShearWaveDoubleAlgorithm loaded = new ShearWaveDoubleAlgorithm();
            loaded.LoadDHAlgorithm(node, Path.Combine(Path.GetTempPath(), "ShearWaveDoubleTests"), false, false);

            Assert.Equal(200, loaded.m_ShearWaveSpeedAlgParam.m_nTrigValue);
            Assert.Equal(0.05f, loaded.m_ShearWaveSpeedAlgParam.m_fltSampleTime);
            Assert.Equal(0.002f, loaded.m_ShearWaveSpeedAlgParam.m_fltDelayTime);
            Assert.Equal(12, loaded.m_ShearWaveSpeedAlgParam.m_nDepth);
            Assert.True(alg.m_ShearWaveSpeedAlgParam.IsSameParam(loaded.m_ShearWaveSpeedAlgParam));
        }

        // A value of the wrong type is refused and leaves the setting as it was.
        [Fact]
        public void AWronglyTypedSettingIsRefused()
        {
            ShearWaveDoubleAlgorithm alg = new ShearWaveDoubleAlgorithm();
            alg.SetTrigValue(100);
            Assert.False(alg.SetParamValue(ParamDefine.SetTrigValue, 250f));
            Assert.Equal(100, alg.m_ShearWaveSpeedAlgParam.m_nTrigValue);
        }
    }
}
