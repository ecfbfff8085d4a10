/*
 * Reports the plug-in's key, text name and icon path to the host and, when a form is wanted, also
 * builds the settings view and returns it through the ref parameter.
 */
using Algorithm;

namespace ParamSetup
{
    [docosahexaenoicacid]
    public class ParamSetupPlugIn : ParamSetupInterface
    {
        /// <summary>
        /// 获取插件信息
        /// </summary>
        /// <param name="mainForm">参数设置插件窗口</param>
        /// <param name="noForm">无参数设置窗口标识</param>
        /// <returns>插件信息</returns>
        public override PluginInfo GetPluginInfo(ref IParamSetup mainForm, bool noForm = true)
        {
            if (noForm)
            {
                // With noForm set, the caller's reference is cleared, so only the info comes back.
                mainForm = null;
            }
            else
            {
                // 新建参数设置窗口
                AxisCoefficientView view = new AxisCoefficientView();
                // The as cast passes null to the view whenever GetOnlineAnalysisTime returns
                // something other than an AnalysisTime.
                view.SetParam(m_MainController, m_HardWareCtrl, m_ProcessChatEvent, m_MainController.GetOnlineAnalysisTime() as AnalysisTime);
                mainForm = view;
            }
            PluginInfo info = new PluginInfo();
            info.Key = ObdeVio.ExtFun.ToGuid("00DE8CF1-A71F-4A23-9372-C8A3E3D782D2");
            info.Name = ObdeVio.MultiLanguage.GetText(38900);
            info.Icon = "/AxisCoefficientSetup;Component/Source/Images/AxisCoefficientSetup.png";

            return info;
        }
    }
}
