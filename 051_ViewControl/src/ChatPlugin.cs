/*
 * Plugin entry that gives the button chat its identifiers and builds its three pieces (host
 * control, parameter panel and drawing chat), which the base class then wires together.
 */
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;
using Display;
using Common;
namespace ViewControl
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            ChatNameID = 38651;
            ChatShortName = "CtlBtn";
            ChatGUID = "241CED13-8313-4F7D-8DA3-47483B1CEF0A";
        }

        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam, System.Xml.XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            baseControl = new CtlBtnControl();
            // The starting size equals the minimum that CtlBtnControl sets on its move processor,
            // so a new button begins at its smallest allowed size.
            baseControl.Width = 100;
            baseControl.Height = 50;

            paramControl = new CtlBtnView(m_MainController);

            base.InitBaseControl(baseControl, paramControl, new CtlBtnChat(), projectParam, node, isProjectChat);
        }
    }
}
