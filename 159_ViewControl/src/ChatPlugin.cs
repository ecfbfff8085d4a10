/*
 * Registers the recorder chart plugin. The constructor sets its name ID, short name and GUID.
 * GetBaseControl builds a RecorderControl, a RecorderView as its parameter control and a
 * RecorderChat. It initialises the chart against the control's window handle and chart rectangle
 * through DisplayFacade, then InitBaseControl joins the three with the project parameters and XML
 * node.
 */
using System.Collections.Generic;
using System.Drawing;
using ViewControl;
using System.Xml;
using Display;
using System.Runtime.InteropServices;

namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
            : base()
        {
            ChatNameID = RecorderDefine.CHAT_NAMEID;
            ChatShortName = "Recorder";
            ChatGUID = "68A2CEEA-53C9-41AF-A4D7-B661A92C8424";
        }

        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            baseControl = new RecorderControl();
            // The control gets half the requested width and two fifths of the height, with integer
            // division; for example 800 by 600 gives 400 by 240.
            Size realSize = new Size(nWidth / 2, nHeight * 2 / 5);
            baseControl.Size = realSize;
            paramControl = new RecorderView();
            RecorderChat chat = new RecorderChat();
            DisplayFacade op = new DisplayFacade();
            op.InitCommonChat(chat, baseControl.Handle, baseControl.GetChartRect());
            op = null;
            InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);
        }
    }
}
