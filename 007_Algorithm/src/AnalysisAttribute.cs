using System;

namespace Algorithm
{
    /// <summary>
    /// 分析插件的描述特性：是否不建面板、名称文本编号、图标(与 GetPluginInfo 返回的信息相同)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AnalysisAttribute : Attribute
    {
        public readonly bool NoForm;
        public readonly int NameID;
        public readonly string Icon;

        public AnalysisAttribute(bool noForm, int nameID, string icon)
        {
            NoForm = noForm;
            NameID = nameID;
            Icon = icon;
        }
    }
}
