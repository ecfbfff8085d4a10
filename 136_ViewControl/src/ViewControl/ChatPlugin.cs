/*
 * Registers the octave algorithm as a view-control plugin. The constructor sets its chat ID, short
 * name and GUID. GetBaseControl builds the parameter view and base control, sizes the control,
 * attaches a common chat to its window and hands everything to InitBaseControl.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Display;
using System.Xml;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace ViewControl
{
    public class OctaveChatDefine
    {
        public OctaveChatDefine()
        {
        }

        /// <summary>
        /// Assigned to ChatNameID in ChatPlugin's constructor.
        /// </summary>
        public const int CHAT_NAMEID = 2301;
    }

    [ComVisible(false)]
    [docosahexaenoicacid]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            ChatNameID = OctaveChatDefine.CHAT_NAMEID;
            ChatShortName = "OctaveAlgorithm";
            ChatGUID = "34765AF1-77D7-4F0A-83B9-E3EEE4A90B66";
        }

        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            paramControl = new OctaveAlgorithmView();
            baseControl = new OctaveAlgorithmControl();
            // Half the width and two fifths of the height; 800×600 gives 400×240.
            System.Drawing.Size size = new System.Drawing.Size(nWidth / 2, nHeight * 2 / 5);
            baseControl.Size = size;
            // 通用通道代码 2012-11-14
            DisplayFacade df = new DisplayFacade();
            // The size is set first, so the client rectangle passed here already reflects it.
            Chat chat = df.CreateCommonChat(baseControl.Handle, baseControl.ClientRectangle);
            df = null;
            InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);
        }
    }
}
