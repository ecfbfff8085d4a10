extern alias BarChat;
extern alias DumpModel;
extern alias MultiBarChat;
using System;
using System.IO;

namespace Tests.ViewControlInterfaceTests
{
    /// <summary>
    /// A temporary Imports folder as the host sees it: plugin.xml, two built chat plug-ins (036's Bar
    /// chart, which needs no licence, and 131's multi-bar chart, which does) and a project plug-in.
    /// </summary>
    internal static class PluginImports
    {
        public const string WaveKey = "5218217E-36E8-4C34-A10F-D8F24FD7AC2D";
        public const string LockedKey = "49773DD2-E854-489C-8314-19541557F2A6";
        private static string dir;

        private const string PluginXml = @"<Plugins><ChatManage>
  <Chat ShowType='1' Count='3'><key>{W}</key><path>BarChat.dll</path><projectKey>Dump</projectKey></Chat>
  <Chat ShowType='1'><key>{L}</key><path>MultiBarChat.dll</path></Chat>
  <Chat ShowType='1' Count='2' IsProjectChat='true'><key>{W}</key><path>BarChat.dll</path><projectKey>Dump</projectKey>
    <projectPath>DumpModel.dll</projectPath><projectPath>Extra.dll</projectPath></Chat>
</ChatManage></Plugins>";

        /// <summary>The folder (with a trailing separator, as Utility.ImportsDir is used).</summary>
        public static string Dir
        {
            get
            {
                if (dir != null) return dir;
                string d = Path.Combine(Path.GetTempPath(), "vcimports" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(d);
                File.WriteAllText(d + "plugin.xml", PluginXml.Replace("{W}", WaveKey).Replace("{L}", LockedKey));
                File.Copy(typeof(BarChat::ViewControl.ChatPlugin).Assembly.Location, d + "BarChat.dll");
                File.Copy(typeof(MultiBarChat::ViewControl.ChatPlugin).Assembly.Location, d + "MultiBarChat.dll");
                // the damping model (078) as the project plug-in
                File.Copy(typeof(DumpModel::ProjectModel.ProjectPlugin).Assembly.Location, d + "DumpModel.dll");
                return dir = d;
            }
        }
    }
}
