/*
 * Reports this setup plugin to the host platform with a fixed key, a localized name and an icon
 * path, and builds the PCI1553View page when asked.
 */
using System.Windows;
using System.Windows.Controls;


using Algorithm;
using Channel;
using ObdeVio;

namespace ParamSetup
{
    /// <summary>
    /// 插件接口，和平台交互
    /// </summary>
    public class ParamSetupPlugin : ParamSetupInterface
    {
        /// <summary>
        /// 获取当前插件信息
        /// </summary>
        /// <param name="mainForm"></param>
        /// <returns></returns>
        public override PluginInfo GetPluginInfo(ref IParamSetup mainForm, bool noForm = true)
        {
            // With noForm true no page is created. Otherwise the page is built and given the
            // plugin's controllers, which its InitUI uses at once.
            if (noForm)
            {
                mainForm = null;
            }
            else
            {
                PCI1553View page = new PCI1553View();
                page.SetParam(m_MainController, m_HardWareCtrl);
                mainForm = page;
            }
            PluginInfo pluginInfo = new PluginInfo();
            pluginInfo.Key = ExtFun.ToGuid("955193FA-073D-4905-B515-FAE630104B72");
            pluginInfo.Name = MultiLanguage.GetText(34102);
            pluginInfo.Icon = "/PCI1553Setup;component/Source/Images/PCI1553Setup.png";
            return pluginInfo;
        }
    }
}
