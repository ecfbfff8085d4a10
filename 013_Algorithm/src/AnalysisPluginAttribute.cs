using System;

namespace Algorithm
{
    /// <summary>
    /// 标记插件类：插件的键、名称文本编号和图标
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class AnalysisPluginAttribute : Attribute
    {
        public AnalysisPluginAttribute(string key, int nameTextID, string icon)
        {
            Key = new Guid(key);
            NameTextID = nameTextID;
            Icon = icon;
        }

        public Guid Key { get; private set; }
        public int NameTextID { get; private set; }
        public string Icon { get; private set; }
    }
}
