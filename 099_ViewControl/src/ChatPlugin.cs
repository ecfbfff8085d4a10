/*
 * Builds the hydrovalve chart. It fills the shared HydrovalveDefine statics from the host, then
 * creates the parameter view, the WPF control and the chat. It lets the base class wire them
 * together, and finally hands the chat the control's panel and the view.
 */
using System.Collections.Generic;
using Display;
using System.Windows.Controls;
using System.Xml;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace ViewControl
{
    [ComVisible(false)]
    [docosahexaenoicacid]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
            : base()
        {
            ChatNameID = 4601;
            ChatShortName = "Hydrovalve";

            ChatGUID = "33595EB2-E920-4E59-8AB4-4659C93AC96D";
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            // These statics are set before any control is built, and each later call overwrites
            // them, so all open charts share the most recent host services.
            HydrovalveDefine.DBAutoScaleCoief = GetAutoScaleCoief();
            HydrovalveDefine.FindSignal = GetSignalQuery();
            HydrovalveDefine.DataPreView = m_DataPreview;
            HydrovalveDefine.Project = GetIProject();
            HydrovalveView hydrovalveView = new HydrovalveView();
            HydrovalveControl w = new HydrovalveControl(GetIProject(), hydrovalveView);
            paramControl = hydrovalveView;
            baseControl = w;
            // The control gets a fixed starting size of 650 by 450 before InitBaseControl runs.
            baseControl.Size = new System.Drawing.Size(650, 450);
            HydrovalveChat hydroChat = new HydrovalveChat();
            // mp and HydrovalveView are assigned only after InitBaseControl; of the chat's
            // members, only SetStyleParam checks mp for null.
            InitBaseControl(baseControl, paramControl, hydroChat, projectParam, node, isProjectChat);
            hydroChat.mp = w.mp;
            hydroChat.HydrovalveView = hydrovalveView;
        }
    }
}
