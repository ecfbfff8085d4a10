using System.IO;
using ObdeVio;
using Xunit;

namespace Tests.ObdeVioTests
{
    public class CommonIniFileTests
    {
        [Fact]
        public void ReadsWhatAppMainReadsAndWritesBack()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "HardWareCfg.ini");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, new[] { "[SystemParameter]", "MultiClient=1", "mainserver = 0", "", "[Other]", "MultiProcess=7" });
            CommonIniFile file = new CommonIniFile(path);

            Assert.Equal(1, file.ReadInt("SystemParameter", "MultiClient", 0));
            Assert.Equal(0, file.ReadInt("systemparameter", "MainServer", 1));
            Assert.Equal(0, file.ReadInt("SystemParameter", "MultiProcess", 0));
            Assert.Equal("dflt", file.ReadString("Missing", "Key", "dflt"));

            file.WriteString("SystemParameter", "MultiProcess", "1");
            file.WriteString("SystemParameter", "MultiClient", "abc");
            file.WriteString("New", "Key", "v");

            CommonIniFile again = new CommonIniFile(path);
            Assert.Equal(1, again.ReadInt("SystemParameter", "MultiProcess", 0));
            Assert.Equal(5, again.ReadInt("SystemParameter", "MultiClient", 5));
            Assert.Equal(7, again.ReadInt("Other", "MultiProcess", 0));
            Assert.Equal("v", again.ReadString("New", "Key", ""));
        }
    }
}
