extern alias AnalysisMath;
extern alias FFTAlgorithmChat;
using System.Collections.Generic;
using Algorithm;
using ViewControl;
using Xunit;
using static Tests.FFTChatTests.FFTControlTests;
using FA = FFTAlgorithmChat::ViewControl;
using FAAlg = FFTAlgorithmChat::Algorithm;
using AM = AnalysisMath::Algorithm;

namespace Tests.FFTAlgorithmChatTests
{
    public class FFTAlgorithmTests
    {
        const int N = 1024;
        const float Fs = 1024f;

        static Signal Source()
        {
            Signal source = new Signal();
            source.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            source.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            source.SetSampleFreq(Fs);
            source.SetUnit("V");
            return source;
        }

        // one block as the acquisition side hands it on (CalRealData), then computed (CalRealDataEx)
        static void Feed(FA.FFTAlgorithm alg, float[] block, long pos)
        {
            alg.m_CalInfo = new CalInfo
            {
                Data = block,
                DataPoses = new List<DATAPOS> { new DATAPOS { nTotalDataPos = pos, nPerDataCount = block.Length } },
            };
            alg.CalRealDataEx();
        }

        static int Peak(float[] amp)
        {
            int peak = 1;
            for (int i = 1; i < N / 2; i++)
                if (amp[i] > amp[peak]) peak = i;
            return peak;
        }

        [Fact]
        public void ToneGivesItsAmplitudeAtItsFrequency()
        {
            FA.FFTAlgorithm alg = new FA.FFTAlgorithm();
            List<Signal> outputs = alg.LinkSignal(Source());
            Assert.Single(outputs);
            Assert.IsType<AM.FFTSignal>(outputs[0]);
            Assert.Equal(SIGNAL_TYPE.SIGNAL_TYPE_FFT, outputs[0].GetSignalType());

            Feed(alg, Tone(64f, 2f), 0);

            Assert.Equal(64, Peak(alg.lstResultData));
            Assert.Equal(2f, alg.lstResultData[64], 2);
            Assert.Equal(64f, alg.lstXData[64]);
            Assert.True(alg.lstResultData[100] < 0.01f);
            Assert.Null(alg.m_CalInfo);
        }

        [Fact]
        public void AveragedSpectrumIsTheEnergyMeanOfItsBlocks()
        {
            FA.FFTAlgorithm alg = new FA.FFTAlgorithm();
            alg.m_FFTSel.m_bAverage = true;
            alg.m_FFTAlgParam.m_nAverageType = AVERAGE_TYPE.LINE;
            alg.m_FFTAlgParam.m_nAverageCount = 10;
            int averaged = 0;
            alg.EventAverageCountChanged += (s, e) => averaged++;
            List<Signal> outputs = alg.LinkSignal(Source());
            Assert.IsType<FAAlg.AverageFFTSignal>(outputs[0]);
            Assert.Equal(SIGNAL_TYPE.SIGNAL_TYPE_FFT_AVE, outputs[0].GetSignalType());

            Feed(alg, Tone(64f, 2f), 0);
            Feed(alg, Tone(64f, 4f), N);

            Assert.Equal(2, averaged);
            // the linear mode averages the blocks' power: sqrt((2² + 4²) / 2) = 3.162
            Assert.InRange(alg.lstResultData[64], 3.14f, 3.19f);
        }

        [Fact]
        public void LargeFFTAveragesBlocksOfItsOwnLength()
        {
            FA.FFTAlgorithm alg = new FA.FFTAlgorithm();
            // large FFT over 2048 points, twice the default analysis block
            alg.m_FFTSel.m_bLargeFFT = true;
            alg.m_FFTSel.m_nValueType = 1;
            alg.m_FFTSel.m_fltValue = 2 * N;
            alg.m_FFTSel.m_bAverage = true;
            alg.m_FFTAlgParam.m_nAverageType = AVERAGE_TYPE.LINE;
            alg.m_FFTAlgParam.m_nAverageCount = 10;
            alg.LinkSignal(Source());

            float[] block = new float[2 * N];
            for (int i = 0; i < block.Length; i++)
                block[i] = 2f * (float)System.Math.Sin(2 * System.Math.PI * 64f * i / Fs);
            Feed(alg, block, 0);

            Assert.Equal(2 * N, alg.lstResultData.Length);
            // 64 Hz lies at bin 128 when 2048 points span 1024 Hz
            Assert.Equal(2f, alg.lstResultData[128], 2);
            Assert.Equal(64f, alg.lstXData[128]);
        }

        [Fact]
        public void UnitFollowsTheSpectrumType()
        {
            FA.FFTAlgorithm alg = new FA.FFTAlgorithm();
            alg.m_FFTAlgParam.m_nSpectrumType = Spectrum.SPECTRUM_TYPE_EUrmsEUrmsHZ;
            List<Signal> outputs = alg.LinkSignal(Source());
            // the signal shows its stored "^2" as a superscript
            Assert.Equal("Vrms²/Hz", outputs[0].GetUnit());
        }

        [Fact]
        public void AveragedSignalReportsAWeightingOnlyForTheAmplitude()
        {
            FAAlg.AverageFFTSignal signal = new FAAlg.AverageFFTSignal();
            signal.GetFFTAttri().m_FFTAlgParam.m_nFFTWeight = 2;
            object value;

            Assert.True(signal.GetParamValue("FFTWeightType", null, out value));
            Assert.Equal(2, value);

            signal.GetFFTAttri().m_nType = (int)AM.DataType.TYPE_PHASE;
            signal.GetParamValue("FFTWeightType", null, out value);
            Assert.Equal(0, value);

            Assert.False(signal.GetParamValue("NoSuchParam", null, out value));
            Assert.Null(value);
        }
    }
}
