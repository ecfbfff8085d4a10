using System.IO;
using System.Linq;
using Algorithm;
using ObdeVio;
using ParamSetup;
using Xunit;

namespace Tests.NISetupTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class SetupPageJoinTests
    {
        // The channel setup module asks ParamSetupPluginManage for a page by the key the shipped
        // Imports/plugin.xml lists; the listed dll must hold the ParamSetup.ParamSetupPlugin the
        // manager creates, and only NISetup is marked for a licence. (GetPluginInfo builds the
        // pages' WPF views, which Mono cannot load; their logic sits in those views.)
        [Theory]
        [InlineData("5131FC5F-6697-4F44-81CB-0004DE60892E", "NISetup", false)]
        [InlineData("955193FA-073D-4905-B515-FAE630104B72", "PCI1553Setup", true)]
        [InlineData("BE4C2A86-8708-431C-BE21-582EF50090A9", "QuaroLio", true)]
        [InlineData("408328BB-2584-47DC-A3AB-B496B0EF3C61", "SignalSourceSetup", true)]
        [InlineData("E9279C3D-6BA5-4268-ABDD-17B59A15A9A4", "VideoSetup", true)]
        public void TheListedPageIsCreatedFromItsDllAndGatedByTheLicence(string key, string assembly, bool allowed)
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                string path = new ParamSetupPluginManage().AddinStructs.Single(a => a.Key == key).Path;
                // the program folder holds the plug-in in Imports/; the test build puts it beside Tests.dll
                File.Copy(Path.Combine(Utility.BaseDir, path), Utility.ImportsDir + path, true);
                ParamSetupInterface plugin = Utility.CreateInstance(Utility.ImportsDir + path, "ParamSetup.ParamSetupPlugin") as ParamSetupInterface;
                Assert.Equal(assembly, plugin.GetType().Assembly.GetName().Name);
                Assert.Equal(allowed, AuthQuery.Validate<ParamSetupInterface>(plugin, ExtFun.ToGuid(key)));
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }
}
