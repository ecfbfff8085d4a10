extern alias StakeModel;
using Algorithm;
using Display;
using StakeModel::ProjectModel;
using Tests.FreqDumpModelTests;
using Xunit;

namespace Tests.StakeModelTests
{
    public class PileLengthNativeTests
    {
        [Fact]
        public void PileLength_IsHalfTheEchoPath_AtTheGivenWaveSpeed()
        {
            // Echo 400 samples after the hit at 50 kHz: 8 ms; at 3500 m/s the pile is 14 m long.
            using (System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel())
            {
                BaseChat chat = CursorChat.Make(panel, 600, 200);
                StakeAlgorithm alg = new StakeAlgorithm { chat = chat };
                alg.stakeParam = new StakeParam { IsWaveSpeed = true, WaveSpeedValue = 3500f };
                Signal source = new Signal();
                source.SetSampleFreq(50000f);
                StakeSignal output = (StakeSignal)alg.LinkSourceSignal(source);

                alg.UpdateDataSource(null, new DataChangedEventArgs(source));
                Assert.Equal(14f, output.GetStakeAttri().CalResult, 3);

                // Given the length instead, the wave speed comes back.
                alg.stakeParam = new StakeParam { IsWaveSpeed = false, WaveLengthValue = 14f };
                alg.UpdateDataSource(null, new DataChangedEventArgs(source));
                Assert.Equal(3500f, output.GetStakeAttri().CalResult, 1);
            }
        }
    }
}
