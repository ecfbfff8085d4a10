extern alias OctaveAlgorithmChat;
using System;
using System.Collections.Generic;
using Algorithm;
using ViewControl;
using Xunit;
using OA = OctaveAlgorithmChat::Algorithm;

namespace Tests.OctaveAlgorithmChatTests
{
    public class OctaveAlgorithmTests
    {
        [Fact]
        public void SineFallsIntoTheOctaveBandAroundItsFrequency()
        {
            Signal source = new Signal();
            source.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            source.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            source.SetSampleFreq(1024f);

            OA.OctaveAlgorithm alg = new OA.OctaveAlgorithm();
            List<Signal> outputs = alg.LinkSignal(source);
            Assert.Single(outputs);
            Assert.Equal(SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE, outputs[0].GetSignalType());

            // one block of a 125 Hz sine, amplitude 2, as the acquisition side hands it on
            float[] block = new float[alg.m_AnalysisBlcokSize];
            for (int i = 0; i < block.Length; i++)
                block[i] = (float)(2 * Math.Sin(2 * Math.PI * 125 * i / 1024.0));
            alg.m_CalInfo = new CalInfo
            {
                Data = block,
                DataPoses = new List<DATAPOS> { new DATAPOS { nTotalDataPos = 0, nPerDataCount = block.Length } },
            };
            alg.CalRealDataEx();

            Assert.NotNull(alg.lstResultData);
            Assert.Equal(alg.lstXData.Length, alg.lstResultData.Length);
            int loudest = 0;
            for (int i = 1; i < alg.m_AlgParam.m_CenterFreqNum; i++)
                if (alg.lstResultData[i] > alg.lstResultData[loudest]) loudest = i;
            Assert.Equal(125f, alg.lstXData[loudest]);
            Assert.Null(alg.m_CalInfo);
        }
    }
}
