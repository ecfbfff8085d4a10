using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using ExportDataPlugin;
using Microsoft.CSharp;
using ObdeVio;
using Xunit;

namespace Tests.ExportDataInterfaceTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class ExportDataPluginManageTests
    {
        private const string CsvKey = "{7B2E3F51-1111-4D4C-8F6B-1A2B3C4D5E6F}";
        private const string LockedKey = "{7B2E3F51-2222-4D4C-8F6B-1A2B3C4D5E6F}";
        private const string Plugin = @"namespace ExportData { {ATTR} public class ExportDataPlugin : global::ExportDataPlugin.ExportDataPluginInterface {
  public override Algorithm.PluginInfo GetPluginInfo(ref global::ExportDataPlugin.IExportData f, bool noForm = true) {
    return new Algorithm.PluginInfo { Name = ""Csv:"" + noForm }; } } }";
        private static string dir;

        private static string Imports()
        {
            if (dir != null) return dir;
            string d = Path.Combine(Path.GetTempPath(), "edimports" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(d);
            File.WriteAllText(d + "plugin.xml", "<Plugins><DataExportManage>"
                + "<DataExport ShowType='0'><key>" + CsvKey + "</key><path>Csv.dll</path><name>CSV</name></DataExport>"
                + "<DataExport ShowType='0'><key>" + LockedKey + "</key><path>Locked.dll</path></DataExport>"
                + "</DataExportManage></Plugins>");
            Compile(d + "Csv.dll", Plugin.Replace("{ATTR}", ""));
            Compile(d + "Locked.dll", Plugin.Replace("{ATTR}", "[docosahexaenoicacid]"));
            return dir = d;
        }

        private static void Compile(string output, string source)
        {
            CompilerParameters p = new CompilerParameters { OutputAssembly = output };
            p.ReferencedAssemblies.AddRange(new[] { typeof(Utility), typeof(Algorithm.PluginInfo), typeof(ExportDataPluginManage) }
                .Select(t => t.Assembly.Location).Distinct().ToArray());
            CompilerResults r = null;
            for (int i = 0; i < 3 && (r == null || r.Errors.HasErrors); i++)
                r = new CSharpCodeProvider().CompileAssemblyFromSource(p, source);
            if (r.Errors.HasErrors)
                throw new InvalidOperationException(string.Join("\n", r.Errors.Cast<CompilerError>().Select(e => e.ToString())));
        }

        private static T WithImports<T>(Func<ExportDataPluginManage, T> use)
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Imports();
            try { return use(new ExportDataPluginManage()); }
            finally { Utility.ImportsDir = old; }
        }

        [Fact]
        public void FindsListedPlugins_AndReturnsTheirValidatedInfo()
        {
            WithImports(m =>
            {
                Assert.Equal(new[] { "Csv.dll", "Locked.dll" }, m.AddinStructs.Select(a => a.Path));
                IExportData form = null;
                Algorithm.PluginInfo info = m.GetPluginInfo(CsvKey, ref form, false);
                Assert.Equal("Csv:False", info.Name);
                Assert.True(info.Validated);
                return 0;
            });
        }

        [Fact]
        public void UnlicensedOrUnknownPlugin_IsNotValidated()
        {
            WithImports(m =>
            {
                IExportData form = null;
                Assert.False(m.GetPluginInfo(LockedKey, ref form).Validated);
                Algorithm.PluginInfo none = m.GetPluginInfo(Guid.NewGuid().ToString("B"), ref form);
                Assert.Null(none.Name);
                Assert.False(none.Validated);
                return 0;
            });
        }
    }
}
