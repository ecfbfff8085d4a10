/*
 * Registers the damping module with the host. It builds the project group window tied to its
 * parent chat, and describes the plugin with a fixed GUID key, a localized name and an icon
 * resource path.
 */
using Display;

namespace ProjectModel
{
    /// <summary>
    /// 阻尼工程的插件功能类
    /// </summary>
    public class ProjectPlugin : ProjectChat.ProjectPluginInterface
    {
        /// <summary>
        /// 工程窗口
        /// </summary>
        /// <param name="parentChat">父窗口</param>
        /// <returns></returns>
        public override ProjectChat.ProjectGroup CreateProjectGroup(Chat parentChat)
        {
            DumpGroup dumpGroup = new DumpGroup();
            // The group is attached to its parent before it is returned.
            dumpGroup.SetChat(parentChat);
            return dumpGroup;
        }

        /// <summary>
        /// 获得阻尼算法的信息
        /// </summary>
        public override Algorithm.PluginInfo GetPluginInfo()
        {
            Algorithm.PluginInfo pi = new Algorithm.PluginInfo();
            // The key is a constant, so the plugin is identified the same way on every load.
            pi.Key = ObdeVio.ExtFun.ToGuid("BABA9C87-9C43-4A7B-81F4-9B35B8AA8A1F");
            pi.Name = ObdeVio.MultiLanguage.GetText(DumpDefine.GroupName);
            pi.Icon = "/DumpModel;Component/Source/Images/DumpModel.png";
            return pi;
        }
    }
}
