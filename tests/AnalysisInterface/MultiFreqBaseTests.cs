using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class MultiFreqBaseTests
    {
        [Fact]
        public void CyclesAndBoundariesFollowTheChannelRates()
        {
            MultiFreqBase multi = new MultiFreqBase();
            multi.Init(4, 2, new[] { 5, 6 }, new[] { 2, 1 });
            // rates 1 and 2: period 2, 3 records of 4 bytes per cycle
            Assert.Equal(2, multi.GetCyclePeriod());
            Assert.Equal(3, multi.CalCycCount(40));
            Assert.Equal(24, multi.NextBoundaryPos(13));
            Assert.Equal(12, multi.NextBoundaryPos(12));
            Assert.Equal(1, multi.GetChannelSampleRate(multi.GetChnIndex(6)));
        }
    }
}
