using System;
using System.IO;
using System.Linq;
using Algorithm;
using ObdeVio;
using ViewControl;
using Xunit;

namespace Tests.AudioChatTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class LicensedChartJoinTests
    {
        // The audio chart (032) and the GPS route chart (093) are licensed plug-ins: ChatPluginManage finds each
        // under the key the shipped Imports/plugin.xml lists it by and its plug-in answers with that key, but
        // without a licence the answer is not validated, so the view menu leaves the chart out.
        // (The charts themselves are WPF views Mono cannot load.)
        [Theory]
        [InlineData("4b9257da-ec8a-44cb-98e2-e32df005ede2", "AudioChat")]
        [InlineData("5CAF4ED8-7ED5-41FC-90D7-7DA8C6139680", "GpsRouteChat")]
        public void TheListedChartAnswersWithItsKeyAndIsRefusedWithoutALicence(string key, string assembly)
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                ChatPluginManage manage = new ChatPluginManage();
                string path = manage.m_AddinStructs.Single(a => a.Key == key).Path;
                Assert.Equal(assembly + ".dll", path);
                File.Copy(Path.Combine(Utility.BaseDir, path), Utility.ImportsDir + path, true);
                PluginInfo info = manage.GetPluginInfo(key);
                Assert.Equal(new Guid(key), info.Key);
                Assert.False(info.Validated);
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }
}
