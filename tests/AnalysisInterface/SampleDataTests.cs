using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class SampleDataTests
    {
        [Fact]
        public void RebackBlockTakesStartFromReceiveCount()
        {
            SampleData data = new SampleData();
            data.SetChnCount(50);
            data.SetReceiveCount(100);
            Assert.Equal(150L, data.GetStartPos(0) + data.GetPerChnCount(0));
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(1, false)]
        public void ValrolorStoreDealsWithAnalogOutAndIoBlocksOnly(int messageID, bool canDeal)
        {
            Assert.Equal(canDeal, new SampleData { m_nMessageID = messageID }.IsValrolorCanDeal());
        }

        [Fact]
        public void ReleaseKeepsReusableBufferAndCloneCopiesNoDataGroups()
        {
            SampleData data = new SampleData { m_SampleData = new byte[4] };
            data.m_lstNoDataGroupID.Add(2);
            data.SetReleaseBufferStatus(false);
            data.ReleaseData();
            Assert.NotNull(data.m_SampleData);

            SampleData copy = data.Clone();
            copy.m_lstNoDataGroupID.Add(3);
            copy.SetStartPos(7);
            Assert.Single(data.m_lstNoDataGroupID);
            Assert.Equal(0L, data.GetStartPos(0));

            data.SetReleaseBufferStatus(true);
            data.ReleaseData();
            Assert.Null(data.m_SampleData);
            Assert.NotNull(copy.m_SampleData);
        }
    }
}
