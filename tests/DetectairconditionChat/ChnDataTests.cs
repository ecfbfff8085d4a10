extern alias DetectairconditionChat;
using ChnData = DetectairconditionChat::ViewControl.ChnData;
using Xunit;

namespace Tests.DetectairconditionChatTests
{
    /// <summary>
    /// The air-conditioner detection chart keeps, per channel, five readings for each of three
    /// conditions, and shows their average, maximum and pass/fail against the judge value (the
    /// grid's columns 8 to 10, as DetectControl fills them from ChnData).
    /// </summary>
    public class ChnDataTests
    {
        [Fact]
        public void ReadingsGiveAverageMaximumAndJudgement()
        {
            ChnData chn = new ChnData();
            chn.ChangeJudgeValue(40.0);
            chn.ChangeValue(1, 0, 30.0);
            chn.ChangeValue(1, 1, 36.0);
            chn.ChangeValue(1, 2, 39.0);

            Assert.True(chn.IsMeasure(1));
            Assert.False(chn.IsMeasure(0));
            Assert.Equal(35.0, chn.GetAveValue(1), 9);
            Assert.Equal(39.0, chn.GetMaxValue(1), 9);
            Assert.True(chn.IsEligibility(1));

            // a reading at the judge value fails the condition
            chn.ChangeValue(1, 3, 40.0);
            Assert.False(chn.IsEligibility(1));
            Assert.Equal(36.25, chn.GetAveValue(1), 9);

            // taking that reading back out passes it again
            chn.Reset(1, 3);
            Assert.True(chn.IsEligibility(1));
            Assert.Equal(35.0, chn.GetAveValue(1), 9);
        }

        [Fact]
        public void MaximumOfNegativeReadingsIsTheLargestOfThem()
        {
            ChnData chn = new ChnData();
            chn.ChangeJudgeValue(-5.0);
            chn.ChangeValue(0, 0, -12.0);
            chn.ChangeValue(0, 1, -8.0);

            Assert.Equal(-8.0, chn.GetMaxValue(0), 9);
            Assert.True(chn.IsEligibility(0));
        }
    }
}
