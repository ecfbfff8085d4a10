/*
 * Registers the SQL chart type under the identifiers from SQLDefine. When asked for a control, it
 * builds a SQLControl and SQLView pair, creates a chat bound to the control's window handle and
 * chart rectangle, and hands all of them to the shared base initialization.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Display;

namespace ViewControl
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            ChatNameID = SQLDefine.CHAT_NAMEID;
            ChatShortName = "SQL";
            ChatGUID = SQLDefine.CHAT_GUID;
        }

        public override void GetBaseControl(Int32 width, Int32 height, List<String> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            baseControl = new SQLControl();
            // The control gets half the given width and two fifths of the height, so 800 by 500
            // gives 400 by 200.
            baseControl.Size = new Size(width / 2, height*2/5);
            paramControl = new SQLView();
            DisplayFacade displ = new DisplayFacade();
            Chat chat = displ.CreateCommonChat(baseControl.Handle, baseControl.GetChartRect());
            displ = null;
            InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);            
        }
    }
}
