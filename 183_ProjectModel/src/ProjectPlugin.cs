/*
 * Plugin entry point that gives the host a project group and its identity. CreateProjectGroup
 * builds a StakeGroup already bound to the parent Chat. GetPluginInfo returns a fixed key, a
 * localized name and an image resource path.
 */
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using Display;
using ObdeVio;
using ProjectChat;

namespace ProjectModel
{
    /// <summary> 
    /// 实现插件接口 
    /// </summary> 
    public class ProjectPlugin : ProjectPluginInterface
    {
        public ProjectPlugin()
        {
        }

        public override ProjectGroup CreateProjectGroup(Chat parentChat)
        {
            StakeGroup stakeGroup = new StakeGroup();
            // The group is bound to the parent chat before it is returned, so the caller gets it
            // already linked.
            stakeGroup.SetChat(parentChat);
            return stakeGroup;
        }

        public override PluginInfo GetPluginInfo()
        {
            PluginInfo pluginInfo = new PluginInfo();
            // The key is a constant, so the plugin has the same identity on every run.
            pluginInfo.Key = ExtFun.ToGuid("092451DF-A4FA-4609-9B52-CFB023E77E62");
            pluginInfo.Name = MultiLanguage.GetText(2801);
            pluginInfo.Icon = "/StakeModel;Component/Source/Images/StakeModel.png";
            return pluginInfo;
        }
    }
}
