extern alias AnalysisAcoustics;
using System;
using System.IO;
using Algorithm;
using Xunit;
using SoundPressGroup = AnalysisAcoustics::Algorithm.SoundPressGroup;
using SoundPressAlgorithm = AnalysisAcoustics::Algorithm.SoundPressAlgorithm;

namespace Tests.AnalysisAcousticsTests
{
    public class SoundPressAlgorithmTests
    {
        const float Fs = 10240f;

        // A pressure signal (Pa) holding a 1 kHz tone of the given amplitude, one 1024-point block long.
        static Signal Tone(double amplitude)
        {
            float[] data = new float[1024];
            for (int i = 0; i < data.Length; i++)
                data[i] = (float)(amplitude * Math.Sin(2 * Math.PI * 1000 * i / Fs));
            Signal source = new Signal();
            source.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            source.Reset();
            source.SetValid(0);
            source.SetSampleFreq(Fs);
            source.SaveSerialDataToBuffer(0, 0, data.Length, data, 0, null, 0, true);
            return source;
        }

        // The sound pressure group's algorithm (type 0) over the tone, unweighted, bands 20 Hz - 20 kHz.
        static SoundPressAlgorithm Measure(Signal source, OCTAVE_TYPE octave)
        {
            SoundPressGroup group = new SoundPressGroup();
            group.m_AlgorithmQuery = new DHQuery();
            group.InitialGroup();
            group.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            group.OctaveType = octave;
            group.WeightType = WEIGHT_TYPE.WEIGHT_TYPE_NONE;
            group.AverageType = AVERAGE_TYPE.AVERAGE_MODE_NONE;
            group.StartFreq = 20;
            group.EndFreq = 20000;
            SoundPressAlgorithm alg = (SoundPressAlgorithm)group.CreateDHAlgorithm(0);
            alg.LinkSignal(source);
            alg.UpdateDataSource(null, new DataChangedEventArgs(source));
            return alg;
        }

        static float[] Bands(SoundPressAlgorithm alg)
        {
            float[] y = null, x = null;
            alg.DesSignals[0].ReadBlockDataFromBuffer(0, 0, alg.m_OctAlgParam.m_CenterFreqNum, ref y, ref x);
            return y;
        }

        // 1 Pa amplitude: 0.7071 Pa rms, 20 lg(0.7071 / 20 uPa) = 90.97 dB, all of it in the 1 kHz band.
        [Fact]
        public void A1PaToneAt1kHzReads91dBOverallAndInThe1kHzThirdOctaveBand()
        {
            SoundPressAlgorithm alg = Measure(Tone(1.0), OCTAVE_TYPE.TYPE_THIRD_OCTAVE);
            STATDATA[] overall;
            alg.DesSignals[1].ReadStatDataFromBuffer(0, 0, 100, out overall);
            Assert.NotEmpty(overall);
            Assert.InRange(overall[0].statValue, 90.8, 91.1);

            float[] bands = Bands(alg);
            int band1k = Array.IndexOf(AcousticsConst.three, 1000f) - alg.m_OctAlgParam.m_StartPos;
            Assert.InRange(bands[band1k], 90.8, 91.1);
            Assert.True(bands[band1k - 2] < 60 && bands[band1k + 2] < 60);
        }

        // The 1/1 octave bands (11 bands 16 Hz - 16 kHz): the tone lies in the 1 kHz octave.
        [Fact]
        public void OneOctaveBandsHoldTheToneInThe1kHzOctave()
        {
            SoundPressAlgorithm alg = Measure(Tone(1.0), OCTAVE_TYPE.TYPE_ONE_OCTAVE);
            float[] bands = Bands(alg);
            Assert.NotEmpty(bands);
            int band1k = Array.IndexOf(AcousticsConst.two, 1000f) - alg.m_OctAlgParam.m_StartPos;
            Assert.InRange(bands[band1k], 90.8, 91.1);
            Assert.True(bands[band1k - 1] < 60 && bands[band1k + 1] < 60);
        }
    }
}
