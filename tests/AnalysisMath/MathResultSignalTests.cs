extern alias AnalysisMath;
using System;
using System.Linq;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;
using AlarmAlgorithm = AnalysisMath::Algorithm.AlarmAlgorithm;
using AlarmGroup = AnalysisMath::Algorithm.AlarmGroup;
using CorrelationGroup = AnalysisMath::Algorithm.CorrelationGroup;
using DifferentialGroup = AnalysisMath::Algorithm.DifferentialGroup;
using IntegralGroup = AnalysisMath::Algorithm.IntegralGroup;
using OctaveAlgorithm = AnalysisMath::Algorithm.OctaveAlgorithm;
using OctaveGroup = AnalysisMath::Algorithm.OctaveGroup;
using StatGroup = AnalysisMath::Algorithm.StatGroup;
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
        internal static float[] Sine(float amplitude, float freq, float sampleFreq, int count)
        {
            return Enumerable.Range(0, count).Select(i => (float)(amplitude * Math.Sin(2 * Math.PI * freq * i / sampleFreq))).ToArray();
        }

        // Acceleration 1·sin 2π·10t m/s² at 1000 Hz integrated once or twice, as AnalysisMath.CreateGroup makes "1_1"
        // and "1_2", IntegralWindow.Signal_Checked links the channel and its smoothing box (the 0.3 Hz high pass that
        // takes out the drift) is ticked: settled after 15 s, the velocity's amplitude 1/(2π·10) = 15.915 mm/s and the
        // displacement's 1/(2π·10)² = 0.2533 mm.
        [Theory]
        [InlineData(1, 0.015915)]
        [InlineData(2, 0.0002533)]
        public void IntegralOfAnAccelerationSineIsItsVelocityOrDisplacement(int type, double amplitude)
        {
            OnlineChannels channels = new OnlineChannels(1000f, "acc");
            IntegralGroup group = channels.MathAnalysis.Create<IntegralGroup>();
            group.SetIntegralType(type);
            DHAlgorithm alg = group.CreateDHAlgorithm(1);
            alg.LinkSignal(new Signal[] { channels.Signals[0] });
            group.SetIsSmooth(true);
            channels.Start();
            channels.Feed(Sine(1, 10, 1000, 15000));

            float[] y = null, x = null;
            Assert.Equal(15000, alg.DesSignals[0].ReadSerialDataFromBuffer(0, 0, 15000, ref y, ref x, false));
            Assert.Equal(amplitude, FilterAlgorithmTests.Amplitude(y, 10), amplitude * 0.002);
        }

        // A displacement rising 2 mm/s at 1000 Hz differentiated once, as AnalysisMath.CreateGroup makes "2_1" and
        // DifferentialWindow links the channel, fed in two blocks: 2 mm/s at every sample, the first block's included.
        [Fact]
        public void DifferentialOfARampIsItsSlopeFromTheFirstBlockOn()
        {
            OnlineChannels channels = new OnlineChannels(1000f, "disp");
            DifferentialGroup group = channels.MathAnalysis.Create<DifferentialGroup>();
            group.SetDifferentialType(1);
            DHAlgorithm alg = group.CreateDHAlgorithm(2);
            alg.LinkSignal(new Signal[] { channels.Signals[0] });
            channels.Start();
            channels.Feed(Enumerable.Range(0, 500).Select(i => i * 0.002f).ToArray());
            channels.Feed(Enumerable.Range(500, 500).Select(i => i * 0.002f).ToArray());

            float[] y = null, x = null;
            Assert.Equal(1000, alg.DesSignals[0].ReadSerialDataFromBuffer(0, 0, 1000, ref y, ref x, false));
            Assert.All(y, v => Assert.Equal(2.0, v, 2));
        }

        // 10·sin 2π·0.25t at 100 Hz, its channel chosen in AlarmWindow (CreateAlarmAlgorithm, LinkSignal) and the
        // level 8 typed in (SetAlaramValue): the first samples past ±8 at 0.6, 2.6, 4.6 and 6.6 s, ±8.0902.
        [Fact]
        public void AlarmMarksTheFirstSamplePastTheLevelEachWay()
        {
            OnlineChannels channels = new OnlineChannels(100f, "channel");
            AlarmAlgorithm alg = channels.MathAnalysis.Create<AlarmGroup>().CreateAlarmAlgorithm();
            alg.LinkSignal(new Signal[] { channels.Signals[0] });
            alg.SetAlaramValue(8);
            channels.Start();
            channels.Feed(Sine(10, 0.25f, 100, 800));

            STATDATA[] alarms;
            Assert.Equal(4, alg.DesSignals[0].ReadStatDataFromBuffer(0, 0, 10, out alarms));
            Assert.Equal(new[] { 0.6, 2.6, 4.6, 6.6 }, alarms.Select(a => Math.Round(a.time, 3)));
            Assert.Equal(new[] { 8.0902, -8.0902, 8.0902, -8.0902 }, alarms.Select(a => Math.Round(a.statValue, 4)));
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

        // StatisticWindow.cb_Checked: a statistics step (type 9) linked to the ticked signal, no speed signal; the
        // group's time then follows its block size.
        static DHAlgorithm Tick(StatGroup group, Signal signal)
        {
            DHAlgorithm alg = group.CreateDHAlgorithm(9);
            alg.LinkSignal(signal, null);
            group.SetSecond(group.GetAnalysisBlockSize() / group.GetSampleFreq());
            return alg;
        }

        // The statistics page as it opens (maximum, minimum, rms and mean of 1024-point blocks): a sine of amplitude 2
        // gives each block's maximum 2 and rms √2, at the block's end. Its outputs come in LinkSignal's order.
        [Fact]
        public void StatisticsOfAChannelAreEachBlocksMaximumAndRmsAtItsEnd()
        {
            OnlineChannels mic = OnlineChannels.Microphone(1024f);
            DHAlgorithm alg = Tick(mic.MathAnalysis.Create<StatGroup>(), mic.Signals[0]);
            mic.Start();
            mic.Feed(Sine(2, 50, 1024, 3072));

            STATDATA[] max, rms;
            Assert.Equal(3, alg.DesSignals[0].ReadStatDataFromBuffer(0, 0, 10, out max));
            Assert.Equal(3, alg.DesSignals[2].ReadStatDataFromBuffer(0, 0, 10, out rms));
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, max.Select(s => s.time));
            Assert.All(max, s => Assert.Equal(2f, s.statValue, 3));
            Assert.All(rms, s => Assert.Equal(Math.Sqrt(2), s.statValue, 3));
        }

        // Sections (2 s every 4 s) over the per-second maxima of a sine growing by 1 each second: the sections
        // (0,2] and (4,6] hold the maxima 1, 2 and 5, 6; their maxima 2 and 6 stand at each interval's end.
        [Fact]
        public void SectionsOfAStatisticTakeItsValuesOfEachSectionOnceAnInterval()
        {
            OnlineChannels mic = OnlineChannels.Microphone(1024f);
            DHAlgorithm perSecond = Tick(mic.MathAnalysis.Create<StatGroup>(), mic.Signals[0]);
            StatGroup group = mic.MathAnalysis.Create<StatGroup>();
            group.SetCalType(1);
            group.SetAnalysisBlockSize(2048);
            group.SetInterval(4);
            DHAlgorithm alg = Tick(group, perSecond.DesSignals[0]);
            mic.Start();
            for (int second = 1; second <= 8; second++)
                mic.Feed(Sine(second, 50, 1024, 1024));

            STATDATA[] max;
            Assert.Equal(2, alg.DesSignals[0].ReadStatDataFromBuffer(0, 0, 10, out max));
            Assert.Equal(new[] { 4.0, 8.0 }, max.Select(s => s.time));
            Assert.Equal(new[] { 2f, 6f }, max.Select(s => s.statValue));
        }
    }
}
