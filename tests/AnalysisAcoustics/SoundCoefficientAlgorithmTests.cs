extern alias AnalysisAcoustics;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using Algorithm;
using Xunit;
using SoundCoefficientParam = AnalysisAcoustics::Algorithm.SoundCoefficientParam;
using SoundPressGroup = AnalysisAcoustics::Algorithm.SoundPressGroup;

namespace Tests.AnalysisAcousticsTests
{
    public class SoundCoefficientAlgorithmTests
    {
        // The algorithm is internal to its plug-in.
        static readonly Type Coefficient = typeof(SoundPressGroup).Assembly.GetType("Algorithm.SoundCoefficientAlgorithm");

        // The transfer-function method (ISO 10534-2) on line 1 of 4 (250 Hz at the 1000 Hz an algorithm without outputs
        // takes), the reference plane on the sample and the microphones 20 mm apart: a wave reflected with factor r gives
        // H12 = (e^-jkL1 + r e^jkL1) / (1 + r). Returns that line's surface impedance Zs.
        static fcomplex SurfaceImpedance(double r)
        {
            object alg = Activator.CreateInstance(Coefficient);
            SoundCoefficientParam param = (SoundCoefficientParam)Coefficient.GetField("m_Param").GetValue(alg);
            param.m_MicrophonePosition = 0;
            double c = 20.05 * Math.Sqrt(273 + param.m_fltEnviroTemperature);
            double kL1 = 2 * Math.PI * 250 / c * param.m_MicrophoneDistance / 1000;
            fcomplex[] h12 = new fcomplex[4];
            h12[1].re = (float)Math.Cos(kL1);
            h12[1].im = (float)((r - 1) / (r + 1) * Math.Sin(kL1));
            object[] args = { h12, new float[4], new fcomplex[4], new fcomplex[4] };
            Coefficient.GetMethod("CalAllData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(alg, args);
            return ((fcomplex[])args[2])[1];
        }

        // An anechoic end (r = 0) shows the air's impedance; a sample reflecting half the pressure (r = 0.5) has
        // (1 + r) / (1 - r) = 3 times it.
        [Fact]
        public void AHalfReflectingSampleHasThreeTimesTheAirsImpedance()
        {
            fcomplex air = SurfaceImpedance(0);
            fcomplex sample = SurfaceImpedance(0.5);
            Assert.InRange(sample.re / air.re, 2.99, 3.01);
            Assert.InRange(sample.im / air.re, -0.01, 0.01);
        }

        // The tube calibration (H_c per line) of a group saved where numbers take a decimal comma
        // comes back as it was saved.
        [Fact]
        public void TheCalibrationOfAGroupSavedWithDecimalCommasComesBackAsSaved()
        {
            Type groupType = typeof(SoundPressGroup).Assembly.GetType("Algorithm.SoundCoefficientGroup");
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Group group = (Group)Activator.CreateInstance(groupType);
                fcomplex[] hc = { new fcomplex { re = 1.5f, im = -0.25f } };
                groupType.GetMethod("SetHcInfo").Invoke(group, new object[] { hc, new float[] { 250 } });
                XmlElement node = new XmlDocument().CreateElement("Group");
                group.SaveGroup(node);
                Group loaded = (Group)Activator.CreateInstance(groupType);
                loaded.LoadGroup(node, Path.Combine(Path.GetTempPath(), "SoundCoefficientTests"), false, false);

                SoundCoefficientParam param = (SoundCoefficientParam)groupType.GetField("m_Param").GetValue(loaded);
                Assert.Equal(1.5f, param.m_HcYdata[0].re);
                Assert.Equal(-0.25f, param.m_HcYdata[0].im);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
