/*
 * Builds the plug-in descriptor, a fixed key, localized name and icon path, and, when a form is
 * wanted, creates a PFIView wired to the controller and hardware objects, returning it through the
 * ref parameter.
 */
namespace ParamSetup
{
    [docosahexaenoicacid]
    public class ParamSetupPlugIn : ParamSetupInterface
    {
        public override Algorithm.PluginInfo GetPluginInfo(ref IParamSetup mainForm, bool noForm = true)
        {
            // With noForm true, which is the default, the caller gets null back and only the
            // descriptor is built.
            if (noForm)
            {
                mainForm = null;
            }
            else
            {
                mainForm = new PFIView();
                ((PFIView)mainForm).SetParam(m_MainController, m_HardWareCtrl);
            }
            Algorithm.PluginInfo myPlugin = new Algorithm.PluginInfo
            {
                Key = ObdeVio.ExtFun.ToGuid("2F6CB0C6-CF21-47DF-B03D-80E4E483DECC"),
                Name = ObdeVio.MultiLanguage.GetText(52501),
                Icon = "/ElviVia;Component/Source/Images/ElviVia.png"
            };
            return myPlugin;
        }
    }
}
