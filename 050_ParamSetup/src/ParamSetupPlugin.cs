/*
 * Reports this settings plugin's descriptor and, on request, builds its counter settings view,
 * handed back through the ref parameter. The view is wired to the controller, hardware control and
 * event handler the plugin holds. The descriptor always gets the same fixed key, localized name
 * and icon.
 */
using ObdeVio;
using Common;
using Algorithm;
using System.Windows;

namespace ParamSetup
{
    [Plugin]
    public class ParamSetupPlugin : ParamSetupInterface
    {
        /// <summary>
        /// With the default noForm = true, callers get only the descriptor and mainForm is set to
        /// null.
        /// </summary>
        public override PluginInfo GetPluginInfo(ref IParamSetup mainForm, bool noForm = true)
        {
            CounterView counterView = null;
            PluginInfo pi = null;
            if (!noForm)
            {
                counterView = new CounterView();
                // The "as" cast passes null if the online analysis time object is not an
                // AnalysisTime.
                counterView.SetParam(this.m_MainController, this.m_HardWareCtrl, this.m_ProcessChatEvent, this.m_MainController.GetOnlineAnalysisTime() as AnalysisTime);
                mainForm = counterView;
                pi = new PluginInfo();
            }
            else
            {
                // Clears any view the caller passed in, so no stale form survives a metadata-only
                // call.
                mainForm = null;
                pi = new PluginInfo();
            }

            /**********************************************************************
             *  ___关于本插件的一些属性设置相关约定，请勿随意修改
             *  例如，PluginInfo.Key 唯一区分不同的插件（ParamSetupInterface）,
             *  若用于区分自己插件的 key 和其他插件的 key 冲突，将导致插件配置功能通用性丢失，需重新命名。
             ******************************************************************* */

            //插件唯一ID 不可重复,重复会导致参数管理混乱
            pi.Key = ExtFun.ToGuid("7383822d-b949-4e6e-913d-df51c56dc250");
            //插件名称
            pi.Name = MultiLanguage.GetText(274);
            //插件图标      
            pi.Icon = "/CounterSetUp;Component/Source/Images/CounterSetUp.png";

            return pi;
        }
        public ParamSetupPlugin()
        {

        }
    }
}
