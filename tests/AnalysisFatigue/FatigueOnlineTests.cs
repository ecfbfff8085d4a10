using System.Collections.Generic;
using System.Linq;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;

namespace Tests.AnalysisFatigueTests
{
    [Collection("FuntionLib.Funtion")]
    public class FatigueOnlineTests
    {
        const string FatigueKey = "D2883A1B-E15E-4C0F-9F6B-D5CA6DA855E4";

        // The counts a chart reads from one of the algorithm's output signals: its buffered block of the last packet.
        static float[] Read(DHAlgorithm alg, int signalType)
        {
            Signal signal = alg.DesSignals.Find(s => s.GetSignalType() == signalType);
            float[] y = null, x = null;
            signal.ReadBlockDataFromBuffer(3, 0, signal.GetMaxScreenSize(), ref y, ref x);
            return y;
        }

        // Two load channels counted online by the fatigue analysis from the shipped plug-in list.
        [Fact]
        public void TwoLoadsCountedOnlineFillTheirHistogramsAndMatrix()
        {
            OnlineChannels loads = new OnlineChannels(500, "load1", "load2");
            // the panel's group, and a ticked channel's algorithm linked to its signal (AnalysisFatigueCtrl.ckbItem_Checked;
            // the plug-in is loaded from its own file, so its own types are reached by reflection)
            Group group = loads.JoinPlugin(FatigueKey).CreateGroup(0);
            List<DHAlgorithm> algs = loads.Signals.ConvertAll(s => group.CreateDHAlgorithm(0));
            for (int c = 0; c < 2; c++)
                algs[c].GetType().GetMethod("LinkSourceSignal", new[] { typeof(List<Signal>) }).Invoke(algs[c], new object[] { new List<Signal> { loads.Signals[c] } });
            loads.Start();

            // 500 Hz (online blocks of 512), 32 samples a ramp: A repeats 0, 1500, 300, 1200; B 0, 1200, 600, 1000; four blocks of 514
            float[][] turns = { new float[] { 0, 1500, 300, 1200 }, new float[] { 0, 1200, 600, 1000 } };
            const int n = 514;
            for (int b = 0; b < 4; b++)
            {
                float[] block = new float[n * 2];
                for (int i = 0; i < n; i++)
                    for (int c = 0; c < 2; c++)
                    {
                        int t = b * n + i, k = t / 32 % 4;
                        float[] v = turns[c];
                        block[i * 2 + c] = v[k] + (v[(k + 1) % 4] - v[k]) * (t % 32) / 32f;
                    }
                loads.Feed(block);
            }

            // Per repeat A closes 900 about 750 and 1500 about 750, B 400 about 800 and 1200 about 600: 16 small
            // and 15 large cycles, the last large one still open; 8 bins from the smallest to the largest value
            float[][] ranges = { new float[] { 0, 0, 0, 0, 16, 0, 0, 15 }, new float[] { 0, 0, 16, 0, 0, 0, 0, 15 } };
            float[][] means = { new float[] { 0, 0, 0, 0, 0, 0, 0, 31 }, new float[] { 0, 0, 0, 0, 0, 15, 0, 16 } };
            for (int c = 0; c < 2; c++)
            {
                Assert.Equal(ranges[c], Read(algs[c], SIGNALTYPE.FATIGUERAINFLOWDIM1RANGE));
                Assert.Equal(means[c], Read(algs[c], SIGNALTYPE.FATIGUERAINFLOWDIM1MEAN));
                Assert.Equal(31f, Read(algs[c], SIGNALTYPE.FATIGUERAINFLOW).Sum());
            }
            // B's matrix, a line of range bins per mean bin as the 3D chart reads it: its top mean bin holds the 16 small cycles
            Assert.Equal(new float[] { 0, 0, 16, 0, 0, 0, 0, 0 }, Read(algs[1], SIGNALTYPE.FATIGUERAINFLOW).Skip(56));
        }
    }
}
