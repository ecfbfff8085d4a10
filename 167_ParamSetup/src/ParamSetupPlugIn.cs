using Algorithm;

namespace ParamSetup
{
    /// <summary>
    /// 刻度仪通道设置插件：宿主按 SystemGlobalOption.SCALECLIQUE_PARAM_GUID 创建 ScaleCliqueView
    /// </summary>
    public class ParamSetupPlugIn : ParamSetupInterface
    {
        /// <summary>
        /// With noForm true the caller gets only the plugin info and no view is built.
        /// </summary>
        public override PluginInfo GetPluginInfo(ref IParamSetup mainForm, bool noForm = true)
        {
            if (noForm)
            {
                mainForm = null;
            }
            else
            {
                ScaleCliqueView view = new ScaleCliqueView();
                view.SetParam(m_MainController, m_HardWareCtrl, m_ProcessChatEvent, m_MainController.GetOnlineAnalysisTime() as AnalysisTime);
                mainForm = view;
            }

            PluginInfo info = new PluginInfo();
            info.Key = ObdeVio.ExtFun.ToGuid(SystemGlobalOption.SCALECLIQUE_PARAM_GUID);
            return info;
        }
    }
}
