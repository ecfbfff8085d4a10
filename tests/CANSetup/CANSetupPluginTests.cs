using System.IO;
using System.Linq;
using Algorithm;
using ObdeVio;
using ParamSetup;
using Xunit;

namespace Tests.CANSetupTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class CANSetupPluginTests
    {
        // The host asks for the CAN channel list page by the key the system names for it; the
        // listed dll holds the setup plug-in the manager creates, and it needs no licence.
        [Fact]
        public void TheCANPageIsListedUnderItsSystemKeyAndItsPluginIsCreated()
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                string path = new ParamSetupPluginManage().AddinStructs.Single(a => a.Key == SystemGlobalOption.CAN_PARAM_GUID).Path;
                ParamSetupInterface plugin = Utility.CreateInstance(Utility.ImportsDir + path, "ParamSetup.ParamSetupPlugin") as ParamSetupInterface;
                Assert.Equal("CANSetup", plugin.GetType().Assembly.GetName().Name);
                Assert.True(AuthQuery.Validate<ParamSetupInterface>(plugin, ExtFun.ToGuid(SystemGlobalOption.CAN_PARAM_GUID)));
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }
}
