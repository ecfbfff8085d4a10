/*
 * Builds the controls for one chart type: a parameter view, plus a base control sized to half the
 * given width and two fifths of the height. A chat is then created on that control's window handle
 * and chart rectangle, and all three go to the base class's InitBaseControl.
 */
namespace ViewControl
{
    using Display;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Xml;

    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            base.ChatNameID = ViewControl.OctaveChatDefine.CHAT_NAMEID;
            base.ChatShortName = "Octave";
            base.ChatGUID = "34765AF1-77D7-4F0A-83B9-E3EEE4A90B66";
        }

        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            paramControl = new OctaveView();
            baseControl = new OctaveControl();
            // Integer division truncates, so 800 by 600 yields 400 by 241 being rounded down to
            // 400 by 240.
            baseControl.Size = new Size(nWidth / 2, (nHeight * 2) / 5);
            DisplayFacade df = new DisplayFacade();
            Chat chat = df.CreateCommonChat(baseControl.Handle, baseControl.GetChartRect());
            df = null;
            base.InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);
        }
    }
}
