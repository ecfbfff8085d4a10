using System.IO;
using System.Linq;
using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class FileProxyTests
    {
        class ExtendedFile : FileProxy
        {
            public void AddExtraFile(string path, byte[] data)
            {
                File.WriteAllBytes(path, data);
                m_lstExtraFile.Add(new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite));
            }
        }

        [Fact]
        public void ReadsThatStartInsideOrAtTheStartOfAnExtensionFileGetThoseBytes()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            byte[] all = Enumerable.Range(0, 12).Select(i => (byte)i).ToArray();
            ExtendedFile file = new ExtendedFile();
            try
            {
                Assert.True(file.OpenFile(path, true));
                file.WriteData(0, all, 0, 4);
                file.AddExtraFile(path + "1", all.Skip(4).Take(4).ToArray());
                file.AddExtraFile(path + "2", all.Skip(8).ToArray());

                byte[] data = new byte[4];
                Assert.Equal(4, file.ReadData(6, data, 0, 4));
                Assert.Equal(new byte[] { 6, 7, 8, 9 }, data);
                Assert.Equal(4, file.ReadData(8, data, 0, 4));
                Assert.Equal(new byte[] { 8, 9, 10, 11 }, data);
            }
            finally
            {
                file.CloseFile();
                File.Delete(path);
                File.Delete(path + "1");
                File.Delete(path + "2");
            }
        }
    }
}
