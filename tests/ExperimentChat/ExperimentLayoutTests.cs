extern alias ExperimentChat;
using System.IO;
using Xunit;
using LoadExperimentParam = ExperimentChat::ViewControl.LoadExperimentParam;

namespace Tests.ExperimentChatTests
{
    /// <summary>
    /// The experiment chart's parameter file: the panel writes the layout block and then the balance
    /// values on the next line, and reads them back in that order (the panel itself is WPF, which
    /// Mono cannot load; this is the block it writes and reads).
    /// </summary>
    public class ExperimentLayoutTests
    {
        [Fact]
        public void TimedCountComesBackFromTheParameterFile_AndTheBalanceLineStillFollows()
        {
            LoadExperimentParam saved = new LoadExperimentParam();
            saved.m_DingShiCount = 25;
            using (var writer = new StreamWriter(new MemoryStream()))
            {
                saved.SaveLayOut(writer);
                writer.WriteLine("1.5,2");
                writer.Flush();
                writer.BaseStream.Position = 0;
                var reader = new StreamReader(writer.BaseStream);

                LoadExperimentParam loaded = new LoadExperimentParam();
                loaded.LoadLayOut(reader);
                Assert.Equal(25, loaded.m_DingShiCount);
                Assert.Equal("1.5,2", reader.ReadLine());
            }
        }
    }
}
