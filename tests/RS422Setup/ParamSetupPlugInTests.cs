extern alias RS422Setup;
using System;
using Algorithm;
using ParamSetup;
using Xunit;

namespace Tests.RS422SetupTests
{
    public class ParamSetupPlugInTests
    {
        // The host asks for the page's info without a view; the key is the one the system names for the RS422 list.
        [Fact]
        public void InfoWithoutFormCarriesTheRS422KeyAndOwnIcon()
        {
            ParamSetupInterface plugin = new RS422Setup::ParamSetup.ParamSetupPlugIn();
            IParamSetup form = null;
            PluginInfo info = plugin.GetPluginInfo(ref form, true);
            Assert.Null(form);
            Assert.Equal(new Guid(SystemGlobalOption.RS422_PARAM_GUID), info.Key);
            Assert.StartsWith("/RS422Setup;", info.Icon);
        }
    }
}
