extern alias HopkinsonBarChat;
using System;
using System.Collections.Generic;
using Algorithm;
using Channel;
using Project;
using Tests.AnalysisManageTests;
using Tests.ProjectTests;
using Xunit;
using CalculateMethod = HopkinsonBarChat::ViewControl.CalculateMethod;
using HopkinsonModel = HopkinsonBarChat::ViewControl.HopkinsonModel;

namespace Tests.HopkinsonBarChatTests
{
    [Collection("FuntionLib.Funtion")]
    public class StoredRunStressTests
    {
        // A stored run of two channels at 1 MHz, 2000 samples, recorded inverted with zero offset: the incident
        // bar's gauge (incident wave 1000 µε at 100-499, reflected -400 µε at 1100-1499) and the transmission
        // bar's (600 µε at 700-1099). Opened again, the signal step lists the run's signals as
        // SignalSelectedView.InitUI does (DHProject.FindActiveRunSignal asks the active run), the bars are typed
        // into the panel's boxes (HopkinsonBarView), the waves cut (WaveSnapshotView) and each method calculated
        // as ResultDisplayView.OnAnalysedData calculates it.
        [Fact]
        public void SignalStepOffersTheStoredRunsChannels_AndEveryMethodGivesTheStress()
        {
            using (StoredRuns runs = new StoredRuns())
            {
                ChannelGroup hard = OnlineChannels.AnalogGroup(1e6f, 2);
                hard.GetAllChannel().ForEach(channel => channel.m_fltADtoMVCoef = 1);
                byte[] block = new byte[2 * 2000 * sizeof(float)];
                for (int k = 0; k < 2000; k++)
                {
                    BitConverter.GetBytes(k >= 100 && k < 500 ? -1000f : k >= 1100 && k < 1500 ? 400f : 0f).CopyTo(block, 2 * k * sizeof(float));
                    BitConverter.GetBytes(k >= 700 && k < 1100 ? -600f : 0f).CopyTo(block, (2 * k + 1) * sizeof(float));
                }
                Run stored = runs.Open(runs.Store(hard, 2000, block));
                StoredRuns.TimeGroupOf(stored);

                // the signal step: its pickers' list, the first as incident and the second as transmitted, reversed
                List<Signal> signals = new List<Signal>();
                stored.FindSignal(new List<int> { (int)SignalType.ST_BAR_SG1, (int)SignalType.ST_BAR_SG2, (int)SignalType.ST_BAR_SG3,
                    (int)SignalType.ST_BAR_SG4, (int)SignalType.ST_BAR_ACCUP, (int)SignalType.ST_POST_PROCESS }, ref signals, true, false);
                Assert.Equal(2, signals.Count);
                HopkinsonModel m = new HopkinsonModel();
                m.InitInfo(signals[0]);
                m.IsSignalReverse = true;
                m.IncidentSignal.ChangeSourceSignal(signals[0]);
                m.CalIncidentCalSignalData();
                m.PenetrableSignal.ChangeSourceSignal(signals[1]);
                m.CalPenetrableCalSignal();

                // the panel: modulus and density boxes set striker and both bars, the diameter box the two bars
                m.Bullet.Modulus = m.IncidenceStick.Modulus = m.TransmissionStick.Modulus = 210;
                m.Bullet.Density = m.IncidenceStick.Density = m.TransmissionStick.Density = 7850;
                m.IncidenceStick.Diameter = m.TransmissionStick.Diameter = 20;
                m.ExperimentSpeciment.Diameter = 10;
                m.ExperimentSpeciment.Length = 5;

                // each method draws its own row of the results (ResultDisplayView's cm: the method's number)
                foreach (CalculateMethod method in new[] { CalculateMethod.IncidenceReflect, CalculateMethod.IncidenceTransmission, CalculateMethod.IncidenceReflectTransmission })
                {
                    m.CalculateMethod = method;
                    m.UpdateWaveHeadTail(0, 100, 500);
                    m.UpdateWaveHeadTail(1, 1100, 1500);
                    m.UpdateWaveHeadTail(2, 700, 1100);
                    float[][] waves = m.GetHopkinsonWaves();
                    Hopkinson ha = new Hopkinson();
                    Assert.True(ha.DataAnalyse(m.SampleFreq, m.GetHopkinsonInfo(), waves[0], waves[1], waves[2]));
                    float[][] rate = { new float[400], new float[400], new float[400] };
                    float[][] strain = { new float[400], new float[400], new float[400] };
                    float[][] stress = { new float[400], new float[400], new float[400] };
                    Assert.True(ha.GetAnalysedData(rate, strain, stress));
                    Assert.Equal(504, stress[(int)method][399], 1);   // 4·0.21·600 MPa
                }
                stored.CloseRun();
            }
        }
    }
}
