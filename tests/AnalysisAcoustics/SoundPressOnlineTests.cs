using System;
using Algorithm;
using Tests.AnalysisManageTests;
using Tests.AnalysisMathTests;
using Xunit;

namespace Tests.AnalysisAcousticsTests
{
    [Collection("FuntionLib.Funtion")]
    public class SoundPressOnlineTests
    {
        // The acoustics analysis of the shipped list, its group reached by name (the plug-in loads as its own copy of the
        // types this test names). A new sound-pressure group set to 1/1 octave with A weighting takes the microphone as its page
        // does (SPGroupEdit): 70.97 dB at 250 Hz less 8.6 dB(A), 90.97 dB(A) at 1 kHz and overall.
        [Fact]
        public void TwoTonesGiveTheirAWeightedOctaveAndOverallLevels()
        {
            DHAlgorithm alg = TwoTonesThrough(AVERAGE_TYPE.F_NONE);
            float[] y = null, x = null;
            Signal bands = alg.DesSignals[0];
            bands.ReadBlockDataFromBuffer(bands.GetBufferMaxBlockIndex(), 0, 100, ref y, ref x);
            Assert.InRange(y[Array.IndexOf(x, 250f)], 62.2, 62.5);
            Assert.InRange(y[Array.IndexOf(x, 1000f)], 90.8, 91.1);
            Assert.InRange(Overall(alg)[0].statValue, 90.85, 91.1);
        }

        // The third mode (F_AIN, text 8107) averages exponentially with the group's 125 ms (F) time weight: 1024-point blocks
        // 50 % overlapped at 12.8 kHz keep (1 - 1/1600)^512 = 0.726 of the average before, so the first level is
        // 10 lg(1 - 0.726) = 5.6 dB below 90.97 dB(A), and the levels rise to it.
        [Fact]
        public void TheExponentialModeRisesToTheTonesLevel()
        {
            STATDATA[] overall = Overall(TwoTonesThrough(AVERAGE_TYPE.F_AIN));
            Assert.InRange(overall[0].statValue, 85.2, 85.5);
            Assert.InRange(overall[overall.Length - 1].statValue, 90.85, 91.1);
        }

        static DHAlgorithm TwoTonesThrough(AVERAGE_TYPE average)
        {
            OnlineChannels mic = OnlineChannels.Microphone(12800f);
            Analysis acoustics = mic.JoinPlugin("4735A532-3D51-4356-9EBA-BEB2F7A13611");
            dynamic group = acoustics.CreateGroup(3);
            group.OctaveType = OCTAVE_TYPE.TYPE_ONE_OCTAVE;
            group.WeightType = WEIGHT_TYPE.WEIGHT_TYPE_A;
            group.AverageType = average;
            DHAlgorithm alg = group.CreateDHAlgorithm(0);
            alg.LinkSignal(new Signal[] { mic.Signals[0] });
            mic.Start();
            mic.Feed(OctaveOnlineTests.TwoTones(0, 8192));
            mic.Feed(OctaveOnlineTests.TwoTones(8192, 8192));
            return alg;
        }

        static STATDATA[] Overall(DHAlgorithm alg)
        {
            STATDATA[] overall;
            alg.DesSignals[1].ReadStatDataFromBuffer(0, 0, 100, out overall);
            return overall;
        }
    }
}
