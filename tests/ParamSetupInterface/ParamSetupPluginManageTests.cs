using System;
using System.Collections.Generic;
using System.IO;
using Algorithm;
using ObdeVio;
using ParamSetup;
using Xunit;

namespace ParamSetup
{
    // A licence-marked plug-in named as RS422Setup/RS485Setup name theirs (the real ones build WPF views, which Mono cannot load).
    [docosahexaenoicacid]
    public class ParamSetupPlugIn : ParamSetupInterface
    {
        public override PluginInfo GetPluginInfo(ref IParamSetup mainForm, bool noForm = true)
        {
            mainForm = null;
            return new PluginInfo() { Key = ExtFun.ToGuid("11111111-2222-3333-4444-555555555555"), Validated = true };
        }
    }
}

namespace Tests.ParamSetupInterfaceTests
{
    public class ParamSetupPluginManageTests
    {
        // The host finds the dll by its key in Imports/, creates ParamSetup.ParamSetupPlugin from it (any case) and checks its licence.
        [Fact]
        public void CreatesThePluginFromImportsAndChecksItsLicence()
        {
            const string key = "11111111-2222-3333-4444-555555555555";
            string dir = Path.Combine(Path.GetTempPath(), "psetup_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.Copy(typeof(ParamSetupPlugIn).Assembly.Location, Path.Combine(dir, "Plugin.dll"));
            string oldDir = Utility.ImportsDir;
            try
            {
                Utility.ImportsDir = dir + Path.DirectorySeparatorChar;
                ParamSetupPluginManage manage = new ParamSetupPluginManage();
                manage.AddinStructs = new List<AddinStruct>() { new AddinStruct() { Key = key, Path = "Plugin.dll" } };

                IParamSetup form = null;
                PluginInfo info = manage.GetPluginInfo(key, ref form, false);
                Assert.Equal(new Guid(key), info.Key);
                // No licence file here: the marked plug-in's own claim is overruled.
                Assert.False(info.Validated);

                // An unknown key loads nothing.
                PluginInfo none = manage.GetPluginInfo(Guid.NewGuid().ToString(), ref form, false);
                Assert.Equal(Guid.Empty, none.Key);
            }
            finally
            {
                Utility.ImportsDir = oldDir;
                Directory.Delete(dir, true);
            }
        }
    }
}
