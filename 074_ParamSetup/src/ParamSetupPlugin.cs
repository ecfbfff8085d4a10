/*
 * Registers the alarm parameter setup plugin: GetPluginInfo returns its fixed key, name and icon,
 * and builds a DIOView configured with the inherited controller, hardware control and event fields
 * only when noForm is false.
 */
using Algorithm;
using ObdeVio;
using Channel;
namespace ParamSetup
{
    [ObdeVio.Plugin]
    public class ParamSetupPlugin : ParamSetupInterface
    {
        public override PluginInfo GetPluginInfo(ref IParamSetup mainForm, bool noForm = true)
        {
            if (noForm)
            {
                // With noForm true, callers receive only the plugin description and no view.
                mainForm = null;
            }
            else
            {
                DIOView editTransparency = new DIOView();
                editTransparency.SetParam(m_MainController, m_HardWareCtrl, m_ProcessChatEvent, m_MainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime);
                mainForm = editTransparency;
            }

            PluginInfo tmpInfo = new PluginInfo();
            // This fixed key is the plugin's identity and must stay the same between builds.
            tmpInfo.Key = ObdeVio.ExtFun.ToGuid("1F293E27-40A1-46F1-9935-9FB168E5D1F2");
            tmpInfo.Name = MultiLanguage.GetText(38551);
            tmpInfo.Icon = "/DIOSetUp;Component/Source/Images/DIOSetUp.png"; 
            return tmpInfo;
        }   
    }
}
