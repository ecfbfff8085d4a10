extern alias AnalysisMath;
using System;
using System.IO;
using Algorithm;
using Xunit;
using FilterGroup = AnalysisMath::Algorithm.FilterGroup;

namespace Tests.AnalysisMathTests
{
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

        const int ALGORITHM_TYPE_FILTER = AnalysisMath::Algorithm.ALGORITHM_TYPE.FILTER_ALGORITHM;
    }
}
