/*
 * Describes the RS422 parameter setup as a plug-in component. GetPluginInfo returns its key,
 * localized name and icon path, and builds an RS422View through the ref parameter only when noForm
 * is false.
 */
using Channel;
using Algorithm;
using Common;

namespace ParamSetup
{
    [DHComponentAttribute(ComponentType = typeof(ParamSetupInterface), RelationComponentType = typeof(ConfigInterface))]
    public class ParamSetupPlugIn : ParamSetupInterface
    {
        public override PluginInfo GetPluginInfo(ref IParamSetup mainForm, bool noForm = true)
        {
            if (noForm)
            {
                mainForm = null;
            }
            else
            {
                mainForm = SetControl();
            }

            PluginInfo info = new PluginInfo();
            info.Key = ObdeVio.ExtFun.ToGuid("614EF510-DD7B-4909-8122-AD44F6190CFE");
            info.Name = ObdeVio.MultiLanguage.GetText(51551);
            info.Icon = "/RS422Setup;Component/Source/Images/RS422Setup.png";
            return info;
        }
	
        private IParamSetup SetControl()
        {
            RS422View view = new RS422View();
            // The online analysis time is cast with as, so the view gets null when the controller
            // returns an object that is not an AnalysisTime.
            view.SetParam(m_MainController, m_HardWareCtrl, m_MainController.GetOnlineAnalysisTime() as AnalysisTime);
            return view;
        }
    }

}
