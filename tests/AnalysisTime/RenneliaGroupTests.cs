using Algorithm;
using Xunit;

namespace Tests.AnalysisTimeTests
{
    public class RenneliaGroupTests
    {
        [Fact]
        public void ChannelAlgorithmsAreFoundByChannelAndExtraOnesByMachine()
        {
            RenneliaGroup group = new RenneliaGroup();
            ChannelRenneliaAlg channelAlg = group.CreateRenneliaAlgorithm(0, 3);
            ExtraRenneliaAlg extraAlg = group.CreateExtraRenneliaAlg(2);

            Assert.Same(channelAlg, group.FindRenneliaAlgo(3));
            Assert.Null(group.FindRenneliaAlgo(2));
            Assert.Same(extraAlg, group.FindExtraRenneliaAlgo(2));
            Assert.Equal(new[] { extraAlg }, group.FindAllExtraRenneliaAlg());

            group.DelRenneliaAlg(3);
            Assert.Null(group.FindRenneliaAlgo(3));
            Assert.Same(extraAlg, group.FindExtraRenneliaAlgo(2));
        }
    }
}
