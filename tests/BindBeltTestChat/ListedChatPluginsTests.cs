extern alias BindBeltTestChat;
extern alias DigitalChat;
extern alias FatigueTestChat;
extern alias GongliBiaoChat;
extern alias OctaveAlgorithmChat;
extern alias OctaveChat;
using System;
using System.IO;
using ObdeVio;
using ViewControl;
using Xunit;

namespace Tests.BindBeltTestChatTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so this runs with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class ListedChatPluginsTests
    {
        [Theory]
        [InlineData("892FA34C-FB51-4B41-988E-56F97E4F4EF9", "BindBeltTest")]
        [InlineData("02F83D6A-EA48-41CB-8276-3DC072F61581", "Digital")]
        [InlineData("CDAE3375-5825-4FE4-8D6B-3DCB4FE5D4F7", "FatigueTest")]
        [InlineData("30BDF83E-10E0-4D9E-9A8C-77DA337B8761", "GongliBiao")]
        // 136 OctaveAlgorithmChat carries OctaveChat's key; the list names the octave chart (137) that owns it
        [InlineData("34765AF1-77D7-4F0A-83B9-E3EEE4A90B66", "Octave")]
        public void ShippedPluginList_LeadsTheManagerToEachChartsPlugin(string key, string shortName)
        {
            // the shipped Imports/plugin.xml beside the plug-in assemblies, as the host has them
            string dir = Path.Combine(Path.GetTempPath(), "chartimports" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Imports", "plugin.xml"), dir + "plugin.xml");
            foreach (Type t in new[] { typeof(BindBeltTestChat::ViewControl.ChatPlugIn), typeof(DigitalChat::ViewControl.ChatPlugin),
                typeof(FatigueTestChat::ViewControl.ChatPlugin), typeof(GongliBiaoChat::ViewControl.ChatPlugin),
                typeof(OctaveChat::ViewControl.ChatPlugin), typeof(OctaveAlgorithmChat::ViewControl.ChatPlugin) })
                File.Copy(t.Assembly.Location, dir + Path.GetFileName(t.Assembly.Location));

            string old = Utility.ImportsDir;
            Utility.ImportsDir = dir;
            try
            {
                Algorithm.PluginInfo info = new ChatPluginManage().GetPluginInfo(key);
                Assert.Equal(new Guid(key), info.Key);
                Assert.Equal(string.Format("/{0}Chat;Component/Source/Images/{0}Chat.png", shortName), info.Icon);
                Assert.True(info.Validated);
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }
}
