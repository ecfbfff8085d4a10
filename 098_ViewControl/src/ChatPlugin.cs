/*
 * Supplies one chart type to the view host. The constructor sets its numeric ID, short name and
 * GUID. GetBaseControl builds the parameter view, the base control and the chat, links them
 * through InitBaseControl, and only then sends two commands to the chat: first to fill in default
 * parameters, then to redraw.
 */
using System.Collections.Generic;
using System.Xml;

using ViewControl;
using Display;
using System.Windows.Forms;
using ViewControl.Views;
using Algorithm;
using System.Drawing.Imaging;

namespace ViewControl
{
    // 插件类
    public class ChatPlugin : ViewControlPluginInterface
    {
        /// <summary>
        /// The ID, name and GUID are set once here and used by the plugin base to identify this
        /// chart type.
        /// </summary>
        public ChatPlugin()
        {
            // 名称 GUID
            ChatNameID = 3501;
            ChatShortName = "HopkinsonBar";
            ChatGUID = "089685BB-1851-4A5B-AD66-3E937F9CE3EE";
        }

        // 获取基本控件
        public override void GetBaseControl(int width, int height, List<string> projectParams,XmlNode node, bool isProjectChat, 
            out CommonControl baseControl, out IParamControl paramControl)
        {
            // 创建ParamControl
            HopkinsonBarView view = new HopkinsonBarView();
            paramControl = view;
            // 创建基本控件 width + 5 +210
            HopkinsonBarControl control = new HopkinsonBarControl(GetIProject(), GetQuery(), new ChatMaxMinEventArgs(m_DataPreview.GetTimeArea()));
            baseControl = control;
            // The width and height arguments are not used; the control always starts at a fixed
            // 735 by 580 size.
            baseControl.Size = new System.Drawing.Size(735,580);
            // 创建Chat
            Chat chat = new HopkinsonBarChatView();
            // 初始化BaseControl
            InitBaseControl(baseControl, paramControl, chat, projectParams, node, isProjectChat);
            // 新建图形的霍普金森参数(打开布局时LoadLayOut另行替换)
            chat.SendCmd((int)COMMAND_TYPE.COMMAND_INIT_CONTROLPARAM, null, null);
            // The redraw is sent after the init command so the first paint already uses the
            // default parameters.
            chat.SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_REDRAW,null,null);
        }
    }
}
