using System;

namespace Algorithm
{
    /// <summary>
    /// 插件类的名称标记(如 "DHAnalysisModuleAlogrithmPlugins.TuneAnalysis")；文本是名称而非 GUID
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class GuidAttribute : Attribute
    {
        public GuidAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
