extern alias AnalysisFFTAlarm;
using Algorithm;
using Xunit;
using FFTAlarmAlgorithm = AnalysisFFTAlarm::Algorithm.FFTAlarmAlgorithm;

namespace Tests.AnalysisFFTAlarmTests
{
    public class FFTAlarmAlgorithmTests
    {
        const int Lines = 64;

        // A live spectrum of 64 lines, 10 Hz apart (the imaginary part holds each line's
        // frequency), with one tone of the given amplitude at 200 Hz.
        static Signal Spectrum(float toneAmplitude)
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.BLOCK_DATA));
            signal.Reset();
            signal.SetOnLineStatus(true);
            signal.SetValid(0);
            signal.SetSampleFreq(1280);
            signal.SetAnalysisBlockSize(Lines);
            signal.SetMaxScreenSize(Lines);
            float[] amp = new float[Lines], freq = new float[Lines];
            for (int i = 0; i < Lines; i++)
            {
                freq[i] = 10 * i;
                amp[i] = i == 20 ? toneAmplitude : 0.01f;
            }
            signal.SaveBlockDataToBuffer(0, Lines, amp, freq, true);
            return signal;
        }

        // One alarm band 150-250 Hz with threshold 2, judged on the largest line.
        static FFTAlarmAlgorithm Alarm(Signal spectrum)
        {
            FFTAlarmAlgorithm alg = new FFTAlarmAlgorithm();
            alg.SetOnLineStatus(true);
            alg.LinkSignal(spectrum);
            // the setting FFTAlarmType 1 (read from the analysis query when the module is prepared)
            typeof(FFTAlarmAlgorithm).GetField("m_FFTAlarmType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(alg, 1);
            alg.SetAlarmInfo("150,250,2;");
            alg.UpdateDataSource(null, new DataChangedEventArgs(spectrum));
            return alg;
        }

        [Fact]
        public void ATonePeakAboveTheBandThresholdTripsTheAlarmAndOneBelowDoesNot()
        {
            FFTAlarmAlgorithm above = Alarm(Spectrum(3.5f));
            Assert.True(above.NewAlarmStatus);
            STATDATA[] data;
            above.DesSignals[0].ReadStatDataFromBuffer(0, 0, 100, out data);
            Assert.Single(data);
            Assert.Equal(3.5f, data[0].statValue);

            FFTAlarmAlgorithm below = Alarm(Spectrum(1.5f));
            Assert.False(below.NewAlarmStatus);
        }

        [Fact]
        public void BandsWhoseLowFrequencyIsNotBelowTheHighOrThatDoNotParseAreDropped()
        {
            FFTAlarmAlgorithm alg = new FFTAlarmAlgorithm();
            alg.SetOnLineStatus(true);
            alg.SetAlarmInfo("300,100,2;150,250,2;200,200,1;x,400,1;10,20;");
            Assert.Equal("150,250,2;", alg.GetAlarmInfo());
            // an empty text keeps the bands
            alg.SetAlarmInfo("");
            Assert.Equal("150,250,2;", alg.GetAlarmInfo());
        }
    }
}
