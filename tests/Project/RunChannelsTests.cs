using System.IO;
using Algorithm;
using Channel;
using Project;
using Xunit;

namespace Tests.ProjectTests
{
    public class RunChannelsTests
    {
        [Fact]
        public void ChannelsSavedWithTheRunLoadBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "R1"));
            // 运行路径只认反斜杠（MONO_IOMAP 下映射到本机路径）
            string runPath = dir + "\\R1\\R1.dhprj";

            Run run = new Run();
            Assert.True(run.SetRunPath(runPath));
            run.SetAnalysisManage(new AnalysisManage(false, dir));
            ChannelGroup group = new ChannelGroup();
            group.IP = "10.0.0.5";
            group.GroupID = 3;
            group.GetSampleParam().SetSampleFreq(2560);
            for (int i = 0; i < 2; i++)
            {
                HardChannel channel = new HardChannel();
                channel.m_strMachineIP = "10.0.0.5";
                channel.m_nChannelGroupID = 3;
                channel.m_nChannelID = i;
                channel.m_cMeaName = "ch" + i;
                channel.m_fltFullValue = 10 * (i + 1);
                channel.m_bChanUsedFlag = true;
                group.AddChannel(channel);
            }
            run.GetChannelGroupManage().GetAllChannelGroup().Add(group);
            Assert.True(run.SaveRun(false));

            // 工程打开运行后才给它分析管理（DHProject.AddRun → InitRunAfterOpen）
            Run opened = new Run();
            Assert.True(opened.OpenRun(runPath));
            ChannelGroup read;
            Assert.True(opened.GetChannelGroupManage().GetGroupChannel(3, "10.0.0.5", out read));
            Assert.Equal(2560f, read.GetSampleFrequency());
            Assert.Equal(2, read.GetChannelCount());
            HardChannel second = read.GetAllChannel()[1];
            Assert.Equal("ch1", second.m_cMeaName);
            Assert.Equal(20f, second.m_fltFullValue);
        }
    }
}
