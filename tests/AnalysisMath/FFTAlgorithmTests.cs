extern alias AnalysisMath;
using System;
using System.Collections.Generic;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;
using AverageFFTSignal = AnalysisMath::Algorithm.AverageFFTSignal;
using FFTAlgorithm = AnalysisMath::Algorithm.FFTAlgorithm;
using FFTGroup = AnalysisMath::Algorithm.FFTGroup;

namespace Tests.AnalysisMathTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class FFTAlgorithmTests
    {
        const string AlarmKey = "258F7A66-B376-48F6-8C98-E60931EA6FEC";

        // An analog channel at 1024 Hz in the online manager, the math analysis' FFT (1024-point Hanning blocks,
        // amplitude) linked to it as FFTWindow does, and the FFT alarm from the shipped plug-in list over that
        // spectrum with a band around each tone. 2·sin 2π·50t + 0.5·sin 2π·120t comes in 512-point packets.
        [Fact]
        public void ATwoToneChannelGivesEachToneOnItsLineAndTheAlarmTripsOnlyInTheBandAboveItsLimit()
        {
            OnlineChannels channels = new OnlineChannels(1024, "channel");
            // the alarm's own preparing names WPF types Mono cannot load
            Analysis alarm = channels.JoinPlugin(AlarmKey, false);
            channels.MathAnalysis.Create<FFTGroup>().CreateFFTAlogrithm().LinkSignal(channels.Signals[0]);

            // as the alarm's panel offers the FFT signals and links the chosen one
            List<Signal> spectra = new List<Signal>();
            channels.Manage.m_OnlineSignalQuery.FindSignal(new List<int> { SIGNAL_TYPE.SIGNAL_TYPE_FFT }, ref spectra);
            Signal spectrum = Assert.Single(spectra);
            DHAlgorithm bands = alarm.CreateGroup(0).CreateDHAlgorithm(0);
            bands.LinkSignal(spectrum);
            bands.GetType().GetMethod("SetAlarmInfo").Invoke(bands, new object[] { "45,55,1;115,125,1;" });

            channels.Start();
            for (int p = 0; p < 8; p++)
            {
                float[] packet = new float[512];
                for (int i = 0; i < 512; i++)
                {
                    double t = (p * 512 + i) / 1024.0;
                    packet[i] = (float)(2 * Math.Sin(2 * Math.PI * 50 * t) + 0.5 * Math.Sin(2 * Math.PI * 120 * t));
                }
                channels.Feed(packet);
            }

            // 1 Hz lines, 401 of them shown; the amplitudes within the Hanning's (N+1)/N
            float[] amp = null, freq = null;
            Assert.Equal(4, spectrum.GetBlockCount());
            Assert.Equal(401, spectrum.GetMaxScreenSize());
            Assert.Equal(1024, spectrum.ReadBlockDataFromBuffer(spectrum.GetBufferMaxBlockIndex(), 0, 1024, ref amp, ref freq));
            Assert.Equal(new[] { 50f, 120f }, new[] { freq[50], freq[120] });
            Assert.InRange(amp[50], 1.999f, 2.004f);
            Assert.InRange(amp[120], 0.499f, 0.502f);

            // every block alarms once, in the 45-55 Hz band (its total 2 against the limit 1)
            STATDATA[] alarms;
            bands.DesSignals[0].ReadStatDataFromBuffer(0, 0, 100, out alarms);
            Assert.Equal(4, alarms.Length);
            Assert.All(alarms, a => Assert.InRange(a.statValue, 1.99f, 2.01f));
        }

        // FFTWindow's averaging box ticked (FFTGroup.SetCalAverage) while the group's step has no channel yet: the
        // choice is kept, and the channel linked then gets the averaged spectrum.
        [Fact]
        public void AveragingTickedBeforeAChannelIsLinkedIsKeptForIt()
        {
            OnlineChannels channels = new OnlineChannels(1024, "channel");
            FFTGroup group = channels.MathAnalysis.Create<FFTGroup>();
            FFTAlgorithm alg = group.CreateFFTAlogrithm();
            group.SetCalAverage(true);
            alg.LinkSignal(channels.Signals[0]);
            Assert.Contains(alg.DesSignals, s => s is AverageFFTSignal);
        }
    }
}
