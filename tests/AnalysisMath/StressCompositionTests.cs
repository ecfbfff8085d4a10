extern alias AnalysisMath;
using System.Linq;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;
using StressCompsitionGroup = AnalysisMath::Algorithm.StressCompsitionGroup;

namespace Tests.AnalysisMathTests
{
    [Collection("FuntionLib.Funtion")]
    public class StressCompositionTests
    {
        // Five 50 Hz strain channels at 1000 Hz added all at once as the stress composition page's "add all" does
        // (StressCompositionWindow.btnAddAll_Click): pairs 300/400 and 250/600 give resultants 500 and 650, the fifth
        // channel has no partner; the band is set as its boxes set it, 400 Hz being above 1000 / 2.56.
        [Fact]
        public void PairsOfStrainChannelsGiveTheResultantOfTheirMaxima()
        {
            OnlineChannels ch = new OnlineChannels(1000f, "a1", "b1", "a2", "b2", "e");
            StressCompsitionGroup group = ch.MathAnalysis.Create<StressCompsitionGroup>();
            group.CreatePressSignal(ch.Signals.Cast<Signal>().ToList());
            group.SetDefaultUpAndDownFreq();
            Assert.True(group.IsDowFreqRight(40));
            group.SetDownFreq(40);
            Assert.False(group.IsUpFreqRight(400));
            Assert.True(group.IsUpFreqRight(62.4f));
            group.SetUpFreq(62.4f);
            group.SetFirstValue(100);
            group.SetStatType(2);
            ch.Start();
            float[][] waves = new[] { 300f, 400f, 250f, 600f, 100f }.Select(a => MathResultSignalTests.Sine(a, 50, 1000, 3000)).ToArray();
            ch.Feed(Enumerable.Range(0, 3000 * 5).Select(i => waves[i % 5][i / 5]).ToArray());

            Assert.Equal(2, group.Algorithms.Count);
            float[] resultants = group.Algorithms.Select(a => a.DesSignals.Single(s => s.GetSignalType() == 99).GetLastStatBufferValue()).ToArray();
            Assert.InRange(resultants[0], 497.5f, 502.5f);
            Assert.InRange(resultants[1], 646.75f, 653.25f);
        }
    }
}
