/*
 * Registers the PlaneChannel view under a fixed GUID, a name ID and a short name. When asked for
 * controls, it builds a PlaneChannelControl sized 800 by 600 as the display and a PlaneChannelView
 * as the parameter control. It links both through InitBaseControl with a new PlaneChannelChat,
 * then initializes the display.
 */
using System.Collections.Generic;
using ViewControl;
using Common;
using Display;
using System.Xml;

namespace ViewControl
{
    [System.Runtime.InteropServices.ComVisible(false)]
    [docosahexaenoicacid]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public const string VIEWPANEL_PLANECHANNEL = "A261902F-4979-4D2A-AC3E-C9E991AF3181";//波形预览plugin

        public ChatPlugin()
            : base()
        {
            ChatNameID = 51451;
            ChatShortName = "PlaneChannel";
            ChatGUID = VIEWPANEL_PLANECHANNEL;
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat,
            out CommonControl baseControl, out IParamControl paramControl)
        {
            //新建2大控件
            var chat = new PlaneChannelControl();
            baseControl = chat;
            baseControl.Size = new System.Drawing.Size(800, 600);
            var view = new PlaneChannelView();
            paramControl = view;
            // chat.Init runs only after this call, because it reads the chat object, controller
            // and preview that the control holds.
            InitBaseControl(baseControl, paramControl, new PlaneChannelChat(), projectParam, node, isProjectChat);

            //设置详细数据文件打开关闭的监测参数树
            chat.Init();
        }
    }
}
