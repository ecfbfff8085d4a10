using Algorithm;
using Xunit;

namespace Tests.AnalysisTimeTests
{
    public class DigitalAlgorithmTests
    {
        [Fact]
        public void ReceivedBlocksReachTheSignalOnCalculationAndAreAnnouncedOnce()
        {
            DigitalAlgorithm alg = new DigitalAlgorithm();
            DigitalSignal signal = (DigitalSignal)alg.CreateSignal((int)SignalType.DigitalSignalType);
            signal.GetAttri().m_IsRealTime = true;
            signal.GetAttri().m_IsSignalUse = true;
            signal.SetSerialBufferSize(16);
            int nFired = 0;
            signal.EventDataChanged += delegate { nFired++; };

            float[] buffer = { 1f, 2f, 3f, 99f };
            alg.ReceiveProcessData(0, 0, buffer, null, 3);
            alg.ReceiveProcessData(0, 3, buffer, null, 2);
            Assert.Equal(0, signal.GetSerialBufferEndPos());
            alg.CalTimeData(null);
            Assert.Equal(5, signal.GetSerialBufferEndPos());

            alg.FireAllDataChangeEvent();
            alg.FireAllDataChangeEvent();
            Assert.Equal(1, nFired);
        }
    }
}
