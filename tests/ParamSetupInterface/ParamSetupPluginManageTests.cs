using System.IO;
using System.Linq;
using ObdeVio;
using ParamSetup;
using Xunit;

namespace Tests.ParamSetupInterfaceTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class ParamSetupPluginManageTests
    {
        // The manager knows the setup plug-ins (ChannelManage) of the shipped Imports/plugin.xml.
        // The plug-ins' GetPluginInfo builds WPF views Mono cannot load, so the class the manager
        // creates from the listed dll is checked as GetPluginInfo checks it: RS485Setup's needs a
        // licence.
        [Fact]
        public void TheShippedListGivesTheSetupPluginsAndALicensedOneIsRefused()
        {
            const string rs485 = "4AC45249-DBA6-4DB4-929F-D6E7DAD7E8F6";
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                ParamSetupPluginManage manage = new ParamSetupPluginManage();
                string path = manage.AddinStructs.Single(a => a.Key == rs485).Path;
                ParamSetupInterface plugin = Utility.CreateInstance(Utility.ImportsDir + path, "ParamSetup.ParamSetupPlugin") as ParamSetupInterface;
                Assert.NotNull(plugin);
                Assert.False(AuthQuery.Validate<ParamSetupInterface>(plugin, ExtFun.ToGuid(rs485)));
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }
}
