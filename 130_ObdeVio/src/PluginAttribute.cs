using System;

namespace ObdeVio
{
    /// <summary>
    /// 标记由插件管理类按类名创建的插件类
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class PluginAttribute : Attribute
    {
        public PluginAttribute()
        {
        }

        /// <summary>
        /// 插件所实现的接口(如212的ViewControlPluginInterface)
        /// </summary>
        public PluginAttribute(Type pluginType)
        {
            PluginType = pluginType;
        }

        public Type PluginType { get; private set; }
    }
}
