/*
 * Registers a slope chart under a fixed ID, short name and GUID, and on request builds its two
 * controls: a SlopeView for parameters and a SlopeControl hosting a CommonChat. The chat is wired
 * to a SlopeCreateModule and sent a create-and-refresh command for the chart rectangle, and then
 * everything is handed to the base initialiser.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Display;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

namespace ViewControl
{
    [ComVisible(false), docosahexaenoicacid()]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin() :
            base()
        {
            this.ChatNameID = 26600;
            this.ChatShortName = "Slope";
            this.ChatGUID = "d50ff5fa-36eb-438c-8e62-860cd60dab90";
        }

        public override void GetBaseControl(int width, int height, List<string> projectParams, XmlNode node, bool isProjectChat, 
            out CommonControl baseControl, out IParamControl paramControl)
        {
            var sView = new SlopeView();
            paramControl = sView;

            var slopeControl = new SlopeControl();
            baseControl = slopeControl;

            // The size is set before Handle and GetChartRect are read, so both are taken after the
            // resize; for example, 800 by 600 gives a 400 by 240 control.
            baseControl.Size = new Size(width / 2, height * 2 / 5);
            var sChat = CreateSlopeChat(baseControl.Handle, baseControl.GetChartRect());

            base.InitBaseControl(baseControl, paramControl, sChat, projectParams, node, isProjectChat);
        }

        public Chat CreateSlopeChat(IntPtr hWnd, Rectangle rect)
        {
            CommonChat slopeChat = new CommonChat();
            slopeChat.SetHWnd(hWnd);

            SlopeCreateModule createModule = new SlopeCreateModule();

            createModule.SetHWnd(hWnd);
            createModule.SetMiddleData(slopeChat.GetMiddleData());
            createModule.SetListController(slopeChat.GetAllLineController());
            createModule.SetChat(slopeChat);

            // The module shares the chat's window handle, middle data and line controller, and it
            // is registered before the refresh command is sent.
            slopeChat.SetCreateModule(createModule);
            Command temp = new Command((int)EChatOpID.CreateRefreshChart);
            temp.m_wParam = rect;
            slopeChat.ReceiveOperateID(temp);

            slopeChat.GetMiddleData().m_bLineDetach = true;

            return slopeChat;
        }
    }
}
