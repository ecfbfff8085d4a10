extern alias AnalysisMath;
using System;
using System.Linq;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;
using CorrelationGroup = AnalysisMath::Algorithm.CorrelationGroup;
using OctaveAlgorithm = AnalysisMath::Algorithm.OctaveAlgorithm;
using OctaveGroup = AnalysisMath::Algorithm.OctaveGroup;
using TorqueGroup = AnalysisMath::Algorithm.TorqueGroup;

namespace Tests.AnalysisMathTests
{
    /// <summary>
    /// The math analysis' results read back from the live channel as a chart reads each kind: a time series, a
    /// block of lags, a statistic. The groups are made in AnalysisMath's stand-in (AnalysisMath has WPF members Mono cannot load).
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class MathResultSignalTests
    {
        static float[] Sine(float amplitude, float freq, float sampleFreq, int count)
        {
            return Enumerable.Range(0, count).Select(i => (float)(amplitude * Math.Sin(2 * Math.PI * freq * i / sampleFreq))).ToArray();
        }

        // A shaft of 50 mm, E 200 GPa, Poisson 0.3 as the torque page sets them: each µε of shear strain gives
        // E·π·D³/(16·(1+μ))·1e-6 = 3.776 N·m, a time series as the channel's.
        [Fact]
        public void TorqueOfAStrainChannelIsATimeSeriesOfTheStrainTimesTheShaftFactor()
        {
            OnlineChannels mic = OnlineChannels.Microphone(1024f);
            TorqueGroup group = mic.MathAnalysis.Create<TorqueGroup>();
            group.SetOutsideDia(50);
            group.SetElasticity(200);
            group.SetPosion(0.3f);
            DHAlgorithm alg = group.CreateDHAlgorithm(18);
            alg.LinkSignal(mic.Signals[0]);
            mic.Start();
            float[] strain = Sine(10, 8, 1024, 1024);
            mic.Feed(strain);

            Signal torque = alg.DesSignals[0];
            float[] y = null, x = null;
            Assert.True(torque.IsTimeSerial());
            Assert.Equal(1024, torque.ReadSerialDataFromBuffer(0, 0, 1024, ref y, ref x, false));
            Assert.InRange(y[32] / strain[32], 3.775f, 3.777f);
        }

        // The channel's auto-correlation (1024-point blocks): 2047 lags from -1023/fs to 1023/fs, the largest at 0.
        [Fact]
        public void AutoCorrelationOfAChannelPeaksAtLagZeroOfItsLagAxis()
        {
            OnlineChannels mic = OnlineChannels.Microphone(1024f);
            DHAlgorithm alg = mic.MathAnalysis.Create<CorrelationGroup>().CreateDHAlgorithm(10);
            alg.LinkSignal(mic.Signals[0], mic.Signals[0]);
            mic.Start();
            mic.Feed(Sine(1, 50, 1024, 2048));

            Signal lags = alg.DesSignals.First(s => s.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_CROSSCORRELATION1);
            float[] y = null, x = null;
            Assert.Equal(2047, lags.GetMaxScreenSize());
            Assert.Equal(2047, lags.ReadBlockDataFromBuffer(lags.GetBufferMaxBlockIndex(), 0, 2047, ref y, ref x));
            Assert.Equal(-1023 / 1024f, x[0]);
            Assert.Equal(0f, x[Array.IndexOf(y, y.Max())]);
        }

        // The octave page's maximum (its tick, SetMaxValue): one statistic a 8192-point block, at the block's end.
        [Fact]
        public void OctaveMaximumIsAStatisticAtTheEndOfEachBlock()
        {
            OnlineChannels mic = OnlineChannels.Microphone(12800f);
            OctaveAlgorithm alg = (OctaveAlgorithm)mic.MathAnalysis.Create<OctaveGroup>().CreateDHAlgorithm(5);
            alg.LinkSignal(new Signal[] { mic.Signals[0] });
            alg.SetMaxValue(true);
            mic.Start();
            mic.Feed(OctaveOnlineTests.TwoTones(0, 8192));
            mic.Feed(OctaveOnlineTests.TwoTones(8192, 8192));

            Signal max = alg.DesSignals.First(s => s.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE_STAT);
            Signal bands = alg.DesSignals[0];
            float[] y = null, x = null;
            bands.ReadBlockDataFromBuffer(bands.GetBufferMaxBlockIndex(), 0, 100, ref y, ref x);
            STATDATA[] stats;
            Assert.True(max.IsStatSerial());
            Assert.Equal(2, max.ReadStatDataFromBuffer(0, 0, 10, out stats));
            Assert.Equal(new[] { 0.64, 1.28 }, stats.Select(s => Math.Round(s.time, 2)));
            Assert.InRange(stats[1].statValue, y[y.Length - 2] * 0.999f, y[y.Length - 2] * 1.001f);
        }
    }
}
