using System.IO;
using System.Linq;
using MilaRix;
using ObdeVio;
using Xunit;

namespace Tests.MultiChartControlTests
{
    public class LayOutMgrTests
    {
        // The multi-screen layouts saved in config/MultiScreen are read back by name, and a new layout
        // file takes one more than the highest trailing number of the saved ones (gaps are not reused).
        [Fact]
        public void SavedLayoutsAreReadAndTheNewOneIsNumberedAfterTheHighest()
        {
            string folder = Path.Combine(Utility.CfgDir, "MultiScreen");
            Directory.CreateDirectory(folder);
            string[] files = { Path.Combine(folder, "Layout1.xml"), Path.Combine(folder, "Layout3.xml") };
            try
            {
                foreach (string file in files)
                {
                    File.WriteAllText(file, "<ViewForm><Screen /></ViewForm>");
                }

                var items = LayOutMgr.ReadLayOut();
                Assert.Equal(new[] { "Layout1", "Layout3" }, items.Select(i => i.LayOutName).OrderBy(n => n).ToArray());
                Assert.All(items, i => Assert.NotNull(i.m_Root));

                string next = LayOutMgr.GetNewLayOutFilePath();
                Assert.Equal(folder, Path.GetDirectoryName(next));
                Assert.EndsWith("4.xml", next);
            }
            finally
            {
                foreach (string file in files)
                {
                    File.Delete(file);
                }
            }
        }
    }
}
