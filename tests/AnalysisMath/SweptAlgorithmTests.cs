extern alias AnalysisMath;
using System;
using System.IO;
using System.Linq;
using Algorithm;
using Xunit;
using SweptAlgorithm = AnalysisMath::Algorithm.SweptAlgorithm;
using SweptFreqSignal = AnalysisMath::Algorithm.SweptFreqSignal;
using SweptSignal = AnalysisMath::Algorithm.SweptSignal;

namespace Tests.AnalysisMathTests
{
    public class SweptAlgorithmTests
    {
        const int Block = 1024;

        static Signal BufferedSignal(int signalType)
        {
            Signal signal = new Signal();
            signal.SetSignalType(signalType);
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.SetValid(0);
            return signal;
        }

        // Live, and on a stored run (the algorithm made by its group in the analysis folder, as SweptWindow makes
        // it): the speed channel in r/min gives the shaft frequency in Hz either way.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SweepBuildsPeakCurveOverTheSweptLines(bool online)
        {
            Signal rennelia = BufferedSignal(SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE);
            Signal source = BufferedSignal(SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE + 1);

            AnalysisMath::Algorithm.SweptGroup group = new AnalysisMath::Algorithm.SweptGroup();
            group.m_AlgorithmQuery = new DHQuery();
            group.SetOnLineStatus(online);
            group.InitialGroup();
            group.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            SweptAlgorithm alg = group.CreateSweptAlgorithm();
            alg.LinkRenneliaSignal(rennelia);
            SweptSignal peak = alg.AddInPutSignal(source);
            SweptFreqSignal freq = alg.DesSignals.OfType<SweptFreqSignal>().Single();

            float fs = source.GetSampleFreq();
            double phase = 0;
            float[] speeds = { 20f, 21f, 22f, 23f, 24f };
            for (int n = 0; n < speeds.Length; n++)
            {
                // a sine of amplitude 2 at the shaft frequency, the rennelia in rpm
                float[] wave = new float[Block];
                float[] rpm = new float[Block];
                for (int i = 0; i < Block; i++)
                {
                    wave[i] = (float)(2 * Math.Sin(phase));
                    phase += 2 * Math.PI * speeds[n] / fs;
                    rpm[i] = speeds[n] * 60;
                }
                source.SaveSerialDataToBuffer(0, n * Block, Block, wave, 0, null, 0, true);
                rennelia.SaveSerialDataToBuffer(0, n * Block, Block, rpm, 0, null, 0, true);
                alg.UpdateDataSource(source, null);
            }

            float[] y = null, x = null;
            peak.ReadBlockDataFromBuffer(0, 0, 1000, ref y, ref x);
            // lines not reached yet stay at 0 Hz
            int[] lines = Enumerable.Range(0, x.Length).Where(i => x[i] > 0).ToArray();
            Assert.True(lines.Length >= 5);
            foreach (int i in lines)
            {
                Assert.InRange(x[i], 19.5f, 24.5f);
                Assert.InRange(y[i], 1.9f, 2.05f);
            }
            if (online)
            {
                Assert.Equal(24f, freq.GetLastStatBufferValue(), 3);
                return;
            }
            // a stored run's frequency as its reader reads it
            float[] hz, t;
            System.Collections.Generic.List<float[]> z;
            freq.ReadStatDataFromFile(0, 0, 1, out hz, out t, out z);
            Assert.Equal(24f, hz[0], 3);
        }
    }
}
