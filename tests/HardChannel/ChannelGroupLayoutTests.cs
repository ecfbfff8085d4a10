using System.Collections.Generic;
using Channel;
using Xunit;

namespace Tests.HardChannelTests
{
    public class ChannelGroupLayoutTests
    {
        private static HardChannel AddChannel(ChannelGroup group, int nID, bool bUsed, int nTeam = 0)
        {
            HardChannel channel = new HardChannel();
            channel.m_nChannelID = nID;
            channel.m_bChanUsedFlag = bUsed;
            channel.m_TeamID = nTeam;
            group.AddChannel(channel);
            return channel;
        }

        [Fact]
        public void FileHoldsTheUsedChannelsAndSkippedOnesMakeAJump()
        {
            ChannelGroup group = new ChannelGroup();
            AddChannel(group, 5, true);
            AddChannel(group, 2, true);
            AddChannel(group, 3, true);
            AddChannel(group, 4, false);
            Assert.Equal(2, group.GetChannelFirst());
            Assert.Equal(3, group.GetChannelNumber());
            Assert.True(group.IsJumpChn());

            ChannelGroup plain = new ChannelGroup();
            AddChannel(plain, 2, true);
            AddChannel(plain, 3, true);
            Assert.False(plain.IsJumpChn());
        }

        [Fact]
        public void TeamsAreListedOnceAndAnEmptyGroupHasTeamZero()
        {
            ChannelGroup group = new ChannelGroup();
            Assert.Equal(new List<int> { 0 }, group.GetTeamCount());
            AddChannel(group, 0, true, 1);
            AddChannel(group, 1, true, 2);
            AddChannel(group, 2, true, 1);
            Assert.Equal(new List<int> { 1, 2 }, group.GetTeamCount());
        }

        [Fact]
        public void ChannelSampleFreqFollowsItsGroupUnlessItHasItsOwn()
        {
            ChannelGroup group = new ChannelGroup();
            HardChannel channel = AddChannel(group, 0, true);
            group.GetSampleParam().SetSampleFreq(5120);
            Assert.Equal(5120f, channel.GetHardSampleFreq());
            Assert.Equal(5120f, group.Clone().GetAllChannel()[0].GetHardSampleFreq());
            channel.m_fltHardSampleFreq = 100;
            Assert.Equal(100f, channel.GetHardSampleFreq());
        }

        [Fact]
        public void IONamesCarryTheChannelOnlyWhenSeveralChannelsShareADirection()
        {
            ChannelGroup group = new ChannelGroup();
            //通道0：4位中第0位开出；通道1：4位全开入
            AddChannel(group, 0, true).m_MeasureInfo = new IOChnParam { m_nIOCount = 4, m_nIODirection = 1 };
            AddChannel(group, 1, true).m_MeasureInfo = new IOChnParam { m_nIOCount = 4, m_nIODirection = 0 };
            Assert.False(group.IsExistMultiChnOut());
            Assert.True(group.IsExistMultiChnIn());
        }
    }
}
