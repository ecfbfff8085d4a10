using Algorithm;

namespace ParamSetup
{
    /// <summary>
    /// CAN通道列表设置插件：宿主按 SystemGlobalOption.CAN_PARAM_GUID 创建 CANView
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
                CANView view = new CANView();
                view.SetParam(m_MainController, m_HardWareCtrl, m_MainController.GetOnlineAnalysisTime() as AnalysisTime);
                mainForm = view;
            }

            PluginInfo info = new PluginInfo();
            info.Key = ObdeVio.ExtFun.ToGuid(SystemGlobalOption.CAN_PARAM_GUID);
            return info;
        }
    }
}
