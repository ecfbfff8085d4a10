/*
 * Registers a media view as a plugin: the constructor sets its ID, short name and GUID, and
 * GetBaseControl builds a MediaView parameter control and a MediaControl, then passes both to
 * InitBaseControl.
 */
using System.Xml;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Display;

namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            ChatNameID = 3401;

            ChatShortName = "Media";

            ChatGUID = "39E31744-D1C3-4222-BA10-FBAE7235E9B5";
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            paramControl = new MediaView();

            baseControl = new MediaControl();

            // The chat view is built from the new control's Handle, so it can only be made after
            // the control exists.
            InitBaseControl(baseControl, paramControl, new MediaChatView(baseControl.Handle), projectParam, node, isProjectChat);
        }
    }
}
