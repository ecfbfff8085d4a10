extern alias AnalysisRainFlow;
using System;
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
        // The run of a group: its algorithm on a 100 Hz channel "load" whose file holds one block of samples.
        static RainFlowAlgorithm Run(RainFlowGroup group, Func<int, float> sample)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            group.m_AlgorithmQuery = new DHQuery();
            group.SetDir(dir);
            RainFlowAlgorithm alg = (RainFlowAlgorithm)group.CreateDHAlgorithm(0);
            Signal load = new Signal();
            load.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            load.ChangeSignalName("load");
            load.SetSampleFreq(100f, 1);
            alg.LinkSignal(load);

            File.WriteAllLines(Path.Combine(dir, "load.txt"),
                new[] { "freq 100" }.Concat(Enumerable.Range(0, alg.GetBlockSize()).Select(i => sample(i).ToString())));
            group.m_FilePath = dir;
            group.CalRainFlow();
            return alg;
        }

        // What RainFlowWindow sets for a two-dimensional count: 3 range bins over 0-300, 2 mean bins over 0-400.
        internal static void SetTwoDimensional(dynamic group)
        {
            group.RainFlowType = 1;
            group.MagBin = 3;
            group.AveBin = 2;
            group.IsAutoMag = false;
            group.SetMagMaxValue(300f, true);
            group.IsAutoAve = false;
            group.SetAveMaxValue(400f, true);
        }

        // The reversals 100 350 200 250 200 250 60 110, then 0.
        internal static float Turns(int i)
        {
            float[] turns = { 100, 350, 200, 250, 200, 250, 60, 110 };
            return i < turns.Length ? turns[i] : 0;
        }

        [Fact]
        public void ALoadSwingingBetweenZeroAndTenCountsItsCyclesAtMeanFive()
        {
            RainFlowGroup group = new RainFlowGroup();
            RainFlowAlgorithm alg = Run(group, i => i % 2 == 0 ? 0 : 10);

            float[] x = null, y = null;
            group.GetShowInfo("load", ref x, ref y);
            // 128 points alternating 0 and 10: each counted cycle (range 10, mean 5) takes two points
            // and the four-point method leaves the last two as residue, so 63 cycles, all in the top
            // mean bin (the scale runs from the smallest mean, 0, to the largest, 5).
            Assert.Equal(128, alg.GetBlockSize());
            Assert.Equal(63f, y.Sum());
            int bin = System.Array.FindIndex(y, v => v > 0);
            Assert.Equal(63f, y[bin]);
            Assert.True(x[bin] <= 5f && 5f <= x[bin + 1]);
        }

        // A two-dimensional count set up as RainFlowWindow sets it, of the turns, read as the 3D chart's matrix
        // route reads it (ThreeDChatView.SetRainFlow_AcstMatrixValue): a line per mean bin, a value per range bin.
        [Fact]
        public void RunsTwoDimensionalCountIsChartedALinePerMeanBin()
        {
            RainFlowGroup group = new RainFlowGroup();
            SetTwoDimensional(group);
            Signal s = Run(group, Turns).DesSignals.Single();

            Assert.Equal(AnalysisType.RainFlow, s.GetAnalysisType());
            object coords;
            s.GetParamValue("RainFlowCoordData", null, out coords);
            float[][] pp = (float[][])coords;
            float[] vs = null, xs = null;
            s.ReadBlockDataFromFile(s.GetBlockDataIndex(s.GetBufferIntantIndex(), 0d), 0, (pp[0].Length - 1) * (pp[1].Length - 1), ref vs, ref xs);
            int xCnt = pp[0].Length - 1;
            Assert.Equal(new float[] { 0, 100, 200, 300 }, pp[0]);
            Assert.Equal(new float[] { 0, 200, 400 }, pp[1]);
            // ranges 250 about 225, 150 about 275, 50 about 225 three times, 190 about 155, 50 about 85
            Assert.Equal(new float[] { 1, 1, 0 }, vs.Skip(0 * xCnt).Take(xCnt));
            Assert.Equal(new float[] { 3, 1, 1 }, vs.Skip(1 * xCnt).Take(xCnt));

            // A two-dimensional count has no mean histogram for the window's table: the arrays stay as they were.
            float[] x = null, y = null;
            group.GetShowInfo("load", ref x, ref y);
            Assert.Null(x);
            Assert.Null(y);
        }
    }
}
