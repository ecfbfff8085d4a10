/*
 * Plugs the shock coefficient model into the host by describing the plugin with a fixed key, a
 * localized name and an icon, and by building ShockCoefGroup instances bound to a parent chat.
 */
using Algorithm;
using Display;
using ProjectChat;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObdeVio;

namespace ProjectModel
{
    public class ProjectPlugin
        : ProjectPluginInterface
    {
        public override ProjectGroup CreateProjectGroup(Chat parentChat)
        {
            ShockCoefGroup projectGroup = new ShockCoefGroup();
            projectGroup.SetChat(parentChat);
            return projectGroup;
        }

        public override PluginInfo GetPluginInfo()
        {
            PluginInfo pluginInfo = new PluginInfo();
            pluginInfo.Key = ExtFun.ToGuid("282E698D-4395-4620-BEB4-E4BB898E95BE");
            // Text 2851 is the same id the view control uses for its title.
            pluginInfo.Name = (MultiLanguage.GetText(2851));
            pluginInfo.Icon = "/ShockCoefModel;Component/Source/Images/ShockCoefModel.png";
            return pluginInfo;
        }

        public ProjectPlugin()
        {
        }
    }
}
