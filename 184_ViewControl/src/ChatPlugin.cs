/*
 * Supplies the plugin that builds the static-measurement view. The constructor fixes the plugin's
 * id, short name and GUID. GetBaseControl creates the display control and its parameter panel and
 * links the two.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Xml;
namespace ViewControl
{
    [ComVisible(false)]
    
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            ChatNameID = 30301;
            ChatShortName = "Static";
            ChatGUID = "add65ae9-d56e-43dc-ac5b-e24a7a98d085";
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node,
            bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            StaticControl staticControl = new StaticControl();
            // Integer arithmetic multiplies before dividing, so a 1000 by 600 area gives a 700 by
            // 480 control.
            staticControl.Size = new Size(width * 7 / 10, height * 8 / 10);
            baseControl = staticControl;
            StaticView staticView = new StaticView();
            paramControl = staticView;
            InitBaseControl(baseControl, paramControl, new StaticChat(), projectParam, node, isProjectChat);
            staticControl.Init(staticView);
        }
    }
}
