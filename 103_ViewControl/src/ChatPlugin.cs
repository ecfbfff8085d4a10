/*
 * Registers the lamp chart with the host. The constructor sets the plugin's name ID, short name
 * and GUID. GetBaseControl builds a LightControl, a LightView parameter panel and a LightChat
 * bound to the control's window handle, then passes all three, with the project parameters and XML
 * node, to InitBaseControl.
 */
using System.Collections.Generic;
using Display; 
using System.Xml;
using System.Runtime.InteropServices;


namespace ViewControl
{
    /// <summary>
    /// 插件:用于注册插件到外部
    /// </summary>
    [ComVisible(false)]

    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()    
        {
 

            this.ChatNameID = 38400;
            this.ChatShortName = "Light";
            this.ChatGUID = "F704CF13-CEA6-4427-8840-321ACABCDD83";





        }


        public override void GetBaseControl(int nWidth, int nHeight,
            List<string> projectParam, XmlNode node, bool isProjectChat, 
            out CommonControl baseControl, out IParamControl paramControl)
        {


            LightControl baseIns = new LightControl();
            baseControl = baseIns;
            paramControl = new LightView();
            //报表新加的

            LightChat chatControl = new LightChat(baseControl.Handle, 100, 100);




            base.InitBaseControl(baseControl, paramControl, chatControl, projectParam, node, isProjectChat);


        }

    }
}
