/*
 * Registers a plugin that builds a normal-modes display control sized 822 by 590 and a
 * normal-modes parameter view when the host asks for its controls. It then passes both, with a new
 * chat object and the project parameters, to the base class's InitBaseControl, which wires them
 * together.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Display;
using ViewControl;

namespace ViewControl
{
    [ChatPlugin]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            ChatNameID = 4901;//正常模式
            ChatShortName = "NormalModes";
            ChatGUID = "08295F48-E307-46CC-93AC-25856D5566BD";
        }

        public override void GetBaseControl(int width, int height, List<string> projectParams,
            XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            baseControl = new NormalModesControl(GetIProject(),GetOnlineSignalQuery());
            baseControl.Size = new System.Drawing.Size(822, 590);

            paramControl = new NormalModesView();

            NormalModesChat mt = new NormalModesChat();
            InitBaseControl(baseControl, paramControl, mt, projectParams, node, isProjectChat);
        }
    }
}
