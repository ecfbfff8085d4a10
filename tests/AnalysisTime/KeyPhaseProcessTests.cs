using System.Collections.Generic;
using Algorithm;
using Xunit;

namespace Tests.AnalysisTimeTests
{
    public class KeyPhaseProcessTests
    {
        [Fact]
        public void SpeedComesFromTheIntervalBetweenRisingEdgesAcrossBlocks()
        {
            KeyPhaseSignal key = new KeyPhaseSignal();
            key.GetAttri().m_IsInside = true;
            key.SetSampleFreq(1000f);
            key.SetStatBufferSize(100);
            KeyPhaseProcess process = new KeyPhaseProcess();
            process.m_KeySignals = new List<KeyPhaseSignal> { key };
            process.Prepare(0, 0, false, false);

            // 每100点一个脉冲(0.1s一转)，分两块送入
            float[] wave = new float[400];
            for (int i = 0; i < wave.Length; i++) wave[i] = (i % 100) < 10 ? 5f : 0f;
            process.CalKeyPhaseSignal(0, 0, 250, wave, 0);
            process.CalKeyPhaseSignal(0, 250, 150, wave, 250);

            float[] y, x;
            List<float[]> z;
            Assert.Equal(3, key.ReadStatDataFromBuffer(0, 0f, 1f, out y, out x, out z));
            Assert.Equal(new[] { 600f, 600f, 600f }, y);
            Assert.Equal(new[] { 0.1f, 0.2f, 0.3f }, x);
        }

        [Fact]
        public void AFlatBlockGivesNoSpeed()
        {
            KeyPhaseSignal key = new KeyPhaseSignal();
            key.GetAttri().m_IsInside = true;
            key.SetSampleFreq(1000f);
            key.SetStatBufferSize(10);
            KeyPhaseProcess process = new KeyPhaseProcess();
            process.m_KeySignals = new List<KeyPhaseSignal> { key };
            process.Prepare(0, 0, false, false);
            process.CalKeyPhaseSignal(0, 0, 50, new float[50], 0);
            float[] y, x;
            List<float[]> z;
            Assert.Equal(0, key.ReadStatDataFromBuffer(0, 0f, 1f, out y, out x, out z));
        }
    }
}
