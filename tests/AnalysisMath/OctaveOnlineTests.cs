extern alias AnalysisMath;
using System;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;
using OctaveAlgorithm = AnalysisMath::Algorithm.OctaveAlgorithm;
using OctaveGroup = AnalysisMath::Algorithm.OctaveGroup;

namespace Tests.AnalysisMathTests
{
    [Collection("FuntionLib.Funtion")]
    public class OctaveOnlineTests
    {
        // 1 Pa at 1 kHz and 0.1 Pa at 250 Hz, sampled at 12800 Hz.
        internal static float[] TwoTones(int start, int count)
        {
            float[] y = new float[count];
            for (int i = 0; i < count; i++)
            {
                double t = (start + i) / 12800.0;
                y[i] = (float)(Math.Sin(2 * Math.PI * 1000 * t) + 0.1 * Math.Sin(2 * Math.PI * 250 * t));
            }
            return y;
        }

        // A new octave group of the math analysis (AnalysisMath has WPF members Mono cannot load) takes the microphone
        // as its page's tick does (OctaveWindow.cb_Checked): its 1/1 octave bands (8192 points, Hanning) hold the tones'
        // RMS, 0.7071 and 0.07071 Pa.
        [Fact]
        public void TwoTonesGiveTheirRmsInThe250HzAnd1kHzOctaves()
        {
            OnlineChannels mic = OnlineChannels.Microphone(12800f);
            OctaveGroup group = mic.MathAnalysis.Create<OctaveGroup>();
            OctaveAlgorithm alg = (OctaveAlgorithm)group.CreateDHAlgorithm(5);
            alg.LinkSignal(new Signal[] { mic.Signals[0] });
            mic.Start();
            mic.Feed(TwoTones(0, 8192));
            mic.Feed(TwoTones(8192, 8192));

            float[] y = null, x = null;
            Signal bands = alg.DesSignals[0];
            bands.ReadBlockDataFromBuffer(bands.GetBufferMaxBlockIndex(), 0, 100, ref y, ref x);
            Assert.InRange(y[Array.IndexOf(x, 1000f)], 0.700f, 0.714f);
            Assert.InRange(y[Array.IndexOf(x, 250f)], 0.0700f, 0.0714f);
        }
    }
}
