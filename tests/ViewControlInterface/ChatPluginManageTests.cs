extern alias DumpModel;
using System;
using System.Collections.Generic;
using ObdeVio;
using ViewControl;
using DumpDefine = DumpModel::ProjectModel.DumpDefine;
using Xunit;

namespace Tests.ViewControlInterfaceTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class ChatPluginManageTests
    {
        private static T WithImports<T>(Func<ChatPluginManage, T> use)
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = PluginImports.Dir;
            try { return use(new ChatPluginManage { m_isAnalysisStatus = true }); }
            finally { Utility.ImportsDir = old; }
        }

        // The chat plug-ins' views are WPF controls Mono cannot load, so a licensed one's
        // GetBaseControl is not called here; an unlicensed one's returns before creating any.
        [Fact]
        public void ListedChatPluginIsFoundAndALicensedOneIsRefused()
        {
            WithImports(m =>
            {
                Algorithm.PluginInfo info = m.GetPluginInfo(PluginImports.WaveKey);
                Assert.True(info.Validated);
                Assert.Equal(new Guid(PluginImports.WaveKey), info.Key);
                Assert.Equal("/BarChat;Component/Source/Images/BarChat.png", info.Icon);

                CommonControl b; IParamControl p;
                m.GetBaseControl(PluginImports.LockedKey, 10, 10, new List<string>(), false, out b, out p);
                Assert.Null(b);
                Assert.Null(p);
                Assert.False(m.GetPluginInfo(PluginImports.LockedKey).Validated);
                Assert.False(m.GetPluginInfo(Guid.NewGuid().ToString("B")).Validated);
                return 0;
            });
        }

        [Fact]
        public void CreateCountAndProjectLists_FollowTheListRules()
        {
            WithImports(m =>
            {
                string k = PluginImports.WaveKey;
                Assert.Equal(3, m.GetBaseControlCanCreateCount(k, false, null));
                Assert.Equal(2, m.GetBaseControlCanCreateCount(k, true, new List<string> { "DumpModel.dll", "Extra.dll" }));
                Assert.Equal(0, m.GetBaseControlCanCreateCount(k, true, new List<string> { "Extra.dll", "DumpModel.dll" }));
                Assert.Equal(new[] { "DumpModel.dll", "Extra.dll" }, m.GetProjectChatControl(k, "DUMP"));
                Assert.Empty(m.GetCommonChatWithProjectControl(k, "dump"));
                Algorithm.PluginInfo prj = m.GetProjectPluginInfo("dump");
                Assert.Equal(MultiLanguage.GetText(DumpDefine.GroupName), prj.Name);
                Assert.True(prj.Validated);
                return 0;
            });
        }
    }
}
