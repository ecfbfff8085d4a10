using System;
using System.IO;
using System.Linq;
using Algorithm;
using ObdeVio;
using ViewControl;
using Xunit;

namespace Tests.PolarChatTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class ChatJoinTests
    {
        // The view menu asks ChatPluginManage for each chart listed in the shipped Imports/plugin.xml;
        // the chart's plug-in must answer with the key it is listed under, or the menu entry and the
        // saved layouts cannot find it again. (The charts themselves are WPF views Mono cannot load.)
        [Theory]
        [InlineData("08654D60-5B5F-40FF-B5B5-065BE55D3FCF", "OscilloscopeChat")]
        [InlineData("D177FA95-FD0E-430F-8C96-250FF303585C", "PolarChat")]
        [InlineData("68A2CEEA-53C9-41AF-A4D7-B661A92C8411", "StockWaveChat")]
        [InlineData("7E971CEC-0DB9-4CD7-B588-B19B4D756921", "SwitchCliqueChat")]
        [InlineData("68AECEEA-53CC-41AF-A4D7-B661A92C8424", "TimeDumpChat")]
        [InlineData("85C950BE-936A-436B-A267-351613C422ED", "TwoDChat")]
        [InlineData("DB603BAF-3610-4AB4-81D7-51B56619F0D0", "Cloud3DChat")]
        [InlineData("39E31744-D1C3-4222-BA10-FBAE7235E9B5", "MediaChat")]
        public void TheListedChartAnswersWithItsKey(string key, string assembly)
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                ChatPluginManage manage = new ChatPluginManage();
                string path = manage.m_AddinStructs.Single(a => a.Key == key).Path;
                Assert.Equal(assembly + ".dll", path);
                // the program folder holds the plug-in in Imports/; the test build puts it beside Tests.dll
                File.Copy(Path.Combine(Utility.BaseDir, path), Utility.ImportsDir + path, true);
                PluginInfo info = manage.GetPluginInfo(key);
                Assert.Equal(new Guid(key), info.Key);
                Assert.True(info.Validated);
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }
}
