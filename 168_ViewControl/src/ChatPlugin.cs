/*
 * Builds the scatter chart plugin: the constructor sets its name ID, short name and GUID, and
 * GetBaseControl connects a ScatterView parameter panel, a ScatterControl host and a
 * ScatterChatView chart. CreateScatterChat runs after the control is sized, because it takes the
 * control's handle and chart rectangle. After base initialization, the control gets the chart's
 * signal list and subscribes to its pair-type change event. The panel then receives the control's
 * point list and project.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using Display;

namespace ViewControl
{
    using Image = BasePluginInterface.ImageAttribute;

    [System.Runtime.InteropServices.ComVisible(false)]
    [Image(typeof(ChatImage_WPF))]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            this.ChatNameID = ScatterDefine.CHAT_NAMEID;
            this.ChatShortName = "Scatter";
            this.ChatGUID = "576EE4B6-C07E-4BB5-9EE7-77407A40AEDD";
        }

        public override void GetBaseControl(int width, int height, List<string> projectParams, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            ScatterView scatterView = new ScatterView();
            paramControl = scatterView;

            var scatterControl = new ScatterControl();
            baseControl = scatterControl;
            // Sized before Handle and GetChartRect are read, so the chart starts at half the width
            // and two fifths of the height; e.g. 800 by 500 gives 400 by 200.
            baseControl.Size = new Size(width / 2, height * 2 / 5);
            var chat = CreateScatterChat(baseControl.Handle, baseControl.GetChartRect());
            var ChatScatter = chat as ScatterChatView;

            base.InitBaseControl(baseControl, paramControl, chat, projectParams, node, isProjectChat);
            scatterControl.SetSignalInfos(ChatScatter.GetListSignalInfo());
            ChatScatter.EventChangeScatterPairType += scatterControl.ChangeScatterPairType;
            // The panel keeps a reference to the control's lstPoint, the same list
            // DrawLine_Scatter reads through m_Control to highlight points.
            scatterView.SetParam(scatterControl.lstPoint, scatterControl.GetProjcet());
        }

        /// <summary>
        /// 根据给定条件创建Chat类
        /// </summary>
        /// <param name="hWnd">句柄</param>
        /// <param name="rect">页区域</param>
        /// <returns>Chat类</returns>
        public Chat CreateScatterChat(IntPtr hWnd, Rectangle rect)
        {
            Display.BaseChat onechat = new ScatterChatView();
            onechat.SetHWnd(hWnd);
            // The create module gets the same handle, middle data, line controllers and chart, and
            // the chart keeps the module.
            ScatterCreateModule create = new ScatterCreateModule();
            create.SetHWnd(hWnd);
            create.SetMiddleData(onechat.GetMiddleData());
            create.SetListController(onechat.GetAllLineController());
            create.SetChat(onechat);
            onechat.SetCreateModule(create);
            Display.Command command16 = new Command(OPERATE_ID.OPERATE_VIEW_RESIZE);
            command16.m_wParam = rect;    // 设置页面区域
            onechat.ReceiveOperateID(command16);   // 加载基本图
            return onechat;
        }
    }
}
