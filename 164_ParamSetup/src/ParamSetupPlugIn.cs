/*
 * Describes this plug-in to the host and, when a form is wanted, builds the RS485View it shows,
 * wired to the controller, hardware and chat-event fields inherited from ParamSetupInterface.
 */
using Algorithm;
using ObdeVio;
using System.Windows.Controls;

namespace ParamSetup
{
    /// <summary>
    /// 参数设置的插件
    /// </summary>
     [docosahexaenoicacid]
    public class ParamSetupPlugIn : ParamSetupInterface    //源策划插件
    {
         public override PluginInfo GetPluginInfo(ref IParamSetup mainForm, bool noForm = true)    //重写参数初始化
         {
             // With noForm true the caller gets only the key, name and icon, and mainForm is
             // cleared so no earlier view is handed back.
             if (noForm)
             {
                 mainForm = null;    //设置主窗体为null
             }
             else
             {
                 RS485View channelSetup = new RS485View();   //定义一个RS485视图类型的channelSetup对象  
                 channelSetup.SetParam(m_MainController, m_HardWareCtrl, m_ProcessChatEvent, m_MainController.GetOnlineAnalysisTime() as AnalysisTime);  //设置channelSetup对象的变量
                 mainForm = channelSetup;
             }
             PluginInfo pi = new PluginInfo();  
             pi.Key = "4AC45249-DBA6-4DB4-929F-D6E7DAD7E8F6".ToGuid();   //pi.Key的值，是16进制转换过来的
             pi.Name = MultiLanguage.GetText(51001);    //RS485参数配置
             pi.Icon = "/RS485Setup;Component/Source/Images/RS485Setup.png";   
             return pi;
         }
    }
}
