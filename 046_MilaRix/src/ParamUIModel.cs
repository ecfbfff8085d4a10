using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    /// 记录缓存的插件界面信息的对象
    /// </summary>
    class ParamUIModel
    {
        /// <summary>
        /// 插件的参数界面对象
        /// </summary>
        public ParamSetup.IParamSetup ParamSetup { get; set; }

        /// <summary>
        /// 插件的GUID
        /// </summary>
        public string PluginGuid { get; set; }

        /// <summary>
        /// 插件界面缓存是否需要刷新
        /// </summary>
        public bool IsNeedRefresh { get; set; }

        /// <summary>
        /// 插件界面信息缓存对象
        /// </summary>
        /// <param name="guid">插件的GUID</param>
        public ParamUIModel(string guid)
        {
            // The plugin view is created lazily on first show; null here means "not built yet", so
            // the entry does not count as cached until then.
            this.ParamSetup = null;
            this.PluginGuid = guid;
            this.IsNeedRefresh = false;
        }
    }
}
