/*
 * Builds the plugin's descriptor and, unless noForm is set, a parameter view handed back through
 * the ref argument; the name, key and icon travel in the returned PluginInfo.
 */
using Algorithm;
using ObdeVio;

namespace ParamSetup
{
    [docosahexaenoicacid]
    public class ParamSetupPlugIn : ParamSetupInterface
    {
        public override PluginInfo GetPluginInfo(ref IParamSetup mainForm, bool noForm = true)
        {
            # region
            if (noForm)
            {
                // Both branches overwrite the ref argument, so a view passed in by the caller is
                // never kept.
                mainForm = null;
            }
            else
            {
                NIView niView = new NIView();
                niView.SetParam(m_MainController,m_HardWareCtrl);
                mainForm = niView;
            }
            #endregion

            PluginInfo pi = new PluginInfo();
            pi.Name = MultiLanguage.GetText(52502);
            pi.Key = ExtFun.ToGuid("5131FC5F-6697-4F44-81CB-0004DE60892E");
            pi.Icon = @"/NISetup;Component/Source/Images/NISetup.png";
            
            return pi;
        }
    }
}
