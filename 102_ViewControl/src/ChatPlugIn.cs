/*
 * Builds the latitude/longitude view for the host. It creates the parameter panel and the drawing
 * control, then sizes the control. A display facade creates an XY chart on the control's window
 * handle, and everything goes through the shared base initialisation. Last, the chart's
 * signal-info list is handed to the control.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Xml;

using Display;
using Algorithm;

namespace ViewControl
{
    [ComVisible(false)]
	public class ChatPlugIn : ViewControlPluginInterface
	{
        #region construct
        public ChatPlugIn()
        {
            ChatNameID = 41901;
            ChatShortName = "LatAndLongitutde";
            ChatGUID = "AAB38DDA-3E99-4322-9F70-23BCEC95E5F4";
        }
        #endregion

        public override void GetBaseControl(int width, int height, List<string> projectParam,  XmlNode node, bool isProjectChat,
            out CommonControl baseControl, out IParamControl paramControl)
        {
            paramControl = new LatAndLongitutdeView();
            LatAndLongitutdeControl LatandLongitudControl = new LatAndLongitutdeControl();
            baseControl = LatandLongitudControl;
            // The control gets half the given width and two fifths of the height, so 800x500
            // yields 400x200. The size is set before the chart is created from the control's
            // handle and chart rectangle.
            System.Drawing.Size chatsize = new System.Drawing.Size(width / 2, height * 2 / 5);
            baseControl.Size = chatsize;
            DisplayFacade display = new DisplayFacade();
            Chat chat = display.CreateXYChat(baseControl.Handle, baseControl.GetChartRect());
            XYChat xychat = chat as XYChat;
            display = null;

            // xychat is used only after this call, when the control receives the chart's
            // signal-info list.
            InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);

            //控件指向chat地址
            LatandLongitudControl.SetSignalInfos(xychat.GetListSignalInfo());
        }
	}
}
