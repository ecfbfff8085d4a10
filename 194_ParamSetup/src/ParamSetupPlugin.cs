/*
 * Builds this plugin's descriptor (fixed key, localized name, icon path) and, only when a form is
 * requested, creates a RenneliaView given m_MainController and the related fields.
 */
using System.Windows;
using System.Windows.Threading;
using Common;
using Algorithm;
using ObdeVio;

namespace ParamSetup
{
    public class ParamSetupPlugin : ParamSetupInterface
    {
        public override PluginInfo GetPluginInfo(ref IParamSetup mainForm, bool noForm = true)
        {
            RenneliaView form = null;
            PluginInfo result = new PluginInfo();
            result.Key = ExtFun.ToGuid("BE4C2A86-8708-431C-BE21-582EF50090A9");
            result.Name = MultiLanguage.GetText(24);
            result.Icon = "/QuaroLio;Component/Source/Images/QuaroLio.png";
            if (!noForm)
            {
                form = new RenneliaView();
                form.SetParam(m_MainController, m_HardWareCtrl,m_ProcessChatEvent, m_AnalysisTime);
            }
            // When noForm is true this assigns null, overwriting the caller's reference.
            mainForm = form;
            return result;
        }
    }
}
