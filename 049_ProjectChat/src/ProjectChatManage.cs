/*
 * Loads a project plugin from a file and builds its project group for the chat held in ParentChat.
 * GetPluginInterfacec creates the class ProjectModel.ProjectPlugin from the file as a COM instance
 * and casts it to the plugin interface. GetProjectControl then asks that plugin for a group,
 * checks the plugin against its key and tags the group's control with the plugin name.
 */
namespace ProjectChat
{
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// 项目管理
    /// </summary>
    public class ProjectChatManage : IProjectChatManage
    {
        /// <summary>
        /// 所属插件
        /// </summary>
        private Display.Chat parentChat;
        /// <summary>
        /// 插件
        /// </summary>
        public Display.Chat ParentChat
        {
            get { return parentChat; }
            set { parentChat = value; }
        }

        /// <summary>
        /// 获得对象
        /// </summary>
        public ProjectGroup GetProjectControl(string resourcePath, bool IsRunInWord)
        {
            ProjectPluginInterface pProjectPlugin = null;
            pProjectPlugin = GetPluginInterfacec(resourcePath, "ProjectModel.ProjectPlugin");

            ProjectGroup pProjectGroup = null;
            // A null plugin, from a missing file or an object that does not implement
            // ProjectPluginInterface, makes this method return null.
            if (pProjectPlugin == null)
            {
                return pProjectGroup;
            }

            // ParentChat should be set before this call, since its current value is handed to the
            // plugin.
            pProjectGroup = pProjectPlugin.CreateProjectGroup(parentChat);
            Algorithm.PluginInfo pPluginInfo = pProjectPlugin.GetPluginInfo();

            // The check result is stored on the plugin info object that the plugin returned.
            pPluginInfo.Validated = ObdeVio.AuthQuery.Validate<ProjectPluginInterface>(pProjectPlugin, pPluginInfo.Key);

            // The group is returned whether or not the check passes; only the Tag naming the
            // plugin depends on IsRunInWord or a passed check.
            if (IsRunInWord || pPluginInfo.Validated)
            {
                pProjectGroup.GetProjectControl().Tag = pPluginInfo.Name;
            }

            return pProjectGroup;
        }

        /// <summary>
        /// 获得plugin对象
        /// </summary>
        private static ProjectPluginInterface GetPluginInterfacec(string filename, string classPath)
        {
            System.Runtime.Remoting.ObjectHandle pObjectHandle = null;
            ProjectPluginInterface pPlugin = null;
            // A missing file returns null before any load is attempted.
            if (!File.Exists(filename))
            {
                return null;
            }

            pObjectHandle = System.Activator.CreateComInstanceFrom(filename, classPath);
            // The as cast yields null instead of throwing when the created object does not
            // implement the interface.
            pPlugin = pObjectHandle.Unwrap() as ProjectPluginInterface;

            pObjectHandle = null;
            return pPlugin;
        }
    }
}
