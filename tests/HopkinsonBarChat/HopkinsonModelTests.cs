extern alias HopkinsonBarChat;
using System;
using Algorithm;
using Xunit;
using HopkinsonModel = HopkinsonBarChat::ViewControl.HopkinsonModel;
using HopkinsonStep = HopkinsonBarChat::ViewControl.HopkinsonStep;

namespace Tests.HopkinsonBarChatTests
{
    public class HopkinsonModelTests
    {
        // Steel bars (Ø20 mm, 210 GPa, 7850 kg/m³), specimen Ø10 mm × 5 mm
        private static HopkinsonModel SteelBars()
        {
            HopkinsonModel m = new HopkinsonModel();
            foreach (var bar in new[] { m.Bullet, m.IncidenceStick, m.TransmissionStick })
            {
                bar.Diameter = 20;
                bar.Modulus = 210;
                bar.Density = 7850;
            }
            m.ExperimentSpeciment.Diameter = 10;
            m.ExperimentSpeciment.Length = 5;
            return m;
        }

        [Fact]
        public void BarParameters_GiveStrainRateAndStressOfTheWaves()
        {
            HopkinsonModel m = SteelBars();
            HopkinsonInfo info = m.GetHopkinsonInfo();
            double c = Math.Sqrt(210e9 / 7850);                 // ≈ 5172 m/s
            Assert.Equal(c, info.fWaveSpeed, 0);

            // constant waves: incident 1000, reflected -400, transmitted 600 (µε)
            const int n = 8;
            float[] i = new float[n], r = new float[n], t = new float[n];
            for (int k = 0; k < n; k++) { i[k] = 1000; r[k] = -400; t[k] = 600; }
            Hopkinson ha = new Hopkinson();
            Assert.True(ha.DataAnalyse(1e6f, info, i, r, t));
            float[][] rate = { new float[n], new float[n], new float[n] };
            float[][] strain = { new float[n], new float[n], new float[n] };
            float[][] stress = { new float[n], new float[n], new float[n] };
            Assert.True(ha.GetAnalysedData(rate, strain, stress));

            // one-wave strain rate = -2c/L·R ; two-wave stress = (A_bar/A_s)·E·T
            Assert.Equal(-2 * c / 0.005 * -400, rate[0][3], 1e3);
            Assert.Equal(4 * 0.21 * 600, stress[1][3], 1);   // 504 MPa
        }

        [Fact]
        public void ArrivalTimes_FollowGaugeDistances_AndZeroWaveSpeedDoesNotDivideByZero()
        {
            HopkinsonModel m = SteelBars();
            m.IncidenceStick.Distance = 1000;
            m.TransmissionStick.Distance = 500;
            double c = (float)Math.Sqrt(210e9 / 7850);
            Assert.Equal(0.001 + 2.0 / c, m.GetT2(0.001), 9);
            Assert.Equal(0.001 + 1.5 / c, m.GetT3(0.001), 9);

            foreach (var bar in new[] { m.Bullet, m.IncidenceStick, m.TransmissionStick })
            {
                bar.Modulus = 0;
            }
            Assert.Equal(2.0, m.GetT2(0), 9);
        }

        [Fact]
        public void Steps_WalkFromSignalSelectToResult_AndCalculateOnlyOnTheLast()
        {
            HopkinsonModel m = new HopkinsonModel();
            m.PreviewStepCommand.Execute(null);
            Assert.Equal(HopkinsonStep.SignalSelect, m.HopkinsonStep);
            for (int k = 0; k < 5; k++)
            {
                Assert.False(m.CanCalculate);
                m.NextStepCommand.Execute(null);
            }
            Assert.Equal(HopkinsonStep.ResultDisplay, m.HopkinsonStep);
            Assert.True(m.IsLast);
            Assert.True(m.CanCalculate);
            m.NextStepCommand.Execute(null);
            Assert.Equal(HopkinsonStep.ResultDisplay, m.HopkinsonStep);
            m.PreviewStepCommand.Execute(null);
            Assert.Equal(HopkinsonStep.WaveAligning, m.HopkinsonStep);
            Assert.False(m.CanCalculate);
        }
    }
}
