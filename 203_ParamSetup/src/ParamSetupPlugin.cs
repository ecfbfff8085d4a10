/*
 * Supplies the plugin's identity and, unless noForm is true, hands back through mainForm a
 * VideoBrowser set up with this plugin's controller, hardware, chat-event and analysis-time
 * fields.
 */
using System.Windows.Forms.Integration;

using ObdeVio;
using System.Windows;

namespace ParamSetup
{
    using WelviRex;

    /// <summary>
    /// 外挂DLL接口类
    /// </summary>
    public class ParamSetupPlugin : ParamSetupInterface
    {
        public override Algorithm.PluginInfo GetPluginInfo(ref IParamSetup mainForm, bool noForm = true)
        {
            // 如果不需要加载界面接口，GetPluginInfo的参数传入noForm。

            if (noForm)
            {
                mainForm = null;
            }
            else
            {
                VideoBrowser video = new VideoBrowser();
                video.SetParam(m_MainController, m_HardWareCtrl, m_ProcessChatEvent, m_AnalysisTime);
                mainForm = video;
            }

            Algorithm.PluginInfo info = new Algorithm.PluginInfo();
            // The key string matches VideoDefines.SerialNumber, and the name is the localized text
            // for id 6107.
            info.Key = ExtFun.ToGuid("E9279C3D-6BA5-4268-ABDD-17B59A15A9A4");
            info.Name = MultiLanguage.GetText(6107);
            info.Icon = "/VideoSetup;component/Source/Images/VideoSetup.png";

            return info;
        }
    }
}
