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
            CURSOR cursor = new CURSOR();
            cursor.ChangeCursorType(CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
            cursor.SetCursorPos(0, 600);
            cursor.SetCursorPos(1, 200);
            AnswerChat chat = new AnswerChat();
            chat.Answers[QUERY_ID.OPERATE_QUERY_CURSORTYPE] = (int)CURSOR_TYPE.CURSOR_TYPE_DOUBLE;
            chat.Answers[QUERY_ID.OPERATE_GET_CURSORVALUE] = cursor;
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
