using System;
using System.IO;
using System.Linq;
using ExportDataPlugin;
using ObdeVio;
using Xunit;

namespace Tests.ExportDataInterfaceTests
{
    /// <summary>
    /// The manager creates ExportData.ExportDataPlugin from the export libraries listed under
    /// DataExportManage in Imports/plugin.xml. Utility.ImportsDir is shared state, so these run
    /// with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class ExportDataPluginManageTests
    {
        private const string ExportKey = "{7B2E3F51-1111-4D4C-8F6B-1A2B3C4D5E6F}";
        private const string MissingKey = "{7B2E3F51-2222-4D4C-8F6B-1A2B3C4D5E6F}";
        private static string dir;

        private static string Imports()
        {
            if (dir != null) return dir;
            string d = Path.Combine(Path.GetTempPath(), "edimports" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(d);
            File.WriteAllText(d + "plugin.xml", "<Plugins><DataExportManage>"
                + "<DataExport ShowType='0'><key>" + ExportKey + "</key><path>ExportData.dll</path><name>ExportData</name></DataExport>"
                + "<DataExport ShowType='0'><key>" + MissingKey + "</key><path>Missing.dll</path></DataExport>"
                + "</DataExportManage></Plugins>");
            File.Copy(typeof(ExportData.Export).Assembly.Location, d + "ExportData.dll");
            return dir = d;
        }

        private static T WithImports<T>(Func<ExportDataPluginManage, T> use)
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Imports();
            try { return use(new ExportDataPluginManage()); }
            finally { Utility.ImportsDir = old; }
        }

        [Fact]
        public void FindsListedLibraries_AndReturnsTheExportLibrarysValidatedInfo()
        {
            WithImports(m =>
            {
                Assert.Equal(new[] { "ExportData.dll", "Missing.dll" }, m.AddinStructs.Select(a => a.Path));
                IExportData form = null;
                Algorithm.PluginInfo info = m.GetPluginInfo(ExportKey, ref form, false);
                Assert.Equal("ExportData", info.Name);
                Assert.True(info.Validated);
                Assert.Null(form);
                return 0;
            });
        }

        [Fact]
        public void MissingOrUnknownLibrary_GivesEmptyUnvalidatedInfo()
        {
            WithImports(m =>
            {
                IExportData form = null;
                foreach (string key in new[] { MissingKey, Guid.NewGuid().ToString("B") })
                {
                    Algorithm.PluginInfo none = m.GetPluginInfo(key, ref form);
                    Assert.Null(none.Name);
                    Assert.False(none.Validated);
                }
                return 0;
            });
        }
    }
}
