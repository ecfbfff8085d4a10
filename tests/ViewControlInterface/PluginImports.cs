extern alias DumpModel;
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Microsoft.CSharp;

namespace Tests.ViewControlInterfaceTests
{
    /// <summary>
    /// A temporary Imports folder as the host sees it: plugin.xml, chat plug-in assemblies compiled here and a project plug-in.
    /// </summary>
    internal static class PluginImports
    {
        public const string WaveKey = "{6A1D2F40-1111-4C3B-9E5A-0F2B3C4D5E61}";
        public const string LockedKey = "{6A1D2F40-2222-4C3B-9E5A-0F2B3C4D5E61}";
        private static string dir;

        private const string Chat = @"using System.Collections.Generic; using System.Xml; using ViewControl;
namespace ViewControl { {ATTR} public class ChatPlugin : ViewControlPluginInterface {
  public ChatPlugin() { ChatGUID = ""{KEY}""; ChatShortName = ""Wave""; }
  public override void GetBaseControl(int w, int h, List<string> p, XmlNode n, bool prj, out CommonControl b, out IParamControl c) {
    b = null; c = null; System.AppDomain.CurrentDomain.SetData(""{KEY}"", w + ""x"" + h + "":"" + string.Join("","", p) + "":"" + prj + "":"" + m_IsAnalysis); } } }";

        private const string PluginXml = @"<Plugins><ChatManage>
  <Chat ShowType='1' Count='3'><key>{W}</key><path>TestChat.dll</path><projectKey>Dump</projectKey></Chat>
  <Chat ShowType='1'><key>{L}</key><path>Locked.dll</path></Chat>
  <Chat ShowType='1' Count='2' IsProjectChat='true'><key>{W}</key><path>TestChat.dll</path><projectKey>Dump</projectKey>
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
                Compile(d + "TestChat.dll", Chat.Replace("{ATTR}", "").Replace("{KEY}", WaveKey));
                Compile(d + "Locked.dll", Chat.Replace("{ATTR}", "[docosahexaenoicacid]").Replace("{KEY}", LockedKey));
                // the damping model (078) as the project plug-in
                File.Copy(typeof(DumpModel::ProjectModel.ProjectPlugin).Assembly.Location, d + "DumpModel.dll");
                return dir = d;
            }
        }

        private static void Compile(string output, string source)
        {
            CompilerParameters p = new CompilerParameters { OutputAssembly = output };
            p.ReferencedAssemblies.AddRange(new[] { typeof(ObdeVio.Utility), typeof(Algorithm.PluginInfo), typeof(Display.Chat),
                typeof(ProjectChat.ProjectGroup), typeof(ViewControl.ChatPluginManage), typeof(System.Windows.Forms.Control),
                typeof(System.Xml.XmlNode), typeof(System.Drawing.Point), typeof(Uri) }.Select(t => t.Assembly.Location).Distinct().ToArray());
            // mcs starts in the process's current directory, which another test may briefly point
            // at a folder it then deletes; a second try starts from the restored one.
            CompilerResults r = null;
            for (int i = 0; i < 3 && (r == null || r.Errors.HasErrors); i++)
                r = new CSharpCodeProvider().CompileAssemblyFromSource(p, source);
            if (r.Errors.HasErrors)
                throw new InvalidOperationException(string.Join("\n", r.Errors.Cast<CompilerError>().Select(e => e.ToString())));
        }
    }
}
