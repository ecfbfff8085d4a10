/*
 * Plugin entry that creates a GeneGroup bound to the parent chat. It describes itself with a fixed
 * key, a localized name from SpoilageGeneDefine.ChatName and an icon resource path.
 */
using ProjectChat;
using Display;
using Algorithm;
using ObdeVio;

namespace ProjectModel
{
    public class ProjectPlugin : ProjectPluginInterface
    {
        public override ProjectGroup CreateProjectGroup(Chat parentChat)
        {
            GeneGroup projectGroup = new GeneGroup();
            projectGroup.SetChat(parentChat);
            return projectGroup;
        }
        
        public override Algorithm.PluginInfo GetPluginInfo()
        {
            return new PluginInfo()
            {
                Key = ObdeVio.ExtFun.ToGuid("ECE2080D-A140-46B3-919F-76E61B7DB5AA"),
                Name = MultiLanguage.GetText(SpoilageGeneDefine.ChatName),
                Icon = "/SpoilageGeneModel;Component/Source/Images/SpoilageGeneModel.png",
            };
        }
    }
}
