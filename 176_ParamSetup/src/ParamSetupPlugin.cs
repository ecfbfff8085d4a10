/*
 * Plugin entry point that can build the signal-source view, wire it to the host's controllers and
 * analysis time, and return the plugin's key, display name and icon.
 */
using Algorithm;
using ObdeVio;
using Common;

namespace ParamSetup
{
    public class ParamSetupPlugin : ParamSetupInterface
    {
        public override PluginInfo GetPluginInfo(ref IParamSetup mainForm, bool noForm = true)
        {
            // When noForm is false, the caller receives a ready view through the ref parameter;
            // otherwise that parameter is set to null.
            if (!noForm)
            {
                SignalSourceView signalSourceView = new SignalSourceView();
                signalSourceView.SetParam(m_MainController, m_HardWareCtrl, m_ProcessChatEvent, m_MainController.GetOnlineAnalysisTime() as AnalysisTime);
                mainForm = signalSourceView;
            }
            else
            {
                mainForm = null;
            }

            PluginInfo pluginInfo = new PluginInfo();
            // A fixed key that identifies this plugin to the host.
            pluginInfo.Key = ExtFun.ToGuid("408328BB-2584-47DC-A3AB-B496B0EF3C61");
            pluginInfo.Name = MultiLanguage.GetText(SignalSourceGlobal.FormText.Item_Source);
            pluginInfo.Icon = "/SignalSourceSetup;Component/Source/Images/SignalSourceSetup.png";

            return pluginInfo;
        }
    }
}
