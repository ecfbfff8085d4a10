using System.IO;
using System.Linq;
using Algorithm;
using ObdeVio;
using ParamSetup;
using Xunit;

namespace Tests.CounterSetUpTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class CounterPluginTests
    {
        // The host asks for the pulse-counter channel page by the system's key for it; the listed dll holds the
        // setup plug-in the manager creates, and it needs no licence. (Its page, CounterView, is WPF: the plug-in's
        // GetPluginInfo names it and cannot be compiled here.)
        [Fact]
        public void TheCounterPageIsCreatedUnderThePulseKey()
        {
            string key = SystemGlobalOption.PLUS_PARAM_GUID;
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                string path = new ParamSetupPluginManage().AddinStructs.Single(a => a.Key == key).Path;
                File.Copy(Path.Combine(Utility.BaseDir, path), Utility.ImportsDir + path, true);
                ParamSetupInterface plugin = Utility.CreateInstance(Utility.ImportsDir + path, "ParamSetup.ParamSetupPlugin") as ParamSetupInterface;
                Assert.Equal("CounterSetUp", plugin.GetType().Assembly.GetName().Name);
                Assert.True(AuthQuery.Validate<ParamSetupInterface>(plugin, ExtFun.ToGuid(key)));
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }
}
