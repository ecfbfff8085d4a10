extern alias AnalysisMath;
using System;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;
using CgSrsParam = AnalysisMath::Algorithm.CgSrsParam;
using SRSAlgorithm = AnalysisMath::Algorithm.SRSAlgorithm;
using SRSGroup = AnalysisMath::Algorithm.SRSGroup;

namespace Tests.AnalysisMathTests
{
    [Collection("FuntionLib.Funtion")]
    public class SrsOnlineTests
    {
        // A new SRS group of the math analysis takes its values as the SRS window sets them (10-1000 Hz, 1/3 octave,
        // damping 0.02) and the channel as its tick does; a half-sine of 100 g, 11 ms, from sample 100 of a 1024-sample
        // block at 2048 Hz: by hand the maximax SRS is 2πfV = 44 g at 10 Hz (V = 2AT/π) and A = 100 g at 400 Hz.
        [Fact]
        public void HalfSineGivesItsMaximaxSrsAt10And400Hz()
        {
            OnlineChannels acc = new OnlineChannels(2048f, "acc");
            SRSGroup group = acc.MathAnalysis.Create<SRSGroup>();
            group.SetSrsParam(CgSrsParam.LowBoundary, 10);
            group.SetSrsParam(CgSrsParam.HighBoundary, 1000);
            group.SetSrsParam(CgSrsParam.Octave, 3);
            group.SetSrsParam(CgSrsParam.DampRatio, 0.02f);
            SRSAlgorithm alg = group.CreateSrsAlgorithm();
            alg.LinkSignal(acc.Signals[0]);
            acc.Start();
            float[] block = new float[1024];
            for (int i = 0; i / 2048.0 < 0.011; i++)
                block[100 + i] = (float)(100 * Math.Sin(Math.PI * i / 2048.0 / 0.011));
            acc.Feed(block);

            float[] y = null, x = null;
            Signal srs = alg.DesSignals[0];
            srs.ReadBlockDataFromBuffer(srs.GetBufferMaxBlockIndex(), 0, 100, ref y, ref x);
            Assert.InRange(y[Array.IndexOf(x, 10f)], 44 * 0.9, 44 * 1.1);
            Assert.InRange(y[Array.IndexOf(x, 400f)], 90, 110);
        }
    }
}
