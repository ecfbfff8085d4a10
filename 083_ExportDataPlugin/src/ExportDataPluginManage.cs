using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Algorithm;
using System.Windows;
using ObdeVio;

namespace ExportDataPlugin
{
    /// <summary>
    /// 数据导出插件管理器
    /// </summary>
    public class ExportDataPluginManage
    {
        public List<AddinStruct> AddinStructs;

        /// <summary>
        /// 初始化插件管理器
        /// </summary>
        public ExportDataPluginManage()
        {
            // Only add-ins listed under DataExportManage in Imports/plugin.xml are known
            // here; they are read once, when the manager is built.
            AddinStructs = Utility.InitAddinStructs(AuthQuery.CfgOption.DataExportManage);
        }

        /// <summary>
        /// 获取指定插件的信息
        /// </summary>
        /// <param name="key">插件接口的名称</param>
        /// <param name="mainForm">要导出的数据</param>
        /// <param name="noForm">是否包含界面信息</param>
        /// <returns>返回插件的详细信息</returns>
        public PluginInfo GetPluginInfo(string key, ref IExportData mainForm, bool noForm = true)
        {
            PluginInfo phaPluginInfo = new PluginInfo();
            ExportDataPluginInterface phaInterface = GetInterfaceManage(key);

            // When the key has no entry or the library fails to load, an empty PluginInfo is
            // returned and mainForm is left unchanged.
            if (phaInterface == null) return phaPluginInfo;

            phaPluginInfo = phaInterface.GetPluginInfo(ref mainForm, noForm);
            // Validate is passed the key converted to a Guid, so a licensed add-in's key must be a
            // Guid string. Validated is only set once the add-in has loaded.
            phaPluginInfo.Validated = AuthQuery.Validate<ExportDataPluginInterface>(phaInterface, key.ToGuid());
            phaInterface = null;
            return phaPluginInfo;
        }

        /// <summary>
        /// 获取数据导出插件实例
        /// </summary>
        /// <param name="key">插件键值</param>
        /// <returns>数据导出插件实例</returns>
        private ExportDataPluginInterface GetInterfaceManage(string key)
        {
            //获取插件库文件的路径
            string dllValue = AddinStructs.Where(W => W.Key == key).Select(S => S.Path).FirstOrDefault();
            string className = "ExportData.ExportDataPlugin";

            // Every add-in library must define the class ExportData.ExportDataPlugin. If the key
            // is not found, dllValue is null and only ImportsDir is used as the path.
            return Utility.CreateInstance(Utility.ImportsDir + dllValue, className) as ExportDataPluginInterface;
        }

    }
}
