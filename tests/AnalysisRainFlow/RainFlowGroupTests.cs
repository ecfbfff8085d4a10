extern alias AnalysisRainFlow;
using System.IO;
using System.Linq;
using Algorithm;
using Xunit;
using RainFlowGroup = AnalysisRainFlow::Algorithm.RainFlowGroup;
using RainFlowAlgorithm = AnalysisRainFlow::Algorithm.RainFlowAlgorithm;

namespace Tests.AnalysisRainFlowTests
{
    // The rain-flow analysis counts the load cycles of each channel file (<channel>.txt) in the chosen
    // folder, block by block, into range and mean histograms.
    public class RainFlowGroupTests
    {
        [Fact]
        public void ALoadSwingingBetweenZeroAndTenCountsItsCyclesAtMeanFive()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            RainFlowGroup group = new RainFlowGroup();
            group.m_AlgorithmQuery = new DHQuery();
            group.SetDir(dir);
            RainFlowAlgorithm alg = (RainFlowAlgorithm)group.CreateDHAlgorithm(0);
            alg.m_AlgParam.m_RainFlowType = 0;   // one-dimensional (range and mean histograms)
            Signal load = new Signal();
            load.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            load.ChangeSignalName("load");
            load.SetSampleFreq(100f, 1);
            alg.LinkSignal(load);

            int block = alg.GetBlockSize();
            File.WriteAllLines(Path.Combine(dir, "load.txt"),
                new[] { "freq 100" }.Concat(Enumerable.Range(0, block).Select(i => i % 2 == 0 ? "0" : "10")));
            group.m_FilePath = dir;
            group.CalRainFlow();

            float[] x = null, y = null;
            group.GetShowInfo("load", ref x, ref y);
            // 128 points alternating 0 and 10: each counted cycle (range 10, mean 5) takes two points
            // and the four-point method leaves the last two as residue, so 63 cycles, all in the top
            // mean bin (the scale runs from the smallest mean, 0, to the largest, 5).
            Assert.Equal(128, block);
            Assert.Equal(63f, y.Sum());
            int bin = System.Array.FindIndex(y, v => v > 0);
            Assert.Equal(63f, y[bin]);
            Assert.True(x[bin] <= 5f && 5f <= x[bin + 1]);
        }
    }
}
