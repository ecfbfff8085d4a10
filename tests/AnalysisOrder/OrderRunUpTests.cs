extern alias OrderAlgorithm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Algorithm;
using Channel;
using ObdeVio;
using Tests.AnalysisManageTests;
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

        // The order group of a tacho and the given probes, set up as its panel does, fed a run-up of the given
        // seconds; each probe samples a function of the shaft angle θ.
        internal static OrderGroup RunUp(double seconds, out OnlineChannels channels, params Func<double, double>[] probes)
        {
            File.Copy(Path.Combine(Utility.BaseDir, "AnalysisOrder.dll"), OnlineChannels.TestImportsDir + "AnalysisOrder.dll", true);
            ChannelGroup hard = OnlineChannels.AnalogGroup(Fs, 1 + probes.Length, Instrument, Interface);
            HardChannel tacho = hard.GetAllChannel()[0];
            tacho.MeasureType = (ushort)MEASURE_TYPE.MEASURE_TYPE_ROTATE_SPEED;
            channels = new OnlineChannels(hard, new[] { "tacho" }.Concat(probes.Select((p, j) => "vib" + j)).ToArray());
            Analysis analysis = channels.JoinPlugin(OrderKey);
            // CreateRtotateChnSignal: the tacho's time signal (inside) and key phase, then its speed
            TimeSignal tachoTime = channels.Signals[0];
            tachoTime.GetTimeAttri().m_IsInside = true;
            KeyPhaseSignal phase = ((TimeAlgorithm)channels.TimeGroup.Algorithms[0]).LinkPhaseSignal(hard, tacho, "tacho_phase", false);
            OriRotateSignal speed = channels.AddHardwareGroup<RenneliaGroup>().CreateRenneliaAlgorithm(0, tacho.m_nChannelID)
                .LinkSourceSignal(tachoTime, hard, tacho, "tacho_Rennelia");
            // PhasePanel: btnCreate_Click → InitOrderGroup with the panel's speed defaults, 8 orders at 4 lines an
            // order, then ticking the probe channels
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
            for (int j = 1; j <= probes.Length; j++)
                group.SetSelectSignal(channels.Signals[j]);
            channels.Start();

            // the shaft turns 10 t + 2 t² revolutions; the period count of revolution k stands where it ends
            Func<int, double> end = k => (-10 + Math.Sqrt(100 + 8.0 * k)) / 4;
            double clock = DHHardwareAlgorithm.GetRenneliaTestFreq(Instrument, Interface) / 100.0;
            int rev = 1, stride = 4 * (1 + probes.Length);
            for (long pos = 0; pos < seconds * Fs; pos += Packet)
            {
                byte[] block = new byte[Packet * stride];
                for (int i = 0; i < Packet; i++)
                {
                    double t = (pos + i) / (double)Fs, theta = 2 * Math.PI * (10 * t + 2 * t * t);
                    uint count = 0;
                    if (end(rev) <= t)
                    {
                        count = (uint)Math.Round((end(rev) - end(rev - 1)) * clock);
                        rev++;
                    }
                    BitConverter.GetBytes(count).CopyTo(block, i * stride);
                    for (int j = 0; j < probes.Length; j++)
                        BitConverter.GetBytes((float)probes[j](theta)).CopyTo(block, i * stride + 4 * (j + 1));
                }
                channels.Feed(block);
            }
            return group;
        }

        [Fact]
        public void NearTopSpeedTheFirstAndSecondOrdersHaveTheirAmplitudes()
        {
            OnlineChannels channels;
            OrderGroup group = RunUp(10, out channels, theta => Math.Sin(theta) + 0.5 * Math.Sin(2 * theta));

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

        // The overall line of the resampled signal, asked for as the path track's "Overall" asks for it (the order
        // index one past the last line, 8 orders at 4 lines), is the whole resampled block, as long as an order line.
        [Fact]
        public void TheOverallLineIsTheWholeResampledBlock()
        {
            OnlineChannels channels;
            OrderGroup group = RunUp(3, out channels, Math.Sin);

            Signal resampled = group.Algorithms.Single().DesSignals.Single(s => s.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME);
            int block = resampled.GetBufferMaxBlockIndex();
            object overall, first;
            Assert.True(resampled.GetParamValue("ORDER_DATATINDEX," + block + ",32", null, out overall));
            Assert.True(resampled.GetParamValue("ORDER_DATATINDEX," + block + ",4", null, out first));
            float[] whole = null, x = null;
            Assert.Equal(64, resampled.ReadBlockDataFromBuffer(block, 0, 64, ref whole, ref x));
            Assert.Equal(((float[])first).Length, ((float[])overall).Length);
            Assert.Equal(whole, (float[])overall);
        }
    }
}
