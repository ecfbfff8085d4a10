/*
 * Registers a machine-status panel under a fixed name id, short name and GUID. GetBaseControl
 * builds a MachineStatusControl sized 500 by 400 regardless of the width and height arguments, a
 * MachineStatusView and a JallaLor. It passes all three to InitBaseControl, then initializes the
 * JallaLor with the view and the new control's signals and preview info.
 */
using System.Collections.Generic;
using System.Xml;
using Display;

namespace ViewControl
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    [global::docosahexaenoicacid]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public const string VIEWPANEL_MACHINESTATUS = "BDEF1953-AD34-4100-8654-5878CAE0EA2F";

        public ChatPlugin()
        {
            this.ChatNameID = 34501;
            this.ChatShortName = "MachineStatus";
            this.ChatGUID = VIEWPANEL_MACHINESTATUS;
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            MachineStatusControl baseControl2 = new MachineStatusControl();
            baseControl = baseControl2;
            baseControl.Size = new System.Drawing.Size(500, 400);     
            MachineStatusView paramControl2 = new MachineStatusView();
            paramControl = paramControl2;
            JallaLor baseChat = new JallaLor();
            base .InitBaseControl(baseControl, paramControl, baseChat, projectParam, node, isProjectChat);

            baseChat.Init(paramControl2, baseControl2.GetSignals(), baseControl2.GetPreviewInfo());
        }
    }
}
