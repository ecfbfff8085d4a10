extern alias AnalysisMath;
using System;
using System.IO;
using System.Linq;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;
using FilterAlgorithm = AnalysisMath::Algorithm.FilterAlgorithm;
using FilterGroup = AnalysisMath::Algorithm.FilterGroup;

namespace Tests.AnalysisMathTests
{
    [Collection("FuntionLib.Funtion")]
    public class FilterAlgorithmTests
    {
        // The FIR low-pass the filter window designs ("8_1": design type 0, mode 0 low pass,
        // window method): 20 Hz passes, 300 Hz is stopped.
        [Fact]
        public void FirLowPass_KeepsThePassBand_AndStopsTheStopBand()
        {
            float[] data = new float[1000];
            for (int i = 0; i < data.Length; i++)
                data[i] = (float)(Math.Sin(2 * Math.PI * 20 * i / 1000.0) + Math.Sin(2 * Math.PI * 300 * i / 1000.0));
            Signal source = new Signal();
            source.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            source.Reset();
            source.SetValid(0);
            source.SetSampleFreq(1000f);
            source.SaveSerialDataToBuffer(0, 0, data.Length, data, 0, null, 0, true);

            FilterGroup group = new FilterGroup();
            group.m_AlgorithmQuery = new DHQuery();
            group.InitialGroup();
            group.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            DHAlgorithm alg = group.CreateDHAlgorithm(ALGORITHM_TYPE_FILTER);
            group.SetDesignType(0);
            group.SetFilterMode(0);
            group.SetRank(51);
            group.SetWinType(WIN_TYPE.WIN_TYPE_HAMMING);
            group.SetPssLowFreq(100);
            group.SetBandLowFreq(150);
            group.SetBandUpFreq(200);
            group.SetPssUpFreq(250);
            alg.LinkSignal(source);
            alg.UpdateDataSource(null, new DataChangedEventArgs(source));

            float[] y = null, jump = null;
            Assert.Equal(1000, alg.DesSignals[0].ReadSerialDataFromBuffer(0, 0, 1000, ref y, ref jump, false));
            // After the 51-tap transient, 18 whole periods of the 20 Hz sine: rms 0.707 (1.0 if 300 Hz passed).
            double sum = 0;
            for (int i = 100; i < 1000; i++)
                sum += y[i] * y[i];
            Assert.InRange(Math.Sqrt(sum / 900), 0.69, 0.72);
        }

        // The IIR filter page ("8_2": design type 1, Butterworth) over a live channel ticked as FilterWindow.cb_Checked
        // links it, the panel handing on a low pass's pass edge 50 Hz and stop edge 100 Hz (the upper edges as a new
        // group has them): of 1·sin 2π·10t + 1·sin 2π·200t at 1000 Hz, 10 Hz passes whole and 200 Hz is stopped to
        // 0.00001. A stop edge of 600 Hz, past 1000/2.56, is refused with text 31053.
        [Fact]
        public void IirLowPassKeepsThePassBandAndRefusesAnEdgePastTheLimit()
        {
            OnlineChannels channels = new OnlineChannels(1000f, "channel");
            FilterGroup group = channels.MathAnalysis.Create<FilterGroup>();
            group.SetDesignType(1);
            FilterAlgorithm alg = (FilterAlgorithm)group.CreateDHAlgorithm(ALGORITHM_TYPE_FILTER);
            alg.LinkSignal(new Signal[] { channels.Signals[0] });
            group.SetPssLowFreq(50);
            group.SetBandLowFreq(100);
            channels.Start();
            float[] low = MathResultSignalTests.Sine(1, 10, 1000, 3000), high = MathResultSignalTests.Sine(1, 200, 1000, 3000);
            channels.Feed(low.Select((v, i) => v + high[i]).ToArray());

            float[] y = null, x = null;
            Assert.Equal(3000, alg.DesSignals[0].ReadSerialDataFromBuffer(0, 0, 3000, ref y, ref x, false));
            Assert.Equal(1, Amplitude(y, 10), 3);
            Assert.InRange(Amplitude(y, 200), 0, 0.00002);

            group.SetBandLowFreq(600);
            Assert.False(alg.m_FilterUser.m_bStability);
            Assert.Equal(31053, alg.m_FilterUser.m_StrError);
        }

        // The amplitude at freq Hz of the last 1000 samples at 1000 Hz (whole periods of each tone).
        internal static double Amplitude(float[] y, double freq)
        {
            double re = 0, im = 0;
            for (int i = y.Length - 1000; i < y.Length; i++)
            {
                re += y[i] * Math.Cos(2 * Math.PI * freq * i / 1000);
                im += y[i] * Math.Sin(2 * Math.PI * freq * i / 1000);
            }
            return 2 * Math.Sqrt(re * re + im * im) / 1000;
        }

        const int ALGORITHM_TYPE_FILTER = AnalysisMath::Algorithm.ALGORITHM_TYPE.FILTER_ALGORITHM;
    }
}
