using System.Windows.Controls;
using Algorithm;
using System.Windows;

namespace ExportDataPlugin
{
    /// <summary>
    /// 数据导出插件接口
    /// </summary>
    public abstract class ExportDataPluginInterface
    {
        /// <summary>
        /// 获得插件的详细信息
        /// </summary>
        /// <param name="mainForm">接口类型</param>
        /// <category>插件</category>
        public abstract PluginInfo GetPluginInfo(ref IExportData mainForm, bool noForm = true);
    }
}
