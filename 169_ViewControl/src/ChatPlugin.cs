/*
 * Builds the sea-route XY recorder view plugin. The constructor sets its name ID, short name and
 * GUID. GetBaseControl creates the parameter view, the display control and the chart, binds the
 * chart to the control's window, then gives the control the chart's signal list and reference
 * parameters.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Runtime.InteropServices;


using Display;
using ProjectChat;
using Algorithm;

namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugIn : ViewControlPluginInterface
    {
        public ChatPlugIn()
        {
            ChatNameID = (int)UIStringTable.COMMONYTIMECHATS;
            ChatShortName = "SeaRouteXYRecorder";
            ChatGUID = "6D37EC18-226F-4B83-B73E-477ADD26C848";
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            paramControl = new SeaRouteXYRecorderView();

            SeaRouteXYRecorderControl displayControl = new SeaRouteXYRecorderControl();
            baseControl = displayControl;

            // Integer division gives half the width and two fifths of the height, so 800 by 600
            // gives 400 by 240.
            Size size = new Size(width / 2, height * 2 / 5);
            baseControl.Size = size;//设定控件大小

            DisplayFacade mdisplayFacade = new DisplayFacade();
            SeaRouteXYRecorderChat displayXYChat = new SeaRouteXYRecorderChat();
            // Sizing comes first, so the client rectangle passed here matches the new size.
            mdisplayFacade.InitXYChat(displayXYChat, baseControl.Handle, baseControl.ClientRectangle);
            mdisplayFacade = null;

            this.InitBaseControl(baseControl, paramControl, displayXYChat, projectParam, node, isProjectChat);////注册event事件
            displayControl.SetSignalInfosAndParam(displayXYChat.GetListSignalInfo(), displayXYChat.GetSeaRouteXYRecorderParam());
        }
    }
}
