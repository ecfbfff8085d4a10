using System;

namespace ObdeVio
{
    /// <summary>
    /// 标记由插件管理类按类名创建的插件类
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class PluginAttribute : Attribute
    {
    }
}
