using System.Runtime.CompilerServices;

namespace Algorithm
{
    /// <summary>
    /// 插件类型定义类
    /// </summary>
    public class PlugInTypeDefine
    {
        /// <summary>
        /// 普通参数输入界面
        /// </summary>
        public const string PLUGIN_PARAMSETUP_TYPE = "PluginParamSetupType";
        /// <summary>
        /// 计算参数输入界面
        /// </summary>
        public const string PLUGIN_MATHSETUP_TYPE = "PluginMathSetupType";
        /// <summary>
        /// 配对计算参数输入界面构造
        /// </summary>
        public const string PLUGIN_MATHCHILD_TYPE = "PluginMathChildSetupType";
        /// <summary>
        /// 工程无关智能模式分析类型
        /// </summary>
        public const string PLUGIN_CHAT_TYPE = "PluginChatType";
        /// <summary>
        /// 工程关联智能模式分析类型
        /// </summary>
        public const string PLUGIN_PROJECTCHAT_TYPE = "PluginPrjChatType";
        /// <summary>
        /// 辅助输出类型
        /// </summary>
        public const string PLUGIN_OUTPUT_TYPE = "PluginOutputType";
    }
}
