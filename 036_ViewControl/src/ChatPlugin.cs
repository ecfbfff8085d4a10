/*
 * Registers a Bar view plugin by setting its identity fields in the constructor, then builds the
 * matching control pair on request. GetBaseControl reads the query flag IsUseNewBarChat to choose
 * the new or old Bar view, builds that view on the BarControl's Handle, passes it to
 * InitBaseControl, and only afterwards sets audio alarm support.
 */
using System.Collections.Generic;
using Display;
using System.Xml;
using AnalysisInterface;
using System.Runtime.InteropServices;

namespace ViewControl
{
    /**
     * @ChatPlugin
     * @Bar、Bar树叠加显示功能的入口类
     * */
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        /// <summary>
        /// Fills the base-class short name, GUID and name ID that identify this plugin.
        /// </summary>
        public ChatPlugin()
        {
            base.ChatShortName = "Bar";
            base.ChatGUID = "5218217E-36E8-4C34-A10F-D8F24FD7AC2D";
            base.ChatNameID = 2501;
        }

        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam,
         XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            //先设置是否使用新的Bar叠加算法
            if(GetQuery().GetDataValue("IsUseNewBarChat") != "0")
            {
                // Any value other than the string "0" selects the new view. BarView is the
                // parameter control in both branches.
                paramControl = new BarView();
                baseControl = new BarControl(true);

                //构造视图控件
                NewBarChatView chat = new NewBarChatView(((BarControl)baseControl).Handle, 64, 217, false);

                //初始化视图控件的参数
                InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);

                //设置音频报警支持状态
                chat.m_IsSupportAudioAlarm = GetQuery().GetDataValue("IsSupportAudioAlarm") == "1";
            }
            else
            {
                paramControl = new BarView();
                // Only an exact "0" reaches this branch, which passes false to match the old
                // BarChatView.
                baseControl = new BarControl(false);

                //构造视图控件
                BarChatView chat = new BarChatView(((BarControl)baseControl).Handle, 64, 217, false);

                //初始化视图控件的参数
                InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);

                //设置音频报警支持状态
                chat.m_IsSupportAudioAlarm = GetQuery().GetDataValue("IsSupportAudioAlarm") == "1";
            }
        }

    }
}
