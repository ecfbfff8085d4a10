/*
 * Plug-in entry point that creates the dump group with its parent chat and describes the plug-in
 * with a fixed key, a localised name and an icon resource.
 */
using ObdeVio;
using Display;
using Algorithm;
using ProjectChat;
namespace ProjectModel
{
    [docosahexaenoicacid]
    public class ProjectPlugin : ProjectPluginInterface
    {
        public override ProjectGroup CreateProjectGroup(Chat parentChat)
        {
            FreqDumpGroup dump = new FreqDumpGroup();
            // The parent chat is attached before the group is returned.
            dump.SetChat(parentChat);
            return dump;
        }

        public override PluginInfo GetPluginInfo()
        {
            return new PluginInfo()
            {
                Key = "FF677115-5ED7-45F4-A43C-0DEE2D7B780B".ToGuid(),
                Name = ObdeVio.MultiLanguage.GetText(FreqDumpDefine.GroupName),
                Icon = "/FreqDumpModel;Component/Source/Images/FreqDumpModel.png"
            };
        }
    }
}
