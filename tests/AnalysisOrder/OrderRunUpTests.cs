extern alias OrderAlgorithm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Algorithm;
using Channel;
using ObdeVio;
using Xunit;
using OrderGroup = OrderAlgorithm::Algorithm.OrderGroup;
using SpeedStatus = OrderAlgorithm::Algorithm.SpeedStatus;

namespace Tests.AnalysisOrderTests
{
    // A run-up from 600 to 3000 r/min over 10 s through the online order analysis: the plug-in from the shipped
    // Imports/plugin.xml in the analysis manager as the main controller sets it up, a 5928W tacho channel (its
    // period count given where each revolution ends) and a vibration channel sin θ + 0.5 sin 2θ, held in their time
    // and rennelia groups as AnalysisTime makes them (AnalysisTime carries WPF members Mono cannot load), the order
    // group set up as its panel does and fed packet by packet as Sensor.PickShowAndProcessData feeds the groups.
    [Collection("FuntionLib.Funtion")]
    public class OrderRunUpTests
    {
        const string OrderKey = "FC95877B-5D5A-4635-B503-2433DBACEA29";
        const int Fs = 10240, Packet = 1024;
        const int Instrument = (int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5928W, Interface = 2;

        static HardChannel Channel(int id, ushort measure)
        {
            return new HardChannel { m_strMachineIP = "127.0.0.1", m_nChannelGroupID = 1, m_nChannelID = id, m_nMacChnID = id,
                m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE, MeasureType = measure, m_bChanUsedFlag = true, m_bOnLineFlag = true,
                m_nInstrumentType = Instrument, m_nInterfaceType = Interface };
        }

        static T Hardware<T>(T group, ChannelGroup hard, string dir) where T : HardWareGroup
        {
            group.SetOnLineStatus(true);
            group.SetDir(dir);
            group.InitialGroup();
            group.InitHardGroup(hard);
            return group;
        }

        [Fact]
        public void NearTopSpeedTheFirstAndSecondOrdersHaveTheirAmplitudes()
        {
            string old = Utility.ImportsDir, dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                File.Copy(Path.Combine(Utility.BaseDir, "AnalysisOrder.dll"), Utility.ImportsDir + "AnalysisOrder.dll", true);
                AnalysisPluginManage plugins = new AnalysisPluginManage();
                AnalysisManage manage = new AnalysisManage(true, dir) { m_AnalysisPluginManage = plugins, m_lstAnalysisType = plugins.AnalysisTypes,
                    m_Query = new MainController.AnalysisQuery() };
                // GetAnalysisByCreate's other branch names AnalysisTime, so the plug-in's analysis is joined as it does
                Analysis analysis = plugins.GetAnalysis(OrderKey);
                manage.InitAnalysis(analysis);
                manage.AddExistAnalysis(analysis);

                ChannelGroup hard = new ChannelGroup();
                hard.Load(ExtFun.ToXmlDoc("<G><MachineIP>127.0.0.1</MachineIP><GroupID>1</GroupID><InterfaceType>" + Interface
                    + "</InterfaceType><InstrumentType>" + Instrument + "</InstrumentType></G>").DocumentElement);
                hard.GetSampleParam().SetSampleFreq(Fs);
                hard.ChangeLink(true);
                HardChannel tacho = Channel(1, (ushort)MEASURE_TYPE.MEASURE_TYPE_ROTATE_SPEED), vibration = Channel(2, 0);
                hard.AddChannel(tacho);
                hard.AddChannel(vibration);
                TimeGroup timeGroup = Hardware(new TimeGroup(), hard, dir);
                RenneliaGroup renneliaGroup = Hardware(new RenneliaGroup(), hard, dir);
                // CreateRtotateChnSignal: the tacho's time signal (inside) and key phase, then its speed
                TimeAlgorithm tachoAlg = timeGroup.CreateTimeAlgorithm(0, tacho.m_nChannelID, 0);
                TimeSignal tachoTime = tachoAlg.LinkSourceSignal(hard, tacho, "tacho");
                tachoTime.GetTimeAttri().m_IsInside = true;
                KeyPhaseSignal phase = tachoAlg.LinkPhaseSignal(hard, tacho, "tacho_phase", false);
                OriRotateSignal speed = renneliaGroup.CreateRenneliaAlgorithm(0, tacho.m_nChannelID).LinkSourceSignal(tachoTime, hard, tacho, "tacho_Rennelia");
                TimeSignal vib = timeGroup.CreateTimeAlgorithm(0, vibration.m_nChannelID, 0).LinkSourceSignal(hard, vibration, "vib");

                // PhasePanel: btnCreate_Click → InitOrderGroup with the panel's speed defaults, 8 orders at 4 lines an
                // order, then ticking the vibration channel
                OrderGroup group = (OrderGroup)analysis.CreateGroup(14);
                group.SetCanChannel(speed);
                group.SetPhaseSignal(phase);
                group.OrderResolution = 4;
                group.OrderUpLimit = 8;
                group.CanSpeedStatus = SpeedStatus.Up;
                group.IsCanAnalysis = true;
                group.CanSpeedSpan = 20;
                group.CanUpLimit = 3000;
                group.CanDownLimit = 100;
                group.SetSelectSignal(vib);

                Sample_Info sampling = new Sample_Info { m_IsSampling = true };
                timeGroup.PrepareSample(sampling);
                renneliaGroup.PrepareSample(sampling);
                analysis.PrepareSample(sampling);

                // the shaft turns 10 t + 2 t² revolutions; the period count of revolution k stands where it ends
                Func<int, double> end = k => (-10 + Math.Sqrt(100 + 8.0 * k)) / 4;
                double clock = DHHardwareAlgorithm.GetRenneliaTestFreq(Instrument, Interface) / 100.0;
                int rev = 1;
                for (long pos = 0; pos < 10 * Fs; pos += Packet)
                {
                    byte[] block = new byte[Packet * 8];
                    for (int i = 0; i < Packet; i++)
                    {
                        double t = (pos + i) / (double)Fs, theta = 2 * Math.PI * (10 * t + 2 * t * t);
                        uint count = 0;
                        if (end(rev) <= t)
                        {
                            count = (uint)Math.Round((end(rev) - end(rev - 1)) * clock);
                            rev++;
                        }
                        BitConverter.GetBytes(count).CopyTo(block, i * 8);
                        BitConverter.GetBytes((float)(Math.Sin(theta) + 0.5 * Math.Sin(2 * theta))).CopyTo(block, i * 8 + 4);
                    }
                    timeGroup.PickOwnData(0, 0, pos, Packet, block);
                    timeGroup.CalProcessData();
                    renneliaGroup.CalProcessData();
                    timeGroup.FireAllAlgDataChangeEvent();
                    renneliaGroup.FireAllAlgDataChangeEvent();
                }

                // the last Bode point and its order spectrum: 4 lines an order, held as (re, im) pairs
                DHAlgorithm alg = group.Algorithms.Single();
                float[] speeds, times, spectrum = null, orders = null;
                List<float[]> lines;
                int n = alg.DesSignals.Single(s => s.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_BODE).ReadStatDataFromBuffer(0, 0f, 10f, out speeds, out times, out lines);
                Assert.Equal(64, alg.DesSignals.Single(s => s.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_ORDER_FFT).ReadBlockDataFromBuffer(n - 1, 0, 64, ref spectrum, ref orders));
                Func<float[], int, double> amp = (c, k) => Math.Sqrt(c[2 * k] * c[2 * k] + c[2 * k + 1] * c[2 * k + 1]);
                Assert.InRange(speeds[n - 1], 2900f, 3000f);
                foreach (float[] result in new[] { spectrum, lines[n - 1] })
                {
                    Assert.InRange(amp(result, 4), 0.98, 1.02);
                    Assert.InRange(amp(result, 8), 0.47, 0.53);
                    Assert.All(Enumerable.Range(1, 31).Where(k => k != 4 && k != 8), k => Assert.InRange(amp(result, k), 0, 0.05));
                }
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }
}
