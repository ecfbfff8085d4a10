using System.Windows;
using System.Windows.Controls;
using Algorithm;

namespace ExportDataPlugin
{
    /// <summary>
    /// 导出数据接口
    /// </summary>
    /// <category>接口</category>
    public interface IExportData
    {

        /// <summary>
        /// 获取插件窗体
        /// </summary>
        /// <returns>数据导出窗体</returns>
        /// <category>窗口相关</category>
        UserControl GetUserControl();

        /// <summary>
        /// 导出信息
        /// </summary>
        /// <category>输出</category>
        void Export();
    }
}
